/*
 * Plays a one-second gate reveal. Init hides the gate sprite by setting it to zero scale and zero
 * alpha, and stops any reveal still running. StartAnimation then grows the gate while fading it in
 * and back out, and calls the callback once the sequence finishes.
 */
using System;
using Holoville.HOTween;
using UnityEngine;

public class ArriveAnimation : MonoBehaviour
{
    public tk2dSprite gate;

    public ParticleSystem particle;

    public void Init()
    {
        particle.Stop();
        // The sequence in StartAnimation uses this same instance-ID string as its ID, so this call
        // cancels a reveal that is still running.
        HOTween.Kill(GetInstanceID().ToString());
        gate.gameObject.transform.localScale = Vector3.zero;
        gate.color = new Color(1f, 1f, 1f, 0);
    }

    public void StartAnimation(Action end)
    {
        BMSoundHelper.Play("common_openlevel", false, 1f);
        particle.Play();
        var duration = 1f;
        var sequence = new Sequence(new SequenceParms().Id(GetInstanceID().ToString()).OnComplete(delegate()
        {
            if (end != null)
                end();
        }));
        sequence.Insert(0, HOTween.To(gate.gameObject.transform, duration, 
            new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1f))));
        // Alpha rises to 1 over the first half second, and the next tween, starting at 0.5, fades
        // it back to 0 by the end, while the scale keeps growing to 1.2.
        sequence.Insert(0, HOTween.To(gate, duration / 2, 
            new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f))));
        sequence.Insert(duration / 2, HOTween.To(gate, duration / 2, 
            new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0))));
        sequence.Play();
    }
}
