/*
 * Exercises the pause menu, the back key, hints and the debug panel of the PlayGame scene. Each
 * test starts a puzzle with Game.AtPlay and sends commands through Host.Execute. Assertions read
 * several things: the on-screen clock, the board as a string of marks, saved PlayerPrefs keys, and
 * the status from backKeyManager on the Script object, which each dialog changes. Answer loads a
 * puzzle's rows from the puzzle/problems resources. RightMarks compares the current board with
 * those rows cell by cell, so hint tests can count progress and still fail on any wrong mark.
 */
using System;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The pause menu, the back key in play, hints and the debug tools (the PlayGame scene).
public class PauseTests
{
    /// <summary>
    /// Path prefixes shared by the tests. YesNo, Pause and DebugMenu end in a slash so a child name
    /// is appended, while Hint is also resolved bare to reach its Button.
    /// </summary>
    const string YesNo = "Ui.CommnYesNo(Clone)/waku/", Pause = "UI/UI.Pause/", Hint = "UI/UI.PuzzleHeader/button.hint", Clock = "UI/UI.PuzzleHeader/UI.Count/text.Time", DebugMenu = "UI/UI.Debug/Canvas/";

    static bool Shown(string path) { return Host.Resolve(path).activeInHierarchy; }
    static string TextAt(string path) { return Host.Resolve(path).GetComponent<Text>().text; }
    static T OnScript<T>() { return Host.Resolve("Script").GetComponent<T>(); }
    /// <summary>
    /// Rows are trimmed and blank lines dropped, so a trailing newline or carriage return adds no
    /// row. The number of rows returned is used as the board size.
    /// </summary>
    static string[] Answer(string puzzleId) { return Resources.Load<TextAsset>("puzzle/problems/" + puzzleId).text.Split('\n').Select(r => r.Trim()).Where(r => r.Length > 0).ToArray(); }

    /// <summary>The board as marks: 1 ○, 0 ×, 3 blank, row by row.</summary>
    static string Board(int size) { return string.Join(",", Enumerable.Range(0, size).Select(y => Game.Row(y, size))); }

    /// <summary>How many cells the board marks; each must be right (○ on a filled cell, × on an empty one).</summary>
    static int RightMarks(string puzzleId)
    {
        // The board is flattened by removing its commas and the answer by joining its rows, so
        // index i names the same cell in both. A 5×5 puzzle gives two strings of 25 characters.
        string board = Board(Answer(puzzleId).Length).Replace(",", ""), cells = string.Concat(Answer(puzzleId));
        // Only cells that are not blank ('3') are compared, so a ○ must sit on a '1' of the answer
        // and a × on a '0'.
        Assert.All(Enumerable.Range(0, board.Length).Where(i => board[i] != '3'), i => Assert.Equal(cells[i], board[i]));
        return board.Count(c => c != '3');
    }

    /// <summary>
    /// Reads "mm:ss" as the two digits before the colon for minutes and everything after index 3
    /// for seconds. For example, "09:48" gives 9*60+48 = 588.
    /// </summary>
    static int Seconds(string mmss) { return int.Parse(mmss.Substring(0, 2)) * 60 + int.Parse(mmss.Substring(3)); }

    [Fact]
    public void PauseStopsTheClockAndTheMusicUntilTheMenuCloses()
    {
        Host host = Game.AtPlay("sho_05_01");
        host.Execute("click button.pause");
        // While paused, both the menu and the absorber must be visible.
        Assert.True(Shown("UI.Pause") && Shown("absorber"));
        Assert.Contains("[USnd] Pause BG_NORMAL_01", Game.Log);
        // The clock text is captured and must not change over three simulated seconds, which shows
        // the timer stops with the menu.
        string stopped = TextAt(Clock);
        host.Execute("wait 3");
        Assert.Equal(stopped, TextAt(Clock));

        host.Execute("click " + Pause + "icon_resume");
        Assert.False(Shown("UI.Pause") || Shown("absorber"));
        Assert.Contains("[USnd] Resume BG_NORMAL_01", Game.Log);
        // After resuming, two seconds are enough for the clock text to move on.
        host.Execute("wait 2");
        Assert.NotEqual(stopped, TextAt(Clock));
    }

