/*
 * Shows one of three sale pack views, chosen by the TYPE passed as param: EVENT, BEGINNER_PACK
 * with a countdown to two days after install, or MONTHLY_PACK with a don't-show checkbox. SetForm
 * hides all three roots, shows the chosen one and stores the shop item id that OnClickBuy later
 * buys through StoreService. A successful buy logs an event, records the purchase time for the
 * monthly pack and closes with true. Close and escape pass false. The checkbox writes its state to
 * PlayerPrefs on every toggle.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using PriveLio;

/// <summary>
/// 特价活动弹出处理程序
/// </summary>
public class SpecialSalePopupHandler : MonoBehaviour, IPopupWnd
{
    /// <summary>
    /// OnEnterPopup casts param straight to TYPE, so callers must pass a boxed value of this enum.
    /// </summary>
    public enum TYPE
    {
        /// <summary>
        /// 事件
        /// </summary>
        EVENT,
        /// <summary>
        /// 初学者包
        /// </summary>
        BEGINNER_PACK, //Tier1 SaleEvent
        /// <summary>
        /// 月度包
        /// </summary>
        MONTHLY_PACK
    }

    [SerializeField]
    private Camera cam;

    [SerializeField]
    private GameObject curtain;
    /// <summary>
    /// 规格包对象
    /// </summary>
    public GameObject specialPack;
    /// <summary>
    /// 初学者包对象
    /// </summary>
    public GameObject beginnerPack;
    /// <summary>
    /// 每月包对象
    /// </summary>
    public GameObject monthlyPack;
    /// <summary>
    /// 选中图片
    /// </summary>
    public GameObject checkImg;
    /// <summary>
    /// 定时器
    /// </summary>
    public TextMeshPro timer;

    //永远不会显示 这是检查框Value  
    private bool isDontShow;
    private TYPE type;
    /// <summary>
    /// Set only for the three known types; the default case leaves the previous id in place.
    /// </summary>
    private string shopItemId;

    // 自动交换对象数据
    public void DoDataExchange()
    {
    }
    //进入弹出窗口
    public void OnEnterPopup(object param)
    {
        type = (TYPE)param;
        SetForm();
    }
    //离开弹出窗口
    public void OnLeavePopup()
    {
        // The string form of StopCoroutine only stops coroutines started by name, which is how
        // CoTimer is started.
        StopCoroutine("CoTimer");
    }

    /// <summary>
    /// 设置形式根据类型
    /// </summary>
    private void SetForm()
    {
        // Stopping first keeps a re-entry from running two timers.
        StopCoroutine("CoTimer");

        // isDontShow is reset on every setup, so the checkbox starts unchecked whatever
        // PlayerPrefs holds.
        isDontShow = false;

        specialPack.SetActive(false);
        beginnerPack.SetActive(false);
        monthlyPack.SetActive(false);

        switch (type)
        {
            case TYPE.EVENT:
                specialPack.SetActive(true);
                shopItemId = "specialpack";
                break;
            case TYPE.BEGINNER_PACK:
                // Only the beginner pack runs the countdown.
                StartCoroutine("CoTimer");
                beginnerPack.SetActive(true);
                shopItemId = "nc";
                break;
            case TYPE.MONTHLY_PACK:
                SetCheckBox();
                monthlyPack.SetActive(true);
                shopItemId = "monthly";
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 会议定时器
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoTimer()
    {
        // The deadline is two days after Profile.InstallTime, compared against local DateTime.Now.
        var limitTime = Profile.InstallTime.AddDays(2.0);

        var remain = limitTime - System.DateTime.Now;

        // The loop runs while any of days, hours, minutes or seconds is positive. Once the
        // deadline passes, all parts are zero or negative and it ends; if the deadline had already
        // passed on entry, the body never runs and timer keeps its old text.
        while (remain.Seconds > 0 || remain.Minutes > 0 || remain.Hours > 0 || remain.Days > 0)
        {
            remain = limitTime - System.DateTime.Now;

            if (remain.Days > 0)
            {
                // Days are folded into hours: 1 day 3 h 5 m 9 s reads "27:05:09 剩余".
                timer.text = string.Format("{0:D2}:{1:D2}:{2:D2} 剩余",
                    remain.Days * 24 + remain.Hours,
                    remain.Minutes,
                    remain.Seconds);
            }
            else
            {
                timer.text = string.Format("{0:D2}:{1:D2}:{2:D2} 剩余",
                    remain.Hours,
                    remain.Minutes,
                    remain.Seconds);
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    private void SetCheckBox()
    {
        //显示或隐藏打钩标记
        checkImg.SetActive(isDontShow);
    }


    /// <summary>
    /// 点击购买对象
    /// </summary>
    private void OnClickBuy()
    {
        Debug.Log("devlog--SpecialSalePopupHnadler--ClickBuy");
        var shopItem = Context.UncleBill.GetShopItemByID(shopItemId); 

        // The scene is locked during the asynchronous buy. The callback always unlocks, but closes
        // only on success and passes true as the result; on failure the popup stays open.
        Scene.Lock("Loading");

        // 구매 진행
        StoreService.ProcessBuyItem(shopItem, (bool success) =>
        {
            if (success)
            {
                //购买有效的数据
                DWATTHelper.logEvent("Buy_SpecialPack", new object[] { type.ToString(), string.Empty });
                //如果是包月哦
                if (shopItemId == "monthly")
                {
                    //变更
                    PlayerPrefs.SetString("DATE_PURCHASED_MONTHLYPACK", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    // The time is stored as text under DATE_PURCHASED_MONTHLYPACK, and Save writes
                    // it out at once.
                    PlayerPrefs.Save();
                }
            }

            Scene.Unlock();

            if (success) Scene.ClosePopup("SpecialSalePopup", true);
        });
    }
    /// <summary>
    /// 如果不显示点击事件
    /// </summary>
    private void OnClickDontShow()
    {
        BMSoundHelper.Play(DefaultDatas.common_button, false, 1.0f);

        // Each click flips the flag. Checked stores the current time under
        // DATE_DONT_SHOW_MONTHLYPACK and unchecked stores "NONE"; then the checkmark is redrawn.
        isDontShow = !isDontShow;

        if (isDontShow)
        {
            PlayerPrefs.SetString("DATE_DONT_SHOW_MONTHLYPACK", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }
        else
        {
            PlayerPrefs.SetString("DATE_DONT_SHOW_MONTHLYPACK", "NONE");
        }
        PlayerPrefs.Save();

        SetCheckBox();
    }
    /// <summary>
    /// 点击关闭事件
    /// </summary>
    private void OnClickClose()
    {
        BMSoundHelper.Play(DefaultDatas.common_button, false, 1.0f);
        // Close passes false, as escape does, while only a successful buy passes true; escape
        // skips the sound.
        Scene.ClosePopup("SpecialSalePopup", false);
    }
    /// <summary>
    /// 退出时弹出事件
    /// </summary>
    private void OnEscape()
    {
        Scene.ClosePopup("SpecialSalePopup", false);
    }
}
