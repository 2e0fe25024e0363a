// Stand-in for the Unity engine's asset types and Resources: Renderer/MeshRenderer, Material, Shader,
// Texture/Texture2D (a plain pixel buffer), Sprite, Font, AudioClip, TextAsset, and Resources.Load
// (text assets from <dataPath>/Resources, registered prefabs/assets, blank placeholders for art).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		[NonSerialized] bool m_ownMaterial;
		Bounds? m_bounds;
		// Unity 2021.2+: settable bounds; by default a point at the transform (no mesh here).
		public virtual Bounds bounds { get => m_bounds ?? new Bounds(transform.position, Vector3.zero); set => m_bounds = value; }
		public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_ownMaterial = false; } }
		// The first use gives this renderer its own copy of the shared material(s).
		public Material material
		{
			get { OwnMaterials(); return sharedMaterial; }
			set { sharedMaterial = value; m_ownMaterial = true; }
		}
		void OwnMaterials()
		{
			if (m_ownMaterial) return;
			m_ownMaterial = true;
			if (m_Materials.Length == 0) m_Materials = new Material[] { new Material((Shader)null) { name = "Default-Material (Instance)" } };
			else m_Materials = m_Materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
		}
	}
	public class MeshRenderer : Renderer { }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_found = new Dictionary<string, Shader>();
		public static Shader Find(string name) { if (!s_found.TryGetValue(name, out var s) || s == null) s_found[name] = s = new Shader { name = name }; return s; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { shader = source.shader; name = source.name; renderQueue = source.renderQueue; foreach (var kv in source.m_props) m_props[kv.Key] = kv.Value; }
		internal Material() { }
		T Get<T>(string n, T def) => m_props.TryGetValue(n, out var v) && v is T t ? t : def;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public void SetColor(string n, Color v) => m_props[n] = v;
		public Color GetColor(string n) => Get(n, n == "_Color" ? Color.white : new Color(0, 0, 0, 0));
		public void SetFloat(string n, float v) => m_props[n] = v;
		public void SetTexture(string n, Texture v) => m_props[n] = v;
		public Texture GetTexture(string n) => Get<Texture>(n, null);
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		internal int m_width = 64, m_height = 64;
		public virtual int width { get => m_width; set => m_width = value; }
		public virtual int height { get => m_height; set => m_height = value; }
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;
		public TextureFormat format { get; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			m_width = width; m_height = height; this.format = format;
			m_pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
		}
		public void SetPixels(Color[] colors)
		{
			if (colors.Length != m_pixels.Length) throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the size of data to fill.");
			Array.Copy(colors, m_pixels, colors.Length);
		}
		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f));
		// pivot is given normalized, as Unity's Sprite.Create takes it; stored in pixels as Sprite.pivot reports it.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
			new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
		internal static Sprite Blank(string name) { var t = new Texture2D(64, 64) { name = name }; var s = Create(t, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f)); s.name = name; return s; }
	}

	public class Font : Object
	{
		public Font() { }
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; } = 1f;
	}

	public class TextAsset : Object
	{
		byte[] m_bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }
		public string text => Encoding.UTF8.GetString(m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? m_bytes.Skip(3).ToArray() : m_bytes);
		public byte[] bytes => (byte[])m_bytes.Clone();
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly string[] TextExts = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		static readonly Type[] ArtTypes = { typeof(Texture), typeof(Sprite), typeof(AudioClip), typeof(Font), typeof(Material), typeof(Shader) };

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			var type = systemTypeInstance ?? typeof(Object);
			if (EngineHost.s_prefabs.TryGetValue(path, out var asset) && !Object.IsNull(asset))
			{
				if (type.IsInstanceOfType(asset)) return asset;
				if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (var ext in TextExts)
				{
					var f = Path.Combine(Application.dataPath, "Resources", path + ext);
					if (File.Exists(f)) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
				}
			}
			if (type == typeof(Object) || type == typeof(TextAsset)) return null;
			// Art (and data assets of the game's own ScriptableObject types) is not in the repository: a blank placeholder.
			bool art = ArtTypes.Any(a => a.IsAssignableFrom(type) || type.IsAssignableFrom(a) && type != typeof(Object));
			if (!art && !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
			var key = type.FullName + ":" + path;
			if (World.placeholders.TryGetValue(key, out var p) && !Object.IsNull(p)) return p;
			p = Placeholder(type, Path.GetFileName(path));
			if (p != null) World.placeholders[key] = p;
			return p;
		}
		static Object Placeholder(Type type, string name)
		{
			Object o;
			if (typeof(Sprite).IsAssignableFrom(type)) o = Sprite.Blank(name);
			else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(64, 64);
			else if (type == typeof(Material)) o = new Material(Shader.Find("Standard"));
			else if (type == typeof(Shader)) o = Shader.Find(name);
			else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
			else if (!type.IsAbstract) o = (Object)World.NewInstance(type);
			else return null;
			o.name = name;
			return o;
		}
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
	}
}
