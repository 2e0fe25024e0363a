/*
 * Animates a baby dropping onto a board position. The object tweens over 1.5 seconds to a random
 * spot near the target, while Spine clips chain through Complete handlers that unsubscribe
 * themselves. After 1.4 seconds the shadow appears with a theme sprite and the landing end clip
 * plays. When that clip completes, the happy clip loops if IsClear is set; otherwise it plays once
 * and returns to idle. Update also turns idle into looping happy whenever IsClear is true.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class LandingBabyHandler : BMRecycler
{
  public SkeletonAnimation babyAnimator;
  public tk2dSprite shadow;
  public bool IsClear;

  GameObject babyPosition;

  void Update()
  {
    if (IsClear)
    {
      if (babyAnimator.AnimationName == "landing_idle")
      {
        babyAnimator.loop = true;
        babyAnimator.AnimationName = "landing_happy";
      }
    }
  }

  public void DoDataExchange()
  {

  }

  public void Play(GameObject _babyPosition)
  {
    shadow.gameObject.SetActive(false);
    babyPosition = _babyPosition;

    StartCoroutine(CoLandingAnimation());
  }

  IEnumerator CoLandingAnimation()
  {
    Sequence sequence = new Sequence(new SequenceParms().OnComplete(() =>
    {
    }));
    Vector3 fixedPos = babyPosition.transform.position;
    // The target y is drawn from up to one unit below the given position, and z shifts by that
    // drop divided by 100. For example, landing 0.6 lower makes z 0.006 smaller.
    fixedPos.y = UnityEngine.Random.Range(fixedPos.y - 1f, fixedPos.y);
    fixedPos.z += (fixedPos.y - babyPosition.transform.position.y) / 100;

    // The x position lands anywhere from 2 units left to 1.5 units right of the target.
    var randPos = new Vector3(UnityEngine.Random.Range(fixedPos.x - 2, fixedPos.x + 1.5f), fixedPos.y, fixedPos.z);

    sequence.Insert(0, HOTween.To(gameObject.transform, 1.5f, new TweenParms().Prop("position", randPos).Ease(EaseType.EaseInQuad)));

    sequence.Play();

    babyAnimator.state.Complete += EndLandingStart;
    babyAnimator.AnimationName = "landing_start";

    yield return new WaitForSeconds(1.4f);

    shadow.gameObject.SetActive(true);

    // An empty theme falls back to ocean; any theme other than forest or ocean keeps the shadow's
    // current sprite.
    string theme = !string.IsNullOrEmpty(DataContainer<Data.Root>.Data.currentPackage.theme) ? DataContainer<Data.Root>.Data.currentPackage.theme : "ocean";
    if (theme.Equals("forest"))
    {
      shadow.spriteName = "shadow_forest";
    }
    else if (theme.Equals("ocean"))
    {
      shadow.spriteName = "shadow_ocean";
    }

    babyAnimator.state.Complete += EndLandingEnd;
    babyAnimator.AnimationName = "landing_end";
  }

  void EndLandingStart(Spine.AnimationState state, int trackIndex, int loopCount)
  {
    babyAnimator.state.Complete -= EndLandingStart;
    babyAnimator.AnimationName = "landig";
  }

  void EndLandingEnd(Spine.AnimationState state, int trackIndex, int loopCount)
  {
    babyAnimator.state.Complete -= EndLandingEnd;
    babyAnimator.loop = true;

    if (IsClear)
    {
      babyAnimator.AnimationName = "landing_happy";
    }
    else
    {
      babyAnimator.loop = false;
      babyAnimator.state.Complete += EndHappy;
      babyAnimator.AnimationName = "landing_happy";
    }
  }

  /// <summary>
  /// After a random wait of 1.9 to 2.5 seconds, this plays happy once, but only if the baby is
  /// still idle; EndHappy then restores looping idle.
  /// </summary>
  public IEnumerator CoHappy()
  {
    var rnd = UnityEngine.Random.Range(1.9f, 2.5f);

    yield return new WaitForSeconds(rnd);

    babyAnimator.loop = false;

    if (babyAnimator.AnimationName == "landing_idle")
    {
      babyAnimator.state.Complete += EndHappy;
      babyAnimator.AnimationName = "landing_happy";
    }
  }

  void EndHappy(Spine.AnimationState state, int trackIndex, int loopCount)
  {
    babyAnimator.loop = true;

    babyAnimator.state.Complete -= EndHappy;
    babyAnimator.AnimationName = "landing_idle";
  }
}
