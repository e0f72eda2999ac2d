/*
 * Tests the waypoint markers: how each turns a requested Size into a local scale, places itself,
 * fades through Visibility and takes a Color. Markers get their renderer children of known bounds
 * and alpha from Parts, and Tints reads the resulting colours back. The Flags cases instead use
 * gates from Gates, where the marker belongs to a Waypoint.
 */
using System.Linq;
using ParkingGame.Waypoints;
using UnityEngine;
using Xunit;

namespace ParkingGame.Tests
{
	public class MarkerTests : SceneTest
	{
		/// <summary>Renderer children 2×1×4, one a unit above the other, each on its own blue material.</summary>
		static Renderer[] Parts(Component marker, string property, params float[] alphas)
		{
			// Each part gets its own new material, so a fade on one renderer cannot reach another
			// and each alpha can be asserted separately.
			return alphas.Select((alpha, i) =>
			{
				var part = new GameObject("Part" + i);
				part.transform.parent = marker.transform;
				part.transform.localPosition = new Vector3(0, i, 0);
				var renderer = part.AddComponent<Renderer>();
				renderer.sharedMaterial = new Material();
				renderer.sharedMaterial.SetColor(property, new Color(0, 0, 1, alpha));
				renderer.localBounds = new Bounds(Vector3.zero, new Vector3(2, 1, 4));
				return renderer;
			}).ToArray();
		}

		static Color[] Tints(Renderer[] renderers, string property = "_TintColor")
		{
			return renderers.Select(r => r.sharedMaterial.GetColor(property)).ToArray();
		}

		[Fact]
		public void ParticleMarkerIsSizedPlacedFadedAndTinted()
		{
			var marker = Make<ParticleWaypointVisual>(init: p =>
			{
				p.renderers = Parts(p, "_TintColor", 0.8f, 0.6f);
				p.allowColorChanges = true;
				p.transform.localScale = Vector3.one * 3;
			});
			// Together the two 2×1×4 parts, one a unit above the other, span 2×2×4. Size 4×4×8
			// divided by that gives scale 2×2×2, regardless of the scale of 3 set before.
			marker.Size = new Vector3(4, 4, 8);
			Assert.Equal(new Vector3(2, 2, 2), marker.transform.localScale);
			Assert.Equal(new Vector3(4, 4, 8), marker.Size);
			marker.Position = new Vector3(1, 2, 3);
			// Position lifts the marker by 0.05 on y: (1,2,3) lands at (1,2.05,3).
			Assert.Equal(new Vector3(1, 2.05f, 3), marker.transform.position);

			// Visibility scales each part's own alpha, so 0.8 and 0.6 become 0.4 and 0.3.
			marker.Visibility = 0.5f;
			Assert.Equal(new[] { new Color(0, 0, 1, 0.4f), new Color(0, 0, 1, 0.3f) }, Tints(marker.renderers));
			// With allowColorChanges set, Color replaces only the RGB and keeps the faded alphas.
			marker.Color = Color.red;
			Assert.Equal(new[] { new Color(1, 0, 0, 0.4f), new Color(1, 0, 0, 0.3f) }, Tints(marker.renderers));
		}

		[Fact]
		public void LetterFadesItsOwnCopiesThroughColorAndScalesByAThirdAndAFifth()
		{
			Material original = null;
			var letter = Make<ParticleWaypointVisualLetter>(init: l => original = (l.renderers = Parts(l, "_Color", 0.8f))[0].sharedMaterial);
			letter.Visibility = 0.5f;
			// The material captured in init keeps alpha 0.8 while the renderer shows 0.4, so the
			// letter fades a copy, not the material it was given.
			Assert.Equal(0.8f, original.GetColor("_Color").a);
			Assert.Equal(0.4f, Tints(letter.renderers, "_Color")[0].a);
			letter.Size = new Vector3(6, 5, 8);
			// Size 6×5×8 over the 2×1×4 bounds is 3×5×2. The letter takes a third of x and a fifth
			// of y, giving scale 1×1×2.
			Assert.Equal(new Vector3(1, 1, 2), letter.transform.localScale);
		}

