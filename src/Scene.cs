using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;
using PriveLio.Store;
using Holoville.HOTween;
using Debugger = PriveLio.Diagnostics.Debugger;
using Assert = PriveLio.Diagnostics.Debugger;
using UnityEngine.SceneManagement;

public static class Scene
{
    #region Privates

    static GameObject currentScene = null;
    static GameObject currentPopup = null;
    private static GameObject blurReplacement;
    private static bool hasEnteredFirstScene = false;

    static Dictionary<string, GameObject> _sceneCache = new Dictionary<string, GameObject>();
    static Dictionary<string, GameObject> _popupCache = new Dictionary<string, GameObject>();
    static Dictionary<string, GameObject> _overlayCache = new Dictionary<string, GameObject>();

    private class PopupItem
    {
        public GameObject popup;
        public bool hasShown;
        public object param;
        public System.Action<object> callback;

        /// <summary>
        /// Popups queued while this one is on top of the stack. They are shown one by one in its
        /// place as each closes.
        /// </summary>
        public Queue<PopupItem> queue = new Queue<PopupItem>();
        
        /// <summary>
        /// Snapshot copy. ClosePopup keeps the closing popup's data in a copy because Next
        /// overwrites the original item.
        /// </summary>
        public PopupItem(PopupItem item)
        {
            item.CopyTo(this);
        }
        public PopupItem(GameObject _popup, object _param, System.Action<object> _callback)
        {
            this.popup = _popup;
            this.param = _param;
            this.callback = _callback;
            this.hasShown = false;
        }

        public bool HasNext
        {
            get
            {
                return queue.Count > 0;
            }
        }

        public void Append(PopupItem item) { queue.Enqueue(item); }

        /// <summary>
        /// Loads the next queued popup into this same item, so the stack entry is reused instead of
        /// pushed again. hasShown is reset so the close callback knows to show it.
        /// </summary>
        public void Next()
        {
            if (queue.Count == 0) return;
            hasShown = false;
            queue.Dequeue().CopyTo(this);
        }

        public void CopyTo(PopupItem item)
        {
            item.popup = this.popup;
            item.param = this.param;
            item.callback = this.callback;
            item.hasShown = this.hasShown;
        }
    }
    static Stack<PopupItem> _popupStack = new Stack<PopupItem>();

    static CircularQuene<string> _sceneHistory = new CircularQuene<string>(10);

    const string kGameSceneName = "GameScene";
    const string kPopupWndName = "PopupWnd";
    const string kUIOverlayName = "UIOverlay";

    const float ESCAPE_TIME_INTERVAL = 1f;

    static float popupBaseDepth = 0f;
    static float sceneChangeTime = 1f;
    static float passTime = 0f;
    static bool enableAndroidEscapeEvent = false;

    #endregion

    #region Publics

    public static bool moveBackward = false;

    public static bool allowOverLap = true;

    public static System.Action onSceneEntered;
    public static System.Action onSceneLeaved;
    public static System.Action onPopupOpened;
    public static System.Action onPopupClosed;

    private static Transition _transition = new FadeTransition();
    private static Dictionary<string, Transition> _transitionDic = new Dictionary<string, Transition>()
    {
        { "Fade", new FadeTransition() },
        { "Delay", new DelayTransition() },
        { "Spotlight", new SpotlightTransition() },
        { "StarSpotlight", new StarSpotlightTransition() },
        { "HexagonSpotlight", new HexagonSpotlightTransition() },
        { "Custom", new CustomTransition() },
        { "Interstitial", new InterstitialTransition() }
    };

    /// <summary>
    /// Scene loading progress 0 ~ 1
    /// </summary>
    public static float LoadingProgress { get; private set; }

    public static bool EnableAndroidEscapeEvent
    {
        get
        {
            return Scene.enableAndroidEscapeEvent;
        }
        set
        {
            if (value)
            {
                // Removing before adding keeps the handler from being registered twice when it is
                // enabled repeatedly.
                tk2dUIManager.Instance.OnInputUpdate -= Scene.OnAndroidEscape;
                tk2dUIManager.Instance.OnInputUpdate += Scene.OnAndroidEscape;
            }
            else
            {
                tk2dUIManager.Instance.OnInputUpdate -= Scene.OnAndroidEscape;
            }
            Scene.enableAndroidEscapeEvent = value;
        }
    }

    #endregion

    #region Properties

    public static Camera SceneCamera
    {
        get
        {
            Debugger.Assert(currentScene != null);
            return (currentScene == null) ? null : Scene.GetCamera(currentScene);
        }
    }

    public static Camera PopupCamera
    {
        get
        {
            Debugger.Assert(currentPopup != null);
            return (currentPopup == null) ? null : Scene.GetCamera(currentPopup);
        }
    }

    /// <summary>
    /// Returns the camera of the active overlay with the greatest depth. Overlays with depth 0 or
    /// less are never chosen, and the result is null if there are none.
    /// </summary>
    public static Camera TopOverlayCamera
    {
        get
        {
            Camera cam = null;
            var depth = 0f;
            foreach (var overlay in _overlayCache.Values)
            {
                if (!overlay.activeSelf) continue;
                var ocam = Scene.GetCamera(overlay);
                if (ocam.depth > depth)
                {
                    depth = ocam.depth;
                    cam = ocam;
                }         
            }
            return cam;
        }
    }

    public static string TransitionName
    {
        get
        {
            return _transition.Name;
        }
        set
        {
            // An unknown name fails the assert and then the dictionary lookup throws.
            if (_transition.Name != value)
            {
                Assert.Assert(_transitionDic.ContainsKey(value));
                _transition = _transitionDic[value];
                Debug.Log("New transition name - " + _transition.Name);
            }
        }
    }

