// Stand-in for the Unity engine's player loop and its static services (Time, Screen,
// Application, Debug, LayerMask, Resources), plus the host side that the engine itself would be:
// Engine.Step plays one frame and Engine.Reset clears the scene. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> scene = new List<GameObject>();
		static List<Coroutine> routines = new List<Coroutine>();
		static int frame;

		/// <summary>
		/// Plays one frame of the given real seconds: time advances, then Start, Update, the
		/// coroutines due and last the end-of-frame coroutines run.
		/// </summary>
		public static void Step(float seconds)
		{
			frame++;
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += seconds;
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				if (behaviour.started || !behaviour.gameObject.activeInHierarchy) continue;
				behaviour.started = true;
				Invoke(behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in Behaviours())
			{
				if (behaviour.gameObject.activeInHierarchy && !behaviour.destroyed) Invoke(behaviour, "Update");
			}
			foreach (Coroutine routine in routines.ToArray())
			{
				if (routine.frame < frame && !(routine.wait is WaitForEndOfFrame) && Time.time >= routine.until) Resume(routine);
			}
			foreach (Coroutine routine in routines.ToArray())
			{
				if (routine.wait is WaitForEndOfFrame) Resume(routine);
			}
		}

		/// <summary>Destroys every scene object and restores time, screen and layers.</summary>
		public static void Reset()
		{
			try
			{
				foreach (GameObject root in scene.Where(o => o.transform.parent == null).ToArray()) root.DestroyObject();
			}
			finally
			{
				scene.Clear();
				routines.Clear();
				Resources.loaded.Clear();
				LayerMask.layers.Clear();
				Time.timeScale = 1;
				Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0;
				Screen.SetResolution(1024, 768, true);
			}
		}

		/// <summary>A prefab: an object outside the scene, which only Instantiate brings in.</summary>
		public static GameObject Prefab(string name)
		{
			return new GameObject(name, false);
		}

		static MonoBehaviour[] Behaviours()
		{
			return scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToArray();
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				if (method != null) return method;
			}
			return null;
		}

		/// <summary>Calls a script's message method by name, with the argument if it takes one.</summary>
		internal static void Invoke(MonoBehaviour target, string name, object arg = null)
		{
			MethodInfo method = FindMethod(target.GetType(), name);
			if (method == null) return;
			try
			{
				method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var coroutine = new Coroutine { owner = owner, routine = routine, name = name };
			routines.Add(coroutine);
			Resume(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine routine in routines.Where(r => r.owner == owner && (name == null || r.name == name)).ToArray())
			{
				routine.stopped = true;
				routines.Remove(routine);
			}
		}

		static void Resume(Coroutine coroutine)
		{
			if (!coroutine.routine.MoveNext() || coroutine.stopped)
			{
				routines.Remove(coroutine);
				return;
			}
			coroutine.frame = frame;
			coroutine.wait = coroutine.routine.Current;
			var seconds = coroutine.wait as WaitForSeconds;
			coroutine.until = seconds == null ? 0 : Time.time + seconds.seconds;
		}

		internal static void CopyFields(object source, object target)
		{
			foreach (FieldInfo field in Fields(source.GetType()).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
			{
				field.SetValue(target, field.GetValue(source));
			}
		}

		/// <summary>Points a copy's fields that hold objects of the copied hierarchy at their copies.</summary>
		internal static void Remap(object target, Dictionary<Object, Object> copies)
		{
			foreach (FieldInfo field in Fields(target.GetType()))
			{
				object value = field.GetValue(target);
				Object copy;
				if (value is Object && copies.TryGetValue((Object)value, out copy)) field.SetValue(target, copy);
				var array = value as Object[];
				if (array != null && array.Any(o => o != null && copies.ContainsKey(o)))
				{
					var mapped = (Object[])array.Clone();
					for (int i = 0; i < mapped.Length; i++)
					{
						if (mapped[i] != null && copies.TryGetValue(mapped[i], out copy)) mapped[i] = copy;
					}
					field.SetValue(target, mapped);
				}
			}
		}

		/// <summary>The instance fields a script type declares, up to Component.</summary>
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (; type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return field;
			}
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal object wait;
		internal int frame;
		internal float until;
		internal bool stopped;
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForFixedUpdate : YieldInstruction { }

	public class WaitForEndOfFrame : YieldInstruction { }

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class LayerMask
	{
		internal static Dictionary<string, int> layers = new Dictionary<string, int>();

		/// <summary>User layers are numbered from 8 in order of first use.</summary>
		public static int NameToLayer(string layerName)
		{
			int layer;
			if (!layers.TryGetValue(layerName, out layer)) layers[layerName] = layer = 8 + layers.Count;
			return layer;
		}
	}

	/// <summary>
	/// Loads from the Resources folders copied beside the program: an image gives a Texture named by
	/// its path, a .prefab file (component type names, one a line) a prefab GameObject.
	/// </summary>
	public static class Resources
	{
		internal static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object found;
			if (loaded.TryGetValue(path, out found)) return found;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(file + ".prefab"))
			{
				GameObject prefab = Engine.Prefab(Path.GetFileName(path));
				foreach (string line in File.ReadAllLines(file + ".prefab").Where(l => l.Trim().Length > 0))
				{
					prefab.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(line.Trim())).First(t => t != null));
				}
				found = prefab;
			}
			else if (File.Exists(file + ".png"))
			{
				found = new Texture { name = path };
			}
			return loaded[path] = found;
		}
	}
}
