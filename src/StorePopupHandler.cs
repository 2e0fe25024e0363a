/*
 * Runs the store popup. Entering plays a sound and subscribes OnChangedItem to
 * Wallet.itemChangedCallback so the coin label follows wallet changes. It also sets up every
 * StoreItem, writes fixed labels and prices into the hierarchy and calls
 * MyAdvertisementManager.OnShowInnerAds; leaving unsubscribes again. DoDataExchange swaps the
 * remove-ads button for its disabled look once an adfree item is owned. Coin clicks go to the
 * StoreItem on the clicked button's parent, while remove-ads and restore go through StoreService
 * behind a loading lock.
 */
using PriveLio;
using PriveLio.Diagnostics;
using UnityEngine;
using TMPro;

/// <summary>
/// 存储弹出处理程序
/// </summary>
public class StorePopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField]
    private tk2dCamera cam;

    [SerializeField]
    private GameObject curtain;

    /// <summary>
    /// 去掉广告
    /// </summary>
    public GameObject removeads;
    /// <summary>
    /// 已经去掉广告
    /// </summary>
    public GameObject removeadsdisable;

    /// <summary>
    /// 项目
    /// </summary>
    public StoreItem[] storeItems;
    /// <summary>
    /// 还原按钮
    /// </summary>
    public GameObject restoreButton;
    /// <summary>
    /// 金币数量
    /// </summary>
    public TextMeshPro coincount;

    private int itemCount;

    /// <summary>
    /// 启动
    /// </summary>
    void Start()
    {
        // Start runs once, so the restore button's visibility is fixed by the store type at first
        // activation.
        UpdateRestoreUIWithStore(Context.BMPlatform.storeType);
    }

    // 为字段自动交换 交换规则由类型决定
    public void DoDataExchange()
    {
        //清除广告道具等于0就表示没有点击去除广告
        if (Wallet.GetItemCount("adfree") > 0)
        {
            // Owning any adfree item shows the disabled look; a count of zero shows the buy
            // button.
            removeads.SetActive(false);
            removeadsdisable.SetActive(true);
        }
        else
        {
            removeads.SetActive(true);
            // After either branch the coin label is refreshed. Its "#,###" format prints 12345 as
            // "12,345" but would print nothing for 0, which is why SetText writes "0" explicitly.
            removeadsdisable.SetActive(false);
        }

        //设置文本
        SetText();
    }

    //弹出窗口时
    public void OnEnterPopup(object param)
    {
        //声音 
        BMSoundHelper.Play(DefaultDatas.popup_in, false, 1.0F);

        //变化的物体的事件
        Wallet.itemChangedCallback += OnChangedItem;

        //设置表单
        SetForm();
        //中文话
        OnChinesizationStore();
        Debug.Log("devlog--广告商店界面--StorePopHandler--OnEnterPopup");
        MyAdvertisementManager.OnShowInnerAds(5);
    }
    //离开弹出窗口时
    public void OnLeavePopup()
    {
        //声音
        BMSoundHelper.Play(DefaultDatas.popup_out, false, 1.0F);
        //变化的物体的事件
        Wallet.itemChangedCallback -= OnChangedItem;
    }

    /// <summary>
    /// 设置形式
    /// </summary>
    private void SetForm()
    {
        //将它们全部设置为表单
        for (int i = 0, size = storeItems.Length; i < size; ++i)
        {
            // Each StoreItem loads its own reward count on its first SetForm.
            storeItems[i].SetForm();
        }
    }

    /// <summary>
    /// 点击还原
    /// </summary>
    private void OnClickRestore()
    {
        //播放点击按钮声音
        BMSoundHelper.Play(DefaultDatas.common_button, false, 1.0F);

        // The lock is released in the callback whether the restore succeeds or fails.
        Scene.Lock("Loading");

        // 구매 복원 진행
        StoreService.ProcessRestoreAllPurchases((bool success) =>
        {
            Scene.Unlock();
        });
    }

    /// <summary>
    /// 删除广告点击事件
    /// </summary>
    private void OnClickRemoveads()
    {
        Debug.Log("devlog--StorePopupHandler--OnClickRemoveads");
        //播放按钮声音
        BMSoundHelper.Play(DefaultDatas.common_button, false, 1.0F);

        //如果已经购买了  什么都不做
        if (Wallet.GetItemCount("adfree") > 0) return;

        //查找去除广告的道具数量
        var shopItem = Context.UncleBill.GetShopItemByID("adfree");
        //查找这个道具的数量
        this.itemCount = Wallet.GetItemCount(shopItem.rewards[0].itemId);

        // itemCount is captured before the buy so the assert in the callback can check that the
        // wallet grew by the reward count: holding 0 with a reward count of 1 expects 1
        // afterwards.
        Scene.Lock("Loading");

        // 구매시작
        StoreService.ProcessBuyItem(shopItem, (bool succese) =>
        {
            // The scene is unlocked whatever the outcome; only success swaps the buttons.
            Scene.Unlock();

            if (succese)
            {
                removeads.SetActive(false);
                removeadsdisable.SetActive(true);

                //确认购买了物品！
                Debugger.Assert(Wallet.GetItemCount(shopItem.rewards[0].itemId) == this.itemCount + shopItem.rewards[0].count,
                       string.Format("{0} purchase error", this.name));
            }
        });
    }
    /// <summary>
    /// 点击硬币的事件
    /// </summary>
    /// <param name="item"></param>
    private void OnClickCoin(tk2dUIItem item)
    {
        //播放按钮声音
        BMSoundHelper.Play(DefaultDatas.common_button, false, 1.0F);
        //购买硬币
        item.transform.parent.GetComponent<StoreItem>().OnClickCoin();
    }

    /// <summary>
    /// 在点击关闭
    /// </summary>
    private void OnClickClose()
    {
        //播放按钮声音
        BMSoundHelper.Play(DefaultDatas.common_button, false, 1.0F);
        //关闭窗口
        Scene.ClosePopup("StorePopup", null);
    }
    /// <summary>
    /// 改变物体
    /// </summary>
    private void OnChangedItem(InventoryItem item, int count)
    {
        //设置文本
        SetText();
    }
    /// <summary>
    /// 设置文本
    /// </summary>
    private void SetText()
    {
        //贝壳球的数量
        var coin = Wallet.GetItemCount("bunnycoin");
        //如果是0设置为0否则盖株处理一下
        coincount.text = coin != 0 ? string.Format("{0:#,###}", coin) : "0";
    }

    /// <summary>
    /// 退出窗口
    /// </summary>
    private void OnEscape()
    {
        // Escape closes without the button sound.
        Scene.ClosePopup("StorePopup", null);
    }

    /// <summary>
    /// The restore button is shown only for the AppleStore type.
    /// </summary>
    private void UpdateRestoreUIWithStore(PlatformContext.StoreType type)
    {
        // 去掉还原功能
        restoreButton.SetActive(type == PlatformContext.StoreType.AppleStore);
    }


    /// <summary>
    /// 汉化
    /// </summary>
    private void OnChinesizationStore()
    {
        //标题
        transform.Find("Form/bg/title-bg/text").GetComponent<TextMeshPro>().text = "商店";

        // Contents' children are addressed by position: the first three get price labels and the
        // fourth is hidden, so the list needs at least four children in that order.
        var rightItem = transform.Find("Form/ScrollAreaYAxis/Contents").transform;
        Debug.Log("devlog--显示商店界面==" + rightItem.childCount);
        rightItem.GetChild(0).transform.Find("buy/text").GetComponent<TextMeshPro>().text = "6 元";
        rightItem.GetChild(1).transform.Find("buy/text").GetComponent<TextMeshPro>().text = "30 元";
        rightItem.GetChild(2).transform.Find("buy/text").GetComponent<TextMeshPro>().text = "58 元";

        // First-purchase descriptions are emptied for the hot and best items and for three coin
        // entries found by name.
        transform.Find("Form/ScrollAreaYAxis/hotItem/FirstPurchase/Description").GetComponent<TextMeshPro>().text = "";
        transform.Find("Form/ScrollAreaYAxis/bestItem/FirstPurchase/Description").GetComponent<TextMeshPro>().text = "";

        transform.Find("Form/ScrollAreaYAxis/hotItem/buy/text").GetComponent<TextMeshPro>().text = "看视频免费";
        transform.Find("Form/ScrollAreaYAxis/hotItem/Count").GetComponent<TextMeshPro>().text = "10";
        transform.Find("Form/ScrollAreaYAxis/bestItem/buy/text").GetComponent<TextMeshPro>().text = "128 元";

        rightItem.transform.Find("coin810/FirstPurchase/Description").GetComponent<TextMeshPro>().text = "";
        rightItem.transform.Find("coin390/FirstPurchase/Description").GetComponent<TextMeshPro>().text = "";
        rightItem.transform.Find("coin35/FirstPurchase/Description").GetComponent<TextMeshPro>().text = "";

        rightItem.GetChild(3).gameObject.SetActive(false);

    }

}
