/*
 * Tests marking and board behaviour in the PlayGame scene. Each test starts a puzzle through
 * Game.AtPlay, often with a change that writes the auto-cross preference. It then taps, drags or
 * clicks footer buttons and reads rows back with Game.Row as digit strings: 1 for ○, 0 for ×, 3
 * for blank. Clue state comes from the batsu child of each qTile, and undo/redo state comes from
 * the buttons' interactable flags. Some tests drive Input and Host.Wait directly instead of
 * Execute, so a pointer can stay down across frames.
 */
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Playing a puzzle (the PlayGame scene).
public class PlayTests
{
    const string Footer = "UI/UI.PuzzleFooter/";

    /// <summary>Whether a clue number is crossed out: "left_1_0" is row 1's first clue, "top_0_0" column 0's.</summary>
    static bool Crossed(string clue)
    {
        // Reads activeSelf of the clue's batsu child, so it reflects that child's own flag
        // whatever its parents show.
        return Host.Resolve("qTile_" + clue).transform.Find("batsu").gameObject.activeSelf;
    }

    static bool Enabled(string button) { return Host.Resolve(Footer + "undo_redo/" + button).GetComponent<Button>().interactable; }

    /// <summary>
    /// Writes the auto-cross setting straight to PlayerPrefs, 1 for on and 0 for off. Tests call it
    /// inside the change they pass to AtPlay.
    /// </summary>
    static void AutoBatsu(bool on) { PlayerPrefs.SetInt("SAVE_CONFIG_AUOTBATSU", on ? 1 : 0); }

    [Fact]
    public void ThePuzzleLoadsWithItsCluesTimerAndMusic()
    {
        Host host = Game.AtPlay("sho_05_01", tips: true);
        // A 5×5 board has 25 tile_ children under playMat.
        Assert.Equal(25, Host.Resolve("playMat").transform.Cast<Transform>().Count(t => t.name.StartsWith("tile_")));
        // Row 1 of sho_05_01 is 10101: three clues of 1, left to right; column 2 is 10111: 1 and 3, top to bottom.
        for (int i = 0; i < 3; i++) Assert.True(Host.Resolve("qTile_left_1_" + i).transform.Find("num_1").gameObject.activeSelf);
        Assert.True(Host.Resolve("qTile_top_2_0").transform.Find("num_4").gameObject.activeSelf);
        Assert.Equal("33333", Game.Row(0));
        Assert.Contains("[USnd] Play BG_NORMAL_01", Game.Log);
        // With tips on, the pgkey40 dialog is open and is closed with Yes before the clock is
        // read.
        Assert.Equal(MultiTextManager.GetText("pgkey40"), Host.Resolve("Ui.CommnYes(Clone)/waku/maintext").GetComponent<Text>().text);
        host.Execute("click Ui.CommnYes(Clone)/waku/Button.Yes");
        string time = Host.Resolve("UI/UI.PuzzleHeader/UI.Count/text.Time").GetComponent<Text>().text;
        host.Execute("wait 2");
        // An ordinal comparison works because the time text is fixed-width digits, so a later time
        // sorts after an earlier one.
        Assert.True(string.CompareOrdinal(Host.Resolve("UI/UI.PuzzleHeader/UI.Count/text.Time").GetComponent<Text>().text, time) > 0);
    }

    [Fact]
    public void ATapMarksWithTheToolAndADragMarksAStraightRunShowingItsLength()
    {
        Host host = Game.AtPlay("sho_05_01", change: p => AutoBatsu(false));
        // Tile names are x then y, so tile_1_0 is x 1 of row 0, which gives 31333.
        host.Execute("tap tile_1_0");
        Assert.Equal("31333", Game.Row(0));
        Assert.Contains("[USnd] Play SE_PAINT", Game.Log);

        // A drag from tile_0_2 along the row: the count shows while the finger is down, and the run is marked on release.
        Vector2 from = Host.ScreenPoint(Host.Resolve("tile_0_2")), to = Host.ScreenPoint(Host.Resolve("tile_2_2"));
        // The move is split into ten steps so the pointer passes over every cell between tile_0_2
        // and tile_2_2.
        Input.SimulatePointerDown(from);
        for (int i = 1; i <= 10; i++) Input.SimulatePointerMove(from + (to - from) * (i / 10f));
        host.Wait(0.2f);
        // While held, countANumber shows num_3 for the three cells of the run.
        Assert.True(Host.Resolve("countANumber").transform.Find("num_3").gameObject.activeInHierarchy);
        Input.SimulatePointerUp(to);
        host.Wait(0.2f);
        // On release, row 2 holds ○ at x 0 to 2 and the counter is hidden again.
        Assert.Equal("11133", Game.Row(2));
        Assert.False(Host.Resolve("countANumber").activeSelf);

        // The × tool marks tile_4_4 as 0.
        host.Execute("click " + Footer + "tool/Button_batsu");
        host.Execute("tap tile_4_4");
        Assert.Equal("33330", Game.Row(4));
        Assert.Contains("[USnd] Play SE_XMARK", Game.Log);
        // The eraser returns both marked cells to 3.
        host.Execute("click " + Footer + "tool/Button_eraser");
        host.Execute("tap tile_4_4");
        host.Execute("tap tile_1_0");
        Assert.Equal("33333", Game.Row(4));
        Assert.Equal("33333", Game.Row(0));
        Assert.Contains("[USnd] Play SE_ERASE", Game.Log);
    }

