// Stand-in for the Unity engine (no registry serves it): objects, components, messages,
// Instantiate and Destroy, coroutines and the frame loop, just enough for the game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum HideFlags { None, DontSave = 52 }

	public class Object
	{
		public string name;
		public HideFlags hideFlags;
		internal bool destroyed;
		internal static List<Object> doomed = new List<Object>();

		public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;

		public static void Destroy(Object o) { if (o != null) doomed.Add(o); }
		public static void DontDestroyOnLoad(GameObject o) => o.transform.root.gameObject.kept = true;
		public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();

		/// <summary>
		/// Only a GameObject can be cloned in this stub, since any other Object fails the cast in
		/// Clone. Unity also accepts a component, clones its whole object and returns the copy's
		/// component.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Clone(original, null, g => { g.transform.position = position; g.transform.rotation = rotation; });
		}

		static T Clone<T>(T original, Transform parent, Action<GameObject> place) where T : Object
		{
			var map = new Dictionary<object, object>();
			var go = ((GameObject)(Object)original).Copy(map);
			foreach (var pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			go.name = original.name + "(Clone)";
			go.transform.SetParent(parent, false);
			place?.Invoke(go);
			GameObject.Wake(go);
			return (T)(Object)go;
		}

		// Unity's serializer: public fields are copied, references into the copied hierarchy point at
		// the copy, lists, arrays and [Serializable] classes are copied, null lists and arrays are empty.
		internal static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (var f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
		}

		static object CopyValue(object v, Type t, Dictionary<object, object> map)
		{
			if (v == null)
				return t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : typeof(IList).IsAssignableFrom(t) ? Activator.CreateInstance(t) : null;
			if (v is Object)
				return map.TryGetValue(v, out var m) ? m : v;
			if (v is Array a)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map), i);
				return n;
			}
			if (v is IList l)
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var e in l) n.Add(CopyValue(e, t.GetGenericArguments()[0], map));
				return n;
			}
			if (v.GetType().IsClass && !(v is string) && v.GetType().IsDefined(typeof(SerializableAttribute), false))
			{
				var n = Activator.CreateInstance(v.GetType());
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}

		internal virtual void Kill() => destroyed = true;
	}

	public sealed class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool active = true, kept;
		public string tag = "Untagged";
		// A prefab is an asset: never active itself, only its clones are.
		public bool prefab;

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			all.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;
		public bool activeInHierarchy => !destroyed && !prefab && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			active = value;
			Wake(this);
		}

		internal static void Wake(GameObject g)
		{
			if (!SceneManager.loading && g.activeInHierarchy)
				foreach (var m in g.GetComponentsInChildren<MonoBehaviour>()) m.Wake();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			CopyFields(c, c, new Dictionary<object, object>());
			if (c is MonoBehaviour m && !SceneManager.loading && activeInHierarchy) m.Wake();
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T[] GetComponentsInChildren<T>()
		{
			return components.OfType<T>().Concat(transform.children.Where(c => c.gameObject.active).SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

		public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);
		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (var m in GetComponents<MonoBehaviour>()) received |= m.Call(method, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Console.Error.WriteLine("SendMessage " + method + " has no receiver!");
		}

		internal GameObject Copy(Dictionary<object, object> map)
		{
			var c = new GameObject(name) { tag = tag, active = active };
			map[this] = c;
			map[transform] = c.transform;
			foreach (var k in components.Skip(1))
			{
				var n = (Component)Activator.CreateInstance(k.GetType());
				n.gameObject = c;
				c.components.Add(n);
				map[k] = n;
			}
			foreach (Transform t in transform) t.gameObject.Copy(map).transform.SetParent(c.transform, false);
			return c;
		}

		internal override void Kill()
		{
			base.Kill();
			all.Remove(this);
			transform.parent?.children.Remove(transform);
			foreach (Transform t in transform) t.gameObject.Kill();
			// No OnDestroy is sent to the scripts here, unlike Unity's Destroy.
			foreach (var c in components) c.Kill();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public bool CompareTag(string t) => gameObject.tag == t;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public void SendMessage(string method, object value, SendMessageOptions options) => gameObject.SendMessage(method, value, options);
		internal virtual void Tick(float dt) { }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public static void print(object message) => Console.WriteLine(message);

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this, routine = routine };
			Coroutine.all.Add(c);
			c.Step();
			return c;
		}

		internal void Wake()
		{
			// Only Awake is sent in this stub. OnEnable, and OnDisable on SetActive(false), are
			// never called, unlike Unity.
			if (!awoken) { awoken = true; Call("Awake"); }
		}

		// Calls a method of this script by name, private ones too; a method without parameters
		// ignores the value.
		internal bool Call(string method, object value = null)
		{
			var mi = GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (mi == null) return false;
			mi.Invoke(this, BindingFlags.DoNotWrapExceptions, null, mi.GetParameters().Length == 0 ? null : new[] { value }, null);
			return true;
		}
	}

	public class Coroutine
	{
		internal static List<Coroutine> all = new List<Coroutine>();
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		float resume_at;
		int frame;

		internal void Step()
		{
			frame = Time.frameCount;
			if (!routine.MoveNext()) { all.Remove(this); return; }
			// Only WaitForSeconds delays past the next frame here. Any other yielded value, a
			// nested IEnumerator or a Coroutine included, resumes one frame later, while Unity
			// first runs a yielded coroutine to its end.
			resume_at = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
		}

		internal static void Run()
		{
			foreach (var c in all.ToList())
			{
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy) all.Remove(c);
				else if (Time.frameCount > c.frame && Time.time >= c.resume_at) c.Step();
			}
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform>();

		public Transform parent { get; private set; }
		public Transform root => parent == null ? this : parent.root;
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			// Position and rotation are composed without scale, which this Transform lacks, unlike
			// Unity's.
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}
		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}
		/// <summary>
		/// eulerAngles can only be set here; Unity can also read it.
		/// </summary>
		public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * new Vector3(0, 0, 1);
		public Vector3 right => rotation * new Vector3(1, 0, 0);
		public Vector3 up => rotation * Vector3.up;
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			var pos = position;
			var rot = rotation;
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; }
		}

		public Transform Find(string path)
		{
			var t = this;
			foreach (var n in path.Split('/'))
				if ((t = t.children.FirstOrDefault(c => c.gameObject.name == n)) == null) break;
			return t;
		}

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	// What the host does in Unity's place: runs frames and clears the world between runs.
	// FixedUpdate runs once for each physics step of Time.fixedDeltaTime that the frame has reached.
	public static class Host
	{
		static float physics_time;

		public static void Frame(float dt = 1 / 60f)
		{
			Time.unscaledDeltaTime = dt;
			Time.time += dt;
			Time.frameCount++;
			SceneManager.LoadPending();
			foreach (var m in Scripts()) if (!m.started) { m.started = true; m.Call("Start"); }
			Time.deltaTime = Time.fixedDeltaTime;
			for (physics_time += dt; physics_time >= Time.fixedDeltaTime; physics_time -= Time.fixedDeltaTime)
				foreach (var m in Scripts()) m.Call("FixedUpdate");
			Time.deltaTime = dt;
			// No LateUpdate is sent after Update, unlike Unity.
			foreach (var m in Scripts()) m.Call("Update");
			foreach (var g in GameObject.all.Where(g => g.activeInHierarchy).ToList())
				foreach (var c in g.components.ToList()) c.Tick(dt);
			Coroutine.Run();
			Input.EndFrame();
			var doomed = Object.doomed.ToList();
			Object.doomed.Clear();
			foreach (var o in doomed) o.Kill();
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds; t += 1 / 60f) Frame();
		}

		public static void Reset()
		{
			physics_time = Time.fixedDeltaTime;
			foreach (var g in GameObject.all.ToList()) g.Kill();
			SceneManager.sceneLoaded = null;
			Coroutine.all.Clear();
			Object.doomed.Clear();
		}

		static IEnumerable<MonoBehaviour> Scripts()
		{
			foreach (var g in GameObject.all.ToList())
				foreach (var m in g.GetComponents<MonoBehaviour>())
					if (m.enabled && g.activeInHierarchy && !m.destroyed) yield return m;
		}
	}
}
