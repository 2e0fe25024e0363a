/*
 * Shows a seven-day attendance calendar and pays the reward for the current day. On the first
 * visit, OnEnterPopup stores a start time in PlayerPrefs; on every visit it counts whole days
 * since that time. For each of the seven slots, it chooses a STATUS from that count and from the
 * per-day REWARD_i keys. The slot matching today gets its reward through RewardItem and its key is
 * set. RewardItem opens a sub-popup, and when that closes it either closes the calendar on the
 * last day or stamps today's slot. SetAttendUI turns a STATUS into which of the parallel per-day
 * objects are visible.
 */
using UnityEngine;
using Holoville.HOTween;
using PriveLio;
using PriveLio.Diagnostics;
using System;
using System.Globalization;

public class DailyPopupHandler : MonoBehaviour, IPopupWnd,IHandlerBase
{
    /// <summary>
    /// Parallel arrays indexed by day 0 to 6. Each needs at least seven entries, because
    /// SetAttendUI and RewardItem index them directly.
    /// </summary>
    public tk2dSprite[] item;
    public GameObject[] day;
    public GameObject[] today;
    public GameObject[] curtains;
    public tk2dSprite[] stamp;
    public GameObject confirmButton;

    /// <summary>
    /// PAST marks an earlier day whose REWARD_i key is set, and NONPAST an earlier day whose key is
    /// missing.
    /// </summary>
    private enum STATUS
    {
        PAST,
        NONPAST,
        TODAY,               //오늘
        FUTURE               //미래
    };

    public void DoDataExchange()
    {
        
    }