    public static float SceneChangeTime
    {
        get
        {
            return sceneChangeTime;
        }
        set
        {
            // Negative times are clamped to 0.
            sceneChangeTime = Mathf.Max(0, value);
        }
    }

    public static bool IsLocked { get; private set; }

    public static bool IsPopupClosing { get; private set; }

    public static bool IsPopupShowing
    {
        get
        {
            return PopupShowAnimationCount > 0;
        }
    }

    static int PopupShowAnimationCount { get; set; }

    #endregion
    
    #region Scene Methods

    public static void ChangeUnityScene(string uSceneName, string sceneName, object param = null, string loadingScene = "Loading")
    {
        // Queued and open popups are dropped, with an assert listing them, because they belong to
        // the scene being unloaded.
        ClearQueuePopup();
        ClearPopupStack();
        TaskManager.StartCoroutine(ChangeUnitySceneCoroutine(uSceneName, sceneName, param, loadingScene));
    }

    private static void ClearQueuePopup()
    {
        foreach (var popup in _popupStack)
        {
            if (popup.queue.Count > 0)
            {
                string str = "Deleted Queue Popup!";
                foreach (var queue in popup.queue)
                {
                    str += " " + queue.popup.name;
                }
                Assert.Assert(false, str);
                popup.queue.Clear();
            }
        }
    }

    private static void ClearPopupStack()
    {
        if (0 < _popupStack.Count)
        {
            string str = "UnClosed Popup!";
            foreach (var item in _popupStack)
            {
                str += " " + item.popup.name;
            }
            Assert.Assert(false, str);
            _popupStack.Clear();
        }
    }

    /// <summary>
    /// 게임 Scene 이동.
    /// </summary>
    public static void ChangeTo(string sceneName, object param = null)
    {
        // The first scene change builds the scene, popup and overlay caches.
        if (currentScene == null)
            Init();

        Assert.Assert(_sceneCache.ContainsKey(sceneName), "'" + sceneName + "' scene not found.");
        moveBackward = false;
        TaskManager.StartCoroutine(ChangeSceneCoroutine(sceneName, param));
        FlurryLogSender.Log(sceneName, null);
    }

    /// <summary>
    /// 팝업을 등록한다.
    /// </summary>
    public static bool RegistPopup(GameObject popupRoot)
    {
        if (_popupCache.ContainsKey(popupRoot.name))
        {
            Debug.LogError("'" + popupRoot.name + "' is already registered.");
            return false;
        }
        _popupCache[popupRoot.name] = popupRoot;
        popupRoot.SetActive(false);
        return true;
    }

    /// <summary>
    /// 팝업을 연다.
    /// </summary>
    /// <param name="popupName">popup name</param>
    /// <param name="param">param from caller</param>
    /// <param name="onClose">callback on closed</param>
    public static bool ShowPopup(string popupName, object param = null, System.Action<object> onClose = null)
    {
        Assert.Assert(_popupCache.ContainsKey(popupName), "'" + popupName + "' popup not found.");

        var popup = _popupCache[popupName];

        // The same popup object must not appear twice in the stack.
        foreach (var item in _popupStack) Assert.Assert(!item.popup.Equals(popup), "'" + popup.name + "' popup aleady shown.");

        currentPopup = popup;
        
        // Read before the push so it points at the popup that will sit below the new one.
        var popupPrev = _popupStack.Count > 0 ? _popupStack.Peek().popup : null;

        var newItem = new PopupItem(popup, param, onClose);
        _popupStack.Push(newItem);

        ShowPopupInternal(newItem, popupPrev);

        if (onPopupOpened != null)
            onPopupOpened();

        return true;
    }

    public static void QueuePopup(string popupName)
    {
        Debug.Log("jdoe--弹出界面--QueuePopup1==" + popupName);
        QueuePopup(popupName, null, null);
    }

    public static void QueuePopup(string popupName, object param)
    {
        Debug.Log("jdoe--弹出界面--QueuePopup==" + popupName);
        QueuePopup(popupName, param, null);
    }

    /// <summary>
    /// 대기시킬 팝업을 오픈한다.
    /// </summary>
    /// <param name="popupName">popup name</param>
    /// <param name="param">param from caller</param>
    /// <param name="onClose">callback on closed</param>
    public static void QueuePopup(string popupName, object param, System.Action<object> onClose)
    {
        Debug.Log("jdoe--弹出界面--QueuePopup3==" + popupName);
        Assert.Assert(_popupCache.ContainsKey(popupName), "'" + popupName + "' popup not found.");

        var popup = _popupCache[popupName];
        foreach (var item in _popupStack) Assert.Assert(!item.popup.Equals(popup), "'" + popup.name + "' popup aleady shown.");

        // While any popup is open, the new popup waits in the queue of the top popup instead of
        // stacking over it. With no popup open it is shown at once.
        if (0 < _popupStack.Count)
        {
            _popupStack.Peek().Append(new PopupItem(popup, param, onClose));
            return;
        }

        ShowPopup(popupName, param, onClose);
    }
    

    private static void ShowPopupInternal(PopupItem item, GameObject prevPopup)
    {
        item.hasShown = true;

        var popup = item.popup;
        object param = item.param;

        Debug.Log(">>>>>>>>>>>>>>> [ " + popup.name + " ]");

        bool bShowInterstitial = false;
        if (!UncleBill.IsRich)
        {
            if (AdManager.IsPossibleToShowInterstitial(popup.name, true))
                bShowInterstitial = true;
        }

        if (bShowInterstitial)
        {
            ShowInterstitialWithSceneLock(popup, true, delegate (bool success)
            {
                // The popup opens after the ad closes whether or not the ad succeeded, and skips
                // its animation.
                TaskManager.StartCoroutine(CoShowPopupInternal(popup, param, prevPopup, true));
            });
        }
        else
        {
            TaskManager.StartCoroutine(CoShowPopupInternal(popup, param, prevPopup, false));
        }
    }

