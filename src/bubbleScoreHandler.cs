/*
 * Pops up a score message: the object grows from half size past full size and back, then rises
 * half a unit while its text fades out. It destroys its GameObject when the tween sequence
 * completes. SetData writes the text and starts this at once.
 */
using UnityEngine;
using Holoville.HOTween;
using PriveLio.Diagnostics;

public class BubbleScoreHandler : BMRecycler
{
  public TMPro.TextMeshPro text;

  public void SetData(string message)
  {
    text.text = message;
    DoDataExchange();
  }

  public void DoDataExchange()
  {
    gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
    Sequence sequence = new Sequence(new SequenceParms().OnComplete(() => {
      Debugger.Assert(this != null, "BubbleScoreHandler  == null");

      if (this != null)
      {
        Destroy(gameObject);
      }
    }));
    sequence.Insert(0, HOTween.To(gameObject.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one * 1.2f).Ease(EaseType.EaseOutBack)));
    sequence.Insert(0.15f, HOTween.To(gameObject.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one)));

    // This starts at 0.3 seconds, right after the two 0.15-second scale tweens, so the popup moves
    // only once its size has settled.
    sequence.Insert(0.3f, HOTween.To(gameObject.transform, 0.3f, new TweenParms().Prop("position", gameObject.transform.position + Vector3.up * 0.5f)));
    sequence.Insert(0.3f, HOTween.To(text, 0.3f, new TweenParms().Prop("color", new Color(1, 1, 1, 0))));

    sequence.Play();
  }
}