    [Fact]
    public void CluesAreCrossedFromEitherEndAndUncrossedWhenNoLongerMet()
    {
        Host host = Game.AtPlay("sho_05_01", change: p => AutoBatsu(false));
        // Row 1 is 10101 (clues 1 1 1): a ○ at its left end meets the first clue, at its right end the last.
        host.Execute("tap tile_0_1");
        // A ○ at x 0 crosses only the row's first clue.
        Assert.True(Crossed("left_1_0"));
        Assert.False(Crossed("left_1_2"));
        host.Execute("tap tile_4_1");
        Assert.True(Crossed("left_1_2"));
        Assert.False(Crossed("left_1_1"));
        host.Execute("click " + Footer + "tool/Button_eraser");
        // Erasing the left ○ uncrosses the first clue, while the right ○ keeps the last clue
        // crossed.
        host.Execute("tap tile_0_1");
        Assert.False(Crossed("left_1_0"));
        Assert.True(Crossed("left_1_2"));
    }

    [Theory]
    [InlineData(false, "31113")]
    [InlineData(true, "01110")]
    public void ACompletedLineIsFilledWithCrossesOnlyWithAutoCross(bool autoBatsu, string row)
    {
        // A drag over x 1 to 3 of row 0 gives 31113 without auto cross. With it, the blanks at
        // both ends become × and the row reads 01110.
        Host host = Game.AtPlay("sho_05_01", change: p => AutoBatsu(autoBatsu));
        host.Execute("drag tile_1_0 tile_3_0");
        Assert.Equal(row, Game.Row(0));
        // Either way the row's first clue is crossed and SE_LINE plays.
        Assert.True(Crossed("left_0_0"));
        Assert.Contains("[USnd] Play SE_LINE", Game.Log);
    }

    [Fact]
    public void AZeroClueIsCrossedUntilItsLineHoldsACircle()
    {
        // bos_01_02: row 0 and columns 0 and 1 are empty (clue 0).
        Host host = Game.AtPlay("bos_01_02", change: p => AutoBatsu(false));
        // Zero clues start crossed.
        Assert.True(Crossed("left_0_0"));
        Assert.True(Crossed("top_0_0"));
        // tile_0_0 lies in both row 0 and column 0, so one ○ uncrosses both zero clues.
        host.Execute("tap tile_0_0");
        Assert.False(Crossed("left_0_0"));
        Assert.False(Crossed("top_0_0"));
    }

    [Fact]
    public void UndoAndRedoWalkTheMovesWithinTheirBounds()
    {
        Host host = Game.AtPlay("sho_05_01");
        // With no moves made, both undo and redo are disabled.
        Assert.False(Enabled("Button_undo"));
        Assert.False(Enabled("Button_redo"));
        host.Execute("tap tile_1_0");
        host.Execute("tap tile_2_1");
        Assert.True(Enabled("Button_undo"));
        // Undo removes moves newest first, and after two undos undo is disabled again.
        host.Execute("click " + Footer + "undo_redo/Button_undo");
        Assert.Equal("33333", Game.Row(1));
        Assert.True(Enabled("Button_redo"));
        host.Execute("click " + Footer + "undo_redo/Button_undo");
        Assert.Equal("33333", Game.Row(0));
        Assert.False(Enabled("Button_undo"));
        // Redo replays moves in their first order: the row-0 ○, then the ○ at x 2 of row 1, after
        // which redo is disabled.
        host.Execute("click " + Footer + "undo_redo/Button_redo");
        Assert.Equal("31333", Game.Row(0));
        Assert.Equal("33333", Game.Row(1));
        host.Execute("click " + Footer + "undo_redo/Button_redo");
        Assert.Equal("33133", Game.Row(1));
        Assert.False(Enabled("Button_redo"));
    }

    [Fact]
    public void TheBoardAndTheTimeAreBackWhenThePuzzleIsOpenedAgain()
    {
        Host host = Game.AtPlay("sho_05_01");
        host.Execute("tap tile_1_0");
        // A ○ at tile_1_0 and a × at tile_0_0 make row 0 read 01333 when the puzzle is reopened.
        host.Execute("click " + Footer + "tool/Button_batsu");
        host.Execute("tap tile_0_0");
        host.Execute("wait 3");
        string time = Host.Resolve("UI/UI.PuzzleHeader/UI.Count/text.Time").GetComponent<Text>().text;
        // Restart and the NextSceneFilter click bring the game back to Home.
        host = Game.Restart(host);
        host.Execute("click NextSceneFilter");
        // Home's preview shows the saved board.
        host.Execute("click button.Puzzleplay");
        // The preview's previewTile_maru_1_0 is active for the saved ○.
        Assert.True(Host.Resolve("Root/AsyncLoad/Puzzle.Select.Contents/Button.puzzle1/preview/previewTile_maru_1_0").activeSelf);
        host.Execute("click Root/AsyncLoad/Puzzle.Select.Contents/Button.puzzle1");
        Assert.Equal("01333", Game.Row(0));
        // The greater-or-equal comparison allows the clock to have moved on from the saved time.
        Assert.True(string.CompareOrdinal(Host.Resolve("UI/UI.PuzzleHeader/UI.Count/text.Time").GetComponent<Text>().text, time) >= 0);
    }

