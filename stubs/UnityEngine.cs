// Stands in for the Unity engine: a plain frame loop, coroutines, scenes and the members that src/ and the start call; it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.routines.Add(c);
			// This runs to the first yield now. If it is started in Update and yields null, the
			// coroutine pass later in the same Run frame resumes it again; Unity waits for the
			// next frame.
			Engine.Resume(c);
			return c;
		}

		public void StopCoroutine(Coroutine c) { c.done = true; }
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double wake;
		internal bool done;
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class GameObject
	{
		public string name, tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;
		public List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// This only sets the flag; Unity also calls OnEnable or OnDisable, which this stub never
		/// sends.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T t) return t;
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		// A deep copy: references to objects inside the original point at their copies.
		public static GameObject Instantiate(GameObject original)
		{
			// Copies keep the original's name, where Unity appends (Clone). Their Awake also waits
			// for the next Wake, while Unity runs Awake inside Instantiate for an active copy.
			Dictionary<object, object> copies = new Dictionary<object, object>();
			GameObject copy = Copy(original, copies);
			foreach (KeyValuePair<object, object> pair in copies)
			{
				if (!(pair.Key is Component)) continue;
				foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					object value = f.GetValue(pair.Key);
					if (value is Array array)
					{
						Array items = (Array)array.Clone();
						for (int i = 0; i < items.Length; i++)
							items.SetValue(Mapped(items.GetValue(i), copies), i);
						value = items;
					}
					f.SetValue(pair.Value, Mapped(value, copies));
				}
			}
			return copy;
		}

		static object Mapped(object value, Dictionary<object, object> copies)
		{
			return value != null && copies.TryGetValue(value, out object copy) ? copy : value;
		}

		static GameObject Copy(GameObject original, Dictionary<object, object> copies)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			foreach (Component c in original.components)
			{
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = copy;
				copy.components.Add(n);
				copies[c] = n;
			}
			foreach (Transform child in original.transform)
				Copy(child.gameObject, copies).transform.parent = copy.transform;
			return copy;
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform mParent;
		List<Transform> children = new List<Transform>();
		public Vector3 localPosition;

		public Transform parent
		{
			get { return mParent; }
			// This keeps localPosition, so the world position shifts with the new parent; Unity's
			// parent setter keeps the world position instead.
			set
			{
				if (mParent != null) mParent.children.Remove(this);
				mParent = value;
				if (value != null) value.children.Add(this);
			}
		}

		/// <summary>
		/// Only offsets are summed here; Unity also applies the parents' rotation and scale.
		/// </summary>
		public Vector3 position { get { return parent == null ? localPosition : parent.position + localPosition; } }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public record struct Vector3(float x, float y, float z)
	{
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	}

	public record struct Vector2(float x, float y)
	{
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public record struct Rect(float x, float y, float width, float height);

	public class Texture
	{
		public string name;
	}

	public class BoxCollider2D : Behaviour
	{
		public Vector2 size;
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;

		public static Camera main
		{
			// The Camera's enabled flag is ignored here; Unity's Camera.main is the first enabled
			// camera tagged MainCamera.
			get { return Engine.objects.Find(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>(); }
		}

		// Orthographic: orthographicSize is half the height in world units of what the camera shows.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float height = 2 * orthographicSize, width = height * rect.width * Screen.width / (rect.height * Screen.height);
			Vector3 at = transform.position;
			return new Vector3((rect.x + ((p.x - at.x) / width + 0.5f) * rect.width) * Screen.width,
				(rect.y + ((p.y - at.y) / height + 0.5f) * rect.height) * Screen.height, p.z - at.z);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// This size is fixed, unlike Unity, which reports the real window.
		/// </summary>
		public static int width = 800, height = 600;
	}

	public static class GUI
	{
		public static List<Texture> drawn = new List<Texture>();
		public static void DrawTexture(Rect position, Texture image) { drawn.Add(image); }
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}

	public class ExecuteInEditMode : Attribute { }

	// The frame loop: the start and the tests drive game time with Run.
	public static class Engine
	{
		public const float step = 1f / 64;
		public static Action[] scenes;
		public static int scene = -1, next = -1;
		public static double time;
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Drops the scene's objects and builds scene n.
		public static void Load(int n)
		{
			next = -1;
			objects.Clear();
			routines.Clear();
			GUI.drawn.Clear();
			scene = n;
			Debug.Log("Loaded scene " + n);
			scenes[n]();
			Wake();
		}

		public static void Run(float seconds)
		{
			for (int frames = (int)Math.Round(seconds / step); frames > 0; frames--)
			{
				Wake();
				Time.deltaTime = step;
				time += step;
				Send("Update");
				foreach (Coroutine c in routines.ToArray())
				{
					if (c.done) continue;
					if (!c.owner.gameObject.activeInHierarchy) c.done = true;
					else if (time >= c.wake - 1e-6) Resume(c);
				}
				routines.RemoveAll(c => c.done);
				Send("LateUpdate");
				GUI.drawn.Clear();
				Send("OnGUI");
				if (next >= 0) Load(next);
			}
		}

		internal static void Resume(Coroutine c)
		{
			if (!c.routine.MoveNext()) c.done = true;
			else c.wake = time + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
		}

		// Awake once for each behaviour on an active object, then Start once for the enabled ones.
		static void Wake()
		{
			for (int k = 0; k < objects.Count; k++)
				foreach (Component c in objects[k].components.ToArray())
					if (c is MonoBehaviour b && !b.awoken && objects[k].activeInHierarchy)
					{
						b.awoken = true;
						Call(b, "Awake");
					}
			for (int k = 0; k < objects.Count; k++)
				foreach (Component c in objects[k].components.ToArray())
					if (c is MonoBehaviour b && b.awoken && !b.started && b.enabled && objects[k].activeInHierarchy)
					{
						b.started = true;
						Call(b, "Start");
					}
		}

		static void Send(string message)
		{
			foreach (GameObject o in objects.ToArray())
				foreach (Component c in o.components.ToArray())
					if (c is MonoBehaviour b && b.started && b.enabled && o.activeInHierarchy) Call(b, message);
		}

		static void Call(MonoBehaviour b, string message)
		{
			(Type, string) key = (b.GetType(), message);
			if (!methods.TryGetValue(key, out MethodInfo m))
				methods[key] = m = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	namespace SceneManagement
	{
		public static class SceneManager
		{
			// Takes effect at the end of the current frame.
			public static void LoadScene(int sceneBuildIndex) { Engine.next = sceneBuildIndex; }
		}
	}
}
