/*
 * Gives a tk2d UI button an elastic press effect: a press scales the target away from its rest
 * size and a release returns it, either instantly or through a HOTween tween. Awake captures the
 * rest size once, from the button's own tk2dBaseSprite.scale in FENCY mode or from the target
 * Transform's localScale in CHILD mode, and every later scale is a multiple of it. OnEnable hooks
 * the press handlers to the tk2d UI item and snaps the target to rest size, and OnDisable unhooks
 * them.
 */
using UnityEngine;
using Holoville.HOTween.Plugins;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Event = System.Action;

public class JellyButtonTween : tk2dUIBaseItemControl
{
    private const string TWEEN_KEY = "BUTTON_TWEEN_";

    public enum TWEEN_MODE
    {
        FENCY,
        CHILD,
    }
    /// <summary>
    /// Chooses where InitData reads the rest scale and which object and property later tweens
    /// drive; CHILD needs target assigned.
    /// </summary>
    public TWEEN_MODE mode = TWEEN_MODE.FENCY;
    public bool isDownScale;

    [SerializeField]
    private bool useOnReleaseInsteadOfOnUp = false;
    public bool UseOnReleaseInsteadOfOnUp
    {
        get
        {
            return useOnReleaseInsteadOfOnUp;
        }
    }

    /// <summary>
    /// Set true whenever a tween starts and cleared by OnCompleteTween, so TweenButton knows a
    /// running tween must be finished first.
    /// </summary>
    private bool internalTweenInProgress = false;

    public Transform target;
    private Vector3 targetUpScale;
    private tk2dBaseSprite targetSprite;

    public float onDownScale = 0.9f;
    public float onUpScale = 1.1f;
    public float tweenDuration = 1.3f;
    /// <summary>
    /// Direction of the last tween requested; it starts true, so a release with no earlier press is
    /// ignored by TweenButton.
    /// </summary>
    private bool isTweeningUp = true;

    private void Awake()
    {
        InitData();
    }

    private void InitData()
    {
        switch (mode)
        {
            case TWEEN_MODE.FENCY:
                targetSprite = transform.GetComponent<tk2dBaseSprite>();
                targetUpScale = targetSprite.scale;
                break;
            case TWEEN_MODE.CHILD:
                targetUpScale = target.localScale;
                break;
        }
    }

    private void OnEnable()
    {
        if (uiItem)
        {
            uiItem.OnDown += ButtonDown;
            // OnDisable removes the handler from whichever event this flag names at that moment.
            if (useOnReleaseInsteadOfOnUp)
                uiItem.OnRelease += ButtonUp;
            else
                uiItem.OnUp += ButtonUp;
        }
        internalTweenInProgress = false;

        SetUpScale();
    }

    private void OnDisable()
    {
        if (uiItem)
        {
            uiItem.OnDown -= ButtonDown;
            if (useOnReleaseInsteadOfOnUp)
                uiItem.OnRelease -= ButtonUp;
            else
                uiItem.OnUp -= ButtonUp;
        }

    }

    private void ButtonDown()
    {
        // A zero or negative duration means no animation: a press snaps to the pressed size, which
        // in grow mode is just the rest size.
        if (tweenDuration <= 0)
        {
            if (isDownScale)
                SetDownScale();
            else
                SetUpScale();
        }
        else
        {
            // The animated path snaps to the opposite extreme and then tweens toward the pressed
            // size. For example, rest (1,1,1) with isDownScale false starts at (0.9,0.9,0.9) and
            // tweens to (1.1,1.1,1.1).
            if (isDownScale)
                SetUpScale();
            else
                SetDownScale();

            TweenButton(false);
            internalTweenInProgress = true;
        }
    }
    private void ButtonUp()
    {
        // Release goes back to the normal size in both modes, as the tween below does.
        if (tweenDuration <= 0)
        {
            SetUpScale();
        }
        else
        {
            TweenButton(true);
            internalTweenInProgress = true;
        }
    }

    private void TweenButton(bool forUp)
    {
        // A request in the direction already tweened is dropped, so a repeated down or up does not
        // restart the animation.
        if (isTweeningUp == forUp)
            return;

        //Complete
        if (internalTweenInProgress)
            HOTween.Complete(TWEEN_KEY + name);

        isTweeningUp = forUp;

        Vector3 scaleTarget = Vector3.zero;
        float factor = isDownScale ? onDownScale : onUpScale;

        if (forUp)
        {
            scaleTarget = targetUpScale;
        }
        else
        {
            scaleTarget = targetUpScale * factor;
        }

        // The id is the prefix plus the GameObject's name, which Complete above uses to find this
        // tween; the elastic ease overshoots the target and settles.
        TweenParms tp = new TweenParms().Id(TWEEN_KEY + name).Ease(EaseType.EaseOutElastic, 1.2f, 0.15f)
           .OnComplete(OnCompleteTween);

        switch (mode)
        {
            case TWEEN_MODE.FENCY:
                tp.Prop("scale", scaleTarget);
                HOTween.To(targetSprite, tweenDuration, tp);
                break;
            case TWEEN_MODE.CHILD:
                tp.Prop("localScale", scaleTarget);
                HOTween.To(target, tweenDuration, tp);
                break;
        }

        
    }

    private void OnCompleteTween()
    {
        internalTweenInProgress = false;
    }

    public void InternalSetUseOnReleaseInsteadOfOnUp(bool state)
    {
        useOnReleaseInsteadOfOnUp = state;
    }

    private void SetUpScale()
    {
        switch (mode)
        {
            case TWEEN_MODE.FENCY:
                targetSprite.scale = targetUpScale;

                break;
            case TWEEN_MODE.CHILD:
                target.localScale = targetUpScale;
                break;
        }
    }

    private void SetDownScale()
    {
        switch (mode)
        {
            case TWEEN_MODE.FENCY:
                targetSprite.scale = targetUpScale * onDownScale;


                break;
            case TWEEN_MODE.CHILD:
                target.localScale = targetUpScale * onDownScale;
                break;
        }
    }
}