    [Fact]
    public void MarkingTheAnswerStartsTheResult()
    {
        Host host = Game.AtPlay("sho_05_01");
        Game.Solve(host);
        // After Game.Solve, the playGame component is in PLAY_RESULT and the result UI is active.
        Assert.Equal(GAMESTATUS.PLAY_RESULT, Host.Resolve("Script").GetComponent<playGame>().gameStatus);
        Assert.True(Host.Resolve("UI/UI.Result").activeSelf);
    }

    [Fact]
    public void InCursorModeTheArrowsMoveThePointerAndTheToolsMarkUnderIt()
    {
        // Setting SAVE_CONFIG_FINGERCONTROL to 0 gives the cursor mode this test drives, in which
        // the plain tool bar is inactive.
        Host host = Game.AtPlay("sho_05_01", change: p => { AutoBatsu(false); PlayerPrefs.SetInt("SAVE_CONFIG_FINGERCONTROL", 0); });
        const string Tools = Footer + "tool_option/";
        Assert.False(Host.Resolve(Footer + "tool").activeSelf);
        // The pointer starts at the centre, tile_2_2.
        host.Execute("click " + Tools + "arrows/Button_up");
        host.Execute("click " + Tools + "Button_maru");
        Assert.Equal("33133", Game.Row(1));
        // Left and then × marks x 1 of row 1.
        host.Execute("click " + Tools + "arrows/Button_left");
        host.Execute("click " + Tools + "Button_batsu");
        Assert.Equal("30133", Game.Row(1));

        // Held down, an arrow repeats; with the ○ lock on, each step marks.
        host.Execute("click " + Tools + "maru_straight");
        GameObject down = Host.Resolve(Tools + "arrows/Button_down");
        // The press is sent both to the arrow's EventTrigger and to Input, and is held for half a
        // second.
        down.GetComponent<EventTrigger>().OnPointerDown(new PointerEventData());
        Input.SimulatePointerDown(Host.ScreenPoint(down));
        host.Wait(0.5f);
        Input.SimulatePointerUp(Host.ScreenPoint(down));
        host.Wait(0.2f);
        // From x 1 of row 1 the pointer steps down through rows 2, 3 and 4, marking ○ on each.
        Assert.Equal("31333", Game.Row(2));
        Assert.Equal("31333", Game.Row(3));
        Assert.Equal("31333", Game.Row(4));

        // A tap on a cell sends the pointer there, easing in over a few frames, and the tools then mark under it.
        host.Execute("click " + Tools + "maru_straight");
        Transform pointer = Host.Resolve("playerPointTile").transform;
        Vector2 start = pointer.position, cell = Host.Resolve("tile_4_0").transform.position;
        host.Tap("tile_4_0");
        host.Wait(0.05f);
        // After 0.05 s the pointer is still nearer its start than the target cell, which shows the
        // move eases in.
        Assert.True(Vector2.Distance(pointer.position, start) < Vector2.Distance(pointer.position, cell));
        host.Wait(1f);
        // After a second, ○ is marked under the pointer at tile_4_0, the last cell of row 0.
        host.Execute("click " + Tools + "Button_maru");
        Assert.Equal("33331", Game.Row(0));
    }

    [Fact]
    public void ALargeBoardZoomsAndScrollsAndTheCameraZooms()
    {
        Host host = Game.AtPlay("tok_15_01");
        Transform pivot = Host.Resolve("PlayArea/playMat_pivot").transform;
        // Button_kakudai doubles the pivot's scale on the 15-wide board.
        host.Execute("click " + Footer + "Button_kakudai");
        Assert.Equal(2f, pivot.localScale.x);
        Vector3 before = pivot.position;
        // At scale 2 the drag scrolls the board: the pivot's x falls, and row 7 reads
        // 033333333333330 with no ○ from the drag.
        host.Execute("drag tile_7_7 tile_5_7");
        Assert.True(pivot.position.x < before.x);
        Assert.Equal("033333333333330", Game.Row(7, 15));
        // A second kakudai press restores scale 1, and zoomin lowers the main camera's
        // orthographicSize by exactly 1.
        host.Execute("click " + Footer + "Button_kakudai");
        Assert.Equal(1f, pivot.localScale.x);
        float size = Camera.main.orthographicSize;
        host.Execute("click " + Footer + "camera/Button_zoomin");
        Assert.Equal(size - 1, Camera.main.orthographicSize);
    }
}
