/*
 * Reports achievements through Unity's Social API and keeps a PlayerPrefs flag for each report
 * that succeeded. CheckAndRegist goes through two fixed tables: puzzle IDs checked against
 * PuzzleClearData, and clear flags stored as ints equal to 1. Each match goes to Regist. Regist
 * skips names that are already flagged and reports 100 percent progress under the prefix plus the
 * lowercased name. ShowAchievementsUI runs this check first and then opens the achievement screen.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 実績管理
///
/// クリアしたパズル・中ボス・ボス・テーマの実績をストア(Social)に登録する。
/// 登録済みの実績は AchievementManager.Registed.Flag.(実績名) に1を保存する。
/// </summary>
public class AchievementManager : MonoBehaviour
{
    public static AchievementManager instance;

    private const string ACHIEVEMENT_ID_PREFIX = "jp.garvetra.draggablepuzzle.achievement.";
    private const string REGISTED_KEY_PREFIX = "AchievementManager.Registed.Flag.";

    // 絵柄の実績(パズルIDと実績名)
    private static readonly Dictionary<string, string> PUZZLE_ACHIEVEMENTS = new Dictionary<string, string> {
        { "act_10_01", "FLOG" },
        { "tho_10_01", "CLOWN" },
        { "par_05_01", "PENGUIN" },
        { "gra_10_01", "MOAI" },
        { "dor_10_01", "VAMPIRE" },
        { "sho_05_01", "ACEPILOT" },
        { "spo_05_01", "GOLDMEDALIST" },
    };

    // クリア実績(クリア済みフラグのキーと実績名)
    private static readonly Dictionary<string, string> CLEAR_ACHIEVEMENTS = new Dictionary<string, string> {
        { "AchievementManager.Clear.MidBoss", "CLEARMID" },
        { "AchievementManager.Clear.Boss", "CLEARBOSS" },
        { "AchievementManager.Clear.Theme", "CLEARTHEME" },
    };

    void Awake()
    {
        // Each Awake overwrites instance, and unlike soundManager there is no check for
        // duplicates.
        instance = this;
    }

    /// <summary>
    /// 達成している実績のうち、未登録のものを登録する
    /// </summary>
    public void CheckAndRegist(PuzzleClearData clearData, MasterLoader master)
    {
        foreach (KeyValuePair<string, string> achievement in PUZZLE_ACHIEVEMENTS)
        {
            if (clearData.CheckClear(achievement.Key))
            {
                Regist(achievement.Value);
            }
        }
        foreach (KeyValuePair<string, string> achievement in CLEAR_ACHIEVEMENTS)
        {
            // A flag counts only when it is exactly 1; a key that is missing reads as 0.
            if (PlayerPrefs.GetInt(achievement.Key, 0) == 1)
            {
                Regist(achievement.Value);
            }
        }
    }

    /// <summary>
    /// 実績を登録してから、ストアの実績画面を表示する
    /// </summary>
    public void ShowAchievementsUI(PuzzleClearData clearData, MasterLoader master)
    {
        CheckAndRegist(clearData, master);
        Social.ShowAchievementsUI();
    }

    private void Regist(string name)
    {
        string key = REGISTED_KEY_PREFIX + name;
        if (PlayerPrefs.GetInt(key, 0) == 1)
        {
            return;
        }
        // For example, FLOG is reported as the prefix followed by flog.
        Social.ReportProgress(ACHIEVEMENT_ID_PREFIX + name.ToLower(), 100.0, (bool success) => {
            if (success)
            {
                // A failed report leaves the flag unset, so the next check reports the achievement
                // again.
                PlayerPrefs.SetInt(key, 1);
                // Save writes the flag right away instead of waiting for the application to exit.
                PlayerPrefs.Save();
            }
        });
    }
}
