/*
 * Slides the target popup in from off-screen and back out again using HOTween sequences, and shows
 * or hides a backdrop object when each slide starts. Awake records the target's resting local
 * position and the camera's visible world size, and both animations work from those two values.
 * AnimateShow and AnimateClose each finish any sequence this component is running, build a single
 * tween and finish with a completion callback. The two coroutine wrappers let a caller yield until
 * that callback has run.
 */
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;

public class PopupAnimation : MonoBehaviour, IAnimationHandler
{
    [SerializeField]
    Camera cam;
    [SerializeField]
    GameObject target = null;
    [SerializeField]
    GameObject bg = null;
    [SerializeField]
    DIRECTION showDirection = DIRECTION.NONE;
    [SerializeField]
    float showDuration = 0.7f;
    [SerializeField]
    DIRECTION closeDirection = DIRECTION.NONE;
    [SerializeField]
    float closeDuration = 0.3f;
    [SerializeField]
    EaseType showEase = EaseType.EaseOutElastic;
    [SerializeField]
    EaseType closeEase = EaseType.EaseInElastic;
    public Camera Cam { get { return cam; } set { cam = value; } }
    public GameObject Target { get { return target; } set { target = value;} }
    public GameObject BG { get { return bg; } set { bg = value; } }
    public DIRECTION ShowDirection { get { return showDirection; } set { showDirection = value; } }
    public DIRECTION CloseDirection { get { return closeDirection; } set { closeDirection = value; } }
    public float ShowDuration { get { return showDuration; } set { showDuration = value; } }
    public float CloseDuration { get { return closeDuration; } set { closeDuration = value; } }
    public EaseType ShowEase { get { return showEase; } set { showEase = value; } }
    public EaseType CloseEase { get { return closeEase; } set { closeEase = value; } }
    
    /// <summary>
    /// Resting local position of the target, recorded in Awake. Every show puts the target back
    /// here first, and the show callback measures against it.
    /// </summary>
    Vector3 originalPos;
    /// <summary>
    /// Width and height of the camera view in world units. Slide offsets are one full width or
    /// height, so the popup starts or ends just outside the view.
    /// </summary>
    Vector2 screenSize;
    /// <summary>
    /// The order matters: GetRandomDestination scales indexes 0 and 1 by height and indexes 2 and 3
    /// by width.
    /// </summary>
    Vector3[] directions = { Vector3.up, Vector3.down, Vector3.left, Vector3.right };

    /// <summary>
    /// Passed as an extra ease argument. With the default duration of 0.7 this gives 0.7 * 0.625 =
    /// 0.4375.
    /// </summary>
    float AdjustedShowTime { get { return showDuration * timeAdjustment; } }
    /// <summary>
    /// With the default duration of 0.3 this gives 0.3 + 0.3 * 0.625 = 0.4875.
    /// </summary>
    float AdjustedCloseTime { get { return closeDuration + closeDuration * timeAdjustment; } }

    const float timeAdjustment = 0.625f;

    /// <summary>
    /// cam and target must be assigned by the time Awake runs. Later changes to the camera or the
    /// resting position are not picked up.
    /// </summary>
    void Awake()
    {
        screenSize = GetScreenSize();
        originalPos = target.transform.localPosition;
    }

    /// <summary>
    /// Checks the flag once per frame and finishes only after the show sequence has called back.
    /// </summary>
    public IEnumerator CoShowAnimation()
    {
        bool isComplete = false;
        AnimateShow(() => isComplete = true);
        while (!isComplete)
            yield return null;
    }

    public IEnumerator CoHideAnimation()
    {
        bool isComplete = false;
        AnimateClose(() => isComplete = true);
        while (!isComplete)
            yield return null;
    }

