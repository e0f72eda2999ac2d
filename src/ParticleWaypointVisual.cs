/*
 * Shows a waypoint through the tint color of its renderers' materials. Awake resets scale to one
 * before measuring bounds, so Size maps through bounds taken at unit scale. InitMaterials then
 * records each material's starting tint. Visibility and Color both rebuild the tint from those
 * recorded colors, so alpha is always the recorded alpha times visibility and repeated changes
 * never compound.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ParticleWaypointVisual : WaypointVisual
{
	public Renderer[] renderers;
	public Color defaultColor;
	public bool allowColorChanges;
	
	Dictionary<Material, Color> defaultColors;
	
	Color color; // color for (re)generating particles color.
	Bounds startingBounds;
	
	private float visibility = 1.0f;
	
	protected string materialColorPorperty = "_TintColor";
	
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
			{ // Some prefabs might have different particle system than the other (especially Column prefabs).
				renderers[i].sharedMaterial = mat;
			}
			else
			{
				// Uses the shared material itself, so a later SetColor changes every renderer and
				// object that uses that material, not just this one.
				mat = renderers[i].sharedMaterial;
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
		// Reverses the getter: bounds 2×1×4 and a requested size of 4×1×2 give scale 2×1×0.5.
		set
		{ 
			// Set a size.
			transform.localScale = new Vector3(value.x/startingBounds.size.x, value.y/startingBounds.size.y, value.z/startingBounds.size.z);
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
            // Lifted 0.05 up while the getter returns the raw position, so setting (0,0,0) reads
            // back as (0,0.05,0).
            transform.position = value + Vector3.up * 0.05f;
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
			// Writes the recorded RGB back, so a color applied through Color is replaced here. A
			// recorded alpha of 0.8 at visibility 0.5 gives 0.4.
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
				// Alpha uses the stored, clamped visibility.
				color.a = defaultColors[renderers[i].sharedMaterial].a * visibility;		
				renderers[i].sharedMaterial.SetColor(materialColorPorperty, color);
			}
		}
	}
}
