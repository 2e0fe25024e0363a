/*
 * Shows a reward popup that credits bunny coins. OnEnterPopup reads param as an object array: the
 * int coin amount is at index 0, and a bool at index 1 picks the message. The coins go into the
 * wallet and are saved right away. Pressing OK or escape flies a coin along a curved path from the
 * reward icon to the wallet icon, counts the coin total up to the new balance, and closes the
 * popup after three seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class RewardPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]	private Camera	cam;
	[SerializeField]	private GameObject curtain;
	
	public TMPro.TextMeshPro coinText;
	public TMPro.TextMeshPro message;
	
	public TMPro.TextMeshPro coincount;
	
	public TMPro.TextMeshPro	starcount;
	
	public GameObject	coinIcon;
	
	public GameObject	coinStart;
	public GameObject	coinEnd;
	
	public GameObject	coinRoot;
	public GameObject	coin;
	
	public tk2dSprite	icon;
	
	public void DoDataExchange()
	{
	}
	
	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("popup_in");
		
		object[] args = (object[])param;
		
		message.text = ((bool)args[1])?"兔子给你礼物。\n挑战下一个阶段!":"恭喜!\n你已经完成了这一阶段!";
		
		coinText.text = string.Format("{0} 金币", (int)args[0]);
		
		coinRoot.SetActive(false);
		
		// SetText runs before Gain, so the counter first shows the balance without the reward, and
		// UpdateSetText later animates it to the new balance.
		SetText();
		SetStarCount();
		
		PriveLio.Wallet.Gain("bunnycoin", (int)args[0], "quest");
		PriveLio.Wallet.Save();
		
		OnChinesization();
	}

	public void OnLeavePopup() 
	{
		BMSoundHelper.Play("popup_out");
	}
	
	private void SetText()
	{
		var coin = PriveLio.Wallet.GetItemCount("bunnycoin");
		// "#,###" turns zero into an empty string, so zero is written out separately. For example,
		// 1234 becomes "1,234".
		coincount.text = (coin==0)? "0":string.Format("{0:#,###}", coin);
	}
	
	private void UpdateSetText()
	{
		var coin = PriveLio.Wallet.GetItemCount("bunnycoin");
		Director.textMeshEx.IncreaseNumberWithAnimation(coincount, coin, 0.5f);
	}
	
	private void SetStarCount()
	{
		var count = DataContainer<Data.Root>.Data.StarCount();
		starcount.text =	(count==0)? "0":string.Format("{0:#,###}", count);
	}
	
	private void OnClickOk()
	{
		// coinRoot is turned off on entry and on when the animation starts, so repeated taps or
		// escapes cannot start a second animation.
		if(coinRoot.activeSelf)
			return;
		BMSoundHelper.Play("common_button");
		
		StartCoroutine(CoShowCoinAnimation());
	}

	private IEnumerator CoShowCoinAnimation()
	{
		coinRoot.transform.position = icon.transform.position + Vector3.back;
		coinEnd.transform.position 	= coinIcon.transform.position + Vector3.back;
		
		coinEnd.SetActive(false); 
		coinStart.SetActive(true); 
		
		coinRoot.SetActive(true); 
		coin.SetActive(false);
		
		coin.transform.localPosition = Vector3.zero;
		
		Sequence act = new Sequence();
		Vector3[] paths = {icon.transform.position + Vector3.back, Vector3.zero, coinIcon.transform.position + Vector3.back};
		
		// The middle control point lies one third of the way toward the end in X and two thirds in
		// Y, keeping the start's Z. A start of (0,0) and end of (3,6) gives (1,4).
		paths[1] = new Vector3((2 * paths[0].x + paths[2].x) / 3, (paths[0].y + 2 * paths[2].y) / 3, paths[0].z);
		
		TweenParms pathParam = new TweenParms().Prop("position", new PlugVector3Path(paths, PathType.Curved));
		
		// The coin is hidden until 0.6s, flies for 0.9s, and at 1.5s swaps to the end marker and
		// starts the 0.5s count-up.
		act.InsertCallback(0.6f, (TweenDelegate.TweenCallback)delegate{coin.SetActive(true);});
		act.Insert(0.6f, HOTween.To(coin.transform, 0.9f, pathParam));
		act.InsertCallback(1.5f, (TweenDelegate.TweenCallback)delegate{coin.SetActive(false); coinEnd.SetActive(true);  UpdateSetText(); });
		act.Play();
		
		// The popup closes three seconds after OK, well after the count-up ends at about 2s.
		yield return new WaitForSeconds(3.0f);
		
		Scene.ClosePopup("RewardPopup");
	}
	
	private void OnEscape()
	{
		OnClickOk();
	}
	
	private void OnChinesization()
	{
		transform.Find("Form/btn/ok/text").GetComponent<TMPro.TextMeshPro>().text = "确定";
		transform.Find("Form/bg/title-bg/level").GetComponent<TMPro.TextMeshPro>().text = "兔子的礼物";
	}
}
