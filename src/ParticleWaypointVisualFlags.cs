using UnityEngine;

/// <summary>
/// Colours through particle start colours. Size and position come from the left flag and their
/// setters do nothing.
/// </summary>
public class ParticleWaypointVisualFlags : WaypointVisual
{
	public Color defaultColor;
	public Color NextWay;
	public Color ActiveWay;

	private Color color; // color for (re)generating particles color.
	
	private float visibility = 1.0f;
	private float[] fullAlphas; // each system's start alpha at full visibility
	
	public ParticleSystem[] particles = new ParticleSystem[3];
	
	void Awake()
	{
		fullAlphas = System.Array.ConvertAll(particles, p => p.startColor.a);
	}
	
	//COORDINATES IN WORLD SPACE
	
	public void SetParticlesActive(bool isActive)
	{
		for(int i = 0; i < particles.Length; i++)
		{
			particles[i].gameObject.SetActive(isActive);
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
			// Returns the first system's start colour, not the stored value.
			return particles[0].startColor;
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

	/// <summary>
	/// Requires a WaypointFlagsDestroyer on the same object.
	/// </summary>
	public override Vector3 Size { get { return this.GetComponent<WaypointFlagsDestroyer>().FlagLeft.transform.localScale; } set {} }

	public override Vector3 Position { get { return this.GetComponent<WaypointFlagsDestroyer>().FlagLeft.transform.position; }
		set
		{
		} 
	}
	
	private void SetParticleVisibility(float visibility)
	{
		for(int i = 0; i < particles.Length; i++)
		{
			var color = particles[i].startColor;
			// Scales the full alpha, so calls do not compound.
			color.a = fullAlphas[i] * visibility;
			particles[i].startColor = color;
		}
	}
	
	public void SetParticleColor(Color color)
	{
		for(int i = 0; i < particles.Length; i++)
		{
			var newColor = color;
			// Keeps the full alpha times the visibility, so recolouring does not undo fading.
			newColor.a = fullAlphas[i] * visibility;
			particles[i].startColor = newColor;
		}
	}
}
