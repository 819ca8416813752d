/*
 * Plays a new player's tutorial puzzle through the test harness. AtTutorial reaches the tutorial's
 * first page, Pen and Cross pick the tool, and Taps marks cells in order. Tile names read
 * tile_column_row. Game.Row returns a row as digits: an untouched cell reads 3 and a pen mark
 * reads 1, so a refused mark leaves its row unchanged. Each test follows the guide's steps in
 * order, because a step accepts only its own cells.
 */
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tutorial, a new player's first puzzle (twi_05_01: 00101 / 01111 / 01110 / 11011 / 00100).
public class TutorialTests
{
    /// <summary>
    /// Popup ends with a slash, so child names are appended to it directly.
    /// </summary>
    const string Window = "UI/UI.Tutorial/window", Guide = "UI/UI.Tutorial/guide", Popup = "Ui.CommnYes(Clone)/waku/";
    const string Pen = "click UI/UI.PuzzleFooter/tool/Button_maru", Cross = "click UI/UI.PuzzleFooter/tool/Button_batsu";

    static string TextAt(string path) { return Host.Resolve(path).GetComponent<Text>().text; }
    static bool Shown(string path) { return Host.Resolve(path).activeInHierarchy; }

    /// <summary>A new player at Home past the welcome popups, who starts the main slot: the tutorial's first page.</summary>
    static Host AtTutorial()
    {
        // The two Yes clicks dismiss the welcome popups, and the wait lets PlayGame load.
        Host host = Game.AtHome(p => p.tutorialFlag = true);
        host.Execute("click " + Popup + "Button.Yes");
        host.Execute("click " + Popup + "Button.Yes");
        host.Execute("click button.Puzzleplay");
        host.Execute("wait 3");
        Assert.Equal("PlayGame", Engine.ActiveScene);
        return host;
    }

    static void Taps(Host host, params string[] tiles)
    {
        foreach (string tile in tiles) host.Execute("tap " + tile);
    }

    [Fact]
    public void ANewPlayersFirstPuzzleTeachesThePlayAndItsClearEndsTheTutorial()
    {
        Host host = AtTutorial();
        Assert.Equal(MultiTextManager.GetText("tukey01"), TextAt(Window + "/text"));
        Assert.Equal("1/7", TextAt(Window + "/page"));
        // Left flicks move forward and right flicks move back, so the page goes 1, 3, 2, which
        // shows tukey02.
        host.Execute("flick " + Window + " left");
        host.Execute("flick " + Window + " left");
        host.Execute("flick " + Window + " right");
        Assert.Equal(MultiTextManager.GetText("tukey02"), TextAt(Window + "/text"));
        // Five clicks move from page 2 to page 7, and the click on page 7 closes the window.
        for (int page = 3; page <= 7; page++) host.Execute("click " + Window);
        Assert.Equal("7/7", TextAt(Window + "/page"));
        Assert.Equal(MultiTextManager.GetText("tukey07"), TextAt(Window + "/text"));
        host.Execute("click " + Window);
        Assert.False(Shown(Window));
        Assert.Equal(MultiTextManager.GetText("tukey09"), TextAt(Popup + "maintext"));
        host.Execute("click " + Popup + "Button.Yes");

        // The guide on the board: a cell with the pen, the other cells (the last by a drag), a ×, the last two.
        Assert.Equal(MultiTextManager.GetText("tukey10"), TextAt(Guide + "/text"));
        host.Execute(Pen);
        // tile_2_0 is an answer cell of row 0 (00101), so the guide moves on.
        host.Execute("tap tile_2_0");
        Assert.Equal(MultiTextManager.GetText("tukey11"), TextAt(Guide + "/text"));
        // This leaves tile_1_1 and tile_4_1 of row 1 for the last step, and row 2 (01110) for the
        // drag from tile_1_2 to tile_3_2.
        Taps(host, "tile_4_0", "tile_2_1", "tile_3_1", "tile_0_3", "tile_1_3", "tile_3_3", "tile_4_3", "tile_2_4");
        host.Execute("drag tile_1_2 tile_3_2");
        Assert.Equal(MultiTextManager.GetText("tukey12"), TextAt(Guide + "/text"));
        host.Execute(Cross);
        // tile_0_0 is blank in the answer, so it takes the ×.
        host.Execute("tap tile_0_0");
        Assert.Equal(MultiTextManager.GetText("tukey13"), TextAt(Guide + "/text"));
        host.Execute(Pen);
        Taps(host, "tile_1_1", "tile_4_1");
        Assert.False(Shown(Guide));
        Assert.True(Shown("UI/UI.Result"));

        host.Execute("wait 5");
        Assert.Equal(MultiTextManager.GetText("pgkey29"), TextAt(Popup + "maintext"));
        host.Execute("click button_home");
        host.Execute("wait 3");
        Assert.Equal("Home", Engine.ActiveScene);
        Assert.False(DataManager.getPlayerData(true).tutorialFlag);
        Assert.True(Host.Resolve("button.help").GetComponent<Button>().interactable);
        Assert.True(Host.Resolve("button.setting").GetComponent<Button>().interactable);
    }