    static IEnumerator CoShowPopupInternal(GameObject popup, object param, GameObject prevPopup, bool skipAnim)
    {
        // The counter stays raised for the whole show animation. ClosePopup refuses to run while
        // it is above zero.
        ++PopupShowAnimationCount;

        Assert.Assert(popup != null, "popup is null");
        var popupCam = Scene.GetCamera(popup);
        Assert.Assert(popupCam != null, "popupCamera is null");

        if (prevPopup != null)
        {
            // Each stacked popup draws one depth above the popup below it. The first one uses
            // popupBaseDepth, above all scenes and overlays.
            popupCam.depth = Scene.GetCamera(prevPopup).depth + 1;
            // The curtain blocks touches to everything under the new popup.
            SetCurtain(prevPopup, true);
        }
        else
        {
            popupCam.depth = popupBaseDepth;
            SetCurtain(currentScene, true);
            foreach (var overlay in _overlayCache.Values)
            {
                if (!overlay.activeSelf) continue;
                SetCurtain(overlay, true);
            }
        }

        popup.SetActive(true);

        Debugger.AssertInspector(Scene.GetHandler(popup));
        popup.SendMessage("DoDataExchange");
        popup.SendMessage("OnEnterPopup", param != null ? param : popup);

        var animHandler = popup.GetComponent(typeof(IAnimationHandler)) as IAnimationHandler;
        if (!skipAnim && animHandler != null)
        {
            yield return TaskManager.StartCoroutine(animHandler.CoShowAnimation());
        }

        // The popup's own curtain is removed only if it is still the current popup. A popup queued
        // or shown over it meanwhile keeps it covered.
        if (currentPopup == popup)
            SetCurtain(popup, false);

        --PopupShowAnimationCount;

        popup.SendMessage("OnDidEnterPopup", SendMessageOptions.DontRequireReceiver);  

        FlurryLogSender.Log(popup.name, null);
    }

    /// <summary>
    /// 팝업을 닫는다.
    /// </summary>
    public static bool ClosePopup(string popupName, object param = null)
    {
        Assert.Assert(_popupCache.ContainsKey(popupName), "'" + popupName + "' is not exist.");
        // Only one close at a time, and no close while any show animation runs. The caller gets
        // false and must retry.
        if (IsPopupClosing)
        {
            Debug.LogWarning("Scene.ClosePopup : Another popup is closing.");
            return false;
        }
        if (PopupShowAnimationCount > 0)
        {
            Debug.LogWarning("Scene.ClosePopup : Another popup is showing.");
            return false;
        }

        if (currentPopup == null)
            return false;

        Assert.Assert(currentPopup.name == popupName, "'" + popupName + "' is not current popup. Current is " + currentPopup.name);

        // currentPopup must always be the popup on top of the stack. The close and show logic
        // depends on this.
        Assert.Assert(currentPopup == _popupStack.Peek().popup, "Popup stack piled wrong.");
        PopupItem item = _popupStack.Pop();

        var prevPopup = _popupStack.Count > 0 ? _popupStack.Peek().popup : null;

        // Copy before Next so the callback and the close animation use the closing popup, not its
        // queued successor.
        PopupItem prevItem = new PopupItem(item);
        if (item.HasNext)
        {
            item.Next();
            _popupStack.Push(item);
        }

        // currentPopup points at the queued successor or the popup below at once, even though the
        // closing animation has not run yet.
        currentPopup = _popupStack.Count > 0 ? _popupStack.Peek().popup : null;

        ClosePopupInternal(prevItem.popup, delegate()
        {
            if (prevItem.callback != null)
                prevItem.callback(param);

            // A queued successor, with hasShown false, is only shown after the close animation and
            // callback finish. A popup that was already showing underneath is not shown again.
            if (_popupStack.Count > 0)
            {
                PopupItem topItem = _popupStack.Peek();
                if (!topItem.hasShown)
                    ShowPopupInternal(topItem, prevPopup);
            }
        });

        if (onPopupClosed != null)
            onPopupClosed();

        return true;
    }

    static void ShowInterstitialWithSceneLock(GameObject popup, bool isIn, Action<bool> interstitialClose)
    {
        // With no ad config or matching zone, interstitialClose is never called, so the popup does
        // not open or close.
        if (AdManager.Config == null)
            return;

        if (AdManager.Config.GetZoneByCondition(popup.name, isIn) == null)
            return;

        PriveLio.Promotion.InterstitialZone zone = AdManager.Config.GetZoneByCondition(popup.name, isIn);
        
        PriveLio.Context.AdManager.ShowInterstitial(popup.name, false, interstitialClose);
    }

    static void ClosePopupInternal(GameObject popup, System.Action callback)
    {
        Debugger.Assert(IsPopupClosing == false, "Scene.ClosePopup : Another popup is closing.");
        Debug.Log("<<<<<<<<<<<<<<< [ " + popup.name + " ]");
        bool bShowInterstitial = false;
        if (!UncleBill.IsRich)
        {
            if (AdManager.IsPossibleToShowInterstitial(popup.name, false))
                bShowInterstitial = true;
        }

        if (bShowInterstitial)
        {
            ShowInterstitialWithSceneLock(popup, false, delegate (bool success)
            {
                TaskManager.StartCoroutine(CoClosePopupInternal(popup, true, callback));
            });
        }
        else
        {
            TaskManager.StartCoroutine(CoClosePopupInternal(popup, false, callback));
        }

       
    }

