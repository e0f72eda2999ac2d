/*
 * Shows a waypoint with two particle systems and switches between them by color instead of
 * tinting. particles[0] loops as the idle effect while particles[1] stays hidden. Setting Color to
 * exactly green stops the loop and shows particles[1], exactly yellow restores the idle state, and
 * other colors change nothing. At least two systems must be assigned.
 */
using UnityEngine;

public class ParticleWaypointVisualCircle : WaypointVisual
{
	public Color defaultColor;
	public ParticleSystem[] particles;
	public bool allowColorChanges;
	
	private Color color; // color for (re)generating particles color.
	private Bounds startingBounds;
	
	private float visibility = 1.0f;
	
	protected string materialColorPorperty = "_TintColor";
	
	protected virtual void Awake()
	{
		transform.localScale = Vector3.one;
		
		particles[0].loop = true;
		particles[0].enableEmission = true;
		particles[0].gameObject.SetActive(true);
		particles[1].gameObject.SetActive(false);
	}
	
	//COORDINATES IN WORLD SPACE
	
	public override Vector3 Size
	{
		get
		{
			return Vector3.one;
		}
		// Size is fixed: the setter ignores its value and the getter always returns one.
		set
		{
			// Set a size.
			transform.localScale = Vector3.one;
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
			// Enabling always returns to the idle state, whatever color was last set.
			if(value)
			{
				particles[0].loop = true;
				particles[0].enableEmission = true;
				particles[0].gameObject.SetActive(true);
				particles[1].gameObject.SetActive(false);
			}
			gameObject.SetActive(value);
		}
	}
	
	private void SetParticleVisibility(float visibility)
	{
	}

	private void SetParticleColor(Color col)
	{
		// Without allowColorChanges the particles change state only through Awake and Enabled.
		if( allowColorChanges )
		{
			if(col == Color.green)
			{
				particles[0].loop = false;
				particles[0].enableEmission = false;
				particles[1].gameObject.SetActive(true);
			}
			else if(col == Color.yellow)
			{
				particles[0].loop = true;
				particles[0].enableEmission = true;
				particles[0].gameObject.SetActive(true);
				particles[1].gameObject.SetActive(false);
			}
		}
	}
}
