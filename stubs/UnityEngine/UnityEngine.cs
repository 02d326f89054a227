// A stand-in for Unity, which is a whole engine and is not rebuilt here: only the types and members
// the game's scripts call, each doing at its plainest what the scripts rely on, plus the few that
// example/ needs to play the host's part (the scene's objects, the click, the requested level).
using System.Collections.Generic;

namespace UnityEngine {

	public class Object {
		public virtual string name { get; set; }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = Copy((GameObject)original, null);
			copy.transform.localPosition = position;
			return copy;
		}

		// copies the object with its children and its components' field values
		static GameObject Copy (GameObject original, Transform parent) {
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.activeSelf = original.activeSelf;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			foreach (Component c in original.components) {
				if (c is Transform) continue;
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			foreach (Transform child in original.transform.children) Copy(child.gameObject, copy.transform);
			return copy;
		}

		// takes the object and its children out of the scene
		public static void Destroy (Object obj) {
			GameObject g = obj as GameObject;
			if (g == null) return;
			g.transform.parent = null;
			foreach (Transform t in g.WithChildren()) GameObject.all.Remove(t.gameObject);
		}

		// the components of type T on active objects
		public static T[] FindObjectsOfType<T> () where T : Component {
			List<T> found = new List<T>();
			foreach (GameObject g in GameObject.all.ToArray()) {
				if (g.activeInHierarchy) found.AddRange(g.GetComponents<T>());
			}
			return found.ToArray();
		}
	}

	public class GameObject : Object {
		// every object of the loaded scene; the host clears it when it loads another
		public static List<GameObject> all = new List<GameObject>();

		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Renderer renderer => GetComponent<Renderer>();
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();

		public void SetActive (bool value) {
			activeSelf = value;
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T> () where T : Component {
			T[] found = GetComponents<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public T[] GetComponents<T> () where T : Component {
			List<T> found = new List<T>();
			foreach (Component c in components) {
				if (c is T) found.Add((T)c);
			}
			return found.ToArray();
		}

		internal List<Transform> WithChildren () {
			List<Transform> found = new List<Transform>() { transform };
			foreach (Transform child in transform.children) found.AddRange(child.gameObject.WithChildren());
			return found;
		}

		// by name, or by a path such as "main_camera/splat"; active objects only
		public static GameObject Find (string name) {
			string[] path = name.Split(new char[] { '/' }, 2);
			foreach (GameObject g in all) {
				if (!g.activeInHierarchy || g.name != path[0]) continue;
				if (path.Length == 1) return g;
				Transform t = g.transform.Find(path[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			foreach (GameObject g in all) {
				if (g.activeInHierarchy && g.tag == tag) return g;
			}
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => GetComponent<Renderer>();
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public Animation animation => GetComponent<Animation>();

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
	}

	public class Transform : Component {
		public Vector3 localPosition;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Transform parent {
			get => parentTransform;
			set {
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Transform root => parent == null ? this : parent.root;

		// no rotation or scale: a position is the sum of the local positions up the parents
		public Vector3 position {
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		// by a path of child names such as "basket_parent/basket"
		public Transform Find (string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild (string name) {
			return Find(name);
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	public class TextMesh : Component {
		public string text = "";
	}

	// blank placeholders for art, sound and animation
	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class AnimationClip : Object {
	}

	// keeps the clips and the one playing; nothing moves
	public class Animation : Behaviour {
		public AnimationClip clip;
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

		public void AddClip (AnimationClip clip, string newName) {
			// a new table, so that an instantiated copy does not share its original's
			clips = new Dictionary<string, AnimationClip>(clips);
			clips[newName] = clip;
		}

		public void Play (string animation) {
			clip = clips[animation];
		}
	}

	// there is no sound device
	public class AudioSource : Behaviour {
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
		}

		public static void PlayClipAtPoint (AudioClip clip, Vector3 position) {
		}
	}

	// 2D physics is the host's part: it tells the egg when it enters a trigger
	public class Collider2D : Behaviour {
	}

	public class BoxCollider2D : Collider2D {
	}

	public class Rigidbody2D : Component {
		public bool isKinematic;
		public Vector2 velocity;

		// mass 1, one fixed step
		public void AddForce (Vector2 force) {
			velocity = velocity + force * Time.fixedDeltaTime;
		}
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider {
		public Vector3 size = new Vector3(1, 1, 0);
	}

	public struct Ray {
		public Vector3 origin;
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public class Camera : Behaviour {
		public static Camera main {
			get {
				GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
				return g == null ? null : g.GetComponent<Camera>();
			}
		}

		// a screen point is measured in world units from the camera's centre; the ray runs along +z
		public Ray ScreenPointToRay (Vector3 position) {
			return new Ray() { origin = transform.position + new Vector3(position.x, position.y, 0) };
		}
	}

	public static class Physics {
		// the nearest enabled box collider of an active object that the ray passes through
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float distance) {
			hitInfo = new RaycastHit();
			float nearest = distance;
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>()) {
				Vector3 p = box.transform.position;
				float z = p.z - ray.origin.z;
				if (box.enabled && System.Math.Abs(ray.origin.x - p.x) <= box.size.x / 2 && System.Math.Abs(ray.origin.y - p.y) <= box.size.y / 2 && z >= 0 && z <= nearest) {
					nearest = z;
					hitInfo.collider = box;
				}
			}
			return hitInfo.collider != null;
		}
	}

	// the host sets the click for one frame
	public static class Input {
		public static bool mouseButtonUp;
		public static Vector3 mousePosition;

		public static bool GetMouseButtonUp (int button) {
			return button == 0 && mouseButtonUp;
		}
	}

	public static class Time {
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime => fixedDeltaTime * timeScale;
	}

	// the host loads the requested level at the end of the frame
	public static class Application {
		public static string[] levelNames = new string[0];
		public static int loadedLevel;
		public static int requestedLevel = -1;

		public static void LoadLevel (int index) {
			requestedLevel = index;
		}

		public static void LoadLevel (string name) {
			LoadLevel(System.Array.IndexOf(levelNames, name));
		}
	}

	// kept in a text file in the working folder, a "key=value" line each
	public static class PlayerPrefs {
		const string path = "PlayerPrefs.txt";

		static Dictionary<string, int> Load () {
			Dictionary<string, int> prefs = new Dictionary<string, int>();
			if (!System.IO.File.Exists(path)) return prefs;
			foreach (string line in System.IO.File.ReadAllLines(path)) {
				int at = line.LastIndexOf('=');
				prefs[line.Substring(0, at)] = int.Parse(line.Substring(at + 1));
			}
			return prefs;
		}

		public static bool HasKey (string key) {
			return Load().ContainsKey(key);
		}

		public static int GetInt (string key) {
			int value;
			return Load().TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt (string key, int value) {
			Dictionary<string, int> prefs = Load();
			prefs[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> p in prefs) lines.Add(p.Key + "=" + p.Value);
			System.IO.File.WriteAllLines(path, lines);
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		// the upper bound is excluded
		public static int Range (int min, int max) {
			return random.Next(min, max);
		}
	}

	public static class Mathf {
		public static float Sign (float f) {
			return f >= 0 ? 1 : -1;
		}

		// half to even
		public static float Round (float f) {
			return (float)System.Math.Round(f);
		}
	}

	public struct Vector2 {
		public float x;
		public float y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 up => new Vector2(0, 1);

		public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator * (Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector3 (Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

		// t is clamped to 0..1
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
			t = System.Math.Clamp(t, 0, 1);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	public struct Quaternion {
		public static Quaternion identity => new Quaternion();
	}

	public class HideInInspector : System.Attribute {
	}
}
