/*
 * Tints copies of its renderers' materials to show a column-shaped waypoint, using a color
 * property name that can be changed in the inspector. Awake resets scale, measures bounds with
 * CalculateObjectBoundsSR and records each material's tint. Visibility rescales that tint's alpha,
 * and Color, when allowed, swaps the RGB while keeping the faded alpha.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ParticleWaypointVisualColumn : WaypointVisual
{
	public Renderer[] renderers;
	public Color defaultColor;
	public bool allowColorChanges;
	
	Dictionary<Material, Color> defaultColors;
	
	Color color; // color for (re)generating particles color.
	Bounds startingBounds;
	
	private float visibility = 1.0f;
	
	/// <summary>
	/// Public and serialized, so an inspector value replaces the default before Awake reads it.
	/// </summary>
	public string materialColorPorperty = "_TintColor";
	
	protected virtual void Awake()
	{
		// Set a scale.
		transform.localScale = Vector3.one;
		startingBounds = ParkingGame.Util.CalculateObjectBoundsSR(gameObject);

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
				// Each distinct original material gets one copy, shared by the renderers that used
				// it; the copy is the key for later lookups.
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
			// Reports 89.5% of the scaled bounds, while the setter uses the full bounds: bounds 2
			// and a set size of 4 give scale 2 but a reported size of 3.58.
			return 0.895f * Vector3.Scale(startingBounds.size, transform.localScale);
		}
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
			gameObject.SetActive( value );
		}
	}
	
	private void SetParticleVisibility(float visibility)
	{
		for(int i = 0; i < renderers.Length; i++)
		{
			// Writes the recorded RGB back, so a color set through Color is replaced on the next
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
				// A recorded alpha of 0.6 at visibility 0.5 gives alpha 0.3 under the new color.
				color.a = defaultColors[renderers[i].sharedMaterial].a * visibility;		
				renderers[i].sharedMaterial.SetColor(materialColorPorperty, color);
			}
		}
	}
}
