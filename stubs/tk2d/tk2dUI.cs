// Stands in for 2D Toolkit's UI system: tk2dUIManager (reads touch 0 / mouse button 0 each frame,
// raycasts from the UI cameras, drives tk2dUIItem presses and raises OnInputUpdate), tk2dUIItem,
// tk2dUIBaseItemControl, tk2dUIScrollableArea and the older tk2dButton.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
    static tk2dUIManager instance;
    /// <summary>The manager of the scene; one is created (kept across scenes) when there is none.</summary>
    public static tk2dUIManager Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("tk2dUIManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<tk2dUIManager>();
            }
            return instance;
        }
    }

    /// <summary>Raised every frame after the input was handled.</summary>
    public event Action OnInputUpdate;
    /// <summary>The main UI camera; more are added with AddUICamera. With none, every active camera is used.</summary>
    public Camera UICamera;
    readonly List<Camera> cameras = new List<Camera>();
    tk2dUIItem pressed;

    void Awake() { if (instance == null) instance = this; tk2dUITime.Init(); }
    void OnDestroy() { if (instance == this) instance = null; }

    void Update()
    {
        tk2dUITime.Update();
        Vector2 pos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0)) { pressed = HitItem(pos); if (pressed != null) pressed.Press(true); }
        else if (pressed != null && Input.GetMouseButton(0)) pressed.Press(HitItem(pos) == pressed);
        if (Input.GetMouseButtonUp(0) && pressed != null) { var item = pressed; pressed = null; item.Release(); }
        OnInputUpdate?.Invoke();
    }

    /// <summary>The tk2dUIItem on the nearest collider (on a layer the camera sees) under the screen point, taking the cameras from the highest depth down;
    /// a collider without an item in front (a curtain) takes the touch.</summary>
    tk2dUIItem HitItem(Vector2 screenPos)
    {
        var cams = new List<Camera>(cameras); if (UICamera != null && !cams.Contains(UICamera)) cams.Insert(0, UICamera);
        if (cams.Count == 0) cams.AddRange(Camera.allCameras);
        foreach (var cam in cams.Where(c => c != null && c.enabled && c.gameObject.activeInHierarchy).OrderByDescending(c => c.depth))
        {
            var hits = Physics.RaycastAll(cam.ScreenPointToRay(screenPos), Mathf.Infinity, cam.cullingMask & Physics.DefaultRaycastLayers);
            if (hits.Length == 0) continue;
            var item = hits.OrderBy(h => h.distance).First().collider.GetComponent<tk2dUIItem>();
            return item != null && item.enabled ? item : null;
        }
        return null;
    }
}

public class tk2dUIItem : MonoBehaviour
{
    /// <summary>Receives the messages below, each with this item as its argument.</summary>
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName = "", SendMessageOnUpMethodName = "", SendMessageOnClickMethodName = "", SendMessageOnReleaseMethodName = "";
    public event Action OnDown, OnUp, OnRelease;
    public bool IsPressed { get; private set; }

    /// <summary>As a touch that goes down and up on this item: down, up, click, release.</summary>
    public void SimulateClick() { Press(true); Release(); }

    /// <summary>The held touch is (again) over the item, or has left it.</summary>
    internal void Press(bool over)
    {
        if (over == IsPressed) return;
        IsPressed = over;
        if (over) { OnDown?.Invoke(); Send(SendMessageOnDownMethodName); }
        else { OnUp?.Invoke(); Send(SendMessageOnUpMethodName); }
    }

    /// <summary>The touch that went down on the item ended: a click if it was still over the item.</summary>
    internal void Release()
    {
        if (IsPressed) { Press(false); Send(SendMessageOnClickMethodName); }
        OnRelease?.Invoke(); Send(SendMessageOnReleaseMethodName);
    }

    void Send(string method)
    {
        if (sendMessageTarget != null && !string.IsNullOrEmpty(method)) sendMessageTarget.SendMessage(method, this, SendMessageOptions.RequireReceiver);
    }
}

/// <summary>Base of controls driven by a tk2dUIItem.</summary>
public class tk2dUIBaseItemControl : MonoBehaviour
{
    public tk2dUIItem uiItem;
}

/// <summary>A scrolled window: Value (0..1) places contentContainer over the ContentLength - VisibleAreaLength it can travel.</summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes { XAxis, YAxis }
    public Axes scrollAxes = Axes.YAxis;
    public GameObject contentContainer;
    public float ContentLength { get; set; }
    public float VisibleAreaLength { get; set; }
    /// <summary>Gets SendMessageOnScrollMethodName, with this area as argument, when Value changes.</summary>
    public GameObject sendMessageTarget;
    public string SendMessageOnScrollMethodName = "";
    public event Action<tk2dUIScrollableArea> OnScroll;
    float value;

    public float Value
    {
        get => value;
        set
        {
            float v = Mathf.Clamp(value, 0f, 1f);
            if (v == this.value) return;
            this.value = v;
            if (contentContainer != null)
            {
                float travel = Mathf.Max(0f, ContentLength - VisibleAreaLength) * v;
                var p = contentContainer.transform.localPosition;
                contentContainer.transform.localPosition = scrollAxes == Axes.YAxis ? new Vector3(p.x, travel, p.z) : new Vector3(-travel, p.y, p.z);
            }
            OnScroll?.Invoke(this);
            if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnScrollMethodName)) sendMessageTarget.SendMessage(SendMessageOnScrollMethodName, this, SendMessageOptions.RequireReceiver);
        }
    }
}

/// <summary>The older 2D Toolkit button: raises ButtonDownEvent when a touch goes down on its collider and ButtonUpEvent when it ends.</summary>
public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(tk2dButton source);
    public event ButtonHandlerDelegate ButtonDownEvent, ButtonUpEvent;
    public Camera viewCamera;
    bool down;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            var cam = viewCamera != null ? viewCamera : Camera.main;
            var hits = cam != null ? Physics.RaycastAll(cam.ScreenPointToRay(Input.mousePosition), Mathf.Infinity) : new RaycastHit[0];
            down = hits.Length > 0 && hits.OrderBy(h => h.distance).First().collider.gameObject == gameObject;
            if (down) ButtonDownEvent?.Invoke(this);
        }
        if (Input.GetMouseButtonUp(0) && down) { down = false; ButtonUpEvent?.Invoke(this); }
    }
}