    static IEnumerator CoClosePopupInternal(GameObject popup, bool skipAnim, System.Action callback)
    {
        // Set before the animation so overlapping close requests are refused until the popup is
        // fully hidden.
        IsPopupClosing = true;
        SetCurtain(popup, true);
        popup.SendMessage("OnWillLeavePopup", SendMessageOptions.DontRequireReceiver);
        {
            var animHandler = popup.GetComponent(typeof(IAnimationHandler)) as IAnimationHandler;
            if (!skipAnim && animHandler != null)
            {
                yield return TaskManager.StartCoroutine(animHandler.CoHideAnimation());
            }
        }
        popup.SendMessage("OnLeavePopup", SendMessageOptions.DontRequireReceiver);
        popup.SetActive(false);

        // Touch is given back to the popup now on top, or, when none is left, to the scene and
        // active overlays.
        if (0 < _popupStack.Count)
        {
            SetCurtain(_popupStack.Peek().popup, false);
        }
        else
        {
            SetCurtain(currentScene, false);
            foreach (var overlay in _overlayCache.Values)
            {
                if (!overlay.activeSelf) continue;
                SetCurtain(overlay, false);
            }
        }

        IsPopupClosing = false;

        if (callback != null) callback();
    }


    /// <summary>
    /// 오버레이를 연다.
    /// </summary>
    public static void ShowOverlay(string overlayName, object param = null)
    {
        Assert.Assert(_overlayCache.ContainsKey(overlayName), "'" + overlayName + "' overlay not found.");
        var overlay = _overlayCache[overlayName];
        overlay.SetActive(true);
        Debugger.AssertInspector(Scene.GetHandler(overlay));
        overlay.SendMessage("DoDataExchange");
        overlay.SendMessage("OnEnterUIOveray", param != null ? param : overlay);
        SetCurtain(overlay, false);
    }

    /// <summary>
    /// 오버레이를 닫는다.
    /// </summary>
    public static void CloseOverlay(string overlayName)
    {
        Assert.Assert(_overlayCache.ContainsKey(overlayName), "'" + overlayName + "' overlay not found.");
        var overlay = _overlayCache[overlayName];
        overlay.SendMessage("OnLeaveUIOveray");
        overlay.SetActive(false);
        SetCurtain(overlay, true);
    }

    /// <summary>
    /// 현재 Scene을 종료하고 히스토리의 이전 씬으로 돌아간다.
    /// </summary>
    public static bool Back(object param = null)
    {
        if (_sceneHistory.Count <= 0)
            return false;

        moveBackward = true;

        // The entry is taken from history before the change starts, and moveBackward stops it from
        // being added again.
        string prevSceneName = _sceneHistory.Pop();
        TaskManager.StartCoroutine(ChangeSceneCoroutine(prevSceneName, param));

        return true;
    }

    /// <summary>
    /// Scene 이동 위치기록을 모두 지운다.
    /// </summary>
    public static void ClearHistory()
    {
        _sceneHistory.Clear();
    }

    public static void AddHistory(string name)
    {
        _sceneHistory.Add(name);
    }

    /// <summary>
    /// 열려있는 팝업이 있는지 체크한다.
    /// </summary>
    public static bool IsPopupOpen()
    {
        return (null != currentPopup);
    }