    [Fact]
    public void ThePauseMenuRestartsLeavesAndDeletesThePuzzle()
    {
        Host host = Game.AtPlay("sho_05_01");
        // A mark plus ten seconds of play gives restart a board and a time to clear.
        host.Execute("tap tile_1_0");
        host.Execute("wait 10");
        host.Execute("click button.pause");
        host.Execute("click " + Pause + "icon_restart");
        Assert.Equal(MultiTextManager.GetText("pgkey12"), TextAt(YesNo + "maintext"));
        host.Execute("click " + YesNo + "Button.Yes");
        // Once the pgkey12 question is answered Yes, all 25 cells are blank again, and the clock's
        // "00:00:0" start means under ten seconds.
        Assert.Equal("33333,33333,33333,33333,33333", Board(5));
        Assert.StartsWith("00:00:0", TextAt(Clock));

        host.Execute("tap tile_1_0");
        host.Execute("click button.pause");
        // Title goes Home with the fullscreen_break ad location and keeps the puzzle's saved
        // record under a key built from its id.
        host.Execute("click " + Pause + "icon_title");
        Assert.Equal("Home", Engine.ActiveScene);
        Assert.Equal("fullscreen_break", Interstitial.scene_ad_location_name);
        Assert.True(PlayerPrefs.HasKey("SAVE_PREFIX_PLAYGAME_RECORDsho_05_01"));

        // Button.puzzle1 on the select screen reopens the kept puzzle for the delete path.
        host.Execute("click button.Puzzleplay");
        host.Execute("click Root/AsyncLoad/Puzzle.Select.Contents/Button.puzzle1");
        host.Execute("click button.pause");
        // Trash asks the pgkey13 question first. On Yes the player's slot1 is no longer set and
        // the saved record key is gone.
        host.Execute("click " + Pause + "icon_trush");
        Assert.Equal(MultiTextManager.GetText("pgkey13"), TextAt(YesNo + "maintext"));
        host.Execute("click " + YesNo + "Button.Yes");
        Assert.Equal("Home", Engine.ActiveScene);
        Assert.False(DataManager.getPlayerData(true).slot1.setFlag);
        Assert.False(PlayerPrefs.HasKey("SAVE_PREFIX_PLAYGAME_RECORDsho_05_01"));
    }

    [Fact]
    public void TheBackKeyPausesAndResumes()
    {
        Host host = Game.AtPlay("sho_05_01");
        // Escape opens the menu and a second Escape closes it, leaving the status at
        // PlayGameCommon.
        host.Execute("key Escape");
        Assert.True(Shown("UI.Pause"));
        host.Execute("key Escape");
        Assert.False(Shown("UI.Pause"));
        Assert.Equal(BackKeyStatus.PlayGameCommon, OnScript<backKeyManager>().getBackKeyStatus());
    }

    /// <summary>Each status that play sets (steps separated by |), what the back key closes, and the status after it.</summary>
    [Theory]
    [InlineData(false, "click button.pause|click " + Pause + "icon_restart", 4, "Ui.CommnYesNo(Clone)", 2)]
    [InlineData(false, "click button.pause|click " + Pause + "icon_config", 5, "configScreen", 2)]
    [InlineData(true, "", 11, "Ui.CommnYes(Clone)", 1)]
    public void TheBackKeyClosesWhatIsOpen(bool tips, string steps, int status, string closed, int after)
    {
        // Only the third case passes tips as true, and its dialog is open with no steps. The other
        // two cases reach their dialog through the pause menu.
        Host host = Game.AtPlay("sho_05_01", tips);
        // RemoveEmptyEntries turns the tips case's empty steps string into no commands rather than
        // one empty command.
        foreach (string step in steps.Split('|', StringSplitOptions.RemoveEmptyEntries)) host.Execute(step);
        Assert.Equal(status, OnScript<backKeyManager>().getBackKeyStatus());
        Assert.True(Shown(closed));
        host.Execute("key Escape");
        Assert.False(Shown(closed));
        Assert.Equal(after, OnScript<backKeyManager>().getBackKeyStatus());
        // The pause menu must be showing exactly when the status after Escape is 2. That holds for
        // the two cases opened from the pause menu.
        Assert.Equal(after == 2, Shown("UI.Pause"));
    }

