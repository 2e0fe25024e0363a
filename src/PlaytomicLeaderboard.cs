/*
 * Mirrors each level package's progress to a Playtomic leaderboard and merges it back, using one
 * zero-point score per player in a table named from the app id and package name. Saving flattens
 * every level record into five comma-joined strings in level order, plus two package flags, and
 * stores them as the score's fields. Syncing lists that table for the player id kept in
 * PlayerPrefs, reads the first score, and merges it into the local records so progress is only
 * gained: unlocks and clears stick, and stars and best scores take the higher value. Every entry
 * point returns at once unless a Facebook access token carries a user id.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public partial class PlaytomicLeaderboard : SingletonMonoBehaviour<PlaytomicLeaderboard>
{
    #region Save
    /// <summary>
    /// Each package is saved through its own Leaderboards.Save request.
    /// </summary>
    public void SaveAllPackageLevelClearInfo()
    {
        if (string.IsNullOrEmpty(AccessToken.CurrentAccessToken?.UserId))
            return;

        foreach (var package in DataContainer<Data.Root>.Data.packages)
        {
            SavePackageLevelClearInfo(package);
        }
    }

    public void SavePackageLevelClearInfo(Data.Package package)
    {
        if (string.IsNullOrEmpty(AccessToken.CurrentAccessToken?.UserId))
            return;

        if (package == null)
            return;

        // Packages still locked locally are never uploaded.
        if (package.record.locked == true)
            return;

        // App id and package name joined by an underscore, so each package has its own table.
        string table = string.Format("{0}_{1}", PriveLio.Context.BMPlatform.appID, package.name);
        int levelLength = package.levels.Length;
        string level_locked = null;
        string level_isClear = null;
        string level_starCount = null;
        string level_bestScore = null;
        string level_isGainReward = null;
        string package_isClear = null;
        string package_locked = null;

        // Each string gains one entry per level, with a comma only before the second and later
        // entries. For example, three levels locked false,false,true give "0,0,1"; with no levels
        // all five strings stay null.
        for (int i = 0; i < levelLength; i++)
        {
            var level = package.levels[i];

            if (!string.IsNullOrEmpty(level_locked))
                level_locked = string.Format("{0},{1}", level_locked, level.record.locked == false ? 0 : 1);
            else
                level_locked = string.Format("{0}", level.record.locked == false ? 0 : 1);

            if (!string.IsNullOrEmpty(level_isClear))
                level_isClear = string.Format("{0},{1}", level_isClear, level.record.isClear == false ? 0 : 1);
            else
                level_isClear = string.Format("{0}", level.record.isClear == false ? 0 : 1);

            if (!string.IsNullOrEmpty(level_starCount))
                level_starCount = string.Format("{0},{1}", level_starCount, level.record.starCount);
            else
                level_starCount = string.Format("{0}", level.record.starCount);

            if (!string.IsNullOrEmpty(level_bestScore))
                level_bestScore = string.Format("{0},{1}", level_bestScore, level.record.bestScore);
            else
                level_bestScore = string.Format("{0}", level.record.bestScore);

            if (!string.IsNullOrEmpty(level_isGainReward))
                level_isGainReward = string.Format("{0},{1}", level_isGainReward, level.record.isGainReward == false ? 0 : 1);
            else
                level_isGainReward = string.Format("{0}", level.record.isGainReward == false ? 0 : 1);
        }

        package_isClear = string.Format("{0}", package.record.isClear == false ? 0 : 1);
        package_locked = string.Format("{0}", package.record.locked == false ? 0 : 1);

        PDictionary pDictionary = new PDictionary
        {
		    { "level_locked", level_locked },
		    { "level_isClear", level_isClear },
		    { "level_starCount", level_starCount },
		    { "level_bestScore", level_bestScore },
            { "level_isGainReward", level_isGainReward },
		    { "package_isClear", package_isClear },
		    { "package_locked", package_locked }
	    };

        PlayerScore score = new PlayerScore
        {
            playername = PlayerPrefs.GetString("DATASYNC_FB_USERID", string.Empty),
            playerid = PlayerPrefs.GetString("DATASYNC_FB_USERID", string.Empty), //현재 유저의 FB ID
            points = 0, //=> 점수 필드는 0으로
            table = table, //=> 패키지 명칭으로,
            fields = pDictionary,
            allowduplicates = false
        };

        // The response is discarded, so the caller learns nothing about whether the save
        // succeeded.
        Playtomic.Leaderboards.Save(score, (response) =>
        {
        });
    }
    #endregion
    #region Sync
    /// <summary>
    /// 로그인을 성공했다면 
    /// 저장소에 저장중인 로컬 데이터가 어떠한 것과 다르다면? 즉 새로운 기기거나 앱을 새로 받은 사용자이다.
    /// 저장소와 같게 변경시킨다.
    /// </summary>
    public void SyncAllPackageLevelClearInfo(System.Action<SYNC_MESSAGE, Data.Package> callback = null)
    {
        if (string.IsNullOrEmpty(AccessToken.CurrentAccessToken?.UserId))
            return;

        foreach (var package in DataContainer<Data.Root>.Data.packages)
        {
            SyncPackageLevelClearInfo(package, callback);
        }
    }

    /// <summary>
    /// Asynchronous: the callback fires from the List response with FAIL on a failed request,
    /// SUCCESS_NOTCHANGED when the player has no stored score, and otherwise through
    /// SyncLevelClearInfo. With no token it returns without calling the callback.
    /// </summary>
    public void SyncPackageLevelClearInfo(Data.Package package, System.Action<SYNC_MESSAGE, Data.Package> callback = null)
    {
        if (string.IsNullOrEmpty(AccessToken.CurrentAccessToken?.UserId))
            return;

        string table = string.Format("{0}_{1}", PriveLio.Context.BMPlatform.appID, package.name);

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
                if (scores.Count == 0)
                {
                    if (callback != null)
                        callback(SYNC_MESSAGE.SUCCESS_NOTCHANGED, package);
                }
                else
                {
                    SyncLevelClearInfo(package, scores, callback);
                }
            }
            else
            {
                if (callback != null)
                    callback(SYNC_MESSAGE.FAIL, package);
            }
        });
    }

    private void SyncLevelClearInfo(Data.Package package, List<PlayerScore> scores, System.Action<SYNC_MESSAGE, Data.Package> callback = null)
    {
        if (string.IsNullOrEmpty(AccessToken.CurrentAccessToken?.UserId))
            return;

        // Only the first returned score is read, and each field is split back into per-level
        // entries in the order SavePackageLevelClearInfo wrote them.
        string[] level_locked = scores[0].fields["level_locked"].ToString().Split(',');
        string[] level_isClear = scores[0].fields["level_isClear"].ToString().Split(',');
        string[] level_starCount = scores[0].fields["level_starCount"].ToString().Split(',');
        string[] level_bestScore = scores[0].fields["level_bestScore"].ToString().Split(',');
        string[] level_isGainReward = scores[0].fields["level_isGainReward"].ToString().Split(',');

        bool package_isClear = scores[0].fields["package_isClear"].ToString().Equals("1") ? true : false;
        bool package_locked = scores[0].fields["package_locked"].ToString().Equals("1") ? true : false;

        int numLevel = 0;

        // Stops at the shorter of the local levels and the stored entries; the other four arrays
        // use the same i, so they need at least as many entries as level_locked.
        for (int i = 0; i < package.levels.Length && i < level_locked.Length; i++)
        {
            bool sync_levelLocked = level_locked[i].Equals("1") ? true : false;
            bool sync_levelIsClear = level_isClear[i].Equals("1") ? true : false;
            // Convert.ToInt32 throws FormatException if a stored entry is not an integer.
            int sync_levelStarCount = System.Convert.ToInt32(level_starCount[i]);
            int sync_levelBestScore = System.Convert.ToInt32(level_bestScore[i]);
            bool sync_levelGainReward = level_isGainReward[i].Equals("1") ? true : false;

            // Identical levels are skipped, and a differing level is merged so it never loses
            // progress. locked stays true only if both sides say locked, isClear and isGainReward
            // become true if either side is true, and stars and best score take the larger value,
            // so local 2 stars against stored 3 gives 3. Each merged level saves its own context.
            if (sync_levelLocked == package.levels[i].record.locked &&
               sync_levelIsClear == package.levels[i].record.isClear &&
               sync_levelStarCount == package.levels[i].record.starCount &&
               sync_levelBestScore == package.levels[i].record.bestScore &&
               sync_levelGainReward == package.levels[i].record.isGainReward)
            {
                continue;
            }
            else
            {
                package.levels[i].record.locked = package.levels[i].record.locked == true ? sync_levelLocked : false;
                package.levels[i].record.isClear = package.levels[i].record.isClear == false ? sync_levelIsClear : true;
                package.levels[i].record.starCount = package.levels[i].record.starCount <= sync_levelStarCount ? sync_levelStarCount : package.levels[i].record.starCount;
                package.levels[i].record.bestScore = package.levels[i].record.bestScore <= sync_levelBestScore ? sync_levelBestScore : package.levels[i].record.bestScore;
                package.levels[i].record.isGainReward = package.levels[i].record.isGainReward == false ? sync_levelGainReward : true;

                package.levels[i].SaveContext();

                // Counts every level that differed, even when the merge left the local values
                // unchanged.
                numLevel++;
            }
        }

        // The package flags merge the same way as the level flags and add one to the same change
        // count.
        if (package_isClear != package.record.isClear ||
            package_locked != package.record.locked)
        {
            package.record.isClear = package.record.isClear == false ? package_isClear : true;
            package.record.locked = package.record.locked == true ? package_locked : false;

            package.SaveContext();

            numLevel++;
        }

        if (numLevel > 0)
        {
            if (callback != null)
                callback(SYNC_MESSAGE.SUCCESS_CHANGED, package);
        }
        else
        {
            if (callback != null)
                callback(SYNC_MESSAGE.SUCCESS_NOTCHANGED, package);
        }
    }
    #endregion
}
