// Stand-in for the Unity engine's UnityEngine.Object: names, instance ids, Destroy/DestroyImmediate,
// Instantiate (deep copy of a hierarchy with references inside the copy remapped), DontDestroyOnLoad,
// FindObjectsOfType, and Unity's null semantics for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		// Objects made at run time get negative instance ids, as in Unity (-2, -4, ...).
		static int s_nextId;
		[NonSerialized] internal int m_id = s_nextId -= 2;
		[NonSerialized] internal bool m_destroyed;
		string m_name = "";

		public string name
		{
			get => this is Component c && !ReferenceEquals(c.m_go, null) ? c.m_go.m_name : m_name;
			set { if (this is Component c && !ReferenceEquals(c.m_go, null)) c.m_go.m_name = value; else m_name = value; }
		}
		internal string m_nameRaw { get => m_name; set => m_name = value; }
		public int GetInstanceID() => m_id;
		public override int GetHashCode() => m_id;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
		public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			World.pendingDestroys.Add((obj, Time.time + Mathf.Max(0f, t)));
		}
		public static void DestroyImmediate(Object obj) => World.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (IsNull(go)) return;
			go = go.transform.root.gameObject;
			go.m_ddol = true;
			go.SetSceneTree(SceneManagement.SceneManager.ddolHandle);
		}

		public static T Instantiate<T>(T original) where T : Object => (T)World.Instantiate(original, null, false, null, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)World.Instantiate(original, parent, worldPositionStays, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)World.Instantiate(original, null, false, position, rotation);

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object FindObjectOfType(Type type) => World.FindObjects(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type) => World.FindObjects(type).ToArray();
	}

	// The engine's one static world: scene objects, behaviours, coroutines, invokes and deferred destroys.
	internal static class World
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<(MonoBehaviour mb, string method, float due, float rate)> invokes = new List<(MonoBehaviour, string, float, float)>();
		internal static List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
		internal static Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
		internal static bool inFrame;
		internal static int phase; // 0 before end of frame, 1 end of frame

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (var go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) yield return go;
				foreach (var c in go.m_comps.ToArray())
					if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- lifecycle ----
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo FindMethod(Type t, string name, int args)
		{
			var key = (t, name, args);
			if (s_methods.TryGetValue(key, out var m)) return m;
			for (var ty = t; ty != null && ty != typeof(Object); ty = ty.BaseType)
			{
				m = ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
				if (m != null) break;
			}
			return s_methods[key] = m;
		}

		// Calls a message method on a component (0 or 1 argument); a returned IEnumerator runs as a coroutine.
		internal static bool Call(Component c, string name, object arg = null, bool hasArg = false)
		{
			var t = c.GetType();
			MethodInfo m = null;
			if (hasArg)
			{
				m = FindMethod(t, name, 1);
				if (m != null && arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) m = null;
			}
			object[] args = null;
			if (m != null) args = new[] { arg };
			else if ((m = FindMethod(t, name, 0)) != null) args = Array.Empty<object>();
			else if (!hasArg && (m = FindMethod(t, name, 1)) != null)
			{
				var pt = m.GetParameters()[0].ParameterType;
				args = new[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
			}
			if (m == null) return false;
			try
			{
				var r = m.Invoke(c, args);
				if (r is IEnumerator e && c is MonoBehaviour mb && !mb.m_destroyed) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, c); }
			catch (Exception ex) { Debug.LogException(ex, c); }
			return true;
		}

		// Brings a component's lifecycle in line with its object's state (Awake, OnEnable, OnDisable).
		internal static void Refresh(Component c)
		{
			if (c.m_destroyed || !(c is MonoBehaviour mb)) return;
			var go = c.m_go;
			bool live = go.activeInHierarchy;
			if (live && !mb.m_awoken)
			{
				mb.m_awoken = true;
				Call(mb, "Awake");
				if (mb.m_destroyed) return;
				live = go.activeInHierarchy;
			}
			bool run = live && mb.m_Enabled;
			if (run && !mb.m_running) { mb.m_running = true; Call(mb, "OnEnable"); }
			else if (!run && mb.m_running)
			{
				mb.m_running = false;
				Call(mb, "OnDisable");
			}
			if (!mb.m_destroyed && !go.activeInHierarchy) StopCoroutines(mb, null);
		}
		internal static void RefreshTree(GameObject go)
		{
			if (go.m_destroyed) return;
			foreach (var c in go.m_comps.ToArray()) Refresh(c);
			foreach (var ch in go.m_transform.m_children.ToArray()) RefreshTree(ch.m_go);
		}

		internal static void Register(GameObject go, int scene)
		{
			go.m_template = false;
			go.m_scene = scene;
			objects.Add(go);
			foreach (var c in go.m_comps) if (c is MonoBehaviour mb) behaviours.Add(mb);
			foreach (var ch in go.m_transform.m_children) Register(ch.m_go, scene);
		}
		internal static void Unregister(GameObject go)
		{
			go.m_template = true;
			objects.Remove(go);
			foreach (var c in go.m_comps) if (c is MonoBehaviour mb) { behaviours.Remove(mb); StopCoroutines(mb, null); }
			foreach (var ch in go.m_transform.m_children) Unregister(ch.m_go);
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (var co in coroutines.ToArray())
				if (co.owner == mb && (which == null || which(co))) co.Stop();
		}

		// ---- destruction ----
		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (obj is GameObject go)
			{
				var all = new List<GameObject>();
				Collect(go, all);
				foreach (var g in all)
					foreach (var c in g.m_comps.ToArray())
						if (c is MonoBehaviour mb && mb.m_running) { mb.m_running = false; Call(mb, "OnDisable"); }
				foreach (var g in all)
					foreach (var c in g.m_comps.ToArray())
						if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) Call(mb, "OnDestroy");
				foreach (var g in all)
				{
					foreach (var c in g.m_comps) Kill(c);
					g.m_destroyed = true;
					objects.Remove(g);
				}
				var p = go.m_transform.m_parent;
				if (p != null) { p.m_children.Remove(go.m_transform); go.m_transform.m_parent = null; }
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.m_running) { mb.m_running = false; Call(mb, "OnDisable"); }
					if (mb.m_awoken && !mb.m_destroyed) Call(mb, "OnDestroy");
				}
				Kill(c);
				c.m_go.m_comps.Remove(c);
			}
			else obj.m_destroyed = true;
		}
		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (var ch in go.m_transform.m_children) Collect(ch.m_go, all);
		}
		static void Kill(Component c)
		{
			c.m_destroyed = true;
			if (c is MonoBehaviour mb)
			{
				behaviours.Remove(mb);
				StopCoroutines(mb, null);
				invokes.RemoveAll(i => i.mb == mb);
			}
		}

		// ---- Instantiate ----
		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (!(original is GameObject) && !(original is Component))
			{
				var o = original is Material mat ? new Material(mat) : (Object)NewInstance(original.GetType());
				map[original] = o;
				CopyFields(original, o, map);
				o.m_nameRaw = original.m_nameRaw + "(Clone)";
				return o;
			}
			var src = original as GameObject ?? ((Component)original).m_go;
			var copy = CloneTree(src, map);
			foreach (var kv in map.ToArray())
				if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
			copy.m_nameRaw = src.m_nameRaw + "(Clone)";
			var t = copy.m_transform; var st = src.m_transform;
			if (parent == null || worldStays)
			{
				t.m_LocalPosition = st.position; t.m_LocalRotation = st.rotation; t.m_LocalScale = st.lossyScale;
			}
			if (parent != null) t.Attach(parent, worldStays);
			if (pos.HasValue) t.position = pos.Value;
			if (rot.HasValue) t.rotation = rot.Value;
			if (parent == null || !parent.m_go.m_template)
			{
				Register(copy, parent != null ? parent.m_go.m_scene : SceneManagement.SceneManager.TargetHandle);
				RefreshTree(copy);
			}
			return original is GameObject ? copy : (Object)map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var dst = new GameObject(src.m_nameRaw, src.m_transform is RectTransform);
			map[src] = dst; map[src.m_transform] = dst.m_transform;
			dst.m_active = src.m_active; dst.m_tag = src.m_tag; dst.m_layer = src.m_layer;
			foreach (var c in src.m_comps)
			{
				if (c is Transform) continue;
				var nc = (Component)NewInstance(c.GetType());
				nc.m_go = dst; dst.m_comps.Add(nc); map[c] = nc;
			}
			foreach (var ch in src.m_transform.m_children)
			{
				var cc = CloneTree(ch.m_go, map);
				cc.m_transform.m_parent = dst.m_transform; dst.m_transform.m_children.Add(cc.m_transform);
			}
			return dst;
		}
		internal static object NewInstance(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (Exception) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
		}

		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] FieldsOf(Type type)
		{
			if (s_fields.TryGetValue(type, out var f)) return f;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!fi.IsNotSerialized && !fi.IsInitOnly && !typeof(Delegate).IsAssignableFrom(fi.FieldType)) list.Add(fi);
			return s_fields[type] = list.ToArray();
		}
		static readonly object Keep = new object();
		// Copies the fields as Unity's serializer would, with references to copied objects remapped.
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
		{
			foreach (var f in FieldsOf(src.GetType()))
			{
				var v = CloneValue(f.GetValue(src), map, depth);
				if (!ReferenceEquals(v, Keep)) f.SetValue(dst, v);
			}
		}
		static object CloneValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (depth > 10) return Keep;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { var e = CloneValue(a.GetValue(i), map, depth + 1); na.SetValue(ReferenceEquals(e, Keep) ? null : e, i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) { var c = CloneValue(e, map, depth + 1); nl.Add(ReferenceEquals(c, Keep) ? null : c); }
				return nl;
			}
			if (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System"))
			{
				if (map.TryGetValue(v, out var done)) return done;
				var n = NewInstance(t); map[v] = n;
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return Keep;
		}
	}
}
