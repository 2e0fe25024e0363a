/*
 * Runs the daily attendance reward popup. OnEnterPopup unpacks the item id, reward count and day
 * index, then picks the day's icon and fills the labels. It also credits the wallet and starts the
 * entrance animation coroutine. Because the reward is granted on entry, OnClickOk only chooses
 * between a coin flight and an immediate close. For coin rewards, CoShowCoinAnimation flies a coin
 * from the reward icon to the wallet icon, counts the coin label up to the new balance and closes
 * after three seconds. The active state of coinRoot guards against a second OK press while the
 * flight runs.
 */
using PriveLio;
using Holoville.HOTween;
using System;
using System.Collections;
using UnityEngine;

public class DailySubPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	[SerializeField]
	private tk2dCamera cam;

	[SerializeField]
	private GameObject curtain;

	public tk2dSprite icon;

	public tk2dSprite icon2;

	public tk2dSprite icon3;

	public tk2dSprite shine;

	public TMPro.TextMeshPro title;

	public TMPro.TextMeshPro message;

	public TMPro.TextMeshPro message2;

	public TMPro.TextMeshPro coincount;

	public TMPro.TextMeshPro starcount;

	public GameObject btn;

	public GameObject coloredPaper;

	public GameObject coinStart;

	public GameObject coinEnd;

	public GameObject coinRoot;

	public GameObject coin;

	public GameObject coinIcon;

	public GameObject dropParticle;

	private int day;

	/// <summary>
	/// These defaults are overwritten from the popup parameter on every entry.
	/// </summary>
	private string item = "bunnycoin";

	private int rewardCount = 35;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		// The parameter must be an object array holding a string, an int and an int at indices 0
		// to 2. Any other shape throws at these casts.
		object[] args = (object[])param;
		item = (string)args[0];
		rewardCount = (int)args[1];
		day = (int)args[2];
		// The default x of 0.47 is restored on every entry, so a shift made for day 2 or day 5 on
		// an earlier entry does not carry over.
		message2.transform.localPosition = new Vector3(0.47f, message2.transform.localPosition.y, message2.transform.localPosition.z);
		// Day indices 0 to 6 each pick a sprite. Any other value keeps whatever sprite the icon
		// already had.
		if (day == 0)
		{
			icon.spriteName = "img_coin35";
		}
		else if (day == 1)
		{
			icon.spriteName = "img_coin35";
		}
		else if (day == 2)
		{
			icon.spriteName = "booster_super-guide";
			message2.transform.localPosition = new Vector3(-0.6f, message2.transform.localPosition.y, message2.transform.localPosition.z);
		}
		else if (day == 3)
		{
			icon.spriteName = "img_coin390";
		}
		else if (day == 4)
		{
			icon.spriteName = "img_coin390";
		}
		else if (day == 5)
		{
			icon.spriteName = "booster_rainbow";
			message2.transform.localPosition = new Vector3(-0.14f, message2.transform.localPosition.y, message2.transform.localPosition.z);
		}
		else if (day == 6)
		{
			icon.spriteName = "img_treasure";
		}
		InventoryItem inventoryItem = Context.UncleBill.GetInventoryItemByID(item);
		message.text = string.Format("你获得         {0}", (rewardCount <= 1) ? inventoryItem.name : inventoryItem.name);
		Debug.Log("dev--获得的类型是：" + inventoryItem.name);
		message2.text = string.Format("{0}", rewardCount);
		// SetText runs before Wallet.Gain below, so the coin label first shows the balance without
		// the reward. UpdateSetText later animates it up to the new total.
		SetText();
		SetStarCount();
		// Only day index 6 plays the treasure-opening branch of the entrance animation.
		StartCoroutine(coDailySubPopupAnimation(day == 6));
		// coinRoot stays hidden until the coin flight starts; OnClickOk reads this to tell whether
		// the flight is already running.
		coinRoot.SetActive(false);
		// The reward time and the wallet gain are saved on entry, so closing without pressing OK
		// still counts as claimed; the time is in the one fixed format that BunnyPopAlarm reads first.
		PlayerPrefs.SetString("REWARD_TIME", DateTime.Now.ToString("s", System.Globalization.CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
		Wallet.Gain(item, rewardCount, "attend");
		Wallet.Save();
		OnChinesization();
	}

	public void OnLeavePopup()
	{
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("common_button");
		Scene.ClosePopup("DailySubPopup");
	}

	private void OnClickOk()
	{
		// Once the flight has activated coinRoot, further OK presses do nothing until the popup
		// closes.
		if (!coinRoot.activeSelf)
		{
			BMSoundHelper.Play("common_button");
			// Only coin rewards get the flight; any other item closes the popup at once.
			if (item == "bunnycoin")
			{
				StartCoroutine(CoShowCoinAnimation());
			}
			else
			{
				Scene.ClosePopup("DailySubPopup");
			}
		}
	}

	private IEnumerator CoShowCoinAnimation()
	{
		coinRoot.transform.position = icon.transform.position + Vector3.back;
		coinEnd.transform.position = coinIcon.transform.position + Vector3.back;
		coinEnd.SetActive(false);
		coinStart.SetActive(true);
		coinRoot.SetActive(true);
		coin.SetActive(false);
		coin.transform.localPosition = Vector3.zero;
		Sequence sequence = new Sequence();
		Vector3[] path = new Vector3[3]
		{
			icon.transform.position + Vector3.back,
			default(Vector3),
			coinIcon.transform.position + Vector3.back
		};
		// The middle waypoint lies one third of the way from start to end in x and two thirds of
		// the way in y. With a start of (0,0) and an end of (3,3), it lands at (1,2). The linear
		// path therefore bends, rising faster than it moves sideways.
		path[1] = new Vector3((2f * path[0].x + path[2].x) / 3f, (path[0].y + 2f * path[2].y) / 3f, path[0].z);
		TweenParms prop = new TweenParms().Prop("position", new Holoville.HOTween.Plugins.PlugVector3Path(path, PathType.Linear));
		// On the sequence timeline, the coin appears at 0.6 s and travels for 0.9 s. At 1.5 s it
		// is swapped for coinEnd and the label count-up begins.
		sequence.InsertCallback(0.6f, delegate
		{
			coin.SetActive(true);
		});
		sequence.Insert(0.6f, HOTween.To(coin.transform, 0.9f, prop));
		sequence.InsertCallback(1.5f, delegate
		{
			coin.SetActive(false);
			coinEnd.SetActive(true);
			UpdateSetText();
		});
		sequence.Play();
		// This wait runs separately from the sequence, so the popup closes 3 s after OK, about 1.5
		// s after the coin lands.
		yield return new WaitForSeconds(3f);
		Scene.ClosePopup("DailySubPopup");
	}

	private IEnumerator coDailySubPopupAnimation(bool lastDay)
	{
		// Every element starts collapsed to zero scale or inactive, then pops in one after
		// another. icon2 starts at full scale because it is only ever shrunk away, and icon3
		// starts at zero because it is grown in.
		title.transform.localScale = Vector3.zero;
		message.transform.localScale = Vector3.zero;
		message2.transform.localScale = Vector3.zero;
		icon.gameObject.transform.localScale = Vector3.zero;
		icon2.gameObject.SetActive(false);
		icon2.gameObject.transform.localScale = Vector3.one;
		icon3.gameObject.SetActive(false);
		icon3.gameObject.transform.localScale = Vector3.zero;
		shine.gameObject.transform.localScale = Vector3.zero;
		btn.gameObject.transform.localScale = Vector3.zero;
		dropParticle.SetActive(false);
		coloredPaper.SetActive(false);
		title.gameObject.Popup(0.5f);
		yield return new WaitForSeconds(0.1f);
		icon.gameObject.SetActive(true);
		icon.gameObject.Popup(0.5f);
		yield return new WaitForSeconds(0.1f);
		shine.gameObject.Popup(0.5f);
		yield return new WaitForSeconds(0.5f);
		BMSoundHelper.Play("common_congrat");
		// The last-day branch bounces and shakes the icon and swells it to 1.2 with EaseInBack. It
		// then swaps the icon for icon2 with the drop particles, shrinks icon2 to zero over 0.4 s
		// and grows icon3 in. Together this takes about 1.2 s longer than the other branch.
		if (lastDay)
		{
			Sequence sequence = new Sequence();
			sequence.Insert(0f, icon.gameObject.Bounce(0.2f, 2));
			sequence.Insert(0f, icon.gameObject.ShakeRot(1f));
			icon.transform.localRotation = Quaternion.identity;
			sequence.Play();
			yield return new WaitForSeconds(0.4f);
			HOTween.To(icon.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1.2f)).Ease(EaseType.EaseInBack));
			yield return new WaitForSeconds(0.2f);
			dropParticle.SetActive(true);
			BMSoundHelper.Play("common_treasure");
			icon.gameObject.SetActive(false);
			icon2.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.2f);
			HOTween.To(icon2.transform, 0.4f, new TweenParms().Prop("localScale", Vector3.zero));
			yield return new WaitForSeconds(0.4f);
			icon3.gameObject.SetActive(true);
			HOTween.To(icon3.transform, 0.4f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
			coloredPaper.SetActive(true);
		}
		else
		{
			coloredPaper.SetActive(true);
		}
		// The reward texts and the button appear only after the icon sequence, so the button
		// cannot be pressed before it has scaled up.
		HOTween.To(message.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		HOTween.To(message2.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		yield return new WaitForSeconds(0.2f);
		HOTween.To(btn.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}

	private void SetText()
	{
		int itemCount = Wallet.GetItemCount("bunnycoin");
		// The "#,###" format prints nothing for zero, so zero is written out explicitly; 1234
		// becomes "1,234" under a comma-grouping culture.
		coincount.text = ((itemCount != 0) ? $"{itemCount:#,###}" : "0");
	}

	private void UpdateSetText()
	{
		int itemCount = Wallet.GetItemCount("bunnycoin");
		// The target is the balance after Wallet.Gain, so the label counts from the pre-reward
		// figure set by SetText up to the new total.
		Director.textMeshEx.IncreaseNumberWithAnimation(coincount, itemCount, 0.5f);
	}

	private void SetStarCount()
	{
		int starCount = DataContainer<Data.Root>.Data.StarCount();
		starcount.text = ((starCount != 0) ? $"{starCount:#,###}" : "0");
	}

	private void OnEscape()
	{
		Scene.ClosePopup("DailySubPopup");
	}

	private void OnChinesization()
	{
		// Labels are found by hierarchy path. If a path is missing, Find returns null and
		// GetComponent throws.
		transform.Find("Form/title").GetComponent<TMPro.TextMeshPro>().text = "恭喜!";
		transform.Find("Form/btn/get/text").GetComponent<TMPro.TextMeshPro>().text = "确定";
	}
}
