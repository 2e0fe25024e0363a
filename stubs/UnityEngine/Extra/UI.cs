// Stand-in for Unity's uGUI (UnityEngine.UI: Graphic, Image, Text, Selectable, Button, Toggle,
// ToggleGroup, ScrollRect, InputField, CanvasScaler, BaseMeshEffect, VertexHelper) and the engine's
// Canvas, CanvasRenderer, UIVertex and the text/canvas enums. Nothing is drawn: values are kept,
// events are raised as Unity documents, and a graphic's mesh (a quad over its rect) is rebuilt in
// LateUpdate when dirty and passed through its mesh effects.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
	}

	public sealed class CanvasRenderer : Component
	{
		float alpha = 1f;
		public void SetAlpha(float value) { alpha = value; }
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Color32 color;
		public Vector2 uv0;
	}
}

namespace UnityEngine.UI
{
	public interface IMeshModifier { void ModifyMesh(VertexHelper vh); }

	/// <summary>A UI mesh under construction: vertices plus a triangle index list.</summary>
	public class VertexHelper : IDisposable
	{
		readonly List<UIVertex> verts = new List<UIVertex>();
		readonly List<int> indices = new List<int>();

		public int currentVertCount { get { return verts.Count; } }

		public void Clear() { verts.Clear(); indices.Clear(); }

		public void AddVert(UIVertex v) { verts.Add(v); }

		public void AddTriangle(int idx0, int idx1, int idx2) { indices.Add(idx0); indices.Add(idx1); indices.Add(idx2); }

		public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }

