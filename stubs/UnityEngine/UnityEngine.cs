// Stand-in for the Unity engine: a plain version of the types and members the game's scripts call.
// It keeps the loaded level, the clock, the input and what OnGUI draws; the host (example/) builds
// the levels and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }
		public bool destroyed;
		static readonly List<(float at, Object owner, Action run)> due = new List<(float, Object, Action)>();

		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		internal Object Clone() { return (Object)MemberwiseClone(); }

		internal static void Later(float time, Object owner, Action run) { due.Add((Time.time + time, owner, run)); }

		// Runs what Invoke and Destroy(o, t) left for later once its game time has come.
		public static void RunDue() {
			foreach (var d in due.Where(d => d.at <= Time.time).ToList()) {
				due.Remove(d);
				if (d.owner) d.run();
			}
		}

		public static void Destroy(Object o, float time) { Later(time, o, () => Destroy(o)); }

		public static void Destroy(Object o) {
			var g = o as GameObject;
			if (!g) return;
			GameObject.level.Remove(g);
			foreach (var x in g.Tree().ToList()) {
				foreach (var b in x.components.OfType<MonoBehaviour>()) b.Call("OnDestroy");
				x.destroyed = true;
				x.components.ForEach(c => c.destroyed = true);
			}
		}

		public static Object Instantiate(Object o, Vector3 position, Quaternion rotation) {
			var copy = (GameObject)Instantiate(o);
			copy.transform.position = position;
			return copy;
		}

		// Copies a GameObject with its components and children and points the copies' references
		// at the copies.
		public static Object Instantiate(Object o) {
			var map = new Dictionary<Object, Object>();
			var copy = ((GameObject)o).Copy(map);
			foreach (var c in map.Values.OfType<Component>())
				for (var t = c.GetType(); t != null; t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object r && map.TryGetValue(r, out var n)) f.SetValue(c, n);
			GameObject.level.Add(copy);
			return copy;
		}

		public static T FindObjectOfType<T>() where T : Object {
			return GameObject.All().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
		}
	}

	public class GameObject : Object {
		// The loaded level's top objects; a new GameObject joins it.
		public static List<GameObject> level = new List<GameObject>();
		public string tag = "Untagged";
		public List<Component> components = new List<Component>();
		public List<GameObject> children = new List<GameObject>();

		public GameObject(string name) {
			this.name = name;
			AddComponent<Transform>();
			level.Add(this);
		}

		public Transform transform { get { return GetComponent<Transform>(); } }

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public IEnumerable<GameObject> Tree() { return children.SelectMany(c => c.Tree()).Prepend(this); }

		public static IEnumerable<GameObject> All() { return level.ToList().SelectMany(g => g.Tree()); }

		internal GameObject Copy(Dictionary<Object, Object> map) {
			var copy = (GameObject)Clone();
			map[this] = copy;
			copy.components = components.Select(c => (Component)(map[c] = c.Clone())).ToList();
			copy.children = children.Select(c => c.Copy(map)).ToList();
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component {
		public Vector3 position, localScale = new Vector3(1, 1, 1);
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		// Runs the script's method of that name, when it has one, as the engine's messages do.
		public object Call(string method, params object[] args) {
			var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m == null ? null : m.Invoke(this, args);
		}

		public void Invoke(string method, float time) { Later(time, this, () => Call(method)); }

		// Runs the coroutine through at once: a WWW that it yields has already finished.
		public void StartCoroutine(IEnumerator routine) { while (routine.MoveNext()) { } }

		public void StartCoroutine(string method) { StartCoroutine((IEnumerator)Call(method)); }
	}

	public class Camera : Behaviour {
		public static Camera main { get { return GameObject.All().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(); } }

		// A screen point is the world's x,y; the camera looks along +z.
		public Ray ScreenPointToRay(Vector3 p) { return new Ray { origin = new Vector3(p.x, p.y, transform.position.z) }; }
	}

	public struct Ray { public Vector3 origin; }

	public struct RaycastHit { public Collider collider; }

	public static class Physics {
		// The nearest collider whose box holds the ray's x,y and lies within maxDistance along z.
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) {
			Vector3 o = ray.origin;
			hit = new RaycastHit {
				collider = GameObject.All().Select(g => g.GetComponent<Collider>()).Where(c => c != null).Where(c => {
					Vector3 p = c.transform.position;
					return Math.Abs(p.x - o.x) <= c.size.x / 2 && Math.Abs(p.y - o.y) <= c.size.y / 2 && p.z >= o.z && p.z - o.z <= maxDistance;
				}).OrderBy(c => c.transform.position.z).FirstOrDefault()
			};
			return hit.collider != null;
		}
	}

	public class Collider : Component { public Vector3 size = new Vector3(4, 2, 1); }

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
	}

	public class Material : Object {
		public Texture mainTexture;
		public Color color;
		public void SetColor(string property, Color c) { color = c; }
	}

	public class Texture : Object { }

	public class GUISkin : Object { }

	public class GUIText : Component { }

	public class TextMesh : Component { public string text; }

	public class AudioSource : Component {
		public bool isPlaying;
		public float volume = 1;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public enum RigidbodyConstraints { None }

	public enum ForceMode { Impulse }

	// Forces are recorded, not simulated.
	public class Rigidbody : Component {
		public RigidbodyConstraints constraints;
		public Vector3 force;
		public void AddForce(Vector3 f, ForceMode mode) { force = f; }
	}

	public class AnimationState { public float speed = 1, length = 1; }

	// Clips move nothing by themselves; isPlaying holds for length/speed s of game time.
	public class Animation : Behaviour {
		public Dictionary<string, AnimationState> clips = new Dictionary<string, AnimationState>();
		public string clip;
		float end;

		public AnimationState this[string name] { get { return clips[name]; } }

		public void Play(string name) {
			clip = name;
			end = Time.time + clips[name].length / clips[name].speed;
		}

		public bool isPlaying { get { return Time.time < end; } }

		public float remaining { get { return Math.Max(0, end - Time.time); } }
	}

	public struct Vector2 {
		public float x, y;
		public static readonly Vector2 zero;
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
	}

	public struct Quaternion { public static readonly Quaternion identity; }

	public struct Color {
		public float r, g, b;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf {
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	// The host advances the clock each frame: deltaTime is the frame time times timeScale.
	public static class Time {
		public static float deltaTime, timeScale = 1, timeSinceLevelLoad, time;
	}

	public enum KeyCode { Mouse0, Space, Escape }

	// The keys down and the pointer, set by the host for one frame.
	public static class Input {
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
	}

	public static class Screen {
		public static int width = 1280, height = 720;
	}

	public static class SystemInfo {
		public static string deviceName { get { return Environment.MachineName; } }
	}

	// Kept in memory for the run.
	public static class PlayerPrefs {
		static readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public static float GetFloat(string key) { float v; values.TryGetValue(key, out v); return v; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	// The host loads the pending level after the frame, and ends when quit is set.
	public static class Application {
		public static string loadedLevelName, pending;
		public static bool quit;
		public static void LoadLevel(string name) { pending = name; }
		public static void Quit() { quit = true; }
	}

	// Keeps what OnGUI draws for the host's screen; typed is the text typed this frame.
	public static class GUI {
		public static GUISkin skin;
		public static List<(string kind, Rect rect, string text)> drawn = new List<(string, Rect, string)>();
		public static string typed;

		static string Draw(string kind, Rect r, string text) {
			drawn.Add((kind, r, text));
			return text;
		}

		public static void Box(Rect r, string text) { Draw("Box", r, text); }

		public static void Label(Rect r, string text) { Draw("Label", r, text); }

		// True when the frame's click falls in the rect (GUI y runs down from the top).
		public static bool Button(Rect r, string text) {
			Draw("Button", r, text);
			float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
			return Input.GetKeyDown(KeyCode.Mouse0) && x >= r.x && x <= r.x + r.width && y >= r.y && y <= r.y + r.height;
		}

		public static string TextField(Rect r, string text, int maxLength) {
			if (typed != null) text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
			return Draw("TextField", r, text);
		}

		public static Vector2 BeginScrollView(Rect r, Vector2 position, Rect view) { return position; }

		public static void EndScrollView() { }
	}

	// An HTTP GET through HttpClient, which honours http_proxy; text is the body, or "" when the
	// request fails.
	public class WWW {
		static readonly HttpClient client = new HttpClient();
		public string text = "";

		public WWW(string url) {
			try { text = client.GetStringAsync(url).Result; }
			catch (Exception e) { Debug.Log("WWW " + url + ": " + e.GetBaseException().Message); }
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}
