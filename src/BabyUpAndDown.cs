/*
 * Drops the object in from 8.5 units above its rest position each time it is enabled, then bobs it
 * while a child baby object sways. OnEnable resets position and rotation and starts the coroutine.
 * The coroutine waits half a second, starts the sway and the drop together, waits one second for
 * the drop to finish, then starts the bob loop. OnDisable kills both sequences and any tween on
 * this transform, and stops the coroutine.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween.Core;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Plugins;

public class BabyUpAndDown : MonoBehaviour
{
    public GameObject baby;
    public float duration = 1f;

    Sequence seq;
    Sequence swaySeq;
    Vector3 orgPos;

    void Awake()
    {
        orgPos = transform.localPosition;
    }

    void OnEnable()
    {
        // Kills sequences left from an earlier enable so they do not fight the new run.
        if (seq != null) { seq.Kill(); }
        if (swaySeq != null) { swaySeq.Kill(); }

        transform.localPosition = orgPos + Vector3.up * 8.5f;
        baby.transform.localRotation = Quaternion.identity;

        StartCoroutine("CoAnimateUpAndDown");
    }

    void OnDisable()
    {
        if (seq != null) { seq.Kill(); }
        if (swaySeq != null) { swaySeq.Kill(); }
        HOTween.Kill(transform);

        StopCoroutine("CoAnimateUpAndDown");
    }

    IEnumerator CoAnimateUpAndDown()
    {
        float tempDelay = 0.5f;
        float tempDuration = 1f; 

        yield return new WaitForSeconds(tempDelay);

        swaySeq = new Sequence(new SequenceParms().Loops(-1, LoopType.Restart));
        // Relative turns of +3, -6 and +3 degrees sum to zero, so each 4-second loop ends at the
        // starting angle.
        swaySeq.Append(HOTween.To(baby.transform, 1f, new TweenParms().Prop("localRotation",
            new PlugQuaternion(new Vector3(0, 0, 3f), EaseType.Linear, true).Beyond360())));
        swaySeq.Append(HOTween.To(baby.transform, 2f, new TweenParms().Prop("localRotation",
            new PlugQuaternion(new Vector3(0, 0, -6f), EaseType.Linear, true).Beyond360())));
        swaySeq.Append(HOTween.To(baby.transform, 1f, new TweenParms().Prop("localRotation",
            new PlugQuaternion(new Vector3(0, 0, 3f), EaseType.Linear, true).Beyond360())));
        swaySeq.Play();

        // EaseOutBack with 0.5 overshoots the rest position slightly before settling.
        TweenParms parms = new TweenParms()
            .Prop("localPosition", orgPos)
            .Ease(EaseType.EaseOutBack, 0.5f);
        // This drop tween is kept in no field; OnDisable kills it by its target.
        HOTween.To(transform, 1f, parms);

        yield return new WaitForSeconds(tempDuration);

        seq = new Sequence(new SequenceParms().Loops(-1, LoopType.Restart));
        // Each bob goes 0.2 up and back down over twice duration, followed by 0.1 seconds of
        // stillness from AppendInterval, so with duration 1 a cycle lasts 2.1 seconds.
        seq.Insert(0, HOTween.To(transform, duration, new TweenParms().Prop("localPosition",
            new Vector3(orgPos.x, orgPos.y + 0.2f, orgPos.z)).Ease(EaseType.Linear)));
        seq.Insert(duration, HOTween.To(transform, duration, new TweenParms().Prop("localPosition",
            new Vector3(orgPos.x, orgPos.y, orgPos.z)).Ease(EaseType.Linear)));
        seq.AppendInterval(0.1f);
        seq.Play();
    }
}
