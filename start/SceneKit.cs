// The start program's generic scene filler: what the missing scene and prefab files would hold.
// Each serialized reference of the game's own components becomes a blank placeholder (a child named
// after the field with the component the field's type names, a prefab, or a blank asset), arrays are
// sized by a small table, and buttons are tk2dUIItems that send the handler's message.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class SceneKit
{
	/// <summary>The entry (scene, popup, overlay) a component is filled for: its "cam" and "curtain".</summary>
	public class Entry
	{
		public GameObject root, cam, curtain;
		public int slot;
		/// <summary>The editor's board runs to the bottom of the screen: its buttons fill the strip above the board's first row.</summary>
		public bool aboveBoard;
	}

	/// <summary>"Class.field" → "n=SIZE" (array/list size; "n=pkg": one per package), "skip" (set by code),
	/// "prefab" / "prefab=Type" (an instantiated prefab reference), "with=Type" (a GameObject child holding Type).</summary>
	public static readonly Dictionary<string, string> Spec = new Dictionary<string, string>
	{
		["LevelSceneHandler.themeObjs"] = "n=pkg", ["LevelSceneHandler.leftClouds"] = "n=pkg", ["LevelSceneHandler.rightClouds"] = "n=pkg",
		["CoinRoulettePopupHandler.items"] = "n=8", ["SettingOverlayHandler.items"] = "n=5", ["StorePopupHandler.storeItems"] = "skip",
		["DailyPopupHandler.item"] = "n=7", ["DailyPopupHandler.day"] = "n=7", ["DailyPopupHandler.today"] = "n=7",
		["DailyPopupHandler.curtains"] = "n=7", ["DailyPopupHandler.stamp"] = "n=7",
		["EventProgress.itemIcons"] = "n=2", ["EventProgress.itemCounts"] = "n=2", ["PuzzleCtrl.directions"] = "n=40",
		["MatchAnimationHandler.colorBubbles"] = "n=7", ["ConsentWorld.buttonSprites"] = "n=2", ["ConsentEU.buttonSprites"] = "n=2",
		["ConsentKR.buttonSprites"] = "n=2",
		["BubbleHandler.iceShine"] = "skip",
		["MessageBlock.message"] = "with=TextMesh", ["MessageBlock.plane"] = "with=MeshRenderer", ["MessageBlock.circle"] = "with=MeshRenderer",
		["FlurryHelper.API_KEY"] = "val=FLURRY_API_KEY", ["FlurryHelper.API_KEY_tablet"] = "val=FLURRY_API_KEY_TABLET",
		["AppsFlyerManager.AppKey"] = "val=APPSFLYER_DEV_KEY", ["AppsFlyerManager.AppID"] = "val=com.privelio.bubble",
		["BubbleHandler.babyAnimator"] = "prefab", ["BubbleHandler.wolfAnimator"] = "prefab", ["BubbleHandler.lightningSpineAnimator"] = "prefab",
		["BubbleHandler.rainbowSpineAnimator"] = "prefab", ["BubbleHandler.firecrackerSpineAnimator"] = "prefab", ["BubbleHandler.fireAnimator"] = "prefab=tk2dSpriteAnimator+tk2dSprite",
		["BubbleHandler.tailParticle"] = "prefab", ["BubbleHandler.smokeParticle"] = "prefab", ["BubbleHandler.ghostParticle"] = "prefab",
		["BubbleHandler.cloudDeathParticle"] = "prefab",
		["CrossPromotionManagerV2.cpMain_prefab"] = "prefab=CrossPromotion+VideoPlayer", ["CrossPromotionManagerV2.cpBtn_lineup_prefab"] = "prefab=CP_BtnLineup+BoxCollider",
		["CrossPromotionManagerV2.frame_lineup_prefab"] = "prefab=RectTransform+CP_FrameLineup", ["CrossPromotionManagerV2.cpBtn_main_object"] = "with=CP_BtnMain+BoxCollider",
		["CrossPromotionManagerV2.frame_main_object"] = "with=RectTransform+CP_FrameMain",
		["CrossPromotionManagerV2.canvas"] = "with=RectTransform", ["CrossPromotionManagerV2.content"] = "with=RectTransform",
	};

	public static int PackageCount = 2;

	static readonly string[] VendorNamespaces = { "UnityEngine", "TMPro", "Spine", "Holoville", "Facebook", "System" };

	/// <summary>The game's own types (src), as opposed to engine and vendor stand-ins.</summary>
	public static bool IsOwn(Type t)
	{
		var ns = t.Namespace ?? "";
		return !t.Name.StartsWith("tk2d") && !VendorNamespaces.Any(v => ns == v || ns.StartsWith(v + "."));
	}

	public static Type FindType(string name) =>
		typeof(SceneKit).Assembly.GetTypes().FirstOrDefault(t => t.FullName == name) ??
		typeof(SceneKit).Assembly.GetTypes().FirstOrDefault(t => t.Name == name);

	/// <summary>A new child of parent (a scene object or a prefab template).</summary>
	public static GameObject Child(Transform parent, string name, params Type[] comps)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (var t in comps) Add(go, t);
		return go;
	}

	/// <summary>The object at path under root, made (with its missing parents) when absent.</summary>
	public static GameObject Path(Transform root, string path)
	{
		var t = root;
		foreach (var part in path.Split('/'))
			t = t.Find(part) ?? Child(t, part).transform;
		return t.gameObject;
	}

	public static Component Add(GameObject go, Type t)
	{
		if (t == typeof(Renderer)) t = typeof(MeshRenderer);
		else if (t == typeof(Collider)) t = typeof(BoxCollider);
		var have = go.GetComponent(t);
		if (have != null) return have;
		if (t == typeof(tk2dCamera) && go.GetComponent<Camera>() == null) go.AddComponent<Camera>();
		// Sprites and text meshes draw through a MeshRenderer (their bounds are read by the code).
		if ((typeof(tk2dBaseSprite).IsAssignableFrom(t) || t == typeof(TMPro.TextMeshPro) || t == typeof(tk2dTextMesh) || t == typeof(TextMesh))
			&& go.GetComponent<Renderer>() == null) go.AddComponent<MeshRenderer>();
		return go.AddComponent(t);
	}

	/// <summary>A template object outside the scenes (registered under name for Resources.Load).</summary>
	public static GameObject Prefab(string name, params Type[] comps)
	{
		var go = EngineHost.MakePrefab(name);
		foreach (var t in comps) Fill(Add(go, t), null);
		return go;
	}

	static bool IsObj(Type t) => typeof(Object).IsAssignableFrom(t);

	static IEnumerable<FieldInfo> Serialized(Type type)
	{
		for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly
					&& !typeof(Delegate).IsAssignableFrom(f.FieldType))
					yield return f;
	}

	/// <summary>Fills the null serialized fields of one of the game's components (and of the children made for it).</summary>
	public static void Fill(Component c, Entry entry, int depth = 0)
	{
		if (c == null || !IsOwn(c.GetType())) return;
		foreach (var f in Serialized(c.GetType()))
		{
			Spec.TryGetValue(f.DeclaringType.Name + "." + f.Name, out var spec);
			if (spec == "skip") continue;
			if (spec != null && spec.StartsWith("val=")) { if (string.IsNullOrEmpty(f.GetValue(c) as string)) f.SetValue(c, spec.Substring(4)); continue; }
			bool hidden = f.IsDefined(typeof(HideInInspector), true);
			var ft = f.FieldType;
			var cur = f.GetValue(c);
			Type et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
			if (IsObj(ft))
			{
				if (hidden || cur as Object != null) continue;
				f.SetValue(c, Make(ft, f.Name, c.transform, spec, entry, depth));
			}
			else if (et != null && (IsObj(et) || spec != null && spec.StartsWith("n=")))
			{
				if (hidden || cur != null && ((IList)cur).Count > 0) continue;
				int n = spec == "n=pkg" ? PackageCount : spec != null && spec.StartsWith("n=") ? int.Parse(spec.Substring(2)) : 3;
				var items = new List<object>();
				for (int i = 0; i < n; i++)
					items.Add(IsObj(et) ? Make(et, f.Name + i, c.transform, null, entry, depth) : NewPlain(et));
				f.SetValue(c, ToCollection(ft, et, items));
			}
			else if (cur == null)
			{
				// Unity's serializer never leaves a string, array, list or serializable class null.
				if (ft == typeof(string)) f.SetValue(c, "");
				else if (et != null) f.SetValue(c, ToCollection(ft, et, new List<object>()));
				else if (ft.IsClass && ft.IsSerializable && !ft.IsAbstract && IsOwn(ft)) f.SetValue(c, NewPlain(ft));
			}
		}
	}

	static object NewPlain(Type t) => t == typeof(string) ? "" : t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;

	static object ToCollection(Type ft, Type et, List<object> items)
	{
		if (ft.IsArray)
		{
			var a = Array.CreateInstance(et, items.Count);
			for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
			return a;
		}
		var l = (IList)Activator.CreateInstance(ft);
		foreach (var o in items) l.Add(o);
		return l;
	}

	/// <summary>The placeholder for one reference of type t named name.</summary>
	static object Make(Type t, string name, Transform parent, string spec, Entry entry, int depth)
	{
		if (entry != null && (t == typeof(Camera) || t == typeof(tk2dCamera))) return entry.cam.GetComponent(t);
		if (entry != null && t == typeof(GameObject) && name == "curtain") return entry.curtain;
		if (t == typeof(GameObject) && System.Text.RegularExpressions.Regex.IsMatch(name, "^curtain[0-9]+$")) return Curtain(parent, name);
		if (spec != null && spec.StartsWith("prefab"))
		{
			var p = EngineHost.MakePrefab(name);
			foreach (var ct in spec.StartsWith("prefab=") ? spec.Substring(7).Split('+').Select(FindType) : new[] { t })
				if (ct != typeof(GameObject)) Fill(Add(p, ct), null, depth + 1);
			return t == typeof(GameObject) ? (object)p : p.GetComponent(t);
		}
		if (t == typeof(GameObject))
		{
			var go = parent.Find(name)?.gameObject ?? Child(parent, name); // a child a path or button already made
			if (spec != null && spec.StartsWith("with="))
				foreach (var ct in spec.Substring(5).Split('+').Select(FindType)) Fill(Add(go, ct), entry, depth + 1);
			return go;
		}
		if (t == typeof(Transform)) return Child(parent, name).transform;
		if (typeof(Component).IsAssignableFrom(t))
		{
			if (t.IsAbstract && t != typeof(Renderer) && t != typeof(Collider)) return null;
			var comp = Add(Child(parent, name), t);
			if (depth < 5) Fill(comp, entry, depth + 1);
			return comp;
		}
		// An asset (sprite, texture, font, material, data asset): the blank placeholder.
		return Resources.Load(name, t);
	}

	// ---- buttons ----

	/// <summary>A full-screen collider in front of the entry's buttons, hidden until the code raises it to block taps.</summary>
	public static GameObject Curtain(Transform parent, string name)
	{
		var c = Child(parent, name, typeof(BoxCollider));
		c.transform.localPosition = new Vector3(0f, 0f, -5f);
		((BoxCollider)c.GetComponent<BoxCollider>()).size = new Vector3(7.2f, 12.8f, 1f) * 1.2f;
		c.SetActive(false);
		return c;
	}

	public const float ViewSize = 6.4f; // orthographic half height: 12.8 x 7.2 world units for 1280 x 720

	/// <summary>A tk2dUIItem (with a collider a host click hits) on go, sending method to target.</summary>
	public static tk2dUIItem MakeButton(GameObject go, GameObject target, string method, Vector3? worldPos = null)
	{
		var item = (tk2dUIItem)Add(go, typeof(tk2dUIItem));
		item.sendMessageTarget = target;
		item.SendMessageOnClickMethodName = method;
		var box = (BoxCollider)Add(go, typeof(BoxCollider));
		box.size = new Vector3(1.1f, 0.5f, 0.2f);
		if (worldPos.HasValue) go.transform.position = worldPos.Value;
		return item;
	}

	/// <summary>The next free spot of an entry's button grid: rows of six up from the bottom of its camera's view,
	/// below the map markers and the play area; in the editor, rows of twelve down from the top, above the board.</summary>
	public static Vector3 NextSlot(Entry e)
	{
		int i = e.slot++;
		if (e.aboveBoard) return e.root.transform.position + new Vector3(-3.3f + (i % 12) * 0.6f, 6.15f - (i / 12) * 0.5f, 0f);
		return e.root.transform.position + new Vector3(-3f + (i % 6) * 1.2f, -6.1f + (i / 6) * 0.6f, 0f);
	}

	/// <summary>The handler's button messages: OnClick* methods taking nothing or the tk2dUIItem.</summary>
	public static IEnumerable<string> ClickMessages(Type handler) =>
		handler.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
			.Where(m => m.Name.StartsWith("OnClick") && m.GetParameters().Length <= 1
				&& m.GetParameters().All(p => p.ParameterType == typeof(tk2dUIItem)))
			.Select(m => m.Name).Distinct();

	/// <summary>A button for method on the entry: explicit path, or the handler field named after it, or Form/btn/Name.</summary>
	public static GameObject EntryButton(Entry e, Component handler, string method, string path = null)
	{
		GameObject go = null;
		if (path == null || !path.Contains("/"))
		{
			string name = path ?? (method.StartsWith("OnClick") ? method.Substring(7).TrimStart('_') : method);
			var f = Serialized(handler.GetType()).FirstOrDefault(x =>
				(IsObj(x.FieldType) && !x.FieldType.IsAbstract) && new[] { name, "btn" + name, name + "Btn", name + "Button" }.Any(n => string.Equals(n, x.Name, StringComparison.OrdinalIgnoreCase)));
			if (f != null)
			{
				var cur = f.GetValue(handler) as Object;
				go = cur is GameObject g ? g : cur is Component cc ? cc.gameObject : null;
				if (go == null)
				{
					go = Child(e.root.transform, f.Name);
					f.SetValue(handler, f.FieldType == typeof(GameObject) ? (object)go : Add(go, f.FieldType));
				}
			}
			else if (path == null)
			{
				var btn = Path(e.root.transform, "Form/btn").transform;
				var same = Enumerable.Range(0, btn.childCount).Select(btn.GetChild).FirstOrDefault(ch => string.Equals(ch.name, name, StringComparison.OrdinalIgnoreCase));
				go = same != null ? same.gameObject : Child(btn, name);
			}
			else go = Path(e.root.transform, path);
		}
		else go = Path(e.root.transform, path);
		var item = MakeButton(go, e.root, method, NextSlot(e));
		if (e.aboveBoard) item.GetComponent<BoxCollider>().size = new Vector3(0.55f, 0.4f, 0.2f); // twelve to a row
		return go;
	}
}

/// <summary>A UGUI Button's or Toggle's persistent listener, as a scene file keeps it: on Awake it wires
/// the control to send method to target (with the control as argument where the method takes one).</summary>
public class PersistentCall : MonoBehaviour
{
	public GameObject target;
	public string method;

	void Awake()
	{
		var button = GetComponent<UnityEngine.UI.Button>();
		if (button != null) button.onClick.AddListener(() => Send(button));
		var toggle = GetComponent<UnityEngine.UI.Toggle>();
		if (toggle != null) toggle.onValueChanged.AddListener(on => Send(toggle));
	}

	void Send(Component control)
	{
		if (target != null) target.SendMessage(method, control, SendMessageOptions.RequireReceiver);
	}
}
