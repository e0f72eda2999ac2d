/*
 * Tints the "_Color" property of copies of its renderers' materials to show a letter-shaped
 * waypoint. Awake resets scale, measures bounds and records each material's starting color.
 * Visibility scales that alpha, and Color, when allowColorChanges is set, replaces the RGB while
 * keeping the faded alpha. Size maps a requested footprint to scale with fixed shrink factors on
 * width and height.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ParticleWaypointVisualLetter : WaypointVisual
{
	public Renderer[] renderers;
	public Color defaultColor;
	public bool allowColorChanges;
	
	Dictionary<Material, Color> defaultColors;
	
	Color color; // color for (re)generating particles color.
	Bounds startingBounds;
	
	private float visibility = 1.0f;
	
	protected string materialColorPorperty = "_Color";
	
	protected virtual void Awake()
	{
		// Set a scale.
		transform.localScale = Vector3.one;
		startingBounds = ParkingGame.Util.CalculateObjectBounds(gameObject);

		InitMaterials();
	}
	
	
	protected void InitMaterials()
	{
		Dictionary<Material, Material> materialsToShared = new Dictionary<Material, Material>();
		defaultColors = new Dictionary<Material, Color>();
		
		for(int i = 0; i < renderers.Length; i++)
		{
			Material mat;
			if(materialsToShared.TryGetValue(renderers[i].sharedMaterial, out mat))
			{ // Some prefabs might have different particle system than the other (especially Letter prefabs).
				renderers[i].sharedMaterial = mat;
			}
			else
			{
				// Renderer.material copies the material; later renderers that shared the original
				// are pointed at the same copy, which becomes the defaultColors key.
				mat = renderers[i].material;
				materialsToShared[renderers[i].sharedMaterial] = mat;
				defaultColors[mat] = mat.GetColor(materialColorPorperty);
			}
		}
		
		// Take color from first particle (if no default color has been set)
		if(defaultColor == default(Color) && defaultColors.Count > 0)
		{
			defaultColor = defaultColors.Values.First();
			color = defaultColor;
		}
	}
	
	//COORDINATES IN WORLD SPACE
	
	public override Vector3 Size
	{
		get
		{ 
			return Vector3.Scale(startingBounds.size, transform.localScale);
		}
		// Width is scaled to a third and height to a fifth: bounds 3×5×1 and size 9×10×2 give
		// scale 1×0.4×2, which the getter reports as 3×2×2.
		set
		{ 
			// Set a size.
			transform.localScale = new Vector3(1f / 3f * value.x/startingBounds.size.x, 0.2f * value.y/startingBounds.size.y, value.z/startingBounds.size.z);
		}
	}
	
	public override Vector3 Position
	{
		get
		{
			return transform.position;
		}
		set
		{
			// No height offset here, unlike the generic particle visual.
			transform.position = value;
		}
	}
	
	public override float Visibility
	{
		get
		{
			return visibility;
		}
		set
		{
			visibility = Mathf.Clamp01(value);
		
			SetParticleVisibility(value);
		}
	}
	
	public override Color Color
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
			
			SetParticleColor(color);
		}
	}
	
	public override Color DefaultColor
	{
		get
		{
			return defaultColor;
		}
	}
	
	public override bool Enabled
	{
		get
		{ 
			return gameObject.activeInHierarchy;
		}
		set
		{ 
			gameObject.SetActive(value);
		}
	}
	
	private void SetParticleVisibility(float visibility)
	{
		for(int i = 0; i < renderers.Length; i++)
		{
			// Writes the recorded RGB back, so a color set through Color lasts only until the next
			// visibility change.
			var color = defaultColors[renderers[i].sharedMaterial];
			color.a *= visibility;
			renderers[i].sharedMaterial.SetColor(materialColorPorperty, color);
		}
	}

	private void SetParticleColor(Color col)
	{
		if( allowColorChanges )
		{
			for(int i = 0; i < renderers.Length; i++)
			{
				var color = col;
				color.a = defaultColors[renderers[i].sharedMaterial].a * visibility;		
				renderers[i].sharedMaterial.SetColor(materialColorPorperty, color);
			}
		}
	}
}
