/*
 * Bobs the transform between its Awake position and that position plus offset while enabled,
 * taking one duration per leg. OnEnable resets the position and starts the looping sequence, and
 * OnDisable kills it.
 */
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class AnimateUpDown : MonoBehaviour
{
    public float duration = 1f;
    public Vector3 offset = new Vector3(0f, 0.15f, 0f);

    Sequence seq;
    Vector3 orgPosition;

    void Awake()
    {
        orgPosition = transform.localPosition;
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
            seq.Kill();
        }
        transform.localPosition = orgPosition;
        UpDown();
    }

    public void StopAnimation()
    {
        if (seq != null)
        {
            seq.Kill();
        }
    }

    void UpDown()
    {
        // The sequence ends where it starts, so Yoyo's reversed passes give the same up-and-down
        // motion as a forward replay.
        seq = new Sequence(new SequenceParms().Loops(-1, LoopType.Yoyo));
        seq.Insert(0, HOTween.To(transform, duration, new TweenParms().Prop("localPosition", orgPosition + offset)));
        seq.Insert(duration, HOTween.To(transform, duration, new TweenParms().Prop("localPosition", orgPosition)));
        seq.Play();
    }
}
