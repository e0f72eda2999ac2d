/*
 * A tinted-renderer waypoint visual that also spawns an outline frame sized to its starting
 * bounds. Awake measures bounds at unit scale and adds the frame. It then gives each distinct
 * original material its own copy and records that copy's tint, which Visibility scales by alpha.
 * The Color setter only stores its value, so material colors follow Visibility alone.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ParticleWaypointVisualBuoy : WaypointVisual
{
	public Renderer[] renderers;
	public FrameVisualSquare frame;
	
	private Color color;
	public Color defaultColor;
	public bool allowColorChanges;
	Dictionary<Material, Color> defaultColors;
	Bounds startingBounds;

	private float visibility = 1.0f;

	protected string materialColorPorperty = "_TintColor";

	GameObject CreateOutline(Bounds bounds)
	{
		if(frame != null)
		{
			FrameVisualSquare outline = Instantiate(frame);
			outline.transform.localRotation = Quaternion.identity;
			outline.Size = bounds.size;
			outline.name = "OutlineFrame";
			outline.transform.localPosition = Vector3.zero;
			// World position and rotation are set before parenting, and assigning transform.parent
			// keeps the world pose, so the frame ends up aligned with the buoy; the local values
			// set above are overwritten.
			outline.transform.position = transform.position;
			outline.transform.rotation = transform.rotation;
			outline.transform.parent = this.transform;
			return outline.gameObject;
		}
		
		return null;
	}

	protected virtual void Awake()
	{
		// Set a scale.
		transform.localScale = Vector3.one;
		startingBounds = ParkingGame.Util.CalculateObjectBounds(gameObject);

		// Runs after bounds are taken, so the frame does not enlarge startingBounds.
		CreateOutline(startingBounds);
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
				// Renderer.material creates a copy for this renderer and assigns it. Later
				// renderers that had the same original material are pointed at that copy, so the
				// copy is both the defaultColors key and what sharedMaterial returns in
				// SetParticleVisibility.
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
		// Height uses the requested value directly as scale instead of dividing by bounds height:
		// bounds 2×3×2 and size 4×1×4 give scale 2×1×2.
		set
		{ 
			// Set a size.
			transform.localScale = new Vector3(value.x/startingBounds.size.x, value.y / 1.0f, value.z/startingBounds.size.z);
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
			var color = defaultColors[renderers[i].sharedMaterial];
			color.a *= visibility;
			renderers[i].sharedMaterial.SetColor(materialColorPorperty, color);
		}
	}
}
