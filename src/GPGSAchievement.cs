/*
 * Reports progress on tiered Google Play Games achievements and a trophy leaderboard through
 * Social.Active. For each achievement type, the running total is mapped to the tier that contains
 * it and rebased to that tier's start. The progress is then reported as a rounded percentage
 * clamped to 0–100. Nothing is reported, and the callback is never called, unless the local user
 * is authenticated.
 */
using GooglePlayGames.BasicApi;
using System;
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class GPGSAchievement
{
    private static GPGSAchievement _instance;
    public static GPGSAchievement Instance
    {
        get
        {
            if (_instance == null)
                _instance = new GPGSAchievement();
            return _instance;
        }
    }
    /// <summary>
    /// A type with no case does nothing, and the callback is not invoked.
    /// </summary>
    public void GPGSAchievementCheck(AchievementType type, int count, Action<bool> callback = null)
    {
        if (Social.localUser.authenticated == true)
        {
            switch (type)
            {
                case AchievementType.PLAY_GAME_COUNT:
                    PlayGameCount(count, callback);
                    break;

                case AchievementType.GAME_WIN_COUNT:
                    GameWinCount(count, callback);
                    break;

                case AchievementType.TAKE_GOLD_AMOUNT:
                    TakeGoldAmount(count, callback);
                    break;

                case AchievementType.TAKE_GEM_AMOUNT:
                    TakeGemAmount(count, callback);
                    break;
            }
        }
    }


    /// <summary>
    /// Tier upper bounds are 5, 10, 20, 30, 40, 50 and 70, and counts above 70 go to the last tier
    /// of 30. For example, count 15 falls in tier 3: 15 − 10 = 5, and 5 / 10 gives 50%. Count 100
    /// gives 30 / 30, or 100%. Only the tier containing the count is reported.
    /// </summary>
    private void PlayGameCount(int count, Action<bool> callback)
    {
        int current_count = count;
        int step_num = 1;
        string achievement_key = string.Empty;

        if (count <= 5)
        {
            step_num = 5;
            achievement_key = "ACHIEVEMENT_ID_PLAY_1";
        }
        else if (count <= 10)
        {
            step_num = 5;
            current_count -= 5;
            achievement_key = "ACHIEVEMENT_ID_PLAY_2";
        }
        else if (count <= 20)
        {
            step_num = 10;
            current_count -= 10;
            achievement_key = "ACHIEVEMENT_ID_PLAY_3";
        }
        else if (count <= 30)
        {
            step_num = 10;
            current_count -= 20;
            achievement_key = "ACHIEVEMENT_ID_PLAY_4";
        }
        else if (count <= 40)
        {
            step_num = 10;
            current_count -= 30;
            achievement_key = "ACHIEVEMENT_ID_PLAY_5";
        }
        else if (count <= 50)
        {
            step_num = 10;
            current_count -= 40;
            achievement_key = "ACHIEVEMENT_ID_PLAY_6";
        }
        else if (count <= 70)
        {
            step_num = 20;
            current_count -= 50;
            achievement_key = "ACHIEVEMENT_ID_PLAY_7";
        }
        else
        {
            step_num = 30;
            current_count -= 70;
            achievement_key = "ACHIEVEMENT_ID_PLAY_8";
        }

        // A zero or negative rebased count reports 0. Anything over 100%, as past the last tier,
        // is clamped to 100 when reported.
        double achievement_progress = current_count <= 0 ? 0 : Mathf.Round(((float)current_count / step_num) * 100);
        Social.Active.ReportProgress(achievement_key, (achievement_progress <= 100) ? achievement_progress : 100, callback);
    }
    /// <summary>
    /// Tier upper bounds are 3, 7, 15, 25, 35, 45 and 77, and the tier above 77 has a step of 13.
    /// For example, count 80 gives (80 − 77) / 13 ≈ 23.08, which rounds to 23%. Count 100 gives 23
    /// / 13, which is clamped to 100%.
    /// </summary>
    private void GameWinCount(int count, Action<bool> callback)
    {
        int current_count = count;
        int step_num = 1;
        string achievement_key = string.Empty;

        if (count <= 3)
        {
            step_num = 3;
            achievement_key = "ACHIEVEMENT_ID_WIN_1";
        }
        else if (count <= 7)
        {
            step_num = 4;
            current_count -= 3;
            achievement_key = "ACHIEVEMENT_ID_WIN_2";
        }
        else if (count <= 15)
        {
            step_num = 8;
            current_count -= 7;
            achievement_key = "ACHIEVEMENT_ID_WIN_3";
        }
        else if (count <= 25)
        {
            step_num = 10;
            current_count -= 15;
            achievement_key = "ACHIEVEMENT_ID_WIN_4";
        }
        else if (count <= 35)
        {
            step_num = 10;
            current_count -= 25;
            achievement_key = "ACHIEVEMENT_ID_WIN_5";
        }
        else if (count <= 45)
        {
            step_num = 10;
            current_count -= 35;
            achievement_key = "ACHIEVEMENT_ID_WIN_6";

        }
        else if (count <= 77)
        {
            step_num = 32;
            current_count -= 45;
            achievement_key = "ACHIEVEMENT_ID_WIN_7";
        }
        else
        {
            step_num = 13;
            current_count -= 77;
            achievement_key = "ACHIEVEMENT_ID_WIN_8";
        }

        double achievement_progress = current_count <= 0 ? 0 : Mathf.Round(((float)current_count / step_num) * 100);
        Social.Active.ReportProgress(achievement_key, (achievement_progress <= 100) ? achievement_progress : 100, callback);
    }
    /// <summary>
    /// Two tiers of 10000 and 20000. For example, 25000 gives (25000 − 10000) / 20000, or 75% on
    /// the second tier.
    /// </summary>
    private void TakeGoldAmount(int count, Action<bool> callback)
    {
        int current_count = count;
        int step_num = 1;
        string achievement_key = string.Empty;

        if (count <= 10000)
        {
            step_num = 10000;
            achievement_key = "ACHIEVEMENT_ID_GOLD_1";
        }
        else
        {
            step_num = 20000;
            current_count -= 10000;
            achievement_key = "ACHIEVEMENT_ID_GOLD_2";
        }

        double achievement_progress = current_count <= 0 ? 0 : Mathf.Round(((float)current_count / step_num) * 100);
        // Once in the second tier, the first gold achievement is also reported complete, without a
        // callback.
        if (achievement_key == "ACHIEVEMENT_ID_GOLD_2")
            Social.Active.ReportProgress("ACHIEVEMENT_ID_GOLD_1", 100, null);

        Social.Active.ReportProgress(achievement_key, (achievement_progress <= 100) ? achievement_progress : 100, callback);
    }

    /// <summary>
    /// Two tiers of 1000 and 2000. For example, 1500 gives 500 / 2000, or 25% on the second tier,
    /// and the first tier is also marked at 100.
    /// </summary>
    private void TakeGemAmount(int count , Action<bool> callback)
    {
        int current_count = count;
        int step_num = 1;
        string achievement_key = string.Empty;

        if (count <= 1000)
        {
            step_num = 1000;
            achievement_key = "ACHIEVEMENT_ID_GEM_1";
        }
        else
        {
            step_num = 2000;
            current_count -= 1000;
            achievement_key = "ACHIEVEMENT_ID_GEM_2";
        }

        double achievement_progress = current_count <= 0 ? 0 : Mathf.Round(((float)current_count / step_num) * 100);
        if (achievement_key == "ACHIEVEMENT_ID_GEM_2")
            Social.Active.ReportProgress("ACHIEVEMENT_ID_GEM_1", 100, null);

        Social.Active.ReportProgress(achievement_key, (achievement_progress <= 100) ? achievement_progress : 100, callback);
    }

    /// <summary>
    /// Submits the trophy count as the leaderboard score, only for an authenticated user.
    /// </summary>
    public void GPGSLeaderBorad(int trophy, Action<bool> callback = null)
    {
        if (Social.localUser.authenticated == true)
        {
            Social.Active.ReportScore(trophy, "LEADERBOARD_ID_TROPHY", callback);
        }
    }

    /// <summary>
    /// Neither UI call checks authentication first.
    /// </summary>
    public void ShowLeaderBoard()
    {
        Social.Active.ShowLeaderboardUI();
    }

    public void ShowAchievement()
    {
        Social.Active.ShowAchievementsUI();
    }
}
