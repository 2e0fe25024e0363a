/*
 * One purchasable entry in the store. SetForm caches the coin count of the shop item's first
 * reward and switches the entry to its regular look. A coin click starts the purchase for the iap
 * id: bunnycoin190 is paid for by watching a rewarded video, and every other id goes through
 * Android Java billing classes.
 */
using PriveLio;
using UnityEngine;

/// <summary>
/// 存储项目
/// </summary>
public class StoreItem : MonoBehaviour
{
    /// <summary>
    /// 第一次购买对象
    /// </summary>
    public GameObject firstPurchase;  //First-time purchaser
    /// <summary>
    /// 原来没有计数
    /// </summary>
    public GameObject originCount;  //No counts
    /// <summary>
    /// 内支付
    /// </summary>
    public string iap; //InApp key

    private int count;  //inApp count
    private bool didPurchase;
    private string key = string.Empty;

    public void SetForm()
    {
        key = "PURCHASED_" + iap;

        // A count of 0 means not yet loaded, so the shop lookup happens once per instance.
        if (count == 0)
        {
            var rewardItem = Context.UncleBill.GetShopItemByID(iap).rewards[0];
            count = rewardItem.count;
        }

        // On every call the first-purchase badge is hidden and the regular count is shown.
        didPurchase = true;
        firstPurchase.SetActive(false);
        originCount.SetActive(true);
    }

    public void OnClickCoin()
    {
        BuyCoin();
    }

    /// <summary>
    /// 购买硬币
    /// </summary>
    private void BuyCoin()
    {
        if (iap.Equals("bunnycoin190"))
        {
            AdManager._Instance.ShowRewardVideo(() => { AdManager._Instance.OnPurchaseProtuctsByID(); });
        }
        else
        {
            // These two static fields name the Unity object and method that receive the result,
            // and they are set before payNew is called.
            new AndroidJavaClass("org.roid.purchase.PurchaseHelper").SetStatic("purchaseObject", "AdManager");
            new AndroidJavaClass("org.roid.purchase.PurchaseHelper").SetStatic("purchaseFunction", "OnPurchaseProtucts");

            new AndroidJavaClass("org.roid.hms.billing.HMSBillingManager").CallStatic("payNew", iap);
        }
    }
}
