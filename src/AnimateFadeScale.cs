/*
 * Loops a tk2dSprite between its original scale at full opacity and a target scale and alpha while
 * the object is enabled. FadeScale builds an endlessly looping HOTween sequence; OnEnable starts
 * it and OnDisable completes and kills it.
 */
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class AnimateFadeScale : MonoBehaviour
{
    public Vector3 scale = new Vector3(2f, 2f, 2f);
    /// <summary>
    /// Target alpha of the fade, from 0 to 1; the tint itself stays white.
    /// </summary>
    public float color;
    public float duration = 0.3f;
    public LoopType loopType;

    Sequence seq;
    Vector3 orgScale;

    void Awake()
    {
        orgScale = transform.localScale;
    }

    void OnEnable()
    {
        StartAnimation();
    }

    void OnDisable()
    {
        StopAnimation();
    }

    public void StartAnimation()
    {
        if (seq != null)
        {
            seq.Complete();
            seq.Kill();
        }
        // Restores the scale captured in Awake, so a restart does not begin from a mid-tween size.
        transform.localScale = orgScale;
        FadeScale();
    }

    public void StopAnimation()
    {
        if (seq != null)
        {
            seq.Complete();
            seq.Kill();
        }
    }

    void FadeScale()
    {
        GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);

        seq = new Sequence(new SequenceParms().Loops(-1, loopType));
        seq.Insert(0, HOTween.To(transform, duration, new TweenParms().Prop("localScale", scale)));
        seq.Insert(0, HOTween.To(GetComponent<tk2dSprite>(), duration, new TweenParms().Prop("color", new Color(1f, 1f, 1f, color))));
        seq.Play();
    }
}
