/*
 * Drives an on/off slider switch built from a front background, a back background and a handler
 * sprite. A press widens the handler through the ScaleTween coroutine and hides the front
 * background. While the press lasts, Update watches the pointer, and a horizontal drag sets IsOn
 * from the side of the switch the pointer is on. Each change tweens the handler with HOTween and
 * then snaps it to an edge anchor while the back color fades.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class IOSSwitch : tk2dUIBaseItemControl
{
    /// <summary>
    /// Release shrinks the handler 8 times slower than a press widens it: 0.05 s times 8 gives 0.4
    /// s.
    /// </summary>
    private const float SCALE_UP_TWEEN_MULTIPLE = 8f;
    private const float ANIMATION_SEC = 0.15f;

    public bool canButtonBeHeldDown = true;
    [SerializeField] private bool useOnReleaseInsteadOfOnUp = true;
    public tk2dSprite bgFront;
    public tk2dSprite bgBack;
    public tk2dSlicedSprite handler;
    public Color frontBgColor = Color.white;
    public Color bgBackOffColor = Color.gray;
    public Color bgBackOnColor = new Color(0.29803923f, 0.84313726f, 0.39215687f, 1f);
    public bool useOnOverlay = false;
    public bool showOffScaleTween = true;
    public float handlerMovingTweenSec = 0.2f;
    public float handlerOffsetX = 0.1f;

    private Camera cam;
    private bool internalTweenInProgress;
    private float tweenTimeElapsed;
    private enum SWITCH_STATE{ NOTHING, ON, OFF }
    /// <summary>
    /// This value marks that no touch start is recorded. ButtonUp restores it so the next press
    /// records a fresh start point.
    /// </summary>
    private static Vector3 OUTOFSCREEN_POS = Vector3.one * -9999;
    private Vector3 startTouchPos = OUTOFSCREEN_POS;
    private Vector2 handlerSmallSize;
    private Vector2 handlerWideSize;
    private Vector2 tweenTargetScale;
    private Vector2 tweenStartingScale;
    private Vector3 handlerPos;
    private tk2dBaseSprite.Anchor anchorML = tk2dBaseSprite.Anchor.MiddleLeft;
    private tk2dBaseSprite.Anchor anchorMR = tk2dBaseSprite.Anchor.MiddleRight;
    private Tweener tweener;
    private bool isOn;
    private bool isPressed;
    private float handlerScaleTweenSec = 0.05f;
    private float _handlerScaleTweenSec = 0.05f;
    
    /// <summary>
    /// These are the handler x offsets computed in InitData. The wide offset is the target while
    /// the handler moves, and the small offset is its final edge-anchored position.
    /// </summary>
    private float handlerWidePosX;
    private float handlerSmallPosX;
    
    public bool UseOnReleaseInsteadOfOnUp {
        get {
            return useOnReleaseInsteadOfOnUp;
        }
    }
    
    public bool IsOn {
        get {
            return isOn;
        }
        set {
            // Requests are dropped while a handler move tween is still running, and an unchanged
            // value starts no animation.
            if (tweener != null && !tweener.isComplete) {
                return;
            }
            if (value == isOn) {
                return;
            }
            isOn = value;
            AnimateSwitchHandler(isOn);
        }
    }

    void Awake()
    {
        InitData();
    }

    // Use this for initialization.
    void Start()
    {
        // The camera is chosen in this order: overlay, then the open popup, then the scene. If
        // none applies, cam stays null and GetSwitchState resolves it later.
        if (useOnOverlay)
        {
            PriveLio.Diagnostics.Debugger.Assert(Scene.TopOverlayCamera != null, "You don't have Overlay Camera.");
            cam = Scene.TopOverlayCamera;
        }
        else if (Scene.CurrentPopup() != null)
        {
            cam = Scene.PopupCamera;
        }
        else if (Scene.CurrentScene() != null)
        {
            cam = Scene.SceneCamera;
        }
    }

    // Update is called once per frame.
    void Update()
    {
        TrackingTouchForSwitch();
    }

    void OnEnable()
    {
        if (uiItem)
        {
            uiItem.OnDown += ButtonDown;
            // ButtonUp is hooked only when the switch may be held down; otherwise ScaleTween
            // shrinks the handler back on its own.
            if (canButtonBeHeldDown)
            {
                if (useOnReleaseInsteadOfOnUp)
                {
                    uiItem.OnRelease += ButtonUp;
                }
                else
                {
                    uiItem.OnUp += ButtonUp;
                }
            }
        }
        // Coroutines stop when the object is deactivated, so the in-progress flag and the handler
        // size are reset here to avoid a stuck tween.
        internalTweenInProgress = false;
        tweenTimeElapsed = 0;
        handler.dimensions = handlerSmallSize;
    }

    void OnDisable()
    {
        if (uiItem)
        {
            uiItem.OnDown -= ButtonDown;
            // Handlers are removed using the same flags as OnEnable, so canButtonBeHeldDown and
            // the release setting must not change while the switch is enabled.
            if (canButtonBeHeldDown)
            {
                if (useOnReleaseInsteadOfOnUp)
                {
                    uiItem.OnRelease -= ButtonUp;
                }
                else
                {
                    uiItem.OnUp -= ButtonUp;
                }
            }
        }
    }

    private void ButtonDown()
    {
        // Without ButtonUp hooked nothing would end the press, so only a switch that may be held
        // down tracks the pointer for a drag.
        isPressed = canButtonBeHeldDown;
        _handlerScaleTweenSec = handlerScaleTweenSec;
        if (_handlerScaleTweenSec <= 0)
        {
            handler.dimensions = handlerWideSize;
        }
        else
        {
            // Resetting to the small size first makes every press tween start from the narrow
            // handler.
            handler.dimensions = handlerSmallSize;

            tweenTargetScale = handlerWideSize;
            tweenStartingScale = handler.dimensions;

            // A tween that is already running is only retargeted, because ScaleTween reads the
            // start and target fields on every frame.
            if (!internalTweenInProgress)
            {
                StartCoroutine(ScaleTween());
                internalTweenInProgress = true;
            }
        }

        AnimateBgFrontToDownSize(true);
    }

    private void ButtonUp()
    {
        isPressed = false;
        startTouchPos = OUTOFSCREEN_POS;

        FixHandlerColliderBounds();

        // This restores the message target that GetSwitchState clears once a drag is recognised.
        handler.GetComponent<tk2dUIItem>().sendMessageTarget = gameObject;

        _handlerScaleTweenSec = handlerScaleTweenSec * SCALE_UP_TWEEN_MULTIPLE;
        if (_handlerScaleTweenSec <= 0)
        {
            handler.dimensions = handlerSmallSize;
            handler.anchor = !isOn ? anchorML : anchorMR;
            Vector3 pos = handlerPos;
            pos.x = !isOn ? -handlerSmallPosX : handlerSmallPosX;

            handler.transform.localPosition = pos;
        }
        else
        {
            tweenTargetScale = handlerSmallSize;
            tweenStartingScale = handler.dimensions;

            if (!internalTweenInProgress)
            {
                StartCoroutine(ScaleTween());
                internalTweenInProgress = true;
            }
        }

        // The front background grows back only when the switch is off, so it stays hidden in the
        // on state.
        if (!isOn)
        {
            AnimateBgFrontToDownSize(false);
        }
    }

    public void InitWithOnState(bool enable = false)
    {
        // A running handler move is completed first, else the IsOn setter would drop the request.
        // Setting isOn to the opposite value then makes the setter see a change and animate.
        // Completing the tweens with id iOSSwitch then jumps them to their end state.
        HOTween.Complete("iOSSwitch");
        isOn = !enable;
        IsOn = enable;
        AnimateBgFrontToDownSize(enable);
        HOTween.Complete("iOSSwitch");
    }

    public void Switch()
    {
        // Unlike the IsOn setter, this flips the state even while a handler tween is running.
        isOn = !isOn;
        AnimateSwitchHandler(isOn);
    }

    private void TrackingTouchForSwitch()
    {
        if (isPressed)
        {
            SWITCH_STATE state = GetSwitchState();
            // Only a drag toward the opposite side changes state, so holding on the current side
            // starts no repeated tweens.
            if (IsOn && state == SWITCH_STATE.ON)
            {
                return;
            }

            if (!IsOn && state == SWITCH_STATE.OFF)
            {
                return;
            }

            switch (state)
            {
                case SWITCH_STATE.NOTHING:
                    {
                    }
                    break;
                case SWITCH_STATE.ON:
                    {
                        IsOn = true;
                    }
                    break;
                case SWITCH_STATE.OFF:
                    {
                        IsOn = false;
                    }
                    break;
                default:
                    {
                    }
                    break;
            }
        }
    }

    private SWITCH_STATE GetSwitchState()
    {
        if (cam == null)
        {
            if (useOnOverlay)
            {
                PriveLio.Diagnostics.Debugger.Assert(Scene.TopOverlayCamera != null, "You don't have Overlay Camera.");
                cam = Scene.TopOverlayCamera;
            }
            else if (Scene.CurrentPopup() != null)
            {
                cam = Scene.PopupCamera;
            }
            else if (Scene.CurrentScene() != null)
            {
                cam = Scene.SceneCamera;
            }
        }
        
        // The first call after a press records the pointer as startTouchPos. A horizontal move of
        // more than 0.3 world units from that point counts as a drag.
        Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
        if (startTouchPos == OUTOFSCREEN_POS)
        {
            startTouchPos = pos;
        }

        if (Mathf.Abs(pos.x - startTouchPos.x) > 0.3f)
        {
            // The side is measured from the switch's own position. With the center at x 1.2, a
            // pointer dragged from 1.0 to 1.4 gives 0.2 and returns ON.
            if (pos.x - transform.position.x > 0)
            {
                // RIGHT Side
                handler.GetComponent<tk2dUIItem>().sendMessageTarget = null;
                return SWITCH_STATE.ON;
            }
            else if (pos.x - transform.position.x < 0)
            {
                // LEFT Side
                handler.GetComponent<tk2dUIItem>().sendMessageTarget = null;
                return SWITCH_STATE.OFF;
            }
            else
            {
                return SWITCH_STATE.NOTHING;
            }
        }
        else
        {
            return SWITCH_STATE.NOTHING;
        }
    }

    private void AnimateBgFrontToDownSize(bool state)
    {
        if (!showOffScaleTween)
        {
            return;
        }

        // Passing true shrinks the front background to zero scale over 0.3 s, revealing the back
        // color; passing false grows it back to full size.
        Vector3 scaleTo = !state ? Vector3.one : Vector3.zero;
        var param = new TweenParms().Prop("localScale", scaleTo).Ease(EaseType.EaseOutQuad);
        HOTween.To(bgFront.transform, 0.3f, param);
    }

    private void AnimateSwitchHandler(bool _isOn)
    {
        Vector3 pos = handlerPos;
        pos.x = !_isOn ? -handlerWidePosX : handlerWidePosX;

        // The handler moves to the wide offset. On completion it is re-anchored to the left or
        // right edge and placed at the small offset, and the collider is refitted both before and
        // after the move.
        var param = new TweenParms().Prop("localPosition", pos).Id("iOSSwitch").Ease(EaseType.EaseInOutQuad)
            .OnStart(delegate()
                     {
                         FixHandlerColliderBounds();
                     })
            .OnComplete(delegate()
                        {
                            handler.anchor = !_isOn ? anchorML : anchorMR;
                            pos.x = !_isOn ? -handlerSmallPosX : handlerSmallPosX;
                            handler.transform.localPosition = pos;
                            FixHandlerColliderBounds();
                        });

        tweener = HOTween.To(handler.transform, handlerMovingTweenSec, param);

        param = new TweenParms().Prop("color", !_isOn ? bgBackOffColor : bgBackOnColor).Ease(EaseType.EaseInOutQuad);
        HOTween.To(bgBack, ANIMATION_SEC, param);
    }

    private void FixHandlerColliderBounds()
    {
        // Changing the anchor or dimensions moves the mesh relative to the transform, so the
        // collider center is set to the offset of the renderer bounds center from the transform.
        Vector3 dt = handler.gameObject.GetComponent<Renderer>().bounds.center;
        dt -= handler.transform.position;
        handler.GetComponent<BoxCollider>().center = dt;
    }

    private IEnumerator ScaleTween()
    {
        tweenTimeElapsed = 0.0f;
        // The handler size is lerped using tk2dUITime.deltaTime. Elapsed time is added after the
        // yield, so the first frame shows the start size.
        while (tweenTimeElapsed < _handlerScaleTweenSec)
        {
            handler.dimensions = Vector2.Lerp(
                tweenStartingScale,
                tweenTargetScale,
                tweenTimeElapsed / _handlerScaleTweenSec);
            yield return null;
            tweenTimeElapsed += tk2dUITime.deltaTime;
        }
        handler.dimensions = tweenTargetScale;
        internalTweenInProgress = false;

        // When the switch cannot be held down, a finished widen is followed by a chained shrink
        // back to the small size.
        if (!canButtonBeHeldDown)
        {
            if (_handlerScaleTweenSec <= 0)
            {
                handler.dimensions = handlerSmallSize;
            }
            else
            {
                tweenTargetScale = handlerSmallSize;
                tweenStartingScale = handler.dimensions;

                StartCoroutine(ScaleTween());
                internalTweenInProgress = true;
            }
        }
    }

    private void InitData()
    {
        float handlerWidth;
        Bounds bounds = Scene.GetRenderBound (handler.gameObject);
        Vector3 hSize = bounds.size;
        handlerWidth = hSize.x;

        float backWidth = Scene.GetRenderBound (bgBack.gameObject).size.x;

        handlerPos = handler.transform.localPosition;
        // For example, a back width of 2, a handler width of 0.8 and an offset of 0.1 give a wide
        // offset of 2 - 1.6 - 0.2 = 0.2 and a small offset of 2 - 0.8 - 0.1 = 1.1.
        handlerWidePosX = backWidth - handlerWidth * 2 - Mathf.Abs(handlerOffsetX) * 2;
        handlerSmallPosX = backWidth - handlerWidth - handlerOffsetX;

        bgFront.gameObject.SetActive(showOffScaleTween);
        handlerSmallSize = handler.dimensions;
        // The pressed handler is 20% wider than its resting size.
        handlerWideSize = new Vector2(handler.dimensions.x * 1.2f, handler.dimensions.y);
        tweenTargetScale = handler.dimensions;
        tweenStartingScale = handler.dimensions;
    }

    public void InternalSetUseOnReleaseInsteadOfOnUp(bool state)
    {
        useOnReleaseInsteadOfOnUp = state;
    }
}
