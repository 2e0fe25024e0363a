/*
 * Shows a combo gauge that slides in, fills by combo step and pops up a combo label, with a bonus
 * item at combo 5. SetGauge takes the slide-in branch for combos 3 to 5 when isMinLevel is true;
 * any other call empties the gauge, may show a drop indicator and, after 1s, slides it out and
 * hides its parts. ClearGauge slides it out at once. The gauge rests at x = -0.7 hidden and 0.7
 * shown.
 */
using UnityEngine;
using Holoville.HOTween;

public class ComboProgress : MonoBehaviour
{
	public GameObject gaugeRoot;
	public tk2dProgress gaugeImg;
	public GameObject gaugeItem;
	public GameObject comboRoot;
	public GameObject comboCharge;
	public GameObject comboDown;
	public ParticleSystem comboUp;
	public tk2dSprite comboSprite;
	public tk2dSpriteAnimator fireAnimator;
	public Spine.Unity.SkeletonAnimation lightningSpineAnimator;
	public Spine.Unity.SkeletonAnimation firecrackerSpineAnimator;
	
	/// <summary>
	/// Indexed by popCombo - 1: combo 3 fills to 41.6, combo 4 to 54.7 and combo 5 to 100; entry 1
	/// also serves as the drop-indicator threshold.
	/// </summary>
	private float[] fillPercents = new float[] {16.7f, 29.2f , 41.6f, 54.7f, 100};

	private void OnEnable()
	{
		Vector3 pos = gaugeRoot.transform.localPosition;
		pos.x = -0.7f;
		gaugeRoot.transform.localPosition = pos;
	}
	
	public void InitGauge()
	{		
		Vector3 pos = gaugeRoot.transform.localPosition;
		pos.x = -0.7f;
		gaugeRoot.transform.localPosition = pos;
		
		gaugeRoot.SetActive(false);
		gaugeItem.gameObject.SetActive(false);
		gaugeImg.Percent = 0;
		comboSprite.color = new Color(1, 1, 1, 0);
		
		comboCharge.SetActive(false);
		comboDown.SetActive(false);
	}
	