    /// <summary>
    /// Animates show.
    /// </summary>
    /// <param name="onComplete">On complete.</param>
    public void AnimateShow(Action onComplete = null)
    {
        if (bg != null)
            bg.SetActive(true);
        // All sequences from this component share its instance ID, so a close or show that is
        // still running is sent to its end here, running its callback, and cannot fight this one
        // over the position.
        HOTween.Complete(GetInstanceID());
        target.transform.localPosition = originalPos;

        Sequence seq = new Sequence(new SequenceParms().IntId(GetInstanceID()));
        TweenParms tp = new TweenParms();

        // The direction names the way the popup travels. For example, UP starts one screen height
        // below the local origin and moves up.
        switch (showDirection)
        {
            case DIRECTION.NONE:
                break;
            case DIRECTION.UP:
                // From tweens from this position to the current one, which is originalPos. With a
                // height of 10, the popup slides from (0, -10, 0) to its resting place.
                tp.Prop("localPosition", Vector3.down * screenSize.y).Ease(showEase, 0.8f, AdjustedShowTime); 
                seq.Append(HOTween.From(target.transform, showDuration, tp));
                break;
            case DIRECTION.DOWN:
                tp.Prop("localPosition", Vector3.up * screenSize.y).Ease(showEase, 0.8f, AdjustedShowTime);
                seq.Append(HOTween.From(target.transform, showDuration, tp));
                break;
            case DIRECTION.LEFT:
                tp.Prop("localPosition", Vector3.right * screenSize.x).Ease(showEase, 0.8f, AdjustedShowTime);
                seq.Append(HOTween.From(target.transform, showDuration, tp));
                break;
            case DIRECTION.RIGHT:
                tp.Prop("localPosition", Vector3.left * screenSize.x).Ease(showEase, 0.8f, AdjustedShowTime);
                seq.Append(HOTween.From(target.transform, showDuration, tp));
                break;
            case DIRECTION.RANDOM:
                tp.Prop("localPosition", GetRandomDestination()).Ease(showEase, 0.8f, AdjustedShowTime);
                seq.Append(HOTween.From(target.transform, showDuration, tp));
                break;
            default:
                break;
        }
        // With NONE the sequence is empty, but this callback still runs. Example: for a view of
        // 17.78 by 10 the diagonal is about 20.4, so a popup more than about 2.04 away from its
        // resting place has its callback put off by two frames.
        seq.AppendCallback((TweenEvent twpm) =>
        {
            if( Vector3.Distance(target.transform.localPosition, originalPos) > screenSize.magnitude * 0.1f)
            {
                Debug.Log("FIXME : PopupAnimation Wait 2 frame");
                TaskManager.DoNextFrame(() =>
                {
                    if (onComplete != null)
                        onComplete();
                }, 2);
            }
            else if( onComplete != null)
                onComplete();
        });
        seq.Play();
    }

    public void AnimateClose(Action onComplete = null)
    {
        // The backdrop is hidden as soon as the close begins, not after the slide ends.
        if (bg != null)
            bg.SetActive(false);
        HOTween.Complete(GetInstanceID());

        Sequence seq = new Sequence(new SequenceParms().IntId(GetInstanceID()));
        TweenParms tp = new TweenParms();
        switch (closeDirection)
        {
            case DIRECTION.NONE:
                break;
            case DIRECTION.UP:
                tp.Prop("localPosition", Vector3.up * screenSize.y).Ease(closeEase, 0.8f, AdjustedCloseTime);
                // To moves the popup to the absolute offset and leaves it there. Only the next
                // AnimateShow puts it back at originalPos.
                seq.Append(HOTween.To(target.transform, closeDuration, tp));
                break;
            case DIRECTION.DOWN:
                tp.Prop("localPosition", Vector3.down * screenSize.y).Ease(closeEase, 0.8f, AdjustedCloseTime);
                seq.Append(HOTween.To(target.transform, closeDuration, tp));
                break;
            case DIRECTION.LEFT:
                tp.Prop("localPosition", Vector3.left * screenSize.x).Ease(closeEase, 0.8f, AdjustedCloseTime);
                seq.Append(HOTween.To(target.transform, closeDuration, tp));
                break;
            case DIRECTION.RIGHT:
                tp.Prop("localPosition", Vector3.right * screenSize.x).Ease(closeEase, 0.8f, AdjustedCloseTime);
                seq.Append(HOTween.To(target.transform, closeDuration, tp));
                break;
            case DIRECTION.RANDOM:
                tp.Prop("localPosition", GetRandomDestination()).Ease(closeEase,0.8f, AdjustedCloseTime);
                seq.Append(HOTween.To(target.transform, closeDuration, tp));
                break;
            default:
                break;
        }

        seq.AppendCallback((TweenEvent twpm) =>
        {
            if(onComplete != null)
                onComplete();
        });
        seq.Play();
    }

    Vector2 GetScreenSize()
    {
        // Both corners are taken at the near clip plane, so the size is what the camera shows at
        // that depth. An orthographic size of 5 at 16:9 gives about 17.78 by 10.
        Vector3 bottomLeft = cam.ViewportToWorldPoint(new Vector3(0f, 0f, cam.nearClipPlane));
        Vector3 topRight = cam.ViewportToWorldPoint(new Vector3(1f, 1f, cam.nearClipPlane));
        return new Vector2(topRight.x - bottomLeft.x, topRight.y - bottomLeft.y);
    }

    Vector3 GetRandomDestination()
    {
        int index = UnityEngine.Random.Range(0, directions.Length);
        // Range with ints excludes the upper bound, so the index is 0 to 3. For example, index 2
        // gives left * width, which is (-17.78, 0, 0).
        return directions[index] * (index <= 1 ? screenSize.y : screenSize.x);
    }
}
