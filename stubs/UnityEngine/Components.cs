// Stand-in for the Unity engine's rendering, particle and physics components: plain data holders
// with the members the game's scripts call. Nothing is drawn and no physics is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Texture mainTexture;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			mainTexture = source.mainTexture;
		}

		public Color GetColor(string propertyName)
		{
			Color color;
			colors.TryGetValue(propertyName, out color);
			return color;
		}

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
	}

	public class Renderer : Component
	{
		Material instance;

		public Material sharedMaterial;
		/// <summary>The box the renderer draws in, in its object's own space.</summary>
		public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

		/// <summary>On first use the renderer gets its own copy, which becomes its shared material.</summary>
		public Material material
		{
			get
			{
				if (instance == null || instance != sharedMaterial)
				{
					sharedMaterial = instance = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
				}
				return instance;
			}
		}

		/// <summary>The world box around the transformed local bounds.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 min = localBounds.min, max = localBounds.max;
				var world = new Bounds(transform.TransformPoint(min), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
				}
				return world;
			}
		}
	}

	public class SpriteRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool loop = true;
		public bool enableEmission = true;
	}

	public class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	/// <summary>Its velocity is set by the host; nothing moves it.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class ExecuteInEditMode : Attribute { }

	public class HideInInspector : Attribute { }

	public class SerializeField : Attribute { }

	public abstract class PropertyAttribute : Attribute { }
}

namespace AOT
{
	public class MonoPInvokeCallbackAttribute : System.Attribute
	{
		public MonoPInvokeCallbackAttribute(System.Type type) { }
	}
}
