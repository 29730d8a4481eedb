// Stand-in for the Unity engine, not the engine: only the members these scripts call, run the way the
// engine runs them (Awake, Start, Update, Invoke, coroutines, scene loads) and driven by the host through
// Engine.Run. No rendering, no physics simulation, no audio.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		const float FrameTime = 0.1f;
		internal static double time;
		internal static bool loading;
		internal static int sceneToLoad = -1;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();

		// Plays frames for that much game time, at least one.
		public static void Run(float seconds = 0)
		{
			do Frame(); while ((seconds -= FrameTime) > 0.001f);
		}

		// Destroys every object, kept ones too, with what they had pending.
		public static void Reset()
		{
			objects.ToList().ForEach(Object.Destroy);
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			sceneToLoad = -1;
		}

		static void Frame()
		{
			time += FrameTime;
			var live = objects.Where(o => o && o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList();
			foreach (var b in live.Where(b => !b.started).ToList()) {
				b.started = true;
				b.Call("Start");
			}
			foreach (var b in live.Where(b => b && b.gameObject.activeInHierarchy))
				b.Call("Update");
			foreach (var i in invokes.Where(i => i.due <= time + 0.001).ToList()) {
				invokes.Remove(i);
				if (i.target)
					i.target.Call(i.method);
			}
			// Coroutines of an inactive object keep stepping here; Unity stops them when the
			// object is deactivated.
			foreach (var c in coroutines.ToList())
				if (!c.owner || !c.routine.MoveNext())
					coroutines.Remove(c);
			if (sceneToLoad >= 0)
				Load();
		}

		static void Load()
		{
			foreach (var o in objects.Where(o => !o.kept && o.transform.parent == null).ToList())
				Object.Destroy(o);
			objects.RemoveAll(o => !o);
			Application.loadedLevel = sceneToLoad;
			sceneToLoad = -1;
			loading = true;
			SceneManager.sceneBuilder?.Invoke(Application.loadedLevel);
			loading = false;
			foreach (var o in objects.ToList())
				Wake(o);
		}

		// Awake for the scripts of an object, and of its children, that are active and not yet awake.
		internal static void Wake(GameObject o)
		{
			if (loading || !o.activeInHierarchy)
				return;
			foreach (var b in o.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList()) {
				b.awoken = true;
				b.Call("Awake");
			}
			foreach (var child in o.transform.children.ToList())
				Wake(child.gameObject);
		}
	}

	public class Object
	{
		internal bool destroyed;

		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		public static void Destroy(GameObject obj)
		{
			// Destroys at once here; Unity defers destruction until after the current Update loop.
			obj.destroyed = true;
			obj.components.ForEach(c => c.destroyed = true);
			obj.transform.children.ForEach(c => Destroy(c.gameObject));
		}

		public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
	}

	public class GameObject : Object
	{
		public string name;
		/// <summary>
		/// Any tag string is accepted here; Unity throws when a tag is not defined.
		/// </summary>
		public string tag = "Untagged";
		internal bool activeSelf = true, kept;
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		public GameObject()
		{
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			activeSelf = value;
			Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			Engine.Wake(this);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public static GameObject Find(string name) => Engine.objects.Find(o => o && o.activeInHierarchy && o.name == name);

		// Calls the named method, with its argument if one is given, on each of the object's scripts.
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
				b.Call(methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		internal void Call(string method, object arg = null) =>
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, arg == null ? null : new[] { arg });

		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

		// Runs to the first yield now, then one step a frame.
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
				Engine.coroutines.Add((this, routine));
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		internal readonly List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }

		public void SetParent(Transform p)
		{
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
		}

		public Transform GetChild(int index) => children[index];
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => default;
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static bool operator ==(Vector3 a, Vector3 b) => Distance(a, b) < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public static float Distance(Vector3 a, Vector3 b) => (float)System.Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
		public override bool Equals(object other) => other is Vector3 v && this == v;
		public override int GetHashCode() => 0;
	}

	public struct Color { }

	public class Shader { }

	public class Material
	{
		public Color color;

		public Material(Shader shader) { }
	}

	public class Sprite { }

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class AudioClip { }

	// No audio device: Play has nothing to play on.
	public class AudioSource : Component
	{
		public AudioClip clip;

		public void Play() { }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Rigidbody2D : Component
	{
		public float gravityScale = 1;
	}

	public class Collider2D : Component { }

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points;
	}

	// Nothing renders: the line keeps its settings and vertex count only.
	public class LineRenderer : Component
	{
		public float startWidth, endWidth;
		public Material material;
		public int positionCount;
		public bool useWorldSpace = true;

		public void SetPositions(Vector3[] positions) { }
	}

	public class Camera
	{
		public static readonly Camera main = new Camera();

		// 100 screen pixels to a world unit, the screen's origin at the world's.
		public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x / 100, position.y / 100, position.z);
	}

	// Set by the host: the left button held and the pointer's screen position.
	public static class Input
	{
		public static bool mouseHeld;
		public static Vector3 mousePosition;

		/// <summary>
		/// Only the left button is ever held here; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	// No physics engine: a line cast hits nothing.
	public static class Physics2D
	{
		public static RaycastHit2D Linecast(Vector3 start, Vector3 end) => default;
	}

	public class WaitForEndOfFrame { }

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var value) ? value : defaultValue;
		public static void SetInt(string key, int value) => ints[key] = value;
		public static void DeleteAll() => ints.Clear();
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Debug
	{
		public static void Log(object message) => System.Console.WriteLine(message);
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }

		public static void LoadLevel(int index) => SceneManager.LoadScene(index);
		/// <summary>
		/// Only logs here; a built Unity player closes.
		/// </summary>
		public static void Quit() => Debug.Log("Application: quit");
		public static void OpenURL(string url) => Debug.Log("Application: open " + url);
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Set by the host: builds the objects of the scene with that index.
		public static System.Action<int> sceneBuilder;

		// The scene loads at the end of the frame.
		public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		public float fillAmount = 1;
	}

	public class Button : Component
	{
		public bool interactable = true;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static readonly EventSystem current = new EventSystem();

		// Set by the host: whether the pointer is over a UI element.
		public bool pointerOverUI;

		public bool IsPointerOverGameObject() => pointerOverUI;
	}
}
