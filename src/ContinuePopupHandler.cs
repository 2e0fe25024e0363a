/*
 * Runs an out-of-moves popup that offers the player a way to continue: a rewarded video when
 * RewardVideoAd reports that one can be shown, or a bunnycoin purchase otherwise. OnEnterPopup
 * reads the try count passed in and resets a ten-second countdown that Update draws as text and as
 * a shader angle. It then picks the ads or default layout through SetForm and subscribes to wallet
 * changes, so the coin label stays current until OnLeavePopup unsubscribes. SetForm's choice of
 * layout sets itemPrice, which OnClickOK charges, and each closing handler reports a
 * CONTINUEPOPUP_RESULT.
 */
using PriveLio.Diagnostics;
using UnityEngine;
using Holoville.HOTween;
using System;
using PriveLio;
using TMPro;

public class ContinuePopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;

    public GameObject adsContents;
    public GameObject defaultContents;

    public GameObject coinInfo;
    public tk2dSprite icon;
    public TextMeshPro coinCount;
    public TextMeshPro buyCoinCount;
    public TextMeshPro message;
    public TextMeshPro timeText;
    public GameObject progress;
    
    /// <summary>
    /// Copied from the popup parameter. Above zero, it selects the dearer offer, which also grants
    /// a rainbow in OnClickOK; SetAdsForm resets it to 0.
    /// </summary>
    private int tryCount = 0;
    public enum CONTINUEPOPUP_RESULT
    {
        ADDFIVEMOVE,
        ADDTENMOVE,
        STOP
    }

    /// <summary>
    /// Index 0 is the price of the plain continue, and index 1 the price of the continue that adds
    /// a rainbow.
    /// </summary>
    int[] buyCoins = { 30, 45 };
    /// <summary>
    /// OnClickOK checks and charges this price, and SetAdsForm or SetDefaultForm sets it, so
    /// SetForm must run before the buy button is used.
    /// </summary>
    int itemPrice = 30;

    /// <summary>
    /// Seconds since OnEnterPopup reset it; it grows every frame, and nothing here stops it at ten.
    /// </summary>
    private float time;
    
    private void Update()
    {
        time += Time.deltaTime;
        // For example, time 3.7 gives 10 - 3 = 7. After ten seconds the value goes negative, and
        // the check below keeps that off the label.
        int showTime = 10 - (int)time;

        // Comparing with the current text avoids reassigning the label on frames where the whole
        // second has not changed.
        if(!showTime.ToString().Equals(timeText.text)&&showTime>=0)
        {
            timeText.text = showTime.ToString();
        }

        // Rises from 0 toward 100 over ten seconds, e.g. 2.5 s gives 25; it is not clamped, so it
        // keeps rising after ten seconds.
        progress.GetComponent<Renderer>().material.SetFloat("_Angle", time / 10f * 100);
    }
    
    public void DoDataExchange()
    {
        
    }

    public void OnEnterPopup(object param)
    {
        BMSoundHelper.Play("popup_outofmoves", false, 1f);

        // Unboxing cast: param must be a boxed int, or this throws.
        tryCount = (int)param;
        time = 0f;
        timeText.text = 10.ToString();
        progress.GetComponent<Renderer>().material.SetFloat("_Angle", 0f);

        int myCoin = Wallet.GetItemCount("bunnycoin");
        // The #,### format prints nothing for zero, so zero is written as 0 instead; 12345 shows
        // with the culture's group separator.
        coinCount.text = (myCoin!=0)? string.Format("{0:#,###}",myCoin) : 0.ToString();
        
        SetForm();

        // Paired with the removal in OnLeavePopup, so repeated openings do not stack handlers.
        Wallet.itemChangedCallback += OnChangedItem;

        OnChinesization();
    }

    void SetForm()
    {
        //광고표시가능
        if(RewardVideoAd.IsPossibleToShowVideo())
        {
            SetAdsForm();
        }
        else
        {
            SetDefaultForm();
        }
    }

    void SetAdsForm()
    {
        adsContents.SetActive(true);
        defaultContents.SetActive(false);
        // Clearing the count means a purchase made from the ads layout never grants a rainbow, and
        // the price is always the plain one.
        tryCount = 0;
        itemPrice = buyCoins[0];
        
        coinInfo.transform.localPosition = new Vector3(-0.1f, -4.83f, -3f);
        
    }

    void SetDefaultForm()
    {
        adsContents.SetActive(false);
        defaultContents.SetActive(true);
        coinInfo.transform.localPosition = new Vector3(-0.1f, -2.5f, -3f);
        // A repeat try switches the sprite, price and message to the 10-moves-plus-rainbow offer.
        if (tryCount>0)
        {
            icon.spriteName = "img_10moves-rainbow";
            buyCoinCount.text = buyCoins[1] + "";
            message.text = "增加10步和\n彩虹继续!";
            itemPrice = buyCoins[1];
        }
        else
        {
            icon.spriteName = "item_10moves";
            buyCoinCount.text = buyCoins[0] + "";
            message.text = "增加10步继续!";
            itemPrice = buyCoins[0];
        }
    }

    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popup_out", false, 1f);
        Wallet.itemChangedCallback -= OnChangedItem;
    }


    void OnClickOK()
    {
        BMSoundHelper.Play("common_button", false, 1f);
        // When coins fall short, this opens the store instead of closing; the wallet subscription
        // then refreshes the count after any purchase there.
        if (Wallet.GetItemCount("bunnycoin") >= itemPrice)
        {
            Wallet.Use("bunnycoin", itemPrice, null);
            if (tryCount > 0)
                Wallet.Gain("rainbow", 1, "continuePopup");
            
            // Both paid offers close with ADDTENMOVE; the rainbow grant is the only difference
            // between them.
            Scene.ClosePopup("ContinuePopup", CONTINUEPOPUP_RESULT.ADDTENMOVE);
        }
        else
        {
            OnClickStore();
        }
    }

    void OnClickVideoAd(tk2dUIItem item)
    {
        BMSoundHelper.Play("common_button", false, 1f);
        
        Debug.Log("devlog--ContinuePopUp-OnClickVideoAd-OnClickVideoAd视频："+ Application.internetReachability);

        // Offline, the tap does nothing and the scene is never locked.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        // Unlock happens inside the callback on both outcomes, so the scene is not left locked
        // after the video ends.
        Scene.Lock();
        DWATTHelper.logEvent("RewardAds", "Continue", "Impression");
        RewardVideoAd.ShowVideo((bool result) =>
        {
            Scene.Unlock();
            if (result)
            {
                DWATTHelper.logEvent("RewardAds", "Continue", "Complete");
                Scene.ClosePopup("ContinuePopup", CONTINUEPOPUP_RESULT.ADDFIVEMOVE);
            }
            else
            {
                // On failure the layout is chosen again, which falls back to the purchase form if
                // no video can be shown any longer.
                SetForm();
            }
        });
    }
    
    void OnClickNo()
    {
        BMSoundHelper.Play("common_button", false, 1f);
        Scene.ClosePopup("ContinuePopup", CONTINUEPOPUP_RESULT.STOP);
    }

    void OnClickStore()
    {
        BMSoundHelper.Play("common_button", false, 1f);
        Scene.ShowPopup("StorePopup", null, null);
    }

    /// <summary>
    /// The changed item is ignored; every wallet change refreshes the coin label.
    /// </summary>
    void OnChangedItem(PriveLio.InventoryItem item, int count)
    {
        SetText();
    }

    void SetText()
    {
        int myCoin = Wallet.GetItemCount("bunnycoin");
        coinCount.text = (myCoin != 0) ? string.Format("{0:#,###}", myCoin) : 0.ToString();
    }
    
    /// <summary>
    /// The back key acts like the No button, without the click sound.
    /// </summary>
    private void OnEscape()
    {
        Scene.ClosePopup("ContinuePopup", CONTINUEPOPUP_RESULT.STOP);
    }
    
    private void OnChinesization()
    {
        transform.Find("Form/title-bg/text").GetComponent<TextMeshPro>().text = "步数耗尽";
        transform.Find("Form/AdsContents/ShowAds/BtnShowAds/text").GetComponent<TextMeshPro>().text = "显示广告";
        transform.Find("Form/AdsContents/ShowAds/BtnShowAds/title").GetComponent<TextMeshPro>().text = "免费!";
        transform.Find("Form/AdsContents/ShowAds/message").GetComponent<TextMeshPro>().text = "增加5步继续!";
        transform.Find("Form/AdsContents/Buy/message").GetComponent<TextMeshPro>().text = "增加10步继续!";
        transform.Find("Form/AdsContents/Buy/BtnBuy/text").GetComponent<TextMeshPro>().text = "购买";
        transform.Find("Form/DefaultContents/bg-in3/BtnBuy/text").GetComponent<TextMeshPro>().text = "购买";
    }

    /// <summary>
    /// Repeats the steps of the lambda in OnClickVideoAd.
    /// </summary>
    void OnVideoAdResult(bool result)
    {
        Scene.Unlock();
        if (result)
        {
            DWATTHelper.logEvent("RewardAds", "Continue", "Complete");   
            Scene.ClosePopup("ContinuePopup", CONTINUEPOPUP_RESULT.ADDFIVEMOVE);
        }
        else
        {
            SetForm();
        }
    }
}
