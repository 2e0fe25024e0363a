/*
 * Shows the episode-unlock popup when the player lacks the stars for a Data.Package. It displays
 * how many stars are missing and the coin price that unlocks the episode anyway. While open, it
 * listens to Wallet.itemChangedCallback so the coin label refreshes after store purchases;
 * OnLeavePopup removes the listener, so enter and leave must pair. The close result is true only
 * after coins were spent.
 */
using PriveLio;
using UnityEngine;

public class EpisodeUnlockPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	[SerializeField]
	private UnityEngine.Camera cam;

	[SerializeField]
	private GameObject curtain;

	public TMPro.TextMeshPro text;

	public TMPro.TextMeshPro price;

	public TMPro.TextMeshPro coincount;

	public TMPro.TextMeshPro starcount;

	private Data.Package package;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("popup_in");
		package = (Data.Package)param;
		// The missing star count is the required count minus the current count. For example, 30
		// required and 22 owned shows 8.
		text.text = (package.unLockStarCount - DataContainer<Data.Root>.Data.StarCount()).ToString();
		price.text = ((package.unLockCoinCount != 0) ? $"{package.unLockCoinCount:#,###}" : "0");
		SetText();
		SetStarCount();
		Wallet.itemChangedCallback += OnChangedItem;
		OnChinesization();
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup_out");
		Wallet.itemChangedCallback -= OnChangedItem;
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("common_button");
		Scene.ClosePopup("EpisodeUnlockPopup", false);
	}

	private void OnClickBuy()
	{
		BMSoundHelper.Play("common_button");
		// Without enough coins, the store opens on top and this popup stays open, so its coin
		// label updates through OnChangedItem after a purchase.
		if (package.unLockCoinCount > Wallet.GetItemCount("bunnycoin"))
		{
			Scene.ShowPopup("StorePopup");
			return;
		}
		Wallet.Use("bunnycoin", package.unLockCoinCount);
		Scene.ClosePopup("EpisodeUnlockPopup", true);
	}

	private void OnClickStore()
	{
		BMSoundHelper.Play("common_button");
		Scene.ShowPopup("StorePopup");
	}

	private void OnChangedItem(InventoryItem item, int count)
	{
		SetText();
	}

	private void SetText()
	{
		int itemCount = Wallet.GetItemCount("bunnycoin");
		coincount.text = ((itemCount != 0) ? $"{itemCount:#,###}" : "0");
	}

	private void SetStarCount()
	{
		int starCount = DataContainer<Data.Root>.Data.StarCount();
		starcount.text = ((starCount != 0) ? $"{starCount:#,###}" : "0");
	}

	private void OnEscape()
	{
		Scene.ClosePopup("EpisodeUnlockPopup", false);
	}

	private void OnChinesization()
	{
		transform.Find("Form/bg/title-bg/level").GetComponent<TMPro.TextMeshPro>().text = "没有足够的星星!";
		transform.Find("Form/bg/bg-in3/message").GetComponent<TMPro.TextMeshPro>().text = "你需要\n\n\n更多的星星";
		transform.Find("Form/message").GetComponent<TMPro.TextMeshPro>().text = "从前边关卡获得更多星星\n来解锁下一关!";
		transform.Find("Form/btn/ok").GetChild(0).GetComponent<TMPro.TextMeshPro>().text = " 立即解锁!";
		transform.Find("Form/btn/ok").GetChild(1).GetComponent<TMPro.TextMeshPro>().text = " 立即解锁!";
	}
}
