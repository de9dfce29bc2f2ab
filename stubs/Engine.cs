// A plain stand-in for the Unity engine: objects, components, a frame loop, coroutines, PlayerPrefs
// and the few engine types that the scripts call. It renders nothing and plays no sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public class Object {
		public virtual string name { get; set; }

		public static T FindObjectOfType<T>() where T : Object {
			return GameObject.liveComponents.OfType<T>().FirstOrDefault();
		}

		// There are no scene loads here, so nothing is destroyed.
		public static void DontDestroyOnLoad(Object target) { }
	}

	public class Sprite : Object { }
	public class Texture : Object { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		/// <summary>
		/// Only each object's own activeSelf counts here, so components under an inactive parent
		/// still tick, unlike Unity, where they stop with the parent.
		/// </summary>
		internal static IEnumerable<Component> liveComponents => all.Where(g => g.activeSelf).SelectMany(g => g.components);
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		public GameObject gameObject => this;

		// As in Unity, passing typeof(RectTransform) makes a UI object.
		public GameObject(string name, params Type[] types) {
			this.name = name;
			all.Add(this);
			transform = (Transform)Need(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			foreach (Type t in types) {
				Need(t);
			}
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				Need(r.type);
			}
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		Component Need(Type type) {
			return components.Find(type.IsInstanceOfType) ?? AddComponent(type);
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value) {
			if (activeSelf && !value) {
				foreach (Behaviour b in components.OfType<Behaviour>().Where(b => b.enabled)) {
					b.Disabled();
				}
			}
			activeSelf = value;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component {
		List<Transform> children = new List<Transform>();
		Vector3 angles;

		public int childCount => children.Count;

		public Transform GetChild(int index) {
			return children[index];
		}

		public Transform Find(string name) {
			return children.Find(c => c.name == name);
		}

		public void SetParent(Transform parent) {
			// The old parent keeps this child, and a null parent throws here, unlike Unity, which
			// moves the child and treats null as unparenting.
			parent.children.Add(this);
		}

		// Rotations are not composed through parents; angles read back in [0, 360) as in Unity.
		public Vector3 localEulerAngles {
			get => angles;
			set => angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
		}

		public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }

		static float Wrap(float a) {
			return (a % 360f + 360f) % 360f;
		}
	}

	public class RectTransform : Transform { }

	public class Behaviour : Component {
		bool isEnabled = true;

		public bool enabled {
			get => isEnabled;
			set {
				if (isEnabled && !value && gameObject.activeSelf) {
					// Disabling a component clears its coroutines here, unlike Unity, where they
					// stop only when the object is deactivated or the component destroyed.
					Disabled();
				}
				isEnabled = value;
			}
		}

		internal virtual void Disabled() { }
		internal virtual void Tick() { }
	}

	public class MonoBehaviour : Behaviour {
		List<IEnumerator> routines = new List<IEnumerator>();
		bool started;

		// The routine runs to its first yield at once, then resumes once a frame, whatever it yields.
		public void StartCoroutine(IEnumerator routine) {
			if (routine.MoveNext()) {
				routines.Add(routine);
			}
		}

		public void StartCoroutine(string methodName) {
			StartCoroutine((IEnumerator)Call(methodName));
		}

		object Call(string methodName) {
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m?.Invoke(this, null);
		}

		internal override void Tick() {
			if (!started) {
				started = true;
				// Awake and OnEnable are never called in this stub, unlike Unity, which calls them
				// when a component is added or enabled.
				Call("Start");
			}
			Call("Update");
		}

		internal override void Disabled() {
			routines.Clear();
			Call("OnDisable");
		}

		internal void Resume() {
			foreach (IEnumerator r in routines.ToArray()) {
				if (routines.Contains(r) && !r.MoveNext()) {
					routines.Remove(r);
				}
			}
		}
	}

	public class WaitForEndOfFrame { }

	/// <summary>The stand-in's own frame loop, not a Unity call: what the engine's player loop does.</summary>
	public static class Engine {
		public static void Run(float seconds, float frameLength = 0.02f) {
			for (int frame = Mathf.RoundToInt(seconds / frameLength); frame > 0; frame--) {
				Time.deltaTime = frameLength;
				Time.time += frameLength;
				List<Behaviour> live = GameObject.liveComponents.OfType<Behaviour>().Where(b => b.enabled).ToList();
				foreach (Behaviour b in live) {
					b.Tick();
				}
				foreach (MonoBehaviour m in live.OfType<MonoBehaviour>()) {
					m.Resume();
				}
			}
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Values live only in memory for the process, unlike Unity, which saves them so they
		/// survive a restart.
		/// </summary>
		static Dictionary<string, object> keys = new Dictionary<string, object>();

		static T Get<T>(string key, T defaultValue) {
			return keys.TryGetValue(key, out object v) && v is T value ? value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { keys[key] = value; }
		public static void SetString(string key, string value) { keys[key] = value; }
		public static void DeleteKey(string key) { keys.Remove(key); }
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static int Range(int min, int max) {
			return random.Next(min, max);
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
	}

	public static class Mathf {
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	}

	public static class Application {
		public static bool runInBackground;
	}

	public static class Input {
		/// <summary>Not a Unity member: the host holds a button down by setting its entry.</summary>
		public static bool[] heldButtons = new bool[3];

		public static bool GetMouseButton(int button) {
			return heldButtons[button];
		}
	}

	public struct Keyframe {
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>Straight lines between keys; Unity's tangents are not modelled.</summary>
	public class AnimationCurve {
		Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate(float time) {
			for (int i = 1; i < keys.Length; i++) {
				Keyframe a = keys[i - 1], b = keys[i];
				if (time < b.time) {
					return time <= a.time ? a.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
				}
			}
			return keys[keys.Length - 1].value;
		}
	}

	// There are no animation clips here, so a trigger changes nothing.
	public class Animator : Behaviour {
		public void SetTrigger(string name) { }
	}

	public class AudioSource : Behaviour {
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Nothing ends playback here, so isPlaying stays true until Pause, unlike Unity, where it
		/// turns false when the clip finishes.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
	}
}