    /// <summary>
    /// 특정 팝업이 오픈되어 있는지 체크한다.
    /// </summary>
    public static bool IsPopupOpen(string popupName)
    {
        foreach (var item in _popupStack)
        {
            if (item.popup.name == popupName)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 현재 씬 루트 오브젝트를 가져온다.
    /// </summary>
    public static GameObject CurrentScene()
    {
        return Scene.currentScene;
    }

    /// <summary>
    /// 현재 팝업 루트 오브젝트를 가져온다.
    /// </summary>
    public static GameObject CurrentPopup()
    {
        return Scene.currentPopup;
    }

    /// <summary>
    /// Handler를 가진 개체의 모든 핸들러들에게 메시지를 보낸다.
    /// </summary>
    public static bool SendMessage<T>(string messageName, object param = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) where T : IHandlerBase
    {
        // Reaches the scene, active stacked popups and active overlays that carry a handler of
        // type T. Returns false if none received it.
        bool sended = false;

        if (currentScene != null && currentScene.GetComponent(typeof(T)) != null)
        {
            currentScene.SendMessage(messageName, param, options);
            sended = true;
        }

        foreach (var popup in _popupStack)
        {
            if (!popup.popup.activeSelf) continue;
            if (popup.popup.GetComponent(typeof(T)) == null) continue;
            popup.popup.SendMessage(messageName, param, options);
            sended = true;
        }

        foreach (var overlay in _overlayCache.Values)
        {
            if (!overlay.activeSelf) continue;
            if (overlay.GetComponent(typeof(T)) == null) continue;
            overlay.SendMessage(messageName, param, options);
            sended = true;
        }

        return sended;
    }

    #endregion

    #region Utilities

    public static GameObject FindInChildren(this GameObject go, string name)
    {
        var comps = go.GetComponentsInChildren<Transform>();

        foreach (var t in comps)
        {
            if (t.gameObject.name == name)
                return t.gameObject;
        }
        return null;
    }

    /// <summary>
    /// 해당 오브젝트에서 부모로 올라가면서 가장 가까운 핸들러 오브젝트을 찾아서 컴포넌틑 Transform로서 카메라를 찾아서 리턴한다.
    /// </summary>
    public static Camera FindCameraForObject(GameObject go)
    {
        for (var t = go.transform; t != null; t = t.parent)
        {
            var handler = GetHandler(t.gameObject);
            if (handler != null)
            {
                // Once a handler is found, its camera child is searched. If it has none, the
                // search continues with the handler's parent.
                t = handler.transform;
                var cam = t.GetComponentInChildren<Camera>();
                if (cam != null)
                    return cam;
            }
        }
        return null;
    }

    public static bool IsSceneRoot(GameObject go)
    {
        return HasHandlerTyped(go, typeof(IGameScene));
    }

    public static bool HasHandlerTyped(GameObject go, System.Type type)
    {
        MonoBehaviour[] behaviours = go.GetComponents<MonoBehaviour>();
        foreach (var behaviour in behaviours)
        {
            if (behaviour != null && type.IsAssignableFrom(behaviour.GetType()))
                return true;
        }
        return false;
    }

    public static MonoBehaviour GetHandler(GameObject go)
    {
        MonoBehaviour[] behaviours = go.GetComponents<MonoBehaviour>();
        foreach (var behaviour in behaviours)
        {
            if (behaviour != null && typeof(IHandlerBase).IsAssignableFrom(behaviour.GetType()))
                return behaviour;
        }
        return null;
    }

    public static MonoBehaviour GetHandlerTyped(GameObject go, System.Type type)
    {
        MonoBehaviour[] behaviours = go.GetComponents<MonoBehaviour>();
        foreach (var behaviour in behaviours)
        {
            if (behaviour != null && type.IsAssignableFrom(behaviour.GetType()))
                return behaviour;
        }
        return null;
    }

    public static GameObject FindHandler(GameObject go, System.Type type)
    {
        for (var t = go.transform; t != null; t = t.parent)
        {
            if (HasHandlerTyped(t.gameObject, type))
            {
                return t.gameObject;
            }
        }
        return null;
    }

    public static GameObject FindSceneRoot(GameObject go)
    {
        return FindHandler(go, typeof(IGameScene));
    } 

    /// <summary>
    /// 외형만을 고려한 바운드 정보. 자식의 하위의 모든 Renderer들의 Bound 정보를 포함한다.
    /// </summary>
    public static Bounds GetRenderBound(GameObject go)
    {
        // The bounds start as a zero-size point at the object's position, so that point is always
        // included.
        var bound = new Bounds(go.transform.position, Vector3.zero);

        var renderers = go.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            bound.Encapsulate(renderer.bounds);
        }

        return bound;
    }

    /// <summary>
    /// 특정 로직을 위한 바운드 정보. 모든 Renderer와 Collider들의 바운드 정보를 포함한다.
    /// </summary>
    public static Bounds GetBound(GameObject go)
    {
        var bound = new Bounds(go.transform.position, Vector3.zero);

        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            bound.Encapsulate(renderer.bounds);
        }

        Collider[] colliders = go.GetComponentsInChildren<Collider>();
        foreach (var collider in colliders)
        {
            bound.Encapsulate(collider.bounds);
        }

        // The returned bounds are relative to the object's position. GetRenderBound stays in world
        // space.
        bound.center = bound.center - go.transform.position;
        return bound;
    }

    /// <summary>
    /// 카메라 캔버스의 크기를 가져온다.
    /// </summary>
    public static Vector2 GetCameraSizeInWorldSpace(Camera cam)
    {
        var tk2dCam = cam.GetComponent<tk2dCamera>();
        if (tk2dCam == null)
            return new Vector2(cam.orthographicSize * cam.aspect * 2, cam.orthographicSize * 2);
        else
        {
            var screenRect = tk2dCam.ScreenExtents;
            return new Vector2(screenRect.width, tk2dCam.ScreenExtents.height);
        }
    }

    /// <summary>
    /// 화면을 막는다 (로딩 표시 off)
    /// </summary>
    public static void Lock()
    {
        Lock(false, string.Empty);
    }

    /// <summary>
    /// 화면을 막는다 (로딩 표시 여부 지정)
    /// </summary>
    public static void Lock(bool enableCurtain)
    {
        Lock(enableCurtain, "Loading...");
    }

    /// <summary>
    /// 화면을 막는다 (로딩 표시 on (지정한 메시지로))
    /// </summary>
    public static void Lock(string message)
    {
        Lock(true, message);
    }
    
    /// <summary>
    /// 화면을 막는다
    /// </summary>
    /// <param name="enableCurtain">로딩 표시를 켤 것인가</param>
    /// <param name="message">출력할 메시지</param>
    public static void Lock(bool enableCurtain, string message)
    {
        Debug.Log("Scene.Lock");

        // Only the top layer is covered: the current popup if any, else the scene and every active
        // overlay.
        if (currentPopup != null)
        {
            SetCurtain(currentPopup, true);
        }
        else if (currentScene != null)
        {
            SetCurtain(currentScene, true);
            foreach (var overlay in _overlayCache.Values)
            {
                if (!overlay.activeSelf) continue;
                SetCurtain(overlay, true);
            }
        }

        if (enableCurtain)
            IndicatorWithMessage.Show(message);

        IsLocked = true;
    }

    /// <summary>
    /// 화면 막아둔 것을 푼다
    /// </summary>
    public static void Unlock()
    {
        Debug.Log("Scene.UnLock");

        if (currentPopup != null)
        {
            SetCurtain(currentPopup, false);
        }
        else if (currentScene != null)
        {
            SetCurtain(currentScene, false);
            foreach (var overlay in _overlayCache.Values)
            {
                if (!overlay.activeSelf) continue;
                SetCurtain(overlay, false);
            }
        }

        // The indicator is always hidden, even if Lock was called without it.
        IndicatorWithMessage.Hide();

        IsLocked = false;
    }

