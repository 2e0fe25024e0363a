/*
 * Shows a purchase popup for one booster type, passed in as the popup parameter. OnEnterPopup
 * fills in the name, description, icons, background and two prices, and subscribes to wallet
 * changes so the coin balance stays current until OnLeavePopup unsubscribes. Each buy handler
 * either spends bunnycoin for one or three of the booster and closes the popup, or, when the
 * balance is short, opens StorePopup and refreshes the balance when it closes. The prices and the
 * wallet item name are fields shared between entering and buying, so a buy uses whatever
 * OnEnterPopup last set.
 */
using PriveLio;
using Holoville.HOTween;
using TMPro;
using UnityEngine;

public class ItemStorePopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField] private Camera cam;
	[SerializeField] private GameObject curtain;
	public TextMeshPro itemName;
	public TextMeshPro text;
	public TextMeshPro coinCount;
	public TextMeshPro price1;
	public TextMeshPro price2;
	public TextMeshPro salePrice;
	public tk2dSprite icon;
	public tk2dSprite smallicon1;
	public tk2dSprite smallicon2;
	public tk2dSprite bg;

	private BubbleItems item;
	/// <summary>
	/// Index 0 is the price of one unit and index 1 the price of three. These initial values and
	/// storeItemName stay in effect when the parameter matches none of the branches in
	/// OnEnterPopup, as do any values an earlier opening set.
	/// </summary>
	private int[] itemPrices = { 15, 40 };
	private string storeItemName = "rainbow";

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
     
        Debug.Log("lordetec-广告底部特效按钮-ItemStorePopup--OnEnterPopup==" + item);
        BMSoundHelper.Play("popup_in");
	    item = (BubbleItems) param;

        // Zero gets its own branch because the custom format "#,###" renders 0 as an empty string;
        // 1234 shows as 1,234.
        int coin = PriveLio.Wallet.GetItemCount("bunnycoin");
		if (coin != 0)
		{
            coinCount.text = string.Format("{0:#,###}", coin);
		}
		else
		{
			coinCount.text = "0";
		}

	    // Blue is the default, and only the Rainbow branch replaces it.
	    bg.spriteName = "bg_item_blue";
	    if (item == BubbleItems.Rainbow)
	    {
		    itemName.text = "彩虹泡沫";
		    text.text = "彩虹泡泡\n可以与\n任何颜色搭配!";
		    itemPrices = new int[] {15, 40};
		    icon.spriteName = "booster_rainbow";
		    smallicon1.spriteName = "booster_rainbow";
		    smallicon2.spriteName = "booster_rainbow";
		    storeItemName = "rainbow";
		    bg.spriteName = "bg_item_violet";
	    }
	    else if (item == BubbleItems.Superguide)
	    {
		    itemName.text = "超级指南";
		    text.text = "超级指南\n给你更精确\n的瞄准!";
		    itemPrices = new int[] {25, 70};
		    icon.spriteName = "booster_super-guide";
		    smallicon1.spriteName = "booster_super-guide";
		    smallicon2.spriteName = "booster_super-guide";
		    storeItemName = "superguide";
	    }
	    else if (item == BubbleItems.Fire)
	    {
		    itemName.text = "火焰泡泡";
		    text.text = "火一爆\n就会爆炸!";
		    itemPrices = new int[] {10, 25};
		    icon.spriteName = "booster_fire-ball";
		    smallicon1.spriteName = "booster_fire-ball";
		    smallicon2.spriteName = "booster_fire-ball";
		    storeItemName = "fire";
	    }
	    else if (item == BubbleItems.Lightning)
	    {
		    itemName.text = "闪电泡泡";
		    text.text = "当气泡爆裂时，\n闪电会\n将其移除!";
		    itemPrices = new int[] {10, 25};
		    icon.spriteName = "booster_lightning";
		    smallicon1.spriteName = "booster_lightning";
		    smallicon2.spriteName = "booster_lightning";
		    storeItemName = "lightning";
	    }
	    else if (item == BubbleItems.Firecracker)
	    {
		    itemName.text = "爆竹泡泡";
		    text.text = "爆竹在爆开时\n垂直地移除\n5个泡泡!";
		    itemPrices = new int[] {10, 25};
		    icon.spriteName = "booster_fire-cracker";
		    smallicon1.spriteName = "booster_fire-cracker";
		    smallicon2.spriteName = "booster_fire-cracker";
		    storeItemName = "firecracker";
	    }

	    // The sale comparison price is three single units, e.g. Fire: 10 × 3 = 30, shown against
	    // the three-pack price of 25.
	    salePrice.text = string.Format("{0}", itemPrices[0] * 3);
	    price1.text = string.Format("{0}", itemPrices[0]);
	    price2.text = string.Format("{0}", itemPrices[1]);

	    // Must be paired with the removal in OnLeavePopup; entering twice without leaving would
	    // register OnChangedItem twice.
	    PriveLio.Wallet.itemChangedCallback += OnChangedItem;
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup_out");

		PriveLio.Wallet.itemChangedCallback -= OnChangedItem;
	}

	private void OnClickItem1()
	{
		BMSoundHelper.Play("common_button");
		// When the balance is short, nothing is granted or spent and the store opens instead. Its
		// close callback re-reads the balance, since a purchase there may have changed it.
		if (PriveLio.Wallet.GetItemCount("bunnycoin") < itemPrices[0])
		{
			Scene.ShowPopup("StorePopup", null, (close) =>
			{
                int coin = PriveLio.Wallet.GetItemCount("bunnycoin");
				if (coin != 0)
				{
                    coinCount.text = string.Format("{0:#,###}", coin);
				}
				else
				{
					coinCount.text = "0";
				}
			});
				
			return;
		}

		// Grants one unit under the wallet name chosen in OnEnterPopup, deducts the single-unit
		// price, logs the purchase and closes.
		Wallet.Gain(storeItemName, 1, "ItemStorePopup");
		Wallet.Use("bunnycoin", itemPrices[0]);
        DWATTHelper.logEvent("Buy_Item", storeItemName, "1");
        Scene.ClosePopup("ItemStorePopup", null);
	}

	private void OnClickItem2()
	{
		BMSoundHelper.Play("common_button");
		if (PriveLio.Wallet.GetItemCount("bunnycoin") < itemPrices[1])
		{
			Scene.ShowPopup("StorePopup", null,(close) =>
			{
                int coin = PriveLio.Wallet.GetItemCount("bunnycoin");
				if (coin != 0)
				{
                    coinCount.text = string.Format("{0:#,###}", coin);
				}
				else
				{
					coinCount.text = "0";
				}
			});
				
			return;
		}
        
		// Same flow as OnClickItem1 but for three units at itemPrices[1], e.g. Superguide grants 3
		// for 70 coins.
		Wallet.Gain(storeItemName, 3, "ItemStorePopup");
		Wallet.Use("bunnycoin", itemPrices[1]);
        DWATTHelper.logEvent("Buy_Item", storeItemName, "3");
        Scene.ClosePopup("ItemStorePopup", null);

	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("common_button");
		Scene.ClosePopup("ItemStorePopup",null);
	}

	private void OnClickStore()
	{
		BMSoundHelper.Play("common_button");
		Scene.ShowPopup("StorePopup", null,null);
	}

	/// <summary>
	/// Both arguments are ignored; any wallet change just re-reads the coin balance.
	/// </summary>
	private void OnChangedItem(InventoryItem item, int count)
	{
		SetText();
	}

	private void SetText()
	{
        int coin = PriveLio.Wallet.GetItemCount("bunnycoin");
		if (coin != 0)
		{
            coinCount.text = string.Format("{0:#,###}", coin);
		}
		else
		{
			coinCount.text = "0";
		}
	}

	/// <summary>
	/// Closes directly, without the button sound that OnClickClose plays.
	/// </summary>
	void OnEscape()
	{
		Scene.ClosePopup("ItemStorePopup", null);
	}
}
