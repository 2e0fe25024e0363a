/*
 * Backs up which non-consumable wallet items the player owns to a Playtomic table named purchase,
 * and restores missing ones on sync. The list is one comma-terminated string of item ids in a
 * single score field, keyed by the player id kept in PlayerPrefs. Restoring only grants items the
 * wallet lacks and never removes any.
 */
using PriveLio;
using PriveLio.Store;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

public partial class PlaytomicLeaderboard : SingletonMonoBehaviour<PlaytomicLeaderboard>
{
    #region Save
    public void SavePurchasedInfo()
    {
        if (string.IsNullOrEmpty(AccessToken.CurrentAccessToken?.UserId))
            return;

        string item = string.Empty;
        string table = "purchase";

        // When UncleBill.IsRich is true and no adfree is held, one adfree is granted and saved
        // before the list is built, so it is part of the upload.
        if (PriveLio.Store.UncleBill.IsRich && PriveLio.Wallet.GetItemCount("adfree") <= 0)
        {
            PriveLio.Wallet.Gain("adfree", 1, "facebookSync");
            PriveLio.Wallet.Save();
        }

        List<InventoryItem> inventory = PriveLio.Wallet.inventory;

        for (int i = 0; i < inventory.Count; i++)
        {
            if (inventory[i] == null || inventory[i].consumable)
                continue;

            // Every id is followed by a comma, so two items give "a,b,"; null slots and
            // consumables are skipped.
            item += inventory[i].id + ",";
        }

        // Nothing is uploaded when no non-consumable item is owned.
        if (item == string.Empty)
            return;

        PDictionary pDictionary = new PDictionary
        {
		    { "item", item },
	    };

        PlayerScore score = new PlayerScore
        {
            playername = PlayerPrefs.GetString("DATASYNC_FB_USERID", string.Empty),
            playerid = PlayerPrefs.GetString("DATASYNC_FB_USERID", string.Empty), //현재 유저의 FB ID
            points = 0, //=> 점수 필드는 0으로
            table = table,
            fields = pDictionary,
            allowduplicates = false
        };

        if (string.IsNullOrEmpty(score.playerid))
            return;

        Playtomic.Leaderboards.Save(score, (response) =>
        {
        });
    }
    #endregion
    #region Sync

    public void SyncPurchasedInfo(System.Action<bool> callback = null)
    {
        if (string.IsNullOrEmpty(AccessToken.CurrentAccessToken?.UserId))
            return;

        string table = "purchase";

        PLeaderboardOptions options = new PLeaderboardOptions
        {
            table = table,
            playerid = PlayerPrefs.GetString("DATASYNC_FB_USERID", string.Empty), //filter by a single player
        };

        //SCORES 구조는 게임에 서버에 저장되있는 정보를  우리가 원하는 형태로 fields에 넣어서 가져와준다.
        Playtomic.Leaderboards.List(options, (scores, numscores, response) =>
        {
            if (response.success == true)
            {
                if (scores.Count > 0)
                {
                    string item = scores[0].fields["item"].ToString();

                    string[] itemList = item.Split(',');

                    // The trailing comma leaves an empty last entry after Split, so the loop stops
                    // before it: "a,b," splits into three entries and visits two.
                    for (int i = 0; i < itemList.Length - 1; i++)
                    {
                        // Each missing item is granted with count 1 and the wallet is saved after
                        // each grant; the callback still reports true when nothing was restored.
                        if (PriveLio.Wallet.GetItemCount(itemList[i]) <= 0)
                        {
                            PriveLio.Wallet.Gain(itemList[i], 1, "facebookSync");
                            PriveLio.Wallet.Save();
                        }
                    }
                }

                if (callback != null)
                    callback(true);
            }
            else if (callback != null)
            {
                callback(false);
            }
        });
    }
    #endregion
}