	public void SetGauge(int popCombo, Data.Bubble bubbleInfo, bool isMinLevel)
	{		
		// isMinLevel != false is the same as isMinLevel being true.
		if(popCombo > 2 && popCombo < 6 && isMinLevel != false)
		{
			// Finishes earlier tweens first so the new ones start from their end values; a pending
			// slide-out is found by its id.
			HOTween.Complete(gaugeRoot.GetInstanceID().ToString());
			HOTween.Complete(gaugeImg);
			HOTween.Complete(comboRoot);
				
			gaugeRoot.transform.localScale = Vector3.one;
			// Picks txt_combo3, txt_combo4 or txt_combo5.
			comboSprite.spriteName = string.Format("txt_combo{0}", popCombo);
			gaugeRoot.SetActive(true);
			
			if(popCombo >= 4)
			{
				if(popCombo >= 5)
				{
					BMSoundHelper.Play("combo_bonusget");
					gaugeItem.gameObject.SetActive(true);
					fireAnimator.gameObject.SetActive(false);
					lightningSpineAnimator.gameObject.SetActive(false);
					firecrackerSpineAnimator.gameObject.SetActive(false);
					
					// The bonus item shown depends on bubble type: Fire, Lightning or
					// Firecracker; other types show no item.
					if(bubbleInfo.t == BubbleType.Fire)
					{
						fireAnimator.gameObject.SetActive(true);
						fireAnimator.Play("Fire");
	                }
					else if(bubbleInfo.t == BubbleType.Lightning)
					{
						lightningSpineAnimator.gameObject.SetActive(true);
	                }
					else if(bubbleInfo.t == BubbleType.Firecracker)
					{
						firecrackerSpineAnimator.gameObject.SetActive(true);
	                }
					// The item grows from zero to full size over 0.3s.
					gaugeItem.transform.localScale = Vector3.zero;
					HOTween.To(gaugeItem.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one));
					comboCharge.SetActive(true);
				}
				else
				{
					BMSoundHelper.Play("combo_gaugeup");
					comboUp.Play();
				}
			}
			else
			{
				BMSoundHelper.Play("combo_gaugeup");
				gaugeItem.gameObject.SetActive(false);
			}
			
			Vector3 pos = gaugeRoot.transform.localPosition;
			pos.x = 0.7f;
			HOTween.To(gaugeRoot.transform, 0.3f, new TweenParms().Prop("localPosition", pos));
			// Combo 4 tweens the fill to fillPercents[3] = 54.7.
			HOTween.To(gaugeImg, 0.3f, new TweenParms().Prop("Percent", fillPercents[popCombo - 1]));
				
			comboRoot.transform.localScale = Vector3.zero;
			comboSprite.color = new Color(1, 1, 1, 0);
			
			// The label pops in over 0.1s, swells to 2.5 from 0.8s while fading out from 0.9s to
			// 1.1s, and is then reset to zero scale.
			Sequence hSequence = new Sequence(new SequenceParms().Id(comboRoot.GetInstanceID().ToString()).OnComplete(delegate {
				comboRoot.transform.localScale = Vector3.zero;
			}));
			hSequence.Insert(0f, HOTween.To(comboRoot.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack)));
			hSequence.Insert(0f, HOTween.To(comboSprite, 0.1f, new TweenParms().Prop("color", new Color(1, 1, 1, 1))));
			hSequence.Insert(0.8f, HOTween.To(comboRoot.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one * 2.5f).Ease(EaseType.EaseInBack)));
			hSequence.Insert(0.9f, HOTween.To(comboSprite, 0.2f, new TweenParms().Prop("color", new Color(1, 1, 1, 0))));
			hSequence.Play();
			
			HOTween.To(comboRoot.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one));
		}
		else
		{
			HOTween.Complete(gaugeRoot);
			HOTween.Complete(gaugeImg);
			HOTween.Complete(comboRoot);			
			comboRoot.transform.localScale = Vector3.zero;

			// The fill tween was completed above, so Percent is its final value; only combo 3 or 4
			// levels (41.6, 54.7) show the drop, not an empty or full gauge.
			if(fillPercents[1] < gaugeImg.Percent && gaugeImg.Percent < 100)
			{
				BMSoundHelper.Play("combo_gaugedown");
				comboDown.SetActive(true);
			}
			
			gaugeImg.Percent = 0;
			
			Vector3 pos = gaugeRoot.transform.localPosition;
			pos.x = -0.7f;

			TweenParms parm = new TweenParms().Prop("localPosition", pos).OnComplete(delegate {
				gaugeRoot.SetActive(false);
				gaugeItem.gameObject.SetActive(false);
				comboCharge.SetActive(false);
				comboDown.SetActive(false);
			});
			
			// The 1s wait keeps the drop indicator visible, and the id lets a new combo complete
			// this slide-out before showing the gauge again.
			Sequence hSequence = new Sequence(new SequenceParms().Id(gaugeRoot.GetInstanceID().ToString()));
			hSequence.AppendInterval(1f);
			hSequence.Append(HOTween.To(gaugeRoot.transform, 0.3f, parm));
			hSequence.Play();
		}
	}
	
	public void ClearGauge()
	{
		// Unlike the reset branch of SetGauge, this slides out with no wait and shows no drop
		// indicator.
		HOTween.To(comboRoot.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one));
		HOTween.Complete(gaugeRoot);
		HOTween.Complete(gaugeImg);
		HOTween.Complete(comboRoot.transform);
		comboRoot.transform.localScale = Vector3.zero;
		
		Vector3 pos = gaugeRoot.transform.localPosition;
		pos.x = -0.7f;

		TweenParms parm = new TweenParms().Prop("localPosition", pos).OnComplete(delegate {
			gaugeRoot.SetActive(false);
			gaugeItem.gameObject.SetActive(false);
			comboCharge.SetActive(false);
			comboDown.SetActive(false);
		});
		
		HOTween.To(gaugeRoot.transform, 0.3f, parm);
	}
}
