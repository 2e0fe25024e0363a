/*
 * Runs a pick-one daily reward. The player taps one of several bubble cells; that cell gets a
 * reward drawn by weighted chance, which is granted to the wallet, and the other cells get
 * distinct leftover rewards that are revealed afterwards. DailyCell owns one bubble's looping
 * squash animation and its reveal, and DailyRewardItem pairs a reward with a cumulative threshold.
 * DailyRewardPopupHandler scales the cells in on entry, handles the tap, stores the next reward
 * date in PlayerPrefs and closes once every cell has opened. curtain2 is switched on during the
 * intro and stays on from the tap onward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using JsonFx.Json;
using UnityEngine;
using PriveLio;

//주의: MonoBehaviour 상속받도록
public class DailyCell : MonoBehaviour
{
    /// <summary>
    /// Set by SetData; after the tap, the handler reads it to grant the chosen reward.
    /// </summary>
    public DailyRewardItem rewardItem;
    public tk2dSprite icon;
    public TMPro.TextMeshPro text;

    public tk2dSprite cover;
    public GameObject bubble;
    public GameObject shine;
    public GameObject matchParticle;

    //확대 축소 시퀸스
    Sequence ggulung = null;
    
    /// <summary>
    /// Returns a cell to its closed look: cover full-size and opaque, icon hidden at zero scale,
    /// bubble at full size. It then restarts the squash loop.
    /// </summary>
    public void Init()
    {
        shine.SetActive(false);
        matchParticle.SetActive(false);
        cover.gameObject.transform.localScale = Vector3.one;
        cover.color = new Color(1, 1, 1, 1);
        icon.gameObject.transform.localScale = Vector3.zero;
        bubble.transform.localScale = Vector3.one;
        StartGgulung();
    }
    
    public void SetData(DailyRewardItem _rewardItem)
    {
        rewardItem = _rewardItem;
        if (rewardItem.itemName.Equals("bunnycoin"))
        {
            // Counts of 5 or less use the small coin sprite and larger counts the big one, e.g. 5
            // gives daily_coin and 10 gives img_coin35. An item name not listed here keeps the
            // previous sprite.
            if (rewardItem.itemCount<=5)
            {
                icon.spriteName = "daily_coin";
            }
            else
            {
                icon.spriteName = "img_coin35";
            }
        }
        else if (rewardItem.itemName.Equals("rainbow"))
        {
            icon.spriteName = "booster_rainbow";
        }
        else if (rewardItem.itemName.Equals("superguide"))
        {
            icon.spriteName = "booster_super-guide";
        }
        else if (rewardItem.itemName.Equals("fire"))
        {
            icon.spriteName = "booster_fire-ball";
        }
        else if (rewardItem.itemName.Equals("firecracker"))
        {
            icon.spriteName = "booster_fire-cracker";
        }
        else if (rewardItem.itemName.Equals("lightning"))
        {
            icon.spriteName = "booster_lightning";
        }            
        
        text.text = rewardItem.itemCount.ToString();
    }
    
    void StartGgulung()
    {        
        transform.localScale = Vector3.one;

        // Loops(-1) repeats forever and Yoyo reverses each pass; the Kill in CoOpenAnimation is
        // what stops it.
        ggulung = new Sequence(new SequenceParms().Loops(-1, LoopType.Yoyo));
        ggulung.Insert(0f, HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.05f, 0.95f, 1f))));
        ggulung.Insert(0.2f, HOTween.To(transform, 0.4f, new TweenParms().Prop("localScale", new Vector3(0.95f, 1.05f, 1f))));
        ggulung.Play();
    }

    /// <summary>
    /// Reveal timeline: stop the loop and pop the bubble over 0.2 s, start the particle at 0.05 s,
    /// shrink and fade the cover to 30% alpha from 0.2 s over 0.11 s, then grow the icon. The whole
    /// reveal takes about 0.41 s.
    /// </summary>
    public IEnumerator CoOpenAnimation(bool isChoice)
    {
        ggulung.Kill();

        transform.localScale = Vector3.one;
        
        if (isChoice)
        {
            BMSoundHelper.Play("bubble_pop1", false, 1f);
            shine.SetActive(true);
        }
        else
        {
            shine.SetActive(false);
        }
        HOTween.To(bubble.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.zero));

        //커버 올리기      
        yield return new WaitForSeconds(0.05f);
        matchParticle.SetActive(true);
        yield return new WaitForSeconds(0.15f);
        Sequence sequence = new Sequence();
        sequence.Insert(0, HOTween.To(cover.transform, 0.11f, new TweenParms().Prop("localScale", Vector3.zero)));
        sequence.Insert(0, HOTween.To(cover, 0.11f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0.3f))));
        sequence.Play();
        yield return new WaitForSeconds(0.11f);

        //아이템 그려이기
        Vector3 vScale = Vector3.one; ;
        // The chosen cell's icon grows larger than normal, and the others stay smaller, so the won
        // reward stands out.
        if (isChoice)
        {
            vScale *= 1.35f;   
        }
        else
        {
            vScale *= 0.8f;
        }
        HOTween.To(icon.gameObject.transform, 0.1f, new TweenParms().Prop("localScale", vScale));
        yield return new WaitForSeconds(0.1f);
    }
}

public class DailyRewardItem
{
    /// <summary>
    /// A cumulative upper bound on a 1 to 100 roll rather than a weight of its own.
    /// </summary>
    public int rate;
    public string itemName = "bunnycoin";
    public int itemCount = 5;
    
    
    public DailyRewardItem(string _itemName, int _itemCount, int _rate )
    {
        itemName = _itemName;
        itemCount = _itemCount;
        rate = _rate;
    }



}



public class DailyRewardPopupHandler : MonoBehaviour, IPopupWnd,IHandlerBase
{
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;
    
    public GameObject curtain2;
    
    public List<GameObject> listRootDaily;
    public List<DailyCell> dailyCells;
    public GameObject particle;

    /// <summary>
    /// The rates must stay in ascending order and end at 100, so that every roll matches an entry.
    /// Each chance is the entry's rate minus the previous rate: the first coin entry has 20%, coin
    /// 10 has 15%, rainbow 10% and superguide 5%. With nine entries, at most eight other cells can
    /// receive distinct leftovers.
    /// </summary>
    private DailyRewardItem[] rewardItems =
    {
        new DailyRewardItem("bunnycoin", 5, 20),
        new DailyRewardItem("bunnycoin", 10, 35),
        new DailyRewardItem("bunnycoin", 15, 45),
        new DailyRewardItem("bunnycoin",20,50),
        new DailyRewardItem("fire",1,65),
        new DailyRewardItem("firecracker",1,75),
        new DailyRewardItem("lightning",1,85),
        new DailyRewardItem("rainbow", 1, 95),
        new DailyRewardItem("superguide",1,100)
    };
    
    public void DoDataExchange()
    {
        
    }

    public void OnEnterPopup(object param)
    {
        Debug.Log("devlog--DailyRewardPopupHandler--OnEnterPopup打开每日登陆");

        MyAdvertisementManager.OnShowInnerAds(10);
        
        // listRootDaily is indexed with the same i, so it needs at least as many entries as
        // dailyCells.
        for (int i=0;i<dailyCells.Count;i++)
        {

            dailyCells[i].Init();
            listRootDaily[i].transform.localScale = Vector3.zero;
        }
        particle.SetActive(false);
        
        OnChinesization();
        StartCoroutine(CoStartAnimation());
    }
    
    public void OnLeavePopup()
    {
    }

    void OnClickItem(tk2dUIItem item)
    {
        curtain2.SetActive(true);
        DailyCell cell = item.GetComponent<DailyCell>();
        // The integer Random.Range excludes its upper bound, so the roll is 1 to 100. Trace for a
        // roll of 40: it fails rates 20 and 35 and matches 45 (15 coins). isChoice then sends
        // every later entry, together with the two earlier ones, to tempList.
        int nRand = UnityEngine.Random.Range(1, 101);
        List<DailyRewardItem> tempList = new List<DailyRewardItem>();
        
        bool isChoice = false;

        for (int i=0; i<rewardItems.Length;i++)
        {
            if(nRand<=rewardItems[i].rate&&!isChoice)
            {
                //당첨
                cell.SetData(rewardItems[i]);
                isChoice = true;
            }else
            {
                tempList.Add(rewardItems[i]);
            }
        }
        // Each other cell takes a random leftover and removes it from the list, so no two cells
        // show the same reward.
        for(int i = 0;i< dailyCells.Count; i++)
        {
            if(cell != dailyCells[i])
            {
                int nRandomResult = UnityEngine.Random.Range(0, tempList.Count);
                dailyCells[i].SetData(tempList[nRandomResult]);
                tempList.RemoveAt(nRandomResult);
            }
        }
        // Stores tomorrow at the current time under dailyRewardDate. No culture is given, so '/'
        // and ':' in this custom format become the current culture's separators.
        PlayerPrefs.SetString("dailyRewardDate",DateTime.Now.AddDays(1).ToString("yyyy/MM/dd HH:mm:ss"));
        PlayerPrefs.Save();

        // The reward is granted and saved before any reveal animation starts.
        Wallet.Gain(cell.rewardItem.itemName, cell.rewardItem.itemCount, "attend");
        Wallet.Save();
        StartCoroutine(CoOpenItem(cell));
    }

    /// <summary>
    /// After 0.6 s, each root pops to full size with a 0.1 s tween, 0.05 s apart. curtain2 stays on
    /// until the last one has grown.
    /// </summary>
    IEnumerator CoStartAnimation()
    {
        yield return new WaitForSeconds(0.6f);
        curtain2.SetActive(true);

        for(int i = 0;i< listRootDaily.Count; i++)
        {
            BMSoundHelper.Play("bubble_fall", false, 1f);      
            HOTween.To(listRootDaily[i].gameObject.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one));
            yield return new WaitForSeconds(0.05f);
        }

        yield return new WaitForSeconds(0.1f);
        curtain2.SetActive(false);
    }

    IEnumerator CoOpenItem(DailyCell cell)
    {
        // The chosen cell opens first, and the particle moves to it only after that reveal
        // finishes.
        yield return StartCoroutine(cell.CoOpenAnimation(true));
        
        particle.transform.position = cell.transform.position;
        particle.SetActive(true);

        BMSoundHelper.Play("common_congrat", false, 1f);

        yield return new WaitForSeconds(1f);

        // The other cells start 0.1 s apart without being awaited. The final 1 s wait lets the
        // last reveals, about 0.41 s each, finish before the popup closes.
        for (int i=0;i<dailyCells.Count;i++)
        {
            if (cell != dailyCells[i])
            {
                StartCoroutine(dailyCells[i].CoOpenAnimation(false));
                yield return new WaitForSeconds(0.1f);
            }
            
        }
        yield return new WaitForSeconds(1.0f);
        Scene.ClosePopup("DailyRewardPopup",null);
    }
    
    private void OnShowChild(Transform parent)
    {
    }

    private void OnShowText(Transform parent)
    {
    }

    public void ForeachAllComponent(Transform obj)
    {
    }
    private void OnChinesization()
    {
        transform.Find("Form/bg/title-bg/title").GetComponent<TMPro.TextMeshPro>().text = "每日奖励";
        // Children 1 and 2 of bg-in3 must be the two message labels, in this order.
        transform.Find("Form/bg/bg-in3").GetChild(1).GetComponent<TMPro.TextMeshPro>().text = "选择一个";
        transform.Find("Form/bg/bg-in3").GetChild(2).GetComponent<TMPro.TextMeshPro>().text = "得到一个奖励!";
    }
}
