/*
 * Shows one received special reward with a staged reveal animation. OnEnterPopup expects a
 * SpecialReward as param, which SpecialQuestPopupHandler passes once per reward. It looks up the
 * reward's inventory item for the message, sets icon3 to the reward's sprite and starts
 * CoDailySubPopupAnimation. The animation first resets every animated part to hidden or zero
 * scale, then brings in the title, box icon and shine, and shakes the box. It then swaps the box
 * for icon2 as particles drop and fades icon2 while icon3, confetti and message scale in, with the
 * OK button last. OK, close and escape all close the popup by name.
 */
using PriveLio;
using PriveLio.Diagnostics;
using SeltaVex;
using System.Collections;
using Holoville.HOTween;
using TMPro;
using UnityEngine;

/// <summary>
/// 圣特活动子弹出处理程序
/// </summary>
public class SpecialQuestSubPopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField]
    private Camera cam;

    [SerializeField]
    private GameObject curtain;

    /// <summary>
    /// 图标的跟节点对象
    /// </summary>
    public GameObject icon1Root;
    /// <summary>
    /// 图标
    /// </summary>
    public tk2dSprite icon;
    /// <summary>
    /// 图标2
    /// </summary>
    public tk2dSprite icon2;
    /// <summary>
    /// 图标3
    /// </summary>
    public tk2dSprite icon3;
    /// <summary>
    /// 闪亮
    /// </summary>
    public tk2dSprite shine;
    /// <summary>
    /// 着色纸对象
    /// </summary>
    public GameObject coloredPaper;
    /// <summary>
    /// 标题
    /// </summary>
    public TextMeshPro title;
    /// <summary>
    /// 信息内容
    /// </summary>
    public TextMeshPro message;
    /// <summary>
    /// 确定按钮对象
    /// </summary>
    public GameObject btn;
    /// <summary>
    /// 下拉粒子
    /// </summary>
    public GameObject dropParticle;

    // 自动对对象数据进行交换　
    public void DoDataExchange()
    {
    }

    //进入弹出窗口
    public void OnEnterPopup(object param)
    {
        //获得特别奖励
        SpecialReward reward = (SpecialReward)param;
        // The cast runs before the assert, so a param of another type throws InvalidCastException
        // there; the assert only catches a null reward.
        Debugger.Assert(reward != null, "object is null");
        //道具
        InventoryItem item = Context.UncleBill.GetInventoryItemByID(reward.missionReward);
        //消息信息
        message.text = string.Format("你获得<color=#ffc915><size=10>  {0}  </size></color>{1}",
            reward.rewardCount,
            reward.rewardCount <= 1 ? item.name : item.name);
        //构图精灵名称
        icon3.spriteName = SpecialEvent.GetItemSpriteName(reward.missionReward);
        //开始协程
        StartCoroutine(CoDailySubPopupAnimation());

        // StartCoroutine has already run the animation up to its first wait; these labels do not
        // depend on it and override the button and title text on every entry.
        OnChinesization();
    }
    //离开弹出窗口
    public void OnLeavePopup()
    {
    }
    /// <summary>
    /// 关闭时
    /// </summary>
    private void OnClickClose()
    {
        BMSoundHelper.Play(DefaultDatas.common_button, false, 1.0f);
        Scene.ClosePopup("SpecialQuestSubPopup", null);

    }

    /// <summary>
    /// 点击确定
    /// </summary>
    private void OnClickOk()
    {
        BMSoundHelper.Play(DefaultDatas.common_button, false, 1.0f);
        Scene.ClosePopup("SpecialQuestSubPopup", null);
    }
    /// <summary>
    /// 每日子弹出动画协程
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoDailySubPopupAnimation()
    {
        // Every animated part is reset first, so each opening replays from zero scale, hidden
        // icons and an opaque icon2, whatever state the previous showing ended in.
        title.transform.localScale = Vector3.zero;
        message.transform.localScale = Vector3.zero;
        icon.gameObject.transform.localScale = Vector3.zero;
        // icon2 is hidden at full scale and full alpha, because later it appears instantly and is
        // faded out rather than scaled.
        icon2.gameObject.SetActive(false);
        icon2.gameObject.transform.localScale = Vector3.one;
        icon2.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        icon3.gameObject.SetActive(false);
        icon3.gameObject.transform.localScale = Vector3.zero;
        shine.gameObject.transform.localScale = Vector3.zero;
        btn.gameObject.transform.localScale = Vector3.zero;
        dropParticle.SetActive(false);
        coloredPaper.SetActive(false);

        // Timeline in seconds from here: title at 0, icon at 0.1, shine at 0.2, congrat sound and
        // shake at 0.4, icon grows toward 1.2 at 0.8, particles and icon swap at 1.0, icon2 fade
        // at 1.2, icon3, confetti and message at 1.3, button at 1.5.
        title.gameObject.Popup(0.5f);
        yield return new WaitForSeconds(0.1f);
        icon.gameObject.SetActive(true);
        icon.gameObject.Popup(0.5f);
        yield return new WaitForSeconds(0.1f);
        shine.gameObject.Popup(0.5f);
        yield return new WaitForSeconds(0.2f);
        BMSoundHelper.Play(DefaultDatas.common_congrat, false, 1.0f);

        //摇摆弹跳
        Sequence s = new Sequence();
        // Bounce and shake are both inserted at time 0 of the sequence, so they overlap, and both
        // act on icon1Root rather than on icon itself.
        s.Insert(0.0f, icon1Root.gameObject.Bounce(0.2f, 2, 0.2f));
        s.Insert(0.0f, icon1Root.gameObject.ShakeRot(1.0f, 7.0f));
        // The icon's own rotation is reset so it carries no leftover tilt into the shake on
        // icon1Root.
        icon.transform.localRotation = Quaternion.identity;
        s.Play();

        yield return new WaitForSeconds(0.4f);
        //动画数量
        HOTween.To(icon.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1.2f)).Ease(EaseType.EaseInBack));

        // This wait matches the 0.2 s EaseInBack grow to 1.2, so the swap happens as the grow
        // finishes.
        yield return new WaitForSeconds(0.2f);
        dropParticle.SetActive(true);
        BMSoundHelper.Play(DefaultDatas.common_treasure, false, 1.0f);
        // Hiding icon and showing icon2 in the same frame makes the swap instant.
        icon.gameObject.SetActive(false);
        icon2.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        // Only alpha is tweened to 0; icon2 stays active but becomes invisible.
        HOTween.To(icon2, 0.4f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)));

        yield return new WaitForSeconds(0.1f);
        icon3.gameObject.SetActive(true);
        HOTween.To(icon3.transform, 0.4f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));

        coloredPaper.SetActive(true);
        HOTween.To(message.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));

        yield return new WaitForSeconds(0.2f);
        // The button sits at zero scale until this last step, so it cannot be seen before about
        // 1.5 s and reaches full size about 0.3 s later.
        HOTween.To(btn.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
    }
    /// <summary>
    /// 退出
    /// </summary>
    private void OnEscape()
    {
        // Escape closes without the button sound that OK and close play.
        Scene.ClosePopup("SpecialQuestSubPopup", null);
    }

    //子对象显示
    private void OnShowChild(Transform parent)
    {
        //获取孩子的长度
        for (int i = 0; i < parent.childCount; i++)
        {
            //直接显示所有游戏物品
            Debug.Log("父对象的名字是" + parent.name + "子对象的名字是" + parent.GetChild(i).name);
            // Depth first: each child is activated, then its own children, so the whole subtree
            // under parent becomes active and every node is logged.
            parent.GetChild(i).gameObject.SetActive(true);
            OnShowChild(parent.GetChild(i));
        }
    }

    //打印文本
    private void OnShowText(Transform parent)
    {
        // GetComponentsInChildren also includes parent itself and, by default, only active
        // objects; each hit logs its parent name, its own name and its text.
        TextMeshPro[] texts = parent.transform.GetComponentsInChildren<TextMeshPro>();
        for (int i = 0; i < texts.Length; i++)
        {
            Debug.Log("字体父对象的名字是：" + texts[i].transform.parent.name + "字体的名字是：" + texts[i].transform.name + "字体是" + texts[i].text);

        }
    }

    /// 打印这个物体上的所有组件
    public void ForeachAllComponent(Transform obj)
    {
        // Only components on obj itself are listed, not those on its children.
        Component[] componets = obj.GetComponents<Component>();
        for (int i = 0; i < componets.Length; i++)
        {
            print(obj.name + "对象的组件是：" + componets[i].GetType());
        }
    }

    private void OnChinesization()
    {
        //--获得内容
        transform.Find("Form/btn/get/text").GetComponent<TextMeshPro>().text = "确定";
        //--标题
        transform.Find("Form/title").GetComponent<TextMeshPro>().text = "祝贺!";
    }


}
