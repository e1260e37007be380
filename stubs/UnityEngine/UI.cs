// Stand-in for Unity's UI, events, event system, scene manager and the post-processing helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	// A call set up in the scene (the inspector's OnClick list): a script's public method by name.
	[Serializable]
	public class PersistentCall
	{
		public MonoBehaviour target;
		public string method;
		public object argument;
	}

	[Serializable]
	public class UnityEvent
	{
		public List<PersistentCall> calls = new List<PersistentCall>();
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => listeners.Add(call);
		public void AddPersistentListener(MonoBehaviour target, string method, object argument = null)
		{
			calls.Add(new PersistentCall { target = target, method = method, argument = argument });
		}

		public void Invoke()
		{
			foreach (var c in calls.ToList()) c.target.Call(c.method, c.argument);
			foreach (var l in listeners.ToList()) l();
		}
	}
}

namespace UnityEngine.UI
{
	public class Button : Behaviour
	{
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent();

		public void Select() => EventSystems.EventSystem.current.currentSelectedGameObject = gameObject;

		// A click from the host: only an interactable button on an active object answers.
		public void Press()
		{
			if (interactable && enabled && gameObject.activeInHierarchy) onClick.Invoke();
		}
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Text : Behaviour
	{
		public string text;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;
		public GameObject currentSelectedGameObject;
		// Set by the host while the pointer is over the UI.
		public bool pointerOverUI;

		void Awake() => current = this;
		public bool IsPointerOverGameObject() => pointerOverUI;
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene
	{
		public string name;
	}

	// Loading a scene drops the objects of the old one, except those kept by DontDestroyOnLoad,
	// builds the new one with the host's builder for its name, wakes it and raises sceneLoaded.
	public static class SceneManager
	{
		public static UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static bool loading;
		static Scene active;
		static string pending;

		public static Scene GetActiveScene() => active;

		public static void LoadScene(string name)
		{
			foreach (var g in GameObject.all.ToList())
				if (g.transform.parent == null && !g.kept) g.Kill();
			loading = true;
			try { builders.GetValueOrDefault(name)?.Invoke(); }
			finally { loading = false; }
			active = new Scene { name = name };
			foreach (var g in GameObject.all.ToList())
				if (g.transform.parent == null) GameObject.Wake(g);
			sceneLoaded?.Invoke(active, LoadSceneMode.Single);
		}

		// Completes on the next frame.
		public static void LoadSceneAsync(string name) => pending = name;

		internal static void LoadPending()
		{
			var name = pending;
			pending = null;
			if (name != null) LoadScene(name);
		}
	}
}

namespace UnityEngine.PostProcessing
{
	public static class GraphicsUtils
	{
		public static void Destroy(Object obj) => Object.Destroy(obj);
	}
}
