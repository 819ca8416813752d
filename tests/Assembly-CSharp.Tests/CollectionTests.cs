/*
 * Drives the collection screen through the test host: each test saves a player with the given
 * clears through Game.AtHome, opens the collection from Home's clear-rate button, then clicks
 * frames, arrows and keys and checks the UI tree, the active scene and the saved PlayerPrefs.
 * Frames are named waku1, waku2 and so on, and clicking one opens the detail popup whose parts sit
 * under the Waku prefix. The genre that opens is the one of the latest clear, so the tests rely on
 * Game.AtHome storing clears in the order given, each with the time 00:01:00.
 */
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The collection of cleared puzzles, opened from Home's clear rate.
public class CollectionTests
{
    /// <summary>
    /// Path prefix for the texts of the genre header.
    /// </summary>
    const string Window = "Collection/Collection.Window/";
    /// <summary>
    /// Path prefix for the parts of the detail popup.
    /// </summary>
    const string Waku = "Collection/PopupContent/Waku/";

    /// <summary>
    /// Fails the test at once if the clear-rate button does not lead to the Collection scene, so
    /// every test starts on the screen itself.
    /// </summary>
    static Host AtCollection(System.Action<PlayerData> change, params string[] cleared)
    {
        Host host = Game.AtHome(change, cleared);
        host.Execute("click button.bg.percent");
        Assert.Equal("Collection", Engine.ActiveScene);
        return host;
    }

    static string TextAt(string path) { return Host.Resolve(path).GetComponent<Text>().text; }
    /// <summary>
    /// Uses activeInHierarchy, so a part under a hidden parent counts as hidden.
    /// </summary>
    static bool Shown(string path) { return Host.Resolve(path).activeInHierarchy; }
    /// <summary>
    /// Reads the newmark child's own flag with activeSelf, so it answers even while the frame's
    /// parents are inactive.
    /// </summary>
    static bool FrameNew(string frame) { return Host.Resolve(frame).transform.Find("newmark").gameObject.activeSelf; }

    /// <summary>
    /// Builds the expected name text: titleEn when the language setting is English, title
    /// otherwise.
    /// </summary>
    static string Title(string puzzleId)
    {
        MasterData m = MasterLoader.getInstance().GetMasterDataByPuzzleId(puzzleId);
        return DPCommon.getInstance().dpcLanguage.Equals("English") ? m.titleEn : m.title;
    }

    [Fact]
    public void TheLatestClearsGenreOpensAndAClearedPuzzleIsPlayedAgain()
    {
        // sho_05_01 is stored last, so its genre opens; the test expects cmnkey22 as that genre's
        // name, the fraction 2/2 and the second frame marked new.
        Host host = AtCollection(null, "twi_05_01", "mbs_01_02", "sho_05_01");
        Assert.Equal(MultiTextManager.GetText("cmnkey22"), TextAt(Window + "genre_name"));
        Assert.Equal("2/2", TextAt(Window + "fraction"));
        Assert.True(Shown("Collection/Genres/button.shooting/newmark"));
        Assert.True(FrameNew("waku2"));

        // waku2 holds sho_05_01, and the popup shows the stored clear time 00:01:00.
        host.Execute("click waku2");
        Assert.True(Shown("Collection/UI.CollectionPopUp"));
        Assert.Equal(Title("sho_05_01"), TextAt(Waku + "chara_name"));
        Assert.Equal("00:01:00", TextAt(Waku + "time"));
        // One step right leaves the shooting genre for mbs_01_02, and the frame's outline takes
        // PuzzleConst.COLOR_GRADIUS.
        host.Execute("click " + Waku + "arrow.R");
        Assert.Equal(PuzzleConst.COLOR_GRADIUS, Host.Resolve("Collection/PopupContent/Waku").GetComponent<Outline>().effectColor);

        // Play replays the puzzle on screen, flagged as coming from the collection, and its saved
        // clear record still begins with the id and the stored time.
        host.Execute("click " + Waku + "play");
        Assert.Equal("PlayGame", Engine.ActiveScene);
        PuzzleData puzzle = DataManager.getPuzzleData(true);
        Assert.Equal("mbs_01_02", puzzle.puzzleId);
        Assert.True(puzzle.fromCollectionFlag);
        Assert.StartsWith("mbs_01_02#00:01:00#1#", PlayerPrefs.GetString("save.key.clear.mbs_01_02"));
    }

    [Fact]
    public void TheArrowsWalkTheClearedPuzzlesAcrossGenresAndBackGoesHome()
    {
        // The slots are marked unlocked before Home starts, so the eleven clears find them already
        // open; act_10_01 is stored last, so the action genre opens.
        Host host = AtCollection(p => p.slot2.slotLockFlag = p.slot3.slotLockFlag = p.bossSlot.slotLockFlag = false,
            "sho_05_01", "tho_10_01", "spo_05_01", "adv_15_01", "gra_10_01", "par_05_01", "bom_10_01", "tok_15_01", "dor_10_01", "mbs_01_01", "act_10_01");
        host.Execute("click waku1");
        Assert.Equal(Title("act_10_01"), TextAt(Waku + "chara_name"));
        // The first cleared puzzle of the walk has no left arrow.
        Assert.False(Shown(Waku + "arrow.L"));
        // The shooting genre's first puzzle is not cleared: the next is its second.
        host.Execute("click " + Waku + "arrow.R");
        Assert.Equal(Title("sho_05_01"), TextAt(Waku + "chara_name"));
        Assert.True(Shown(Waku + "arrow.L"));
        host.Execute("click " + Waku + "arrow.L");
        Assert.Equal(Title("act_10_01"), TextAt(Waku + "chara_name"));

        // batsu closes the popup first; back then leaves the screen, and the log must show the
        // collection interstitial.
        host.Execute("click " + Waku + "batsu");
        host.Execute("click button.back");
        Assert.Equal("Home", Engine.ActiveScene);
        Assert.Contains("[Applilink] OpenRecommendInterstitial ADL_COLLECTION", Game.Log);
    }