    [Fact]
    public void TheBackKeySkipsTheTutorialThenLeavesItsResult()
    {
        // A player with tutorialFlag set starts twi_05_01 as the tutorial, with status 3.
        Host host = Game.AtPlay("twi_05_01", change: p => p.tutorialFlag = true);
        Assert.Equal(3, OnScript<backKeyManager>().getBackKeyStatus());
        // The first Escape asks the tukey09 question with status 7, and the second closes it with
        // status 6.
        host.Execute("key Escape");
        Assert.Equal(MultiTextManager.GetText("tukey09"), TextAt("Ui.CommnYes(Clone)/waku/maintext"));
        Assert.Equal(7, OnScript<backKeyManager>().getBackKeyStatus());
        host.Execute("key Escape");
        Assert.False(Shown("Ui.CommnYes(Clone)"));
        Assert.Equal(6, OnScript<backKeyManager>().getBackKeyStatus());
        // The third Escape moves the status to 1.
        host.Execute("key Escape");
        Assert.Equal(1, OnScript<backKeyManager>().getBackKeyStatus());
        // The tutorial keeps the pause button off; the back key opens the menu, with only resume and title on.
        Assert.False(Host.Resolve("button.pause").GetComponent<Button>().interactable);
        host.Execute("key Escape");
        // Each of these four icons must be non-interactable while the menu is open.
        foreach (string icon in new[] { "icon_help", "icon_config", "icon_restart", "icon_trush" })
            Assert.False(Host.Resolve(Pause + icon).GetComponent<Button>().interactable);
        host.Execute("key Escape");

        // Button_maru is picked before Game.Solve, and five seconds pass before the pgkey29 dialog
        // with status 12 is checked.
        host.Execute("click UI/UI.PuzzleFooter/tool/Button_maru");
        Game.Solve(host);
        host.Execute("wait 5");
        Assert.Equal(MultiTextManager.GetText("pgkey29"), TextAt("Ui.CommnYes(Clone)/waku/maintext"));
        Assert.Equal(12, OnScript<backKeyManager>().getBackKeyStatus());
        // The first Escape only closes the dialog and stays in PlayGame, and the second leaves for
        // Home.
        host.Execute("key Escape");
        Assert.False(Shown("Ui.CommnYes(Clone)"));
        Assert.Equal("PlayGame", Engine.ActiveScene);
        host.Execute("key Escape");
        Assert.Equal("Home", Engine.ActiveScene);
    }

    [Fact]
    public void AHintFillsInOneLineOfTheAnswer()
    {
        Host host = Game.AtPlay("sho_05_01");
        // The hint asks the pgkey10 question, and Yes applies it.
        host.Execute("click button.hint");
        Assert.Equal(MultiTextManager.GetText("pgkey10"), TextAt(YesNo + "maintext"));
        host.Execute("click " + YesNo + "Button.Yes");
        string[] rows = Board(5).Split(',');
        // The hint counts as one full line if some row has no '3', or if for some column x no row
        // has a '3' at x.
        Assert.True(rows.Any(r => !r.Contains('3')) || Enumerable.Range(0, 5).Any(x => rows.All(r => r[x] != '3')));
        // RightMarks runs here for its assertions: every mark the hint placed must agree with the
        // answer.
        RightMarks("sho_05_01");
        // After one hint, both the shown count and the saved SAVE_HINT_POWER read 9.
        Assert.Equal("9", TextAt(Hint + "/image.Newmark/Text"));
        Assert.Equal(9, PlayerPrefs.GetInt("SAVE_HINT_POWER"));
        Assert.False(Shown("absorber"));
    }

