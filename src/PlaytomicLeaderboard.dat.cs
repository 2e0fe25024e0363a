/*
 * Backs up one set of user play statistics to a Playtomic table named userdata and merges it back
 * into local data. Saving writes twelve usage counters as decimal strings, and isFirstPlay as 0 or
 * 1, into the fields of a zero-point score keyed by the player id kept in PlayerPrefs. Syncing
 * lists that table for the same player, reads the first score, and keeps the larger of the local
 * and stored value for each counter, so counters never decrease when a record arrives from another
 * device. Both methods return immediately unless a Facebook access token carries a user id.
 */
using Facebook.Unity;
using UnityEngine;

public partial class PlaytomicLeaderboard : SingletonMonoBehaviour<PlaytomicLeaderboard>
{
    #region Save

    public void SaveUserDataInfo()
    {
        if (string.IsNullOrEmpty(AccessToken.CurrentAccessToken?.UserId))
            return;

        // The table name is fixed; the player is told apart by playerid, which SyncUserDataInfo
        // also uses as its filter.
        string table = "userdata";
        Data.UserData userData = DataContainer<Data.Root>.Data.userdata;

        // Keys here are parsed back by name in SyncUserDataInfo, so a renamed or added field must
        // change on both sides.
        PDictionary pDictionary = new PDictionary
        {
		    { "useItemRainbowCount", userData.record.useItemRainbowCount.ToString() },
		    { "useComboRainbowCount", userData.record.useComboRainbowCount.ToString() }, 
		    { "useItemLightningCount", userData.record.useItemLightningCount.ToString() }, 
	        { "useComboLightningCount", userData.record.useComboLightningCount.ToString() }, 
		    { "useItemFireCount", userData.record.useItemFireCount.ToString() }, 
		    { "useComboFireCount", userData.record.useComboFireCount.ToString() }, 
		    { "useItemFirecrackerCount", userData.record.useItemFirecrackerCount.ToString() }, 
		    { "useComboFirecrackerCount", userData.record.useComboFirecrackerCount.ToString() }, 
            { "useItemSuperguideCount", userData.record.useItemSuperguideCount.ToString() },
            { "BubblePopWolfCount", userData.record.BubblePopWolfCount.ToString() },
            { "BubblePopBabyCount", userData.record.BubblePopBabyCount.ToString() },
            { "BubblePopCarrotCount", userData.record.BubblePopCarrotCount.ToString() },
            { "isFirstPlay", userData.record.isFirstPlay == false ? "0" : "1" }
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

        // Also stops when the PlayerPrefs id is empty, even if a token exists, so no score is sent
        // without a player id.
        if (string.IsNullOrEmpty(score.playerid))
            return;

        // The response is discarded; nothing here retries or reports a failed save.
        Playtomic.Leaderboards.Save(score, (response) =>
        {
        });
    }

    #endregion
    #region Sync

    /// <summary>
    /// The callback gets true on any successful request, including when no stored score exists, and
    /// false on a failed one. With no token it returns without calling the callback.
    /// </summary>
    public void SyncUserDataInfo(System.Action<bool> callback = null)
    {
        if (string.IsNullOrEmpty(AccessToken.CurrentAccessToken?.UserId))
            return;

        string table = "userdata";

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
                // With no stored score, local data is left untouched.
                if (scores.Count > 0)
                {
                    // Convert.ToInt32 throws if a field cannot be converted to an integer, which
                    // stops the rest of this callback, including the callback call.
                    int useItemRainbowCount = System.Convert.ToInt32(scores[0].fields["useItemRainbowCount"]);
                    int useComboRainbowCount = System.Convert.ToInt32(scores[0].fields["useComboRainbowCount"]);
                    int useItemLightningCount = System.Convert.ToInt32(scores[0].fields["useItemLightningCount"]);
                    int useComboLightningCount = System.Convert.ToInt32(scores[0].fields["useComboLightningCount"]);
                    int useItemFireCount = System.Convert.ToInt32(scores[0].fields["useItemFireCount"]);
                    int useComboFireCount = System.Convert.ToInt32(scores[0].fields["useComboFireCount"]);
                    int useItemFirecrackerCount = System.Convert.ToInt32(scores[0].fields["useItemFirecrackerCount"]);
                    int useComboFirecrackerCount = System.Convert.ToInt32(scores[0].fields["useComboFirecrackerCount"]);
                    int useItemSuperguideCount = System.Convert.ToInt32(scores[0].fields["useItemSuperguideCount"]);
                    int BubblePopWolfCount = System.Convert.ToInt32(scores[0].fields["BubblePopWolfCount"]);
                    int BubblePopBabyCount = System.Convert.ToInt32(scores[0].fields["BubblePopBabyCount"]);
                    int BubblePopCarrotCount = System.Convert.ToInt32(scores[0].fields["BubblePopCarrotCount"]);
                    // Only an exact "1" counts as true.
                    bool isFirstPlay = scores[0].fields["isFirstPlay"].ToString().Equals("1") ? true : false;

                    Data.UserData userData = DataContainer<Data.Root>.Data.userdata;

                    // Each counter becomes the larger of the stored and local values: stored 8
                    // with local 5 gives 8, stored 8 with local 9 keeps 9, and equal values keep
                    // the local one.
                    userData.record.useItemRainbowCount = useItemRainbowCount <= userData.record.useItemRainbowCount ? userData.record.useItemRainbowCount : useItemRainbowCount;
                    userData.record.useComboRainbowCount = useComboRainbowCount <= userData.record.useComboRainbowCount ? userData.record.useComboRainbowCount : useComboRainbowCount;
                    userData.record.useItemLightningCount = useItemLightningCount <= userData.record.useItemLightningCount ? userData.record.useItemLightningCount : useItemLightningCount;
                    userData.record.useComboLightningCount = useComboLightningCount <= userData.record.useComboLightningCount ? userData.record.useComboLightningCount : useComboLightningCount;
                    userData.record.useItemFireCount = useItemFireCount <= userData.record.useItemFireCount ? userData.record.useItemFireCount : useItemFireCount;
                    userData.record.useComboFireCount = useComboFireCount <= userData.record.useComboFireCount ? userData.record.useComboFireCount : useComboFireCount;
                    userData.record.useItemFirecrackerCount = useItemFirecrackerCount <= userData.record.useItemFirecrackerCount ? userData.record.useItemFirecrackerCount : useItemFirecrackerCount;
                    userData.record.useComboFirecrackerCount = useComboFirecrackerCount <= userData.record.useComboFirecrackerCount ? userData.record.useComboFirecrackerCount : useComboFirecrackerCount;
                    userData.record.useItemSuperguideCount = useItemSuperguideCount <= userData.record.useItemSuperguideCount ? userData.record.useItemSuperguideCount : useItemSuperguideCount;
                    userData.record.BubblePopWolfCount = BubblePopWolfCount <= userData.record.BubblePopWolfCount ? userData.record.BubblePopWolfCount : BubblePopWolfCount;
                    userData.record.BubblePopBabyCount = BubblePopBabyCount <= userData.record.BubblePopBabyCount ? userData.record.BubblePopBabyCount : BubblePopBabyCount;
                    userData.record.BubblePopCarrotCount = BubblePopCarrotCount <= userData.record.BubblePopCarrotCount ? userData.record.BubblePopCarrotCount : BubblePopCarrotCount;
                    // isFirstPlay becomes true if either side is true, and otherwise keeps the
                    // local value.
                    userData.record.isFirstPlay = isFirstPlay == false ? userData.record.isFirstPlay : true;
                    // Persists the merged record once, after every field has been updated.
                    userData.SaveContext();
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