    public static void BlockBanner(Camera cam)
    {
        Assert.Assert(cam != null);
        if (cam == null)
            return;

        // The blocked strip is 2/25.6 of the screen height (about 7.8%) along the bottom edge.
        var blockRate = 2f / 25.6f;

        var tk2dCam = cam.GetComponent<tk2dCamera>();

        var boxCol = cam.GetComponent<BoxCollider>();
        if (boxCol == null)
            boxCol = cam.gameObject.AddComponent<BoxCollider>();
            
        if (tk2dCam == null)
        {
            boxCol.size = new Vector3(cam.orthographicSize * cam.aspect * 2, cam.orthographicSize * 2 * blockRate, 0.1f);
            // Moves the strip down from the centre so its lower edge meets the bottom of the view.
            // Example: orthographicSize 5 gives height 0.78 and centre y -4.61.
            boxCol.center = new Vector3(0, (cam.orthographicSize - (cam.orthographicSize * 2 * blockRate / 2)) * -1, 1);
        }
        else
        {
            boxCol.size = new Vector3(tk2dCam.ScreenExtents.width, (tk2dCam.ScreenExtents.height * blockRate), 1);
            // With a bottom-left origin the offset is measured from half the height. Otherwise it
            // is measured from the full height.
            if( tk2dCam.CameraSettings.orthographicOrigin == tk2dCameraSettings.OrthographicOrigin.BottomLeft )
                boxCol.center = new Vector3(0, ((tk2dCam.ScreenExtents.height*0.5f) - (tk2dCam.ScreenExtents.height * blockRate / 2)) * -1, 1);
            else
                boxCol.center = new Vector3(0, ((tk2dCam.ScreenExtents.height) - (tk2dCam.ScreenExtents.height * blockRate / 2)) * -1, 1);
        }
        boxCol.enabled = true;
    }
    #endregion

    #region Local Functions

    static void Init()
    {
        InitCache<IGameScene>(kGameSceneName, _sceneCache, (scene) => 
        {
            // Tracks the highest camera depth among scenes so popups are always drawn above them.
            popupBaseDepth = Mathf.Max(popupBaseDepth, GetCamera(scene).depth);
        });

        InitCache<IPopupWnd>(kPopupWndName, _popupCache, null);

        InitCache<IUIOverlay>(kUIOverlayName, _overlayCache, (overlay) => 
        {
            popupBaseDepth = Mathf.Max(popupBaseDepth, GetCamera(overlay).depth);
        });

        // The popup base depth is set one above the highest scene or overlay camera and cut to a
        // whole number. Example: max depth 3.5 gives 4, and 3 gives 4.
        popupBaseDepth = (int)(popupBaseDepth + 1);
    }

    static void InitCache<T>(string objName, Dictionary<string, GameObject> dict, System.Action<GameObject> eachAction = null) where T : IHandlerBase
    {
        List<GameObject> roots = new List<GameObject>();
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            if (go.name.Contains(objName))
                roots.Add(go);
        }
        // Exactly one root object whose name contains objName must exist. Its direct children
        // become the cached entries, keyed by name.
        Debugger.Assert(roots.Count == 1, "Root must be one : " + objName);