    [Fact]
    public void AfterTenHintsTheCountDownGoesOnAcrossARunAndThenTheHintsComeBack()
    {
        Host host = Game.AtPlay("adv_15_01");
        // marked carries the previous count, so each of the ten hints must add at least one right
        // mark.
        for (int i = 0, marked = 0; i < 10; i++)
        {
            host.Execute("click button.hint");
            host.Execute("click " + YesNo + "Button.Yes");
            Assert.True(RightMarks("adv_15_01") > marked);
            marked = RightMarks("adv_15_01");
        }
        Assert.Equal("0", TextAt(Hint + "/image.Newmark/Text"));
        int before = RightMarks("adv_15_01");
        // With no hints left, the pgkey11 question offers one more. Yes logs the ADL_GAMEHINT
        // interstitial and still adds marks.
        host.Execute("click button.hint");
        Assert.Equal(MultiTextManager.GetText("pgkey11"), TextAt(YesNo + "maintext"));
        host.Execute("click " + YesNo + "Button.Yes");
        Assert.Contains("[Applilink] OpenRecommendInterstitial ADL_GAMEHINT", Game.Log);
        Assert.True(RightMarks("adv_15_01") > before);
        Assert.False(Shown("absorber"));
        // After that extra hint the button is disabled and its countdown reads 09:58.
        Assert.False(Host.Resolve(Hint).GetComponent<Button>().interactable);
        Assert.Equal("09:58", TextAt(Hint + "/hint_time"));

        // Restart yields a fresh host, and the three clicks go back into the same puzzle.
        host = Game.Restart(host);
        foreach (string step in new[] { "NextSceneFilter", "button.Puzzleplay", "Root/AsyncLoad/Puzzle.Select.Contents/Button.puzzle1" })
            host.Execute("click " + step);
        host.Execute("wait 10");
        Assert.Equal("0", TextAt(Hint + "/image.Newmark/Text"));
        Assert.False(Host.Resolve(Hint).GetComponent<Button>().interactable);
        // The countdown kept running across the restart. After about ten more seconds it must read
        // between 586 and 588 seconds, where "09:48" is 588.
        Assert.InRange(Seconds(TextAt(Hint + "/hint_time")), 586, 588);

        // After 600 more seconds the countdown has run out, so the button is usable again and the
        // timer text is hidden.
        host.Execute("wait 600");
        Assert.True(Host.Resolve(Hint).GetComponent<Button>().interactable);
        Assert.False(Shown(Hint + "/hint_time"));
    }

    [Fact]
    public void TheDebugMenuPicksAnotherPuzzleAndTurnsOnTheAutoCross()
    {
        Host host = Game.AtPlay("sho_05_01");
        // A development build keeps the debug button that playGame hides.
        Host.Resolve("button.debug").SetActive(true);
        host.Execute("click button.debug");
        // The debugText on puzzleId_text names the puzzle in play.
        Assert.Equal("sho_05_01", Host.Resolve(DebugMenu + "puzzleId_text").GetComponent<debugText>().debug_text);
        host.Execute("toggle " + DebugMenu + "toggle.autoBatsu on");
        Assert.True(OnScript<tileManager>().autoBatsuFlag);

        // The dropdown index is the position of "par" in getFileIdList, and choosing it loads
        // par_05_01.
        int par = Array.IndexOf(OnScript<puzzleLoad>().getFileIdList(), "par");
        host.Execute("dropdown " + DebugMenu + "dropdown.id " + par);
        Assert.Equal("par_05_01", DataManager.getPuzzleData(true).puzzleId);
        host.Execute("click " + DebugMenu + "button.reset");
        // After reset, the first element of each LineAnswer entry must equal the par_05_01 answer
        // rows, in order.
        Assert.Equal(Answer("par_05_01"), OnScript<puzzleLoad>().LineAnswer.Select(l => l[0]).ToArray());
    }
}
