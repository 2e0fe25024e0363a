// Stand-in for the Unity engine's GameObject, Component, Behaviour and MonoBehaviour: components,
// activity, tags, Find, SendMessage/BroadcastMessage (public and non-public methods), coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_comps = new List<Component>();
		[NonSerialized] internal Transform m_transform;
		[NonSerialized] internal bool m_template, m_ddol;
		[NonSerialized] internal int m_scene;
		internal bool m_active = true;
		internal string m_tag = "Untagged";
		internal int m_layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Type.EmptyTypes) { }
		public GameObject(string name, params Type[] components)
		{
			m_nameRaw = name;
			m_transform = components.Any(t => typeof(RectTransform).IsAssignableFrom(t)) ? new RectTransform() : new Transform();
			m_transform.m_go = this; m_comps.Add(m_transform);
			World.Register(this, SceneManagement.SceneManager.TargetHandle);
			foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}
		// A detached object (prefab template, or a copy being built).
		internal GameObject(string name, bool rect)
		{
			m_nameRaw = name; m_template = true;
			m_transform = rect ? new RectTransform() : new Transform();
			m_transform.m_go = this; m_comps.Add(m_transform);
		}

		public Transform transform => m_transform;
		public GameObject gameObject => this;
		public string tag { get => m_tag; set => m_tag = value ?? "Untagged"; }
		public bool CompareTag(string tag) => m_tag == tag;
		public bool activeSelf => m_active;
		public bool activeInHierarchy => m_active && !m_template && !m_destroyed && (m_transform.m_parent == null || m_transform.m_parent.m_go.activeInHierarchy);
		// Active in hierarchy; inside a prefab template, active within the template.
		internal bool ActiveForSearch => m_template ? m_active && (m_transform.m_parent == null || m_transform.m_parent.m_go.ActiveForSearch) : activeInHierarchy;
		public SceneManagement.Scene scene => new SceneManagement.Scene(m_scene);
		public void SetActive(bool value)
		{
			if (m_destroyed || m_active == value) return;
			m_active = value;
			World.RefreshTree(this);
		}
		internal void SetSceneTree(int handle)
		{
			m_scene = handle;
			foreach (var ch in m_transform.m_children) ch.m_go.SetSceneTree(handle);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (m_destroyed) return null;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			if (type == typeof(RectTransform) && !(m_transform is RectTransform))
			{
				// As in Unity, a RectTransform replaces the plain Transform, keeping place and hierarchy.
				var old = m_transform; var rt = new RectTransform { m_go = this, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale, m_parent = old.m_parent, m_children = old.m_children };
				foreach (var ch in rt.m_children) ch.m_parent = rt;
				if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
				m_comps[m_comps.IndexOf(old)] = rt; m_transform = rt;
				return rt;
			}
			if (typeof(Transform).IsAssignableFrom(type)) return GetComponent(type);
			var c = (Component)World.NewInstance(type);
			c.m_go = this;
			m_comps.Add(c);
			if (!m_template)
			{
				if (c is MonoBehaviour mb) World.behaviours.Add(mb);
				World.Refresh(c);
			}
			return c;
		}

		internal static bool Is(Component c, Type t) => !c.m_destroyed && t.IsInstanceOfType(c);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => m_comps.FirstOrDefault(c => Is(c, type));
		public T[] GetComponents<T>() => m_comps.Where(c => Is(c, typeof(T))).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
		public Component GetComponentInChildren(Type type, bool includeInactive) => InChildren(type, includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => InChildren(typeof(T), false).Cast<T>().ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		internal IEnumerable<Component> InChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !ActiveForSearch) yield break;
			foreach (var c in m_comps.ToArray()) if (Is(c, type)) yield return c;
			foreach (var ch in m_transform.m_children.ToArray())
				foreach (var c in ch.m_go.InChildren(type, includeInactive)) yield return c;
		}

		// Messages reach every script of an active object, public or not, with 0 or 1 argument.
		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver, false);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver, true);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options, false);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => SendMessage(methodName, value, options, true);
		void SendMessage(string methodName, object value, SendMessageOptions options, bool hasArg)
		{
			if (!Deliver(methodName, value, hasArg) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError($"SendMessage {methodName} has no receiver!");
		}
		internal bool Deliver(string methodName, object value, bool hasArg)
		{
			if (m_destroyed || !activeInHierarchy) return false;
			bool any = false;
			foreach (var c in m_comps.ToArray())
				if (!c.m_destroyed && c is MonoBehaviour) any |= World.Call(c, methodName, value, hasArg);
			return any;
		}

		static IEnumerable<GameObject> Live => World.objects.ToArray().Where(g => g.activeInHierarchy);
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (!name.Contains('/')) return Live.FirstOrDefault(g => g.m_nameRaw == name);
			bool rooted = name.StartsWith("/");
			var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var g in Live)
			{
				if (g.m_nameRaw != parts[0] || (rooted && g.m_transform.m_parent != null)) continue;
				if (parts.Length == 1) return g;
				var t = g.m_transform.Find(parts[1]);
				if (t != null && t.m_go.activeInHierarchy) return t.m_go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_go;
		public GameObject gameObject => m_go;
		public Transform transform => m_go?.m_transform;
		public T GetComponent<T>() => m_go.GetComponent<T>();
		public T[] GetComponents<T>() => m_go.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => m_go.GetComponentsInChildren<T>();
		public void SendMessage(string methodName) => m_go.SendMessage(methodName);
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set { if (m_Enabled == value) return; m_Enabled = value; if (m_go != null && !m_go.m_template) World.Refresh(this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_awoken, m_running, m_started;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = value != null ? World.FindMethod(GetType(), methodName, 1) : null;
			if (m == null) m = World.FindMethod(GetType(), methodName, 0) ?? World.FindMethod(GetType(), methodName, 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
				return null;
			}
			var args = m.GetParameters().Length == 1 ? new[] { value } : Array.Empty<object>();
			IEnumerator e;
			try { e = (IEnumerator)m.Invoke(this, args); }
			catch (System.Reflection.TargetInvocationException ex) { Debug.LogException(ex.InnerException, this); return null; }
			return StartCoroutine(e, methodName);
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			var co = new Coroutine(this, routine, methodName);
			if (m_destroyed || m_go == null || !m_go.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
				co.done = true;
				return co;
			}
			World.coroutines.Add(co);
			co.Run();
			return co;
		}
		public void StopCoroutine(IEnumerator routine) { if (routine != null) World.StopCoroutines(this, c => c.root == routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
		public void StopCoroutine(string methodName) => World.StopCoroutines(this, c => c.methodName == methodName);

		public void Invoke(string methodName, float time) => World.invokes.Add((this, methodName, Time.time + time, -1f));
	}

	// Stand-in for UnityEngine.ScriptableObject: a data asset object; Awake/OnEnable run at creation.
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)World.NewInstance(type);
			foreach (var n in new[] { "Awake", "OnEnable" })
				try { World.FindMethod(type, n, 0)?.Invoke(so, null); } catch (Exception e) { Debug.LogException(e); }
			return so;
		}
	}
}