        dict.Clear();
        for (int i = 0; i < roots[0].transform.childCount; ++i)
        {
            var scene = roots[0].transform.GetChild(i).gameObject;
            Debugger.Assert(scene.GetComponent(typeof(T)) != null, "Cant found handler - " + scene.name);
            dict[scene.name] = scene;
            // Every cached root starts inactive and is only turned on by ChangeTo, ShowPopup or
            // ShowOverlay.
            scene.SetActive(false);
            if (eachAction != null) eachAction(scene);
        }
    }

    /// <summary>
    /// A curtain is a child called "curtain" with a BoxCollider. While active it blocks touches to
    /// the member. When turned on it is sized to 1.2 times the visible camera area so it covers the
    /// edges.
    /// </summary>
    static void SetCurtain(GameObject sceneMember, bool isOn)
    {
        Debugger.Assert(sceneMember != null, "sceneMember is null");

        var curtain = GetCurtain(sceneMember);
        Debugger.Assert(curtain != null, "curtain is null");
        
        var cam = GetCamera(sceneMember);
        Debugger.Assert(cam != null, "cam is null");

        var tk2dCam = cam.GetComponent<tk2dCamera>();
        var boxCol = curtain.GetComponent<BoxCollider>();
        Debugger.Assert(boxCol != null, "boxCol is null");
        
        if (isOn)
        {
            if (tk2dCam == null)
            {
                boxCol.size = new Vector3(cam.orthographicSize * cam.aspect * 2, cam.orthographicSize * 2, 1) * 1.2f;
            }
            else
            {
                boxCol.size = new Vector3(tk2dCam.ScreenExtents.width, tk2dCam.ScreenExtents.height, 1) * 1.2f;

                var cameraConfig = tk2dCam.InheritConfig != null ? tk2dCam.InheritConfig.CameraSettings : tk2dCam.CameraSettings;
                // A bottom-left origin puts the camera area in the positive quadrant, so the
                // collider is moved to the middle of the screen extents.
                if (cameraConfig.orthographicOrigin == tk2dCameraSettings.OrthographicOrigin.BottomLeft)
                {
                    boxCol.center = new Vector3(tk2dCam.ScreenExtents.width * 0.5f, tk2dCam.ScreenExtents.height * 0.5f, 0f);
                }
            }
        }
        // The member is notified before the curtain object changes state.
        sceneMember.SendMessage("OnCurtainActive", isOn, SendMessageOptions.DontRequireReceiver);
        curtain.gameObject.SetActive(isOn);
    }

    static GameObject GetCurtain(GameObject sceneMember)
    {
        Debugger.Assert(sceneMember.GetComponent(typeof(IHandlerBase)) != null);
        // Every scene member must have direct children called "curtain" and "cam". The asserts
        // check this.
        Transform curtain = sceneMember.transform.Find("curtain");
        Debugger.Assert(curtain != null && curtain.GetComponent<BoxCollider>() != null);
        return curtain.gameObject;
    }

    static Camera GetCamera(GameObject sceneMember)
    {
        Debugger.Assert(sceneMember != null, "Scene.GetCamera sceneMember is null");
        Debugger.Assert(sceneMember.GetComponent(typeof(IHandlerBase)) != null);

        Transform cam = sceneMember.transform.Find("cam");
        Debugger.Assert(cam != null);
        var camera = cam.GetComponent<Camera>();
        Debugger.Assert(camera != null);

        return camera;
    }

    private static void OnAndroidEscape()
    {
        // Time keeps adding up even while locked, so the first Escape after an unlock can fire at
        // once.
        passTime += Time.deltaTime;

        if (IsLocked)
            return;

        if (Application.platform == RuntimePlatform.Android || Application.isEditor)
        {
            // Escape presses less than one second apart are ignored.
            if (Input.GetKeyUp( KeyCode.Escape ) && passTime >= ESCAPE_TIME_INTERVAL)
            {
                passTime = 0;
                Escape();
            }
        }
    }

    /// <summary>
    /// Esc 버튼을 핸들링한다.(끄는 작업 완료는 GO 안에서 결정해야함)
    /// SendMessage("OnEscape");
    /// Back 버튼 역할
    /// </summary>
    private static void Escape()
    {
        if (currentPopup != null)
        {
            currentPopup.SendMessage("OnEscape", SendMessageOptions.DontRequireReceiver);
        }
        else if (currentScene != null)
        {
            currentScene.SendMessage("OnEscape", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Debug.LogWarning("Escape : Does not response any scene or popup.");
        }
    }

    /// <summary>
    /// 현재 씬의 관제권을 해지할 때 호출함
    /// </summary>
    public static void OnWillLeaveScene()
    {
        SetCurtain(currentScene, true);
        currentScene.SendMessage("OnWillLeaveScene", SendMessageOptions.DontRequireReceiver);
    }

    public static void OnDidLeaveScene(GameObject nextScene)
    {
        currentScene.SendMessage("OnLeaveScene");
        currentScene.SetActive(false);
        
        // Moving backward does not record history, so Back pops entries without adding them again.
        if (!moveBackward)
        {
            // With allowOverLap false, re-entering the same scene is not added to history.
            if (allowOverLap || currentScene != nextScene) 
                _sceneHistory.Add(currentScene.name);
        }

        if (onSceneLeaved != null)
            onSceneLeaved();
    }

    public static void OnWillEnterScene(object param)
    {
        currentScene.SetActive(true);
        Debugger.AssertInspector(Scene.GetHandler(currentScene));
        currentScene.SendMessage("DoDataExchange");
        currentScene.SendMessage("OnEnterScene", param != null ? param : currentScene);
        PlayerPrefs.Save();

        if (onSceneEntered != null)
            onSceneEntered();
    }

    

    public static void OnDidEnterScene()
    {
        currentScene.SendMessage("OnDidEnterScene", SendMessageOptions.DontRequireReceiver);
        
        // While a popup is open the scene stays covered, and the popup close path removes its
        // curtain later.
        if (!IsPopupOpen())
        {
            SetCurtain(currentScene, false);
        }

        //BootTime
        if (!hasEnteredFirstScene)
        {
            float bootTime = Time.realtimeSinceStartup;
            DWATTHelper.logEvent("BootTime", bootTime.ToString(), string.Empty);
            PlayerPrefs.SetFloat("boottime", bootTime);
            hasEnteredFirstScene = true;
        }
    }

    private static Transition CreateTransition(string sceneName, bool isEnter = true)
    {
        Transition transition = _transition;

        if (!UncleBill.IsRich)
        {
            string adCond = null;
            bool cond = true;
            // An entry ad for the next scene comes first. Otherwise an exit ad for the current
            // scene is used. The Interstitial transition is a shared instance that is reconfigured
            // on every call.
            if (AdManager.IsPossibleToShowInterstitial(sceneName, true) && isEnter == true)
            {
                adCond = sceneName;
                cond = true;
            }
            else if (currentScene != null && AdManager.IsPossibleToShowInterstitial(currentScene.name, false))
            {
                adCond = currentScene.name;
                cond = false;
            }

            if (adCond != null)
            {
                transition = _transitionDic["Interstitial"];
                ((InterstitialTransition)transition).SetCond(adCond, cond);
            }
        }

        return transition;
    }

    static IEnumerator ChangeSceneCoroutine(string sceneName, object param = null)
    {
        Debug.Log("=============== [ " + sceneName + " ] ===============");

        Assert.Assert(_sceneCache.ContainsKey(sceneName), "'" + sceneName + "' scene not found.");
        var nextScene = _sceneCache[sceneName];

        var curtain = Scene.CreateTransition(sceneName);

        if (currentScene != null)
        {
            // Each half of the transition gets half of SceneChangeTime. The out half is skipped
            // when no scene is showing yet.
            yield return TaskManager.StartCoroutine(curtain.TranslateOut(Scene.SceneChangeTime * 0.5f, nextScene));
        }

        // currentScene changes between the two halves. Code running during TranslateOut still sees
        // the old scene.
        currentScene = nextScene;

        yield return TaskManager.StartCoroutine(curtain.TranslateIn(Scene.SceneChangeTime * 0.5f, param));
    }

    static IEnumerator LoadAdditiveScene(string sname, float minTranstionSec)
    {
        string prevSceneName = SceneManager.GetActiveScene().name;

        AsyncOperation asyncOper = SceneManager.LoadSceneAsync(sname, LoadSceneMode.Additive);

        // With zero the scene activates as soon as it is loaded and LoadingProgress is left at its
        // current value.
        if (minTranstionSec > 0f)
        { 
            asyncOper.allowSceneActivation = false;
            float currentSec = 0;
            float progress = 0;
            while (progress < 0.9f)
            {
                // Asynchronous loading stops at 0.9 while activation is held, so 0.9 is scaled to
                // 1 (0.9 * 1.11111 ≈ 1.0) to make the reported progress run from 0 to 1.
                Scene.LoadingProgress = Mathf.Clamp01(progress * 1.11111f);
                yield return null;
                currentSec += Time.deltaTime;
                // Progress is the smaller of elapsed time and real load progress, so the loading
                // screen lasts at least minTranstionSec even when the load finishes sooner.
                // Example: minTranstionSec 2, after 1 second with the load done, progress is 0.5.
                progress = Mathf.Min(currentSec / minTranstionSec, asyncOper.progress);
            }
            asyncOper.allowSceneActivation = true;
            Scene.LoadingProgress = 1f;
        }

        while (!asyncOper.isDone)
        {            
            yield return null;
        }

        UnityEngine.SceneManagement.Scene nextScene = SceneManager.GetSceneByName(sname);
        if( nextScene.IsValid())
        {
            if (currentScene != null)
            {
                // The old scene root belongs to the Unity scene being unloaded, so currentScene is
                // cleared after the fade out. ChangeUnitySceneCoroutine asserts this before
                // ChangeTo.
                yield return TaskManager.StartCoroutine(_transition.TranslateOut(Scene.SceneChangeTime * 0.5f, null));
                currentScene = null;
            }

            // The new scene becomes active before the previous one is unloaded, and pools and
            // running tweens are cleared so nothing keeps references into the unloaded scene.
            SceneManager.SetActiveScene(nextScene);
            BMPool.Clear();
            Holoville.HOTween.HOTween.Complete();
            SceneManager.UnloadScene(prevSceneName);
            Resources.UnloadUnusedAssets();
        }
        else
        {
            Debug.LogError("nextScene IsValid false");
        }
    }

    static IEnumerator ChangeUnitySceneCoroutine(string uSceneName, string sceneName, object param = null, string loadingScene = "Loading")
    {
        Transition transition;

        if (currentScene != null)
        {
            transition = Scene.CreateTransition(string.Empty, false);
            yield return TaskManager.StartCoroutine(transition.CoTransitionOut(0.0f));
        }
        
        LoadingProgress = 0;

        // "PASS" skips the intermediate loading scene.
        if (loadingScene != "PASS")
        {
            yield return TaskManager.StartCoroutine(LoadAdditiveScene(loadingScene, 0f));
        }

        // The minimum duration is sceneChangeTime * 2. With the default of 1 second the target
        // scene loads for at least 2 seconds.
        yield return TaskManager.StartCoroutine(LoadAdditiveScene(uSceneName, sceneChangeTime * 2));

        Debugger.Assert(currentScene == null);
        
        // Because currentScene is null at this point, ChangeTo runs Init and rebuilds the caches
        // from the newly loaded scene.
        ChangeTo(sceneName, param);

        if (currentScene != null)
        {
            transition = Scene.CreateTransition(sceneName, true);
            yield return TaskManager.StartCoroutine(transition.CoTransitionOut(0.0f));
        }
    }

    static void TurnOnCamera(GameObject scene, bool isOn)
    {
        var cam = FindCameraForObject(scene);
        cam.enabled = isOn;

        SetCurtain(scene, false);
    }

    public static bool SupportsFastBlur()
    {
        // Adreno GPUs use a dimmed overlay instead of the blur effect.
        return !SystemInfo.graphicsDeviceName.ToLower().Contains("adreno");
    }

    public static void SetBlur(Camera cam, bool on)
    {
        if (SupportsFastBlur())
        {
    	    var blur = cam.GetComponent<Blur>();
    	    if (on)
    	    {
                if (blur == null)
                    blur = cam.gameObject.AddComponent<Blur>();
        	    blur.downsample = 2;
                blur.blurShader = Shader.Find("Hidden/FastBlur");
        	    blur.blurSize = 0;
                blur.blurIterations = 1;
                // Running blur tweens are stopped first so an earlier fade does not fight the new
                // one.
                HOTween.Kill(blur);
                HOTween.To(blur, 0.3f, "blurSize", 9);
                HOTween.To(blur, 0.3f, "blurIterations", 3);
                blur.enabled = true;
            }
            else
            {
                if (blur != null)
                {
                    HOTween.Kill(blur);
                    // The component is disabled only after the blur reaches 0, so the blur fades
                    // out.
                    HOTween.To(blur, 0.3f, new TweenParms().Prop("blurSize", 0).OnComplete(delegate(TweenEvent twevent)
                    {
                        blur.enabled = false;
                    }));
                    HOTween.To(blur, 0.3f, "blurIterations", 1);
                }
            }
        }
        else
        {
            if (on)
            {
                if (blurReplacement == null)
                {
                    GameObject res = Resources.Load("messageBlock") as GameObject;
                    blurReplacement = GameObject.Instantiate(res);
                    blurReplacement.name = "blurReplacement";
                }
                blurReplacement.SetActive(true);
                MessageBlock mb = blurReplacement.GetComponent<MessageBlock>();
                mb.fadeTarget = 0.85f;
                mb.Show(cam);
            }
            else
            {
                Debugger.Assert(blurReplacement != null);
                if (blurReplacement == null)
                    return;
                blurReplacement.SetActive(false);
            }
        }
    }

    public static void SetBlur(Camera cam, bool on, Color color)
    {
        SetBlur(cam, on);
        // The colour applies only to the overlay used in place of blur. It is ignored on devices
        // that support fast blur once no overlay exists.
        if (blurReplacement != null)
        {
            MessageBlock mb = blurReplacement.GetComponent<MessageBlock>();
            mb.SetPlaneColor(color);
        }
    }
    #endregion
}