    [Fact]
    public void TheBackKeyClosesADetailOfAnotherGenreAndKeepsTheShownGenre()
    {
        // act_10_01 is stored last, so the action genre stays on screen while the arrow moves the
        // popup into shooting.
        Host host = AtCollection(null, "sho_05_01", "act_10_01");
        host.Execute("click waku1");
        host.Execute("click " + Waku + "arrow.R");
        Assert.Equal(Title("sho_05_01"), TextAt(Waku + "chara_name"));
        // The first Escape only closes the popup; the second goes Home and saves the genre on
        // screen, action, not the popup's shooting.
        host.Execute("key Escape");
        Assert.False(Shown("Collection/UI.CollectionPopUp"));
        host.Execute("key Escape");
        Assert.Equal("Home", Engine.ActiveScene);
        Assert.Equal("action", PlayerPrefs.GetString(CollectionController.KEY_SELECTED_THEME));
    }

    [Fact]
    public void ABossPieceShowsOnlyItsClearedPiecesAndStaysLockedUntilAllAre()
    {
        // The latest clear, mbs_01_04, picks this genre; four mbs puzzles and two bos puzzles are
        // cleared.
        Host host = AtCollection(null, "bos_01_03", "bos_01_01", "mbs_01_01", "mbs_01_02", "mbs_01_03", "mbs_01_04");
        Assert.Equal(MultiTextManager.GetText("cmnkey26"), TextAt(Window + "genre_name"));
        // The first frame holds the genre's uncleared normal puzzle: its tap opens nothing.
        host.Execute("click waku1");
        Assert.False(Shown("Collection/UI.CollectionPopUp"));

        // mbs_01_01 with all four of its pieces cleared: no lock, no dotmask, and playarea
        // anchored from (0, 0.5) to (0.5, 1), the top-left cell of a 2-by-2 grid.
        host.Execute("click waku2");
        Transform dots = Host.Resolve(Waku + "dotimage").transform;
        Assert.False(Shown(Waku + "lock"));
        Assert.Equal(Title("mbs_01_01"), TextAt(Waku + "chara_name"));
        Assert.DoesNotContain(dots.Cast<Transform>(), t => t.name.StartsWith("dotmask"));
        RectTransform piece = (RectTransform)dots.Find("playarea");
        Assert.Equal(new Vector2(0f, 0.5f), piece.anchorMin);
        Assert.Equal(new Vector2(0.5f, 1f), piece.anchorMax);

        // Four steps right land on a locked entry: its anchors span 0.25 on each axis, one cell of
        // a 4-by-4 grid, and 16 cells less the 2 cleared bos puzzles gives the 14 dotmask
        // children.
        for (int i = 0; i < 4; i++) host.Execute("click " + Waku + "arrow.R");
        Assert.True(Shown(Waku + "lock"));
        Assert.False(Shown(Waku + "Ip.ScrollView"));
        Assert.Equal("?????", TextAt(Waku + "chara_name"));
        Assert.Equal(14, dots.Cast<Transform>().Count(t => t.name.StartsWith("dotmask")));
        piece = (RectTransform)dots.Find("playarea");
        Assert.Equal(new Vector2(0f, 0.75f), piece.anchorMin);
        Assert.Equal(new Vector2(0.25f, 1f), piece.anchorMax);
    }

    [Fact]
    public void OpeningAPuzzleClearsItsNewMarkAndTheGenreIsKeptForTheNextVisit()
    {
        // act_10_01 is stored last, so the action genre opens with both its frame and its genre
        // button marked new.
        Host host = AtCollection(null, "twi_05_01", "act_10_01");
        Assert.Equal(MultiTextManager.GetText("cmnkey21"), TextAt(Window + "genre_name"));
        Assert.True(FrameNew("waku1"));
        Assert.True(Shown("Collection/Genres/button.action/newmark"));

        // Opening the popup clears both marks and rewrites the saved record so that it ends in #0.
        host.Execute("click waku1");
        Assert.False(FrameNew("waku1"));
        Assert.False(Shown("Collection/Genres/button.action/newmark"));
        Assert.EndsWith("#0", PlayerPrefs.GetString("save.key.clear.act_10_01"));
        // Switching to shooting before leaving is the choice the next visit must remember.
        host.Execute("key Escape");
        host.Execute("click button.shooting");
        host.Execute("key Escape");
        Assert.Equal("Home", Engine.ActiveScene);

        // Back from Home, the collection opens on shooting rather than on the latest clear's
        // action, and shooting keeps its own new mark.
        host.Execute("click button.bg.percent");
        Assert.Equal(MultiTextManager.GetText("cmnkey22"), TextAt(Window + "genre_name"));
        Assert.False(Shown("Collection/Genres/button.action/newmark"));
        Assert.True(Shown("Collection/Genres/button.shooting/newmark"));
    }
}
