/*
 * Drives the special event popup. On entry it writes fixed Chinese labels into the hierarchy, then
 * shows either the active-event view or the notice view, depending on
 * SpecialEvent.IsAvailableSpecial. The active view starts a once-per-second coroutine that counts
 * down to the next local midnight, shows whether reward 1 was received, and picks the OK or Get
 * button by whether reward 0 or 1 exists. CoGetItem gathers the rewards and opens
 * SpecialQuestSubPopup for them one at a time, waiting for each close callback, then closes this
 * popup. Entry and leave share the coTime handle, so only one countdown runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;

/// <summary>
/// 圣诞节特别活动弹出处理程序
/// </summary>
public class SpecialQuestPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField]
    private Camera cam;

    [SerializeField]
    private GameObject curtain;

    /// <summary>
    /// 领取对象
    /// </summary>
    public GameObject objReceived;
    /// <summary>
    /// 未领取对象
    /// </summary>
    public GameObject objNonReceived;

    /// <summary>
    /// 确定按钮
    /// </summary>
    public GameObject btnOk;
    /// <summary>
    /// 领取按钮
    /// </summary>
    public GameObject btnGet;

    /// <summary>
    /// 有效事件
    /// </summary>
    public GameObject validEvent;
    /// <summary>
    /// 无效事件
    /// </summary>
    public GameObject inValidEvent;
    /// <summary>
    /// 信息
    /// </summary>
    public TextMeshPro reciveMessage;
    /// <summary>
    /// 剩余时间
    /// </summary>
    public TextMeshPro remainTime;

    /// <summary>
    /// 完成度
    /// </summary>
    public EventProgress progress;

    /// <summary>
    /// 时间倒计时
    /// </summary>
    private Coroutine coTime;

    // 自动对对象数据进行交换　
    public void DoDataExchange()
    {
    }

    //进入弹出窗口
    public void OnEnterPopup(object param)
    {
        // Labels are written before the branch, so the valid and invalid views are both filled
        // whichever one is shown.
        OnChiensization();
        //关闭协程
        if (coTime != null)
        {
            // Stopping a countdown left from an earlier entry keeps two coroutines from writing
            // remainTime at once; InitVaildSpecialEvent starts a fresh one.
            StopCoroutine(coTime);
            coTime = null;
        }

        if (SpecialEvent.IsAvailableSpecial())
        {
            InitVaildSpecialEvent();
            InitBtn();
        }
        else
        {
            // The notice branch starts no countdown and leaves btnOk and btnGet as they were.
            InitNoticeSpecialEvent();
        }
    }

    //离开弹出窗口
    public void OnLeavePopup()
    {
        //关闭协程
        if (coTime != null)
        {
            // Clearing the handle as well as stopping it lets the next OnEnterPopup see that there
            // is nothing left to stop.
            StopCoroutine(coTime);
            coTime = null;
        }
    }

    /// <summary>
    /// 初始化有效的特别事件
    /// </summary>
    private void InitVaildSpecialEvent()
    {
        validEvent.SetActive(true);
        inValidEvent.SetActive(false);


        //进度条初始化
        progress.InitProgress();
        //时间协程
        coTime = StartCoroutine(CoTimeAnimation());

        //那天是否领取
        bool received = SpecialEvent.IsRewardReceived(1);
        // The received and non-received objects are exclusive, and only reward index 1 decides
        // which one is shown.
        objReceived.SetActive(received);
        objNonReceived.SetActive(!received);

        // IsTomorrowActive chooses between the come-back-tomorrow text and the all-collected text.
        if (SpecialEvent.IsTomorrowActive)
        {
            //今天的已经领取了
            reciveMessage.text = "你已经完成了今天的箱子收集。\n明天再来\n收集更多圣诞礼盒!";
        }
        else
        {
            //全部领取
            reciveMessage.text = "你已经收集了所有的圣诞盒!";
        }
    }

    /// <summary>
    /// 按钮初始化
    /// </summary>
    private void InitBtn()
    {
        // Get is shown if reward slot 0 or 1 still holds an item, and OK only when both are empty,
        // so exactly one of the two buttons ends up active.
        bool isReservedItem =
            SpecialEvent.IsRewardExists(0) || SpecialEvent.IsRewardExists(1);

        // 미수령 아이템 있는 가에 따라서 버튼 전원 온/오프
        btnOk.SetActive(!isReservedItem);
        btnGet.SetActive(isReservedItem);
    }

    /// <summary>
    /// 通知无效的特别事件
    /// </summary>
    private void InitNoticeSpecialEvent()
    {
        validEvent.SetActive(false);
        inValidEvent.SetActive(true);

    }

    /// <summary>
    /// 关闭弹窗
    /// </summary>
    private void OnClickClosePopup()
    {
        BMSoundHelper.Play(DefaultDatas.common_button, false, 1.0f);
        Scene.ClosePopup("SpecialQuestPopup", null);
    }
    /// <summary>
    /// 退出弹窗事件
    /// </summary>
    private void OnEscape()
    {
        // Escape shares the click path, so it also plays the button sound before closing.
        OnClickClosePopup();
    }
    /// <summary>
    /// 获得道具协程
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoGetItem()
    {
        //声音
        BMSoundHelper.Play(DefaultDatas.common_button, false, 1.0f);
        //获得奖励
        SpecialReward first = SpecialEvent.GetReward(0);
        // Slots are read in order 0 then 1 and null slots are dropped, so the list holds zero, one
        // or two rewards and the sub popups appear in that order.
        SpecialReward second = SpecialEvent.GetReward(1);

        List<SpecialReward> rewards = new List<SpecialReward>();
        if (first != null) rewards.Add(first);
        if (second != null) rewards.Add(second);

        // With an empty list this loop is skipped and the popup closes after a single frame.
        while (rewards.Count > 0)
        {
            bool isClose = false;
            // Each sub popup gets the head reward as its param. The close callback removes that
            // head and sets isClose, which releases the per-frame wait below so the next reward
            // can be shown.
            Scene.ShowPopup("SpecialQuestSubPopup", rewards[0],
               (close) =>
               {
                   rewards.RemoveAt(0);
                   isClose = true;
               }
            );
            while (!isClose) yield return new WaitForEndOfFrame();
        }

        //等待关闭
        yield return new WaitForEndOfFrame();

        //关闭
        Scene.ClosePopup("SpecialQuestPopup", null);
    }

    /// <summary>
    /// 时间动画协程
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoTimeAnimation()
    {
        // Loops for as long as the coroutine lives; only StopCoroutine on coTime ends it.
        while (true)
        {
            //这是时期
            var day = DateTime.Now;

            //明天
            var tomorrow = day.AddDays(1.0);
            //变成第二天的0点
            tomorrow = new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, 0, 0, 0);
            //经过或过去的时间
            TimeSpan remain = tomorrow - day;

            // At 21:15:30 the next midnight is 2 h 44 m 30 s away, shown as "02:44:30". The span
            // is at most one day, so only Hours, Minutes and Seconds are formatted.
            remainTime.text = string.Format("{0:00}:{1:00}:{2:00}", remain.Hours, remain.Minutes, remain.Seconds);

            yield return new WaitForSeconds(1.0f);
        }
    }

    //子对象显示
    private void OnShowChild(Transform parent)
    {
    }

    //打印文本
    private void OnShowText(Transform parent)
    {
    }

    /// 打印这个物体上的所有组件
    public void ForeachAllComponent(Transform obj)
    {
    }

    /// <summary>
    /// 汉化
    /// </summary>
    private void OnChiensization()
    {
        //-----------------有效事件界面-------------------
        //标题
        transform.Find("Form/Valid/title-bg/title").GetComponent<TextMeshPro>().text = "圣诞节礼物!";
        // Find paths must match the prefab hierarchy exactly; a missing node makes Find return
        // null and the GetComponent call throw.
        transform.Find("Form/Valid/bg-in3/nonReceive/message").GetComponent<TextMeshPro>().text = "找到隐藏在任何级别的圣诞礼盒!";
        transform.Find("Form/Valid/btn/ok/text").GetComponent<TextMeshPro>().text = "确定";
        transform.Find("Form/Valid/btn/get/text").GetComponent<TextMeshPro>().text = "获得";

        //------------------无效事件界面------------------
        transform.Find("Form/Invalid/title-bg/title").GetComponent<TextMeshPro>().text = "圣诞节礼物!";
        transform.Find("Form/Invalid/bg-in3/message").GetComponent<TextMeshPro>().text = "圣诞礼盒活动\n从21级开始!";
        transform.Find("Form/Invalid/btn/ok/text").GetComponent<TextMeshPro>().text = "确定";

        //------------副标题-------------
        transform.Find("Form/Valid/bg-in2").GetChild(1).GetComponent<TextMeshPro>().text = "收集圣诞礼物";
        // Subtitle texts are picked by child index 1 and 2 under bg-in2, so reordering those
        // children changes which text gets which string.
        transform.Find("Form/Valid/bg-in2").GetChild(2).GetComponent<TextMeshPro>().text = "直到1月12日";

    }

}
