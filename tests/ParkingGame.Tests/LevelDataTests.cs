/*
 * Round-trips level objects through their SaveParameters and LoadParameters dictionaries. Each
 * test saves from one freshly made component, loads into another and compares fields. Two tests
 * also feed edited dictionaries, which pins down how loading treats a missing key or a mismatched
 * count of child transforms.
 */
using System.Collections.Generic;
using System.Linq;
using ParkingGame.Levels;
using ParkingGame.Story;
using ParkingGame.Waypoints;
using UnityEngine;
using Xunit;

namespace ParkingGame.Tests
{
	public class LevelDataTests : SceneTest
	{
		/// <summary>
		/// Builds a Waypoint whose childTransforms are that many new Pole objects parented under
		/// it. The array is set in init, so it is in place before the component is activated.
		/// </summary>
		static Waypoint Point(int children)
		{
			return Make<Waypoint>(init: w => w.childTransforms = Enumerable.Range(0, children)
				.Select(i => { var pole = new GameObject("Pole" + i); pole.transform.parent = w.transform; return pole.transform; }).ToArray());
		}

		/// <summary>
		/// Rotations are compared by where they send the forward and up axes, not by quaternion
		/// components, so two quaternions for one rotation, such as q and -q, still pass. Two axes
		/// fix a rotation completely.
		/// </summary>
		static void AssertPose(Transform expected, Transform actual)
		{
			Assert.True(expected.localPosition == actual.localPosition && expected.localScale == actual.localScale);
			Assert.True(expected.localRotation * Vector3.forward == actual.localRotation * Vector3.forward);
			Assert.True(expected.localRotation * Vector3.up == actual.localRotation * Vector3.up);
		}

		[Fact]
		public void WaypointRoundTrip()
		{
			Waypoint saved = Point(2);
			saved.index = 3;
			saved.waypointVisualType = WaypointVisualType.Letter;
			saved.childTransforms[0].localPosition = new Vector3(1, 2, 3);
			saved.childTransforms[0].localRotation = Quaternion.Euler(10, 250, 30);
			saved.childTransforms[1].localScale = new Vector3(2, 1, 0.5f);

			Waypoint loaded = Point(2);
			loaded.LoadParameters(saved.SaveParameters());

			Assert.Equal(3, loaded.Index);
			Assert.Equal(WaypointVisualType.Letter, loaded.waypointVisualType);
			AssertPose(saved.childTransforms[0], loaded.childTransforms[0]);
			AssertPose(saved.childTransforms[1], loaded.childTransforms[1]);
		}

		[Fact]
		public void WaypointDataWithoutVisualTypeAndWithExtraTransformsLoads()
		{
			Waypoint saved = Point(3);
			saved.childTransforms[0].localPosition = Vector3.up;
			Dictionary<object, object> data = saved.SaveParameters();
			// Drops visualType, and the saved side has three poles against the loaded side's one.
			// The first pole's position must still be applied.
			data.Remove("visualType");

			Waypoint loaded = Point(1);
			loaded.waypointVisualType = WaypointVisualType.Column;
			loaded.LoadParameters(data);

			// A missing visualType resets the type to Default rather than keeping the Column set
			// before loading.
			Assert.Equal(WaypointVisualType.Default, loaded.waypointVisualType);
			Assert.Equal(Vector3.up, loaded.childTransforms[0].localPosition);
		}

		[Fact]
		public void WaypointGroupRoundTripAndMissingKeys()
		{
			WaypointGroup saved = Make<WaypointGroup>(init: g =>
			{
				g.ID = 5;
				g.isClosed = true;
				g.showWaypointsAhead = 4;
				g.visitMode = WaypointGroup.VisitMode.OrderedAllowSkipping;
			});
			WaypointGroup loaded = Make<WaypointGroup>();
			loaded.LoadParameters(saved.SaveParameters());
			Assert.Equal(new object[] { 5, true, 4, WaypointGroup.VisitMode.OrderedAllowSkipping },
				new object[] { loaded.ID, loaded.isClosed, loaded.showWaypointsAhead, loaded.visitMode });

			// Only groupID is given, so the ID becomes 7 while the other three fields keep their
			// loaded values. Here a missing key leaves a field unchanged, unlike visualType on
			// Waypoint.
			loaded.LoadParameters(new Dictionary<object, object> { { "groupID", 7 } });
			Assert.Equal(new object[] { 7, true, 4, WaypointGroup.VisitMode.OrderedAllowSkipping },
				new object[] { loaded.ID, loaded.isClosed, loaded.showWaypointsAhead, loaded.visitMode });
		}

		[Fact]
		public void StoryLevelElementRoundTrip()
		{
			StoryLevelElement saved = Dialogs(new[] { Line("Ann", "Hi") }, new[] { Line("Bob", "Bye") });
			StoryLevelElement loaded = Make<StoryLevelElement>();
			loaded.LoadParameters(saved.SaveParameters());
			// Assert.Same requires the very StoryData objects that were saved, not equal copies.
			Assert.Same(saved.storyStartData, loaded.storyStartData);
			Assert.Same(saved.storyData, loaded.storyData);
		}
	}
}
