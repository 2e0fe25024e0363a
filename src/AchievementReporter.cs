/*
 * Reports game progress to the Unity Social platform. The achievement checkers scan the shared
 * achievement table in DataContainer<Root>.Data and pick entries by their successmethod string and
 * a threshold in the user's records. Each checker hands its picks to Registers, which reports
 * every entry at 100 percent through Register. A successful report sets record.isRegist and saves
 * the achievement, so four of the five checkers skip that entry afterwards. SyncSocial runs all
 * five checkers in one pass, and SyncLeader posts two leaderboard scores; every public method
 * except Registers and Register returns at once when the local user is not authenticated.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Data;

public static class AchievementReporter
{
    /// <summary>
    /// Calls the five checkers in a fixed order. Each checker repeats the authentication test, so
    /// each can also be called alone, and each sends its own batch to Registers.
    /// </summary>
    public static void SyncSocial()
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        ClearPackage();
        UseItemCount();
        BubblePopCount();
        Star3Count();
        FirstPlay();
    }

    /// <summary>
    /// Selects ClearPackage achievements whose successtarget names a package whose record isClear.
    /// Unlike the other checkers it does not test record.isRegist, so the achievement for a cleared
    /// package is sent to Registers on every call.
    /// </summary>
    public static void ClearPackage()
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        List<Achievement> registerAchievements = new List<Achievement>();
        for (int i = 0; i < DataContainer<Root>.Data.achievements.Length; i++)
        {
            if (DataContainer<Root>.Data.achievements[i].successmethod.Equals("ClearPackage"))
            {
                // Both sides are lower-cased before comparing, so a successtarget of "Forest"
                // matches a package named "forest"; FindIndex takes the first such package.
                int index = System.Array.FindIndex(DataContainer<Root>.Data.packages,
                    item => item.name.ToLower().Equals(DataContainer<Root>.Data.achievements[i].successtarget.ToLower()));

                if (DataContainer<Root>.Data.packages[index].record.isClear)
                {
                    registerAchievements.Add(DataContainer<Root>.Data.achievements[i]);
                }
            }
        }

        AchievementReporter.Registers(registerAchievements);
    }

    /// <summary>
    /// Selects unregistered UseItemCount achievements whose successcount has been reached by the
    /// counter their successtarget names. Targets are matched case-sensitively, and a target that
    /// matches none of the five branches is not selected.
    /// </summary>
    public static void UseItemCount()
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        List<Achievement> registerAchievements = new List<Achievement>();
        for (int i = 0; i < DataContainer<Root>.Data.achievements.Length; i++)
        {
            if (DataContainer<Root>.Data.achievements[i].successmethod.Equals("UseItemCount") &&
                !DataContainer<Root>.Data.achievements[i].record.isRegist)
            {
                // For the four special items the count is item uses plus combo uses: with
                // successcount 10, useItemRainbowCount 6 and useComboRainbowCount 4, 10 <= 10
                // holds and the achievement qualifies.
                if (DataContainer<Root>.Data.achievements[i].successtarget.Equals("Rainbow") &&
                    DataContainer<Root>.Data.achievements[i].successcount <= (DataContainer<Root>.Data.userdata.record.useItemRainbowCount + DataContainer<Root>.Data.userdata.record.useComboRainbowCount))
                {
                    registerAchievements.Add(DataContainer<Root>.Data.achievements[i]);
                }
                else if (DataContainer<Root>.Data.achievements[i].successtarget.Equals("Lightning") &&
                    DataContainer<Root>.Data.achievements[i].successcount <= (DataContainer<Root>.Data.userdata.record.useItemLightningCount + DataContainer<Root>.Data.userdata.record.useComboLightningCount))
                {
                    registerAchievements.Add(DataContainer<Root>.Data.achievements[i]);
                }
                else if (DataContainer<Root>.Data.achievements[i].successtarget.Equals("Fire") &&
                    DataContainer<Root>.Data.achievements[i].successcount <= (DataContainer<Root>.Data.userdata.record.useItemFireCount + DataContainer<Root>.Data.userdata.record.useComboFireCount))
                {
                    registerAchievements.Add(DataContainer<Root>.Data.achievements[i]);
                }
                else if (DataContainer<Root>.Data.achievements[i].successtarget.Equals("Firecracker") &&
                    DataContainer<Root>.Data.achievements[i].successcount <= (DataContainer<Root>.Data.userdata.record.useItemFirecrackerCount + DataContainer<Root>.Data.userdata.record.useComboFirecrackerCount))
                {
                    registerAchievements.Add(DataContainer<Root>.Data.achievements[i]);
                }
                else if (DataContainer<Root>.Data.achievements[i].successtarget.Equals("Superguide") &&
                    DataContainer<Root>.Data.achievements[i].successcount <= DataContainer<Root>.Data.userdata.record.useItemSuperguideCount)
                {
                    registerAchievements.Add(DataContainer<Root>.Data.achievements[i]);
                }
            }
        }

        AchievementReporter.Registers(registerAchievements);
    }

    /// <summary>
    /// Same pattern as UseItemCount, but for bubble pops: Wolf, Baby and Carrot each compare
    /// successcount against one counter with &lt;=, so reaching the count exactly is enough.
    /// </summary>
    public static void BubblePopCount()
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        List<Achievement> registerAchievements = new List<Achievement>();
        for (int i = 0; i < DataContainer<Root>.Data.achievements.Length; i++)
        {
            if (DataContainer<Root>.Data.achievements[i].successmethod.Equals("BubblePopCount") &&
                !DataContainer<Root>.Data.achievements[i].record.isRegist)
            {
                if (DataContainer<Root>.Data.achievements[i].successtarget.Equals("Wolf") &&
                    DataContainer<Root>.Data.achievements[i].successcount <= DataContainer<Root>.Data.userdata.record.BubblePopWolfCount)
                {
                    registerAchievements.Add(DataContainer<Root>.Data.achievements[i]);
                }
                else if (DataContainer<Root>.Data.achievements[i].successtarget.Equals("Baby") &&
                    DataContainer<Root>.Data.achievements[i].successcount <= DataContainer<Root>.Data.userdata.record.BubblePopBabyCount)
                {
                    registerAchievements.Add(DataContainer<Root>.Data.achievements[i]);
                }
                else if (DataContainer<Root>.Data.achievements[i].successtarget.Equals("Carrot") &&
                    DataContainer<Root>.Data.achievements[i].successcount <= DataContainer<Root>.Data.userdata.record.BubblePopCarrotCount)
                {
                    registerAchievements.Add(DataContainer<Root>.Data.achievements[i]);
                }
            }
        }

        AchievementReporter.Registers(registerAchievements);
    }

    public static void Star3Count()
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        List<Achievement> registerAchievements = new List<Achievement>();
        for (int i = 0; i < DataContainer<Root>.Data.achievements.Length; i++)
        {
            // Because && stops at the first false test, PerfectStarCount is called only for
            // unregistered Star3Count entries; with successcount 30 and 30 perfect stars the entry
            // qualifies.
            if (DataContainer<Root>.Data.achievements[i].successmethod.Equals("Star3Count") &&
                !DataContainer<Root>.Data.achievements[i].record.isRegist &&
                DataContainer<Root>.Data.achievements[i].successcount <= DataContainer<Root>.Data.PerfectStarCount())
            {
                registerAchievements.Add(DataContainer<Root>.Data.achievements[i]);
            }
        }

        AchievementReporter.Registers(registerAchievements);
    }

    public static void FirstPlay()
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        List<Achievement> registerAchievements = new List<Achievement>();
        for (int i = 0; i < DataContainer<Root>.Data.achievements.Length; i++)
        {
            // isFirstPlay is a single flag for the user. When it is true every unregistered
            // FirstPlay achievement is selected at once, and when it is false none are.
            if (DataContainer<Root>.Data.achievements[i].successmethod.Equals("FirstPlay") &&
                !DataContainer<Root>.Data.achievements[i].record.isRegist &&
                DataContainer<Root>.Data.userdata.record.isFirstPlay)
            {
                registerAchievements.Add(DataContainer<Root>.Data.achievements[i]);
            }
        }

        AchievementReporter.Registers(registerAchievements);
    }

    /// <summary>
    /// Does no authentication test of its own and leaves that to its callers. Each entry gets its
    /// own report, and an empty list reports nothing.
    /// </summary>
    public static void Registers(List<Achievement> achievements)
    {
        for (int i = 0; i < achievements.Count; i++)
        {
            Register(achievements[i]);
        }
    }

    public static void Register(Achievement achievement)
    {
        // Reports 100 percent progress under the key GetSocialKey returns. Only a successful
        // callback marks the achievement registered and saves it, so after a failed report
        // isRegist stays false and the next checker pass tries again.
        Social.ReportProgress(PriveLio.Context.SocialPlatformBase.GetSocialKey(achievement.achievementkey), 100.0f, (bool success) => {
            if (success)
            {
                achievement.record.isRegist = true;
                achievement.SaveContext();
            }
        });
    }

    /// <summary>
    /// Posts the total star count to one leaderboard and the level after the last cleared one to
    /// another. Both callbacks are empty, so the report results are not acted on.
    /// </summary>
    public static void SyncLeader()
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        Social.ReportScore(DataContainer<Root>.Data.StarCount(), PriveLio.Context.SocialPlatformBase.GetSocialKey("com.privelio.ap.bunnypopbubble.leaderboard.collectstars"), (bool success) => {
        });

        // Keeps the levelNumber of the cleared level met last in package-then-level order, not the
        // largest number. If levels 1 and 2 are cleared and level 3 is not, this ends at 2 and 3
        // is reported; with nothing cleared, 1 is reported.
        int lastClearedLevel = 0;
        for (int i = 0; i < DataContainer<Root>.Data.packages.Length; i++)
        {
            for (int j = 0; j < DataContainer<Root>.Data.packages[i].levels.Length; j++)
            {
                if (DataContainer<Root>.Data.packages[i].levels[j].record.isClear)
                {
                    lastClearedLevel = DataContainer<Root>.Data.packages[i].levels[j].levelNumber;
                }
            }
        }

        Social.ReportScore(lastClearedLevel + 1, PriveLio.Context.SocialPlatformBase.GetSocialKey("com.privelio.ap.bunnypopbubble.leaderboard.clearlevels"), (bool success) => {
        });
    }
}
