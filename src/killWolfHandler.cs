/*
 * Plays a one-second exit effect after a sound cue. The object grows to 1.5 scale and then shrinks
 * to zero, while it follows a two-segment linear path and spins two full turns. It destroys its
 * GameObject when the sequence ends.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using PriveLio.Diagnostics;

public class KillWolfHandler : BMRecycler
{
  public void DoDataExchange()
  {

  }

  public void Play()
  {
    // sound
    BMSoundHelper.Play("mission_wolf");
    // sound

    Vector3[] path = new Vector3[3];
    // The path first dips to 2 units left and 1 down, then ends 5 units left and 2 up from the
    // start.
    path[0] = transform.position;
    path[1] = transform.position + (Vector3.left * 2) + (Vector3.down * 1);
    path[2] = transform.position + (Vector3.left * 5) + (Vector3.up * 2);

    Sequence sequence = new Sequence(new SequenceParms().OnComplete(() =>
    {
      Debugger.Assert(this != null, "KillWolfHandler  == null");

      if (this != null)
      {
        Destroy(gameObject);
      }
    }));

    float tweenDuration = 1f;

    sequence.Insert(0, HOTween.To(gameObject.transform, tweenDuration / 2, new TweenParms().Prop("localScale", Vector3.one * 1.5f)));
    // The second half shrinks the object from 1.5 to zero, so it is already invisible when the
    // sequence's completion destroys it.
    sequence.Insert(tweenDuration / 2, HOTween.To(gameObject.transform, tweenDuration / 2, new TweenParms().Prop("localScale", Vector3.zero)));

    TweenDelegate.TweenCallback pathComplete = delegate () { };
    TweenParms tParms = new TweenParms().Prop("position", new PlugVector3Path(path, PathType.Linear))
      .Ease(EaseType.EaseInSine)
      .OnComplete(pathComplete);

    sequence.Insert(0, HOTween.To(transform, tweenDuration, tParms));
    sequence.Insert(0, HOTween.To(gameObject.transform, tweenDuration, new TweenParms().Prop("localRotation", new PlugQuaternion(new Vector3(0, 0, -720), EaseType.Linear, true).Beyond360())));

    sequence.Play();
  }
}