		[Fact]
		public void ColumnMeasuresUnrotatedTintsItsNamedPropertyAndReadsSizeShort()
		{
			var column = Make<ParticleWaypointVisualColumn>(init: c =>
			{
				c.renderers = Parts(c, "_Color", 0.8f);
				c.materialColorPorperty = "_Color";
				c.transform.rotation = Quaternion.Euler(0, 90, 0);
			});
			column.Size = new Vector3(4, 2, 8);
			// The 90° turn about y would swap x and z in world bounds, yet the scale is 4×2×8 over
			// the unrotated 2×1×4, that is 2×2×2.
			Assert.Equal(new Vector3(2, 2, 2), column.transform.localScale);
			// Reading Size gives 0.895 times the value that was set, not the value itself.
			Assert.Equal(new Vector3(4, 2, 8) * 0.895f, column.Size);
			column.Visibility = 0.5f;
			Assert.Equal(0.4f, Tints(column.renderers, "_Color")[0].a);
		}

		[Fact]
		public void BuoyCarriesAnOutlineFromItsFramePrefabAndFades()
		{
			var frame = Engine.Prefab("Frame").AddComponent<FrameVisualSquare>();
			var buoy = Make<ParticleWaypointVisualBuoy>(init: b =>
			{
				b.renderers = Parts(b, "_TintColor", 0.8f);
				b.frame = frame;
				b.transform.position = new Vector3(5, 0, 0);
			});
			// The buoy must have created exactly one outline from the frame prefab under itself,
			// sized to its 2×1×4 part.
			FrameVisualSquare outline = buoy.GetComponentsInChildren<FrameVisualSquare>().Single();
			Assert.Equal(new Vector3(2, 1, 4), outline.Size);
			buoy.Position = new Vector3(1, 2, 3);
			Assert.Equal(buoy.transform.position, outline.transform.position);
			buoy.Visibility = 0.5f;
			Assert.Equal(0.4f, Tints(buoy.renderers)[0].a);
		}

		[Fact]
		public void CircleSwitchesItsSystemsByGreenAndYellowAndReEnablesTheFirst()
		{
			var circle = Make<ParticleWaypointVisualCircle>(init: c =>
			{
				c.allowColorChanges = true;
				c.particles = new[] { Make<ParticleSystem>("Waiting", c.transform), Make<ParticleSystem>("Reached", c.transform) };
			});
			// Pairs whether the first system (Waiting) emits and loops with whether the second
			// (Reached) is active.
			System.Func<(bool, bool)> shown = () => (circle.particles[0].enableEmission && circle.particles[0].loop, circle.particles[1].gameObject.activeSelf);
			Assert.Equal((true, false), shown());
			circle.Color = Color.green;
			Assert.Equal((false, true), shown());
			circle.Color = Color.yellow;
			Assert.Equal((true, false), shown());
			circle.Color = Color.green;
			// Disabling and re-enabling after green returns to the Waiting state, not to the last
			// colour.
			circle.Enabled = false;
			circle.Enabled = true;
			Assert.Equal((true, false), shown());
		}

		[Fact]
		public void FlagsTakeSizeAndPlaceFromTheLeftFlagAndTintStartColours()
		{
			Waypoint gate = Gates(1)[0];
			gate.transform.position = new Vector3(0, 0, 5);
			ParticleWaypointVisualFlags flags = gate.waypointVisualInstance;
			Transform left = gate.Flags.FlagLeft.transform;
			left.localPosition = new Vector3(1, 0, 0);
			left.localScale = new Vector3(2, 3, 4);
			// The marker's Position is the left flag's world position, (0,0,5)+(1,0,0), and its
			// Size is that flag's local scale.
			Assert.Equal(new Vector3(1, 0, 5), flags.Position);
			Assert.Equal(new Vector3(2, 3, 4), flags.Size);
			flags.Color = Color.red;
			Assert.All(flags.particles, p => Assert.Equal(Color.red, p.startColor));
		}

		[Fact]
		public void GateSetActiveFadesItsFlagsAndHidesTheirParticlesAtZero()
		{
			Waypoint gate = Gates(1)[0];
			ParticleSystem[] particles = gate.waypointVisualInstance.particles;
			gate.SetActive(0.5f);
			// SetActive and Color are each called twice, and the alpha must end at 0.5, not 0.25,
			// so repeated calls do not compound.
			gate.SetActive(0.5f);
			gate.waypointVisualInstance.Color = Color.red;
			gate.waypointVisualInstance.Color = Color.red;
			Assert.All(particles, p => Assert.Equal(new Color(1, 0, 0, 0.5f), p.startColor));
			gate.SetActive(0);
			// SetActive(0) deactivates the particle objects, and SetActive(1) brings them back at
			// full alpha.
			Assert.All(particles, p => Assert.False(p.gameObject.activeSelf));
			gate.SetActive(1);
			Assert.All(particles, p => Assert.True(p.gameObject.activeSelf && p.startColor.a == 1));
		}
	}
}
