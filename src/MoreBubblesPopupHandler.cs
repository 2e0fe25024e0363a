/*
 * Offers extra bubbles for a fixed 30 bunnycoin. Buying deducts the coins and closes
 * MoreBubblesPopup with true, while close and escape close it with false. A short balance opens
 * StorePopup instead. The coin label stays current through the wallet callback registered on entry
 * and removed on leave.
 */
using PriveLio;
using TMPro;
using UnityEngine;

public class MoreBubblesPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField] private Camera cam;
	[SerializeField] private GameObject curtain;
	public TextMeshPro coinCount;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
        Debug.Log("lordetec-广告更多泡泡-MoreBubblesPopupHandler--OnEnterPopup");
        BMSoundHelper.Play("popup_in");

		OnChinesization();

		int coin = PriveLio.Wallet.GetItemCount("bunnycoin");
		coinCount.text = string.Format("{0}", coin);

		PriveLio.Wallet.itemChangedCallback += OnChangedItem;
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup_out");
		PriveLio.Wallet.itemChangedCallback -= OnChangedItem;
	}

	private void OnClickItem()
	{
		BMSoundHelper.Play("common_button");
		// With fewer than 30 coins nothing is spent, and the label is refreshed when the store
		// popup closes.
		if (PriveLio.Wallet.GetItemCount("bunnycoin") < 30)
			Scene.ShowPopup("StorePopup", null, (close) =>
			{
				int coin = PriveLio.Wallet.GetItemCount("bunnycoin");
				coinCount.text = string.Format("{0}", coin);
			});
		else
		{
			Wallet.Use("bunnycoin", 30);
		    Scene.ClosePopup("MoreBubblesPopup", true);
		}
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("common_button");
		Scene.ClosePopup("MoreBubblesPopup", false);
	}

	private void OnClickStore()
	{
		BMSoundHelper.Play("common_button");
		Scene.ShowPopup("StorePopup", null,null);
	}

	private void OnChangedItem(InventoryItem item, int count)
	{
		SetText();
	}

	private void SetText()
	{
        int coin = PriveLio.Wallet.GetItemCount("bunnycoin");
		// Zero is handled separately because "#,###" formats it as an empty string.
		if (coin != 0)
			coinCount.text = string.Format("{0:#,###}", coin);
		else
			coinCount.text = "0";
	}

	void OnEscape()
	{
		Scene.ClosePopup("MoreBubblesPopup", false);
	}

	// 多语言
	void OnChinesization()
	{
		// Both child paths must exist, since Find returns null otherwise.
		Transform messageTransform = transform.Find("Form/bg/bg-in3/message");
		TMPro.TextMeshPro messageText = messageTransform.GetComponent<TMPro.TextMeshPro>();
		messageText.text = "小兔子";

		Transform titleTransform = transform.Find("Form/bg/title-bg/text");
		TMPro.TextMeshPro titleText = titleTransform.GetComponent<TMPro.TextMeshPro>();
		titleText.text = "更多的泡泡!";
	}

}
