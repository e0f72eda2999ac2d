// Stand-in for the Unity engine's scene objects: Object, GameObject, Component, Transform and
// MonoBehaviour, with the life cycle the game's scripts rely on (Awake, Start, Update, OnDestroy,
// coroutines, messages). Not the engine: no physics, rendering or serialization.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null, as in the engine.
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		/// <summary>
		/// Equals is reference identity in this stub, so a destroyed object is not Equals(null),
		/// unlike Unity, whose Object.Equals follows the same null-or-destroyed rule as ==.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Clones the object's whole GameObject: public and [SerializeField] fields are copied,
		/// references into the copied hierarchy point at the copies, then Awake runs.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var copies = new Dictionary<Object, Object>();
			GameObject copy = source.Clone(copies);
			copy.name = source.name + "(Clone)";
			foreach (Object component in copies.Values.ToArray())
			{
				if (component is Component) Engine.Remap(component, copies);
			}
			copy.Wake();
			return (T)copies[original];
		}

		/// <summary>
		/// Destruction happens during this call: awoken scripts get OnDestroy, children and
		/// components are removed, and the object compares equal to null as soon as Destroy
		/// returns, unlike Unity, which delays Destroy until the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject) ((GameObject)obj).DestroyObject();
			else if (obj is Component) ((Component)obj).gameObject.DestroyComponent((Component)obj);
			else if (obj != null) obj.destroyed = true;
		}

		/// <summary>First component of the type on an active scene object; prefabs are not seen.</summary>
		public static Object FindObjectOfType(Type type)
		{
			return Engine.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool inScene;
		bool active = true;

		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name = "GameObject") : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			if (inScene) Engine.scene.Add(this);
			transform = new Transform { gameObject = this };
			components.Add(transform);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return inScene && !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds [RequireComponent] types first; Awake runs now if the object is active.</summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);
			}
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			Wake();
			return component;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		/// <summary>Components of this object and all below it, inactive ones included.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			// Unity's overload without arguments leaves out components on inactive GameObjects, so
			// code that works with this stub can find fewer components under the engine.
			return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		/// <summary>Activating runs the pending Awake calls; deactivating stops coroutines, as in the engine.</summary>
		public void SetActive(bool value)
		{
			active = value;
			if (value) Wake();
			else foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>()) behaviour.StopAllCoroutines();
		}

		/// <summary>Calls the method on every script of this object that has it.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				Engine.Invoke(behaviour, methodName, value);
			}
		}

		internal void Wake()
		{
			if (!activeInHierarchy) return;
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				if (behaviour.awoken || behaviour.destroyed) continue;
				behaviour.awoken = true;
				Engine.Invoke(behaviour, "Awake");
			}
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Wake();
		}

		internal GameObject Clone(Dictionary<Object, Object> copies)
		{
			var copy = new GameObject(name, true) { layer = layer, active = active };
			copies[this] = copy;
			copies[transform] = copy.transform;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component component in components.Skip(1))
			{
				var clone = (Component)Activator.CreateInstance(component.GetType());
				Engine.CopyFields(component, clone);
				clone.gameObject = copy;
				copy.components.Add(clone);
				copies[component] = clone;
			}
			foreach (Transform child in transform.children) child.gameObject.Clone(copies).transform.Reparent(copy.transform, false);
			return copy;
		}

		internal void DestroyObject()
		{
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyObject();
			foreach (Component component in components.ToArray()) DestroyComponent(component);
			destroyed = true;
			Engine.scene.Remove(this);
			if (transform.parent != null) transform.parent.children.Remove(transform);
		}

		internal void DestroyComponent(Component component)
		{
			var behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				behaviour.StopAllCoroutines();
				if (behaviour.awoken && !behaviour.destroyed) Engine.Invoke(behaviour, "OnDestroy");
			}
			component.destroyed = true;
			components.Remove(component);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting the parent keeps the world pose.</summary>
		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

		public void SetParent(Transform value, bool worldPositionStays)
		{
			Reparent(value, worldPositionStays);
			gameObject.Wake();
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if (parentTransform != null) point = parentTransform.InverseTransformPoint(point);
			Vector3 p = Quaternion.Inverse(localRotation) * (point - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		internal void Reparent(Transform value, bool worldPositionStays)
		{
			Vector3 worldPosition = position, scale = lossyScale;
			Quaternion worldRotation = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
			}
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		/// <summary>Starts the coroutine method of that name, so StopCoroutine(name) can stop it.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = Engine.FindMethod(GetType(), methodName);
			return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
	}
}