		public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }

		/// <summary>Fills stream with one vertex per triangle corner.</summary>
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in indices) stream.Add(verts[i]);
		}

		public void Dispose() { Clear(); }
	}

	public abstract class Graphic : UIBehaviour
	{
		Color m_Color = Color.white;
		bool verticesDirty = true;

		public virtual Color color { get { return m_Color; } set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }

		public virtual void SetVerticesDirty() { verticesDirty = true; }
		public virtual void SetAllDirty() { SetVerticesDirty(); }
		public virtual void SetNativeSize() { }

		/// <summary>Fades the canvas renderer's alpha; with no rendering the fade completes at once.</summary>
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }

		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
			RectTransform rt = rectTransform;
			Rect r = rt != null ? rt.rect : new Rect(0f, 0f, 0f, 0f);
			Color32 c = color;
			float x0 = r.x, y0 = r.y, x1 = r.x + r.width, y1 = r.y + r.height;
			vh.AddVert(new UIVertex { position = new Vector3(x0, y0, 0f), color = c, uv0 = new Vector2(0f, 0f) });
			vh.AddVert(new UIVertex { position = new Vector3(x0, y1, 0f), color = c, uv0 = new Vector2(0f, 1f) });
			vh.AddVert(new UIVertex { position = new Vector3(x1, y1, 0f), color = c, uv0 = new Vector2(1f, 1f) });
			vh.AddVert(new UIVertex { position = new Vector3(x1, y0, 0f), color = c, uv0 = new Vector2(1f, 0f) });
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}

		/// <summary>The mesh as last rebuilt, after the object's mesh effects.</summary>
		public List<UIVertex> mesh { get; } = new List<UIVertex>();

		protected virtual void OnEnable() { SetAllDirty(); }

		protected virtual void LateUpdate()
		{
			if (!verticesDirty) return;
			verticesDirty = false;
			var vh = new VertexHelper();
			OnPopulateMesh(vh);
			foreach (Component c in GetComponents<Component>())
			{
				IMeshModifier m = c as IMeshModifier;
				if (m != null) m.ModifyMesh(vh);
			}
			vh.GetUIVertexStream(mesh);
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		Sprite m_Sprite;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; SetAllDirty(); } }
		public bool preserveAspect { get; set; }

		/// <summary>Sizes the rect to the sprite's pixel size.</summary>
		public override void SetNativeSize()
		{
			if (m_Sprite == null || rectTransform == null) return;
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = m_Sprite.textureRect.size;
			SetAllDirty();
		}
	}

	public class Text : MaskableGraphic
	{
		string m_Text = string.Empty;
		public virtual string text { get { return m_Text; } set { value = value ?? string.Empty; if (m_Text != value) { m_Text = value; SetVerticesDirty(); } } }
		public Font font { get; set; }
		public TextAnchor alignment { get; set; }
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMaxSize { get; set; } = 40;
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		bool m_Interactable = true;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public Transition transition { get; set; } = Transition.ColorTint;

		public virtual bool IsInteractable() { return m_Interactable; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
			onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		public Graphic graphic;
		ToggleGroup m_Group;
		bool m_IsOn;

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null) m_Group.UnregisterToggle(this);
				m_Group = value;
				if (m_Group != null)
				{
					m_Group.RegisterToggle(this);
					if (m_IsOn) m_Group.NotifyToggleOn(this);
				}
				PlayEffect();
			}
		}

		/// <summary>
		/// Setting a new value raises onValueChanged. In a group that does not allow switching off,
		/// the last toggle on stays on; turning one on turns the others in its group off.
		/// </summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (m_Group != null)
				{
					if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
					{
						m_IsOn = true;
						m_Group.NotifyToggleOn(this);
					}
				}
				PlayEffect();
				if (m_IsOn == value) onValueChanged.Invoke(m_IsOn);
			}
		}

		void PlayEffect()
		{
			if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}

		protected virtual void OnDestroy() { if (m_Group != null) m_Group.UnregisterToggle(this); }
	}

	public class ToggleGroup : UIBehaviour
	{
		readonly List<Toggle> toggles = new List<Toggle>();
		public bool allowSwitchOff { get; set; }

		public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }

		public void UnregisterToggle(Toggle toggle) { toggles.Remove(toggle); }

		public bool AnyTogglesOn() { return toggles.Exists(t => t.isOn); }

		/// <summary>Turns every other toggle of the group off.</summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle t in toggles.ToArray())
				if (t != toggle) t.isOn = false;
		}
	}

	public class InputField : Selectable
	{
		string m_Text = string.Empty;
		public Text textComponent;
		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; if (textComponent != null) textComponent.text = m_Text; }
		}
	}

	/// <summary>
	/// Moves its content with drags (horizontal and vertical as enabled) and, as Unity does in
	/// LateUpdate, raises onValueChanged with normalizedPosition whenever the content has moved.
	/// </summary>
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		public RectTransform content;
		public bool horizontal = true;
		public bool vertical = true;
		public MovementType movementType = MovementType.Elastic;
		public bool inertia = true;
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		Vector2 pointerStart;
		Vector3 contentStart;
		Vector3 prevPosition;
		bool hasPrev;

		RectTransform viewRect { get { return transform as RectTransform; } }

		public Vector2 normalizedPosition
		{
			get { return new Vector2(Normalized(0), Normalized(1)); }
		}

		float Normalized(int axis)
		{
			if (content == null || viewRect == null) return 0f;
			float cSize = axis == 0 ? content.rect.width : content.rect.height;
			float vSize = axis == 0 ? viewRect.rect.width : viewRect.rect.height;
			float cMin = (axis == 0 ? content.localPosition.x : content.localPosition.y) - (axis == 0 ? content.pivot.x : content.pivot.y) * cSize;
			float vMin = -(axis == 0 ? viewRect.pivot.x : viewRect.pivot.y) * vSize;
			float hidden = cSize - vSize;
			if (Mathf.Approximately(hidden, 0f)) return vMin > cMin ? 1f : 0f;
			return (vMin - cMin) / hidden;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (content == null || !IsActive()) return;
			pointerStart = eventData.position;
			contentStart = content.localPosition;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (content == null || !IsActive()) return;
			Vector2 d = eventData.position - pointerStart;
			Vector3 p = contentStart;
			if (horizontal) p.x += d.x;
			if (vertical) p.y += d.y;
			content.localPosition = p;
		}

		public virtual void OnEndDrag(PointerEventData eventData) { }

		protected virtual void LateUpdate()
		{
			if (content == null) return;
			Vector3 p = content.localPosition;
			if (hasPrev && p != prevPosition) onValueChanged.Invoke(normalizedPosition);
			prevPosition = p;
			hasPrev = true;
		}
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
	}

	public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
	{
		public Graphic graphic { get { return GetComponent<Graphic>(); } }

		protected virtual void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }

		public abstract void ModifyMesh(VertexHelper vh);
	}
}
