/*
 * Checks what follows once Game.Solve has solved a puzzle in PlayGame. The checks cover the result
 * panel's texts and images under Ans, the clear record and the removed in-progress keys in
 * PlayerPrefs, the logged achievement and sound calls, and the way back to Home. Some tests pass
 * extra puzzle ids to AtPlay as already cleared, which sets up the best-time, boss and genre cases
 * before solving.
 */
using System;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The result of a solved puzzle.
public class ResultTests
{
    const string Ans = "UI/UI.Result/result/ans/";

    static string TextAt(string path) { return Host.Resolve(path).GetComponent<Text>().text; }

    [Fact]
    public void ASolvedPuzzleShowsItsTimeAndPictureAndIsSavedAsCleared()
    {
        Host host = Game.AtPlay("sho_05_01");
        Game.Solve(host);
        // Solving hides the footer.
        Assert.False(Host.Resolve("UI/UI.PuzzleFooter").activeSelf);
        string time = TextAt(Ans + "timeset/time");
        // Game.Solve finishes fast, so the time matches 00:00 followed by two digits.
        Assert.Matches(@"^00:00:\d\d$", time);
        Assert.Equal("BEST RECORD!", TextAt(Ans + "timeset/Text"));
        Assert.Equal("Ace Pilot", TextAt(Ans + "result_header/name"));
        Assert.Equal(PuzzleConst.COLOR_SHOOTING, Host.Resolve(Ans + "result_header/IP_title").GetComponent<Text>().color);
        Assert.Equal("a_sho_05_01_color", Host.Resolve(Ans + "ans/color").GetComponent<Image>().sprite.name);
        Assert.True(Host.Resolve("ColorAnswer").activeSelf);
        host.Execute("wait 5");
        // The scroll view is active only after the five-second wait.
        Assert.True(Host.Resolve(Ans + "Ip.ScrollView").activeSelf);

        // The clear record starts with the id, a '#', and the time shown.
        Assert.StartsWith("sho_05_01#" + time, PlayerPrefs.GetString("save.key.clear.sho_05_01"));
        Assert.Equal("sho_05_01", PlayerPrefs.GetString("PuzzleClearData-LatestClearPuzzleIdFlash"));
        // Clearing drops the slot, the saved board record and the saved timer of the puzzle.
        Assert.False(DataManager.getPlayerData(true).slot1.setFlag);
        Assert.False(PlayerPrefs.HasKey("SAVE_PREFIX_PLAYGAME_RECORDsho_05_01"));
        Assert.False(PlayerPrefs.HasKey("PlayGame.PuzzleTimer.GAME_TIME_.sho_05_01"));
        Assert.Contains("[Social] ReportProgress jp.garvetra.draggablepuzzle.achievement.acepilot", Game.Log);
        Assert.Contains("[USnd] Stop BG_NORMAL_01", Game.Log);
    }

    [Fact]
    public void FromTheResultThePlayerSharesAndGoesHome()
    {
        Host host = Game.AtPlay("sho_05_01");
        Game.Solve(host);
        host.Execute("click " + Ans + "timeset/button_sns");
        // Sharing opens a URL whose text carries the name with its space encoded as %20.
        Assert.Contains("[OpenURL] https://twitter.com/intent/tweet?text=Ace%20Pilot", Game.Log);
        host.Execute("click " + Ans + "button_home");
        host.Execute("wait 2");
        Assert.Equal("Home", Engine.ActiveScene);
        // Going home uses the fullscreen_end ad location, and Home's collection shows 6.4 %.
        Assert.Equal("fullscreen_end", Interstitial.scene_ad_location_name);
        Assert.Equal("6.4 %", TextAt("Root/UI.Home/collection.area/button.bg.percent/text.percent"));
    }

    [Fact]
    public void TheBackKeyLeavesTheResultForHome()
    {
        Host host = Game.AtPlay("sho_05_01");
        Game.Solve(host);
        host.Execute("key Escape");
        Assert.Equal("Home", Engine.ActiveScene);
    }

    [Theory]
    [InlineData("00:10:00", "BEST RECORD!")]
    [InlineData("00:00:01", "")]
    public void OnlyAFasterClearIsANewRecord(string best, string shown)
    {
        // The best time kept is the lower of this one and the one of the cleared puzzles' setup (00:01:00).
        Host host = Game.AtPlay("sho_05_01", false, null, "twi_05_01", "sho_05_01");
        // The best is stored after AtPlay. With 00:10:00 the kept best is the setup's 00:01:00,
        // which the quick solve beats. With 00:00:01 that time stays the best, so the record text
        // is empty.
        DataManager.getPuzzleClearData(null).StoreClearData("sho_05_01", best);
        Game.Solve(host);
        Assert.Equal(shown, TextAt(Ans + "timeset/Text"));
    }

    [Fact]
    public void ABossPieceStartsTheBossCountDownAndShowsTheClearedPieces()
    {
        Host host = Game.AtPlay("bos_01_01", false, null, "twi_05_01", "bos_01_02");
        // before is taken just ahead of Solve so it can bound the next boss time.
        DateTime before = DateUtil.GetCurrentDateTime();
        Game.Solve(host);
        PlayerData player = DataManager.getPlayerData(true);
        Assert.True(player.bossCountDownFlag);
        // The next boss time must fall four hours after solving, allowing one second before that
        // and one minute after.
        Assert.InRange(player.getNextBossDateTime(), before.AddHours(4).AddSeconds(-1), before.AddHours(4).AddMinutes(1));
        // bos_01_02, set up as cleared, shows its colour sprite as piece 2, while piece 3 has no
        // sprite.
        Assert.Equal("a_bos_01_02_color", Host.Resolve(Ans + "ans/hatena_boss/hatena_child_2").GetComponent<Image>().sprite.name);
        Assert.Null(Host.Resolve(Ans + "ans/hatena_boss").transform.Find("hatena_child_3").GetComponent<Image>().sprite);
        // The boss name stays hidden as ????? and no Boss achievement key is saved.
        Assert.Equal("?????", TextAt(Ans + "result_header/name"));
        Assert.False(PlayerPrefs.HasKey("AchievementManager.Clear.Boss"));
    }

    [Fact]
    public void TheLastPieceOfAMidBossAndTheLastPuzzleOfAGenreUnlockTheirAchievements()
    {
        // With mbs_01_01 to 03 cleared, solving 04 sets the MidBoss key to 1 and the header reads
        // 4/4, but the genre is not complete.
        Host host = Game.AtPlay("mbs_01_04", false, null, "twi_05_01", "mbs_01_01", "mbs_01_02", "mbs_01_03");
        Game.Solve(host);
        Assert.Equal(1, PlayerPrefs.GetInt("AchievementManager.Clear.MidBoss"));
        Assert.Contains("achievement.clearmid", Game.Log);
        Assert.Equal("Fortress 4/4", TextAt(Ans + "result_header/name"));
        Assert.DoesNotContain("achievement.cleartheme", Game.Log);

        // Shooting holds twi_05_01 and sho_05_01: clearing the second completes the genre.
        host = Game.AtPlay("sho_05_01");
        // Solving sho_05_01 sets the Theme key to 1 and logs the cleartheme achievement.
        Game.Solve(host);
        Assert.Equal(1, PlayerPrefs.GetInt("AchievementManager.Clear.Theme"));
        Assert.Contains("achievement.cleartheme", Game.Log);
    }
}
