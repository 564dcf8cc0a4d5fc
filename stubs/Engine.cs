// Stands in for the Unity engine: only the members that the game's scripts, the example and the tests call.
// It is not Unity. Engine is the host's side: it runs frames and clears the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {

		public const float frame = 0.02f;
		public static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(float due, float repeat, Action act)> timers = new List<(float, float, Action)>();

		internal static void At(float delay, float repeat, Action act)
		{
			timers.Add((Time.fixedTime + delay, repeat, act));
		}

		//Runs frames for the given seconds, one frame at the least: Start once, Update, then what is due
		public static void Run(float seconds)
		{
			for (int n = Math.Max(1, (int)Math.Round(seconds / frame)); n > 0; n--)
			{
				var live = objects.FindAll(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(b => b.enabled).ToList();
				foreach (var b in live.Where(b => !b.started))
				{
					b.started = true;
					b.Call("Start");
				}
				foreach (var b in live)
					b.Call("Update");
				foreach (var t in timers.FindAll(t => t.due <= Time.fixedTime + 0.001f))
				{
					timers.Remove(t);
					if (t.repeat > 0)
						timers.Add((t.due + t.repeat, t.repeat, t.act));
					t.act();
				}
				Time.fixedTime += frame;
			}
		}

		public static void Clear()
		{
			objects.ForEach(g => g.SetActive(false));
			objects.Clear();
			timers.Clear();
			Time.fixedTime = 0;
			Application.loadedLevelName = null;
		}
	}

	public class Object {

		public string name;

		public static T FindObjectOfType<T>() where T : Object
		{
			return Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}

		/// <summary>
		/// Unity copies the original with its components and children. This stub instead makes a
		/// new empty GameObject that takes only the name plus "(Clone)" and joins the scene.
		/// </summary>
		public static GameObject Instantiate(GameObject original)
		{
			return new GameObject(original.name + "(Clone)");
		}
	}

	public class GameObject : Object {

		public string tag = "Untagged";
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;
		readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (value == activeSelf)
				return;
			activeSelf = value;
			// Only this object's own enabled behaviours get OnEnable or OnDisable here. Unity also
			// calls them on children whose activeInHierarchy changes.
			foreach (var b in GetComponents<Behaviour>().Where(b => b.enabled))
				b.Call(value ? "OnEnable" : "OnDisable");
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		/// <summary>
		/// Unity calls Awake on a new behaviour before OnEnable; this stub never calls Awake.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			if (c is Behaviour && activeInHierarchy)
				c.Call("OnEnable");
			return c;
		}

		/// <summary>
		/// Components without the method are skipped silently. Unity, by default, logs an error
		/// when no component receives the message.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (var c in GetComponents<MonoBehaviour>())
				c.Call(methodName, value);
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.Find(g => g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object {

		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		internal void Call(string method, params object[] args)
		{
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
		}
	}

	public class Transform : Component {

		/// <summary>
		/// This is a plain field: unlike Unity's world position, it does not follow a parent's
		/// movement.
		/// </summary>
		public Vector3 position;
		public Transform parent { get; private set; }
		readonly List<Transform> children = new List<Transform>();

		public int childCount => children.Count;

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void SetParent(Transform p)
		{
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
		}
	}

	public class Behaviour : Component {

		bool on = true;

		public bool enabled {
			get => on;
			set {
				if (value == on)
					return;
				on = value;
				if (gameObject.activeInHierarchy)
					Call(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour {

		internal bool started;

		public static void print(object message)
		{
			Console.WriteLine(message);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.At(time, 0, () => Call(methodName));
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.At(time, repeatRate, () => Call(methodName));
		}

		//Runs the routine up to its first yield; it goes on when the frame's time reaches the wait
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
				Engine.At((routine.Current as WaitForSeconds)?.seconds ?? 0, 0, () => StartCoroutine(routine));
		}
	}

	public class WaitForSeconds {

		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public record struct Vector3(float x, float y, float z) {

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public static class Random {

		static readonly System.Random random = new System.Random();

		public static Vector3 insideUnitSphere {
			get {
				while (true)
				{
					var v = new Vector3(next(), next(), next());
					if (v.x * v.x + v.y * v.y + v.z * v.z <= 1)
						return v;
				}
			}
		}

		static float next() => (float)random.NextDouble() * 2 - 1;
	}

	public static class Time {

		public static float timeScale = 1;
		public static float fixedTime { get; internal set; }
		/// <summary>
		/// Always 0.02 s per frame times timeScale, whereas in Unity it follows the real frame
		/// time.
		/// </summary>
		public static float deltaTime => Engine.frame * timeScale;
	}

	//Saved in a file in the working folder, read at first use, written on Save
	public static class PlayerPrefs {

		const string file = "PlayerPrefs.txt";
		static readonly Dictionary<string, float> prefs = File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture))
			: new Dictionary<string, float>();

		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) ? (int)v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => prefs.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetFloat(string key, float value) => prefs[key] = value;
		public static void DeleteAll() => prefs.Clear();

		public static void Save()
		{
			File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));
		}
	}

	public static class Resources {

		//The level prefabs are art, not shipped: a blank placeholder named after the path, outside the scene
		public static Object Load(string path)
		{
			var placeholder = new GameObject(path);
			Engine.objects.Remove(placeholder);
			return placeholder;
		}
	}

	public static class Application {

		public static string loadedLevelName { get; internal set; }

		//Changing scenes is the host's: this records the scene asked for
		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			Console.WriteLine("LoadLevel " + name);
		}
	}

	public class Material : Object { }
	public class Renderer : Component { public Material[] sharedMaterials; }
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }
	public class Rigidbody : Component { public bool isKinematic; }
	public class Collider : Component { }
	public class LensFlare : Behaviour { }

	public class AudioSource : Behaviour {

		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}

namespace UnityEngine.UI {

	public class Text : Behaviour { public string text; }
	public class Image : Behaviour { }
	public class Button : Behaviour { }
}