    [Fact]
    public void FlicksStopAtTheWindowsEndsAndSkipOrTheBackKeyClosesTheWindowAndTheGuide()
    {
        Host host = AtTutorial();
        host.Execute("flick " + Window + " right");
        Assert.Equal("1/7", TextAt(Window + "/page"));
        // Seven left flicks from page 1 stop at page 7.
        for (int page = 2; page <= 8; page++) host.Execute("flick " + Window + " left");
        Assert.Equal("7/7", TextAt(Window + "/page"));

        host.Execute("click " + Window + "/button.skip");
        Assert.False(Shown(Window));
        // The first Escape closes the tukey09 popup and leaves the guide, the second closes the
        // guide, and the third opens the pause screen.
        host.Execute("key Escape");
        Assert.False(Shown("Ui.CommnYes(Clone)"));
        Assert.Equal(MultiTextManager.GetText("tukey10"), TextAt(Guide + "/text"));
        host.Execute("key Escape");
        Assert.False(Shown(Guide));
        // The back key pauses now; the tutorial's limits stay until the clear.
        host.Execute("key Escape");
        Assert.True(Shown("UI/UI.Pause"));
        Assert.False(Host.Resolve("UI/UI.Pause/icon_restart").GetComponent<Button>().interactable);
    }

    [Fact]
    public void MarksOutsideTheAnswerAreRefusedAndTheSecondStepLeavesTwoCellsForTheLast()
    {
        Host host = AtTutorial();
        host.Execute("key Escape");
        host.Execute("click " + Popup + "Button.Yes");
        host.Execute(Pen);
        // tile_0_0 is not an answer cell, so the pen mark is refused and the guide text stays the
        // same.
        host.Execute("tap tile_0_0");
        Assert.Equal("33333", Game.Row(0));
        Assert.Equal(MultiTextManager.GetText("tukey10"), TextAt(Guide + "/text"));
        host.Execute("tap tile_2_0");
        Assert.Equal("33133", Game.Row(0));

        // Step 42: a drag over row 1 (01111) fills its answer cells but tile_1_1 and tile_4_1.
        host.Execute("drag tile_0_1 tile_4_1");
        Assert.Equal("33113", Game.Row(1));
        host.Execute(Cross);
        // tile_2_2 is an answer cell in row 2 (01110), so the × is refused.
        host.Execute("tap tile_2_2");
        Assert.Equal("33333", Game.Row(2));

        host.Execute("click " + Guide + "/button.skip");
        Assert.False(Shown(Guide));
        host.Execute(Pen);
        // With the guide skipped, the blank cell tile_0_2 is still refused, while the answer cell
        // tile_1_1 takes the mark, giving 31113.
        host.Execute("tap tile_0_2");
        host.Execute("tap tile_1_1");
        Assert.Equal("33333", Game.Row(2));
        Assert.Equal("31113", Game.Row(1));
    }
}