    public void OnEnterPopup(object param)
    {
        OnChinesization();

        BMSoundHelper.Play("popup_in", false, 1f);

        // Only the first visit writes the start, so the day of that first visit is day 0.
        if(PlayerPrefs.GetString("REWARD_START", "NONE").Equals("NONE"))
        {
            PlayerPrefs.SetString("REWARD_START", DateTime.Now.ToString("s", CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }

        string rewardStart = PlayerPrefs.GetString("REWARD_START", "NONE");

        // The start is written in one fixed format, so a change of the device language does not
        // change how it reads; a start stored before in the device's own format is read as before.
        // TimeSpan.Days truncates, e.g. 1 day 23 h counts as day 1.
        TimeSpan timePass = DateTime.Now-BunnyPopAlarm.ParseRewardTime(rewardStart);

        // Trace for a start three days ago where only day 1 was rewarded: slot 0 is NONPAST, slot
        // 1 PAST, slot 2 NONPAST, slot 3 TODAY and rewarded, and slots 4 to 6 FUTURE. After seven
        // or more days, no slot is TODAY and no reward runs.
        for(int i =0;i<7;i++)
        {
            if (i==timePass.Days)
            {
                SetAttendUI(i, STATUS.TODAY);

                RewardItem(i);

                // Later visits read this key when they decide between PAST and NONPAST for this
                // day.
                PlayerPrefs.SetString("REWARD_"+i, "REWARD");
            }
            else if(i<timePass.Days&&PlayerPrefs.GetString("REWARD_"+i, "NONE").Equals("NONE"))
            {
                SetAttendUI(i, STATUS.NONPAST);
            }
            else if (i < timePass.Days && !PlayerPrefs.GetString("REWARD_" + i, "NONE").Equals("NONE"))
            {
                SetAttendUI(i, STATUS.PAST);
            }
            else if (i > timePass.Days)
            {
                SetAttendUI(i, STATUS.FUTURE);
            }
        }
    }

    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popup_out", false, 1f);
    }
    
    private void RewardItem(int day)
    {
        //출석
        Debugger.Assert(day >= 0, "DailyPopupHandler day >= 0");

        // The defaults of bunnycoin with count 0 remain only for a day outside 0 to 6, which the
        // switch does not cover.
        string itemName = "bunnycoin";
        int itemCount = 0;
        switch (day)
        {
            case 0:
                itemName = "bunnycoin";
                itemCount = 5;
                break;
            case 1:
                itemName = "bunnycoin";
                itemCount = 10;
                break;
            case 2:
                itemName = "superguide";
                itemCount = 1;
                break;
            case 3:
                itemName = "bunnycoin";
                itemCount =15;
                break;
            case 4:
                itemName = "bunnycoin";
                itemCount = 20;
                break;
            case 5:
                itemName = "rainbow";
                itemCount = 3;
                break;
            case 6:
                itemName = "bunnycoin";
                itemCount = 30;
                break;
        }
        // The sub-popup receives the item name, count and day as an object array; the lambda runs
        // when that popup closes.
        Scene.ShowPopup("DailySubPopup",new object[] { itemName,itemCount,day}, (object close) =>
        {
            // On the seventh day the calendar closes at once, without the stamp animation.
            if (day == 6)
            {
                Scene.ClosePopup("DailyPopup", null);
                return;
            }

            //도장찍는 효과
            item[day].gameObject.SetActive(false);
            stamp[day].gameObject.SetActive(true);
            // The stamp starts transparent at three times its size. After a 0.2 s delay it shrinks
            // back with an overshoot ease and fades in over 0.5 s, and the sound plays when the
            // sequence completes.
            stamp[day].color = new Color(1f, 1f, 1f, 0f);
            stamp[day].transform.localScale = Vector3.one * 3;
            Sequence sequence = new Sequence(new SequenceParms().OnComplete(() =>
            {
                BMSoundHelper.Play("common_stamp", false, 1f);
            }));
            sequence.Insert(0.2f, HOTween.To(stamp[day].transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack)));
            sequence.Insert(0.2f, HOTween.To(stamp[day], 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f))));
            sequence.Play();
        });
    }

    private void SetAttendUI(int index, STATUS status)
    {
        //Item
        Debugger.Assert(index >= 0, "DailyPopupHandler index >= 0");
        
        // TODAY shows the item with the today label, FUTURE shows the item with the day label,
        // PAST swaps the item for the stamp, and NONPAST covers the item with its curtain.
        if (status == STATUS.TODAY)
        {
            item[index].gameObject.SetActive(true);
            stamp[index].gameObject.SetActive(false);
            day[index].SetActive(false);
            today[index].SetActive(true);
            curtains[index].SetActive(false);
        }
        else if (status == STATUS.FUTURE)
        {
            item[index].gameObject.SetActive(true);
            stamp[index].gameObject.SetActive(false);
            day[index].SetActive(true);
            today[index].SetActive(false);
            curtains[index].SetActive(false);
        }
        else if (status == STATUS.PAST)
        {
            item[index].gameObject.SetActive(false);
            stamp[index].gameObject.SetActive(true);
            day[index].SetActive(true);
            today[index].SetActive(false);
            curtains[index].SetActive(false);
        }
        else if (status == STATUS.NONPAST)
        {
            item[index].gameObject.SetActive(true);
            stamp[index].gameObject.SetActive(false);
            day[index].SetActive(true);
            today[index].SetActive(false);
            curtains[index].SetActive(true);
        }
    }

    private void OnClosePopup()
    {
        BMSoundHelper.Play("common_button", false, 1f);
        Scene.ClosePopup("DailyPopup", null);
    }
    
    /// <summary>
    /// The back key closes the popup like OnClosePopup, without the click sound.
    /// </summary>
    private void OnEscape()
    {
        Scene.ClosePopup("DailyPopup",null);
    }


    private void OnChinesization()
    {
        // Child indexes 0 to 6 and the relative paths must match the prefab hierarchy; Find
        // returns null on a mismatch, and GetComponent on that null reference then throws.
        Transform schedule = transform.Find("Form/schedule");
        schedule.GetChild(0).transform.Find("day").GetComponent<TMPro.TextMeshPro>().text = "第一天";
        schedule.GetChild(0).transform.Find("today").GetComponent<TMPro.TextMeshPro>().text = "今天";
        schedule.GetChild(1).transform.Find("day").GetComponent<TMPro.TextMeshPro>().text = "第二天";
        schedule.GetChild(1).transform.Find("today").GetComponent<TMPro.TextMeshPro>().text = "今天";
        schedule.GetChild(2).transform.Find("day").GetComponent<TMPro.TextMeshPro>().text = "第三天";
        schedule.GetChild(2).transform.Find("today").GetComponent<TMPro.TextMeshPro>().text = "今天";
        schedule.GetChild(3).transform.Find("day").GetComponent<TMPro.TextMeshPro>().text = "第四天";
        schedule.GetChild(3).transform.Find("today").GetComponent<TMPro.TextMeshPro>().text = "今天";
        schedule.GetChild(4).transform.Find("day").GetComponent<TMPro.TextMeshPro>().text = "第五天";
        schedule.GetChild(4).transform.Find("today").GetComponent<TMPro.TextMeshPro>().text = "今天";
        schedule.GetChild(5).transform.Find("day").GetComponent<TMPro.TextMeshPro>().text = "第六天";
        schedule.GetChild(5).transform.Find("today").GetComponent<TMPro.TextMeshPro>().text = "今天";
        schedule.GetChild(6).transform.Find("day").GetComponent<TMPro.TextMeshPro>().text = "第七天";
        schedule.GetChild(6).transform.Find("today").GetComponent<TMPro.TextMeshPro>().text = "今天";
        transform.Find("Form/btn/ok/text").GetComponent<TMPro.TextMeshPro>().text = "确定";
        transform.Find("Form/bg/title-bg/level").GetComponent<TMPro.TextMeshPro>().text = "7天奖励!";
        transform.Find("Form/bg/bg-in3/message").GetComponent<TMPro.TextMeshPro>().text = "每天玩，\n得到更多的奖励!";
    }
}
