/*
 * Pulses a transform from its Awake scale up to upScale and back, repeating without end. Nothing
 * here starts it on enable, so another component has to call StartAnimation; StopAnimation kills
 * the sequence without restoring the scale.
 */
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class AnimateScaleUpAndDown : MonoBehaviour
{
    public Vector3 upScale = new Vector3(1.1f, 1.1f, 1f);
    public float duration = 0.45f;

    Sequence seq;
    Vector3 orgScale;

    void Awake()
    {
        orgScale = transform.localScale;
    }
    
    public void StartAnimation()
    {
        if (seq != null)
        {
            seq.Kill();
        }
        transform.localScale = orgScale;
        ScaleUpAndDown();
    }

    public void StopAnimation()
    {
        if (seq != null)
        {
            seq.Kill();
        }
    }

    void ScaleUpAndDown()
    {
        seq = new Sequence(new SequenceParms().Loops(-1, LoopType.Restart));
        seq.Insert(0, HOTween.To(transform, duration, new TweenParms().Prop("localScale", upScale).Ease(EaseType.EaseOutQuad)));
        // Inserted at time duration, so it starts as the grow ends: with 0.45, each pulse takes
        // 0.9 seconds before it restarts.
        seq.Insert(duration, HOTween.To(transform, duration, new TweenParms().Prop("localScale", orgScale).Ease(EaseType.EaseOutQuad)));
        seq.Play();
    }
}
