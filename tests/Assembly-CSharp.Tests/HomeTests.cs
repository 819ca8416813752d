/*
 * Checks Home from a saved player: Game.AtHome or the local AfterTutorial saves the player and the
 * clears, restarts on that data and taps past the title, and each test then clicks, waits, sends
 * keys or moves sliders and checks the UI, the saved player, PlayerPrefs, audio volumes and the
 * caught log. In these cases the clear rate rises by 3.2 % per cleared puzzle, and slot 2, the
 * boss slot and slot 3 unlock at their thresholds. News tests run a local news server through
 * Game.ServeNews and pass its URL to the restart, so Home starts online. Timed steps use wait so
 * that popups and draws finish before the asserts.
 */
using System;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Home and the settings overlay.
public class HomeTests
{
    /// <summary>
    /// Path prefix for the slot window's buttons Button.puzzle1 to Button.puzzle4, the fourth being
    /// the boss slot.
    /// </summary>
    const string Slots = "Root/AsyncLoad/Puzzle.Select.Contents/";

    /// <summary>After the tutorial's clear (3.2 %), with Slot2's unlock already seen.</summary>
    static Host AfterTutorial(Action<PlayerData> change = null)
    {
        // The caller's change runs after the slot 2 flag, so a test can still override it.
        return Game.AtHome(p => { p.slot2.slotLockFlag = false; change?.Invoke(p); }, "twi_05_01");
    }

    static string TextAt(string path) { return Host.Resolve(path).GetComponent<Text>().text; }
    static bool Interactable(string path) { return Host.Resolve(path).GetComponent<Button>().interactable; }

    [Fact]
    public void ANewPlayerIsWelcomedAndTheMainButtonStartsTheTutorialPuzzle()
    {
        // No clears and tutorialFlag set: the rate reads 0.0 %, help and settings are disabled,
        // and two welcome popups come one after the other.
        Host host = Game.AtHome(p => p.tutorialFlag = true);
        Assert.Equal("0.0 %", TextAt("Root/UI.Home/collection.area/button.bg.percent/text.percent"));
        Assert.False(Interactable("button.help"));
        Assert.False(Interactable("button.setting"));
        Assert.True(Host.Resolve("hand_anime").activeSelf);
        Assert.Contains(MultiTextManager.GetText("hmkey05"), TextAt("Ui.CommnYes(Clone)/waku/maintext"));
        host.Execute("click Ui.CommnYes(Clone)/waku/Button.Yes");
        Assert.Equal(MultiTextManager.GetText("hmkey06"), TextAt("Ui.CommnYes(Clone)/waku/maintext"));
        host.Execute("click Ui.CommnYes(Clone)/waku/Button.Yes");

        // After a wait, the main button starts the tutorial puzzle, sets slot 1 and plays the
        // shooting theme sound.
        host.Execute("click button.Puzzleplay");
        host.Execute("wait 3");
        Assert.Equal("PlayGame", Engine.ActiveScene);
        PuzzleData puzzle = DataManager.getPuzzleData(true);
        Assert.Equal("twi_05_01", puzzle.puzzleId);
        Assert.True(puzzle.tutorialFlag);
        Assert.True(DataManager.getPlayerData(true).slot1.setFlag);
        Assert.Contains("[USnd] Play SE_THEME_SHOOTING", Game.Log);
    }

    [Fact]
    public void TheClearRateUnlocksTheSlotsWithTheirPopups()
    {
        // Three clears make 3 × 3.2 = 9.6 %, past the thresholds of slot 2, slot 3 and the boss
        // slot.
        Host host = Game.AtHome(null, "twi_05_01", "act_10_01", "sho_05_01");
        Assert.Equal("9.6 %", TextAt("Root/UI.Home/collection.area/button.bg.percent/text.percent"));
        // The wait lets the unlocks run before the saved flags are read.
        host.Execute("wait 2");
        PlayerData player = DataManager.getPlayerData(true);
        Assert.False(player.slot2.slotLockFlag);
        Assert.False(player.slot3.slotLockFlag);
        Assert.False(player.bossSlot.slotLockFlag);
        // One popup tells of the first unlock; closing it ends the chain.
        Assert.Contains(MultiTextManager.GetText("hmkey32"), TextAt("Ui.CommnYes(Clone)/waku/maintext"));
        host.Execute("click Ui.CommnYes(Clone)/waku/Button.Yes");
        host.Execute("wait 3");
        Assert.False(Host.Resolve("Ui.CommnYes(Clone)").activeSelf);
    }

    [Theory]
    [InlineData(1, "3.2 %", false)]
    [InlineData(2, "6.4 %", true)]
    public void SlotsUnlockAtTheirThresholds(int cleared, string rate, bool boss)
    {
        // The first ids of master list 1: one clear gives 3.2 %, enough for slot 2 only; two give
        // 6.4 %, which also opens the boss slot, while slot 3 stays locked and its lock shows the
        // 8% it needs.
        string[] ids = MasterLoader.getInstance().getMasterDataList(1).Select(m => m.puzzleId).Take(cleared).ToArray();
        Game.AtHome(null, ids);
        Assert.Equal(rate, TextAt("Root/UI.Home/collection.area/button.bg.percent/text.percent"));
        PlayerData player = DataManager.getPlayerData(true);
        Assert.False(player.slot2.slotLockFlag);
        Assert.Equal(boss, !player.bossSlot.slotLockFlag);
        Assert.True(player.slot3.slotLockFlag);
        Assert.Equal("8%", TextAt(Slots + "Button.puzzle3/lock(Clone)/parcent"));
    }

    [Fact]
    public void AnEmptySlotDrawsAPuzzleThatIsNeitherClearedNorInAnotherSlot()
    {
        // Slot 2 already holds sho_05_01, and twi_05_01 and act_10_01 are cleared, so slot 1's
        // draw must avoid all three; the test expects tho_10_01.
        Host host = Game.AtHome(p =>
        {
            p.slot2.slotLockFlag = false;
            p.bossSlot.slotLockFlag = false;
            p.slot2.puzzleId = "sho_05_01";
            p.slot2.puzzleRate = 3;
            p.slot2.puzzleType = PuzzleType.Normal;
            p.slot2.setFlag = true;
        }, "twi_05_01", "act_10_01");
        // The drawn id is saved to slot 1 and to the puzzle data right after the tap, while the
        // scene is checked only after a wait.
        host.Execute("click button.Puzzleplay");
        host.Execute("click " + Slots + "Button.puzzle1");
        Assert.Equal("tho_10_01", DataManager.getPuzzleData(true).puzzleId);
        Assert.Equal("tho_10_01", DataManager.getPlayerData(true).slot1.puzzleId);
        host.Execute("wait 3");
        Assert.Equal("PlayGame", Engine.ActiveScene);
    }

    [Fact]
    public void AFailedDrawLeavesTheOtherSlotsTappable()
    {
        // Every boss cleared while the boss slot is still open: the boss draw finds nothing and fails.
        string[] cleared = MasterLoader.getInstance().getMasterDataList(2).Select(m => m.puzzleId).Append("twi_05_01").ToArray();
        // Unlocked opens the boss slot, whose draw then has no candidate left.
        Host host = Game.AtHome(Unlocked, cleared);
        host.Execute("click button.Puzzleplay");
        // The failure reaches the log as an index error, the boss slot stays unset, and slot 1 can
        // still draw afterwards.
        host.Execute("click " + Slots + "Button.puzzle4");
        Assert.Contains("Index was out of range", Game.Log);
        Assert.False(DataManager.getPlayerData(true).bossSlot.setFlag);
        host.Execute("click " + Slots + "Button.puzzle1");
        Assert.True(DataManager.getPlayerData(true).slot1.setFlag);
    }

    [Fact]
    public void ASetSlotGoesStraightToPlay()
    {
        // A slot that is already set skips the draw: one tap starts play with playFlag on.
        Host host = AfterTutorial(p => { p.slot1.puzzleId = "sho_05_01"; p.slot1.setFlag = true; });
        host.Execute("click button.Puzzleplay");
        host.Execute("click " + Slots + "Button.puzzle1");
        Assert.Equal("PlayGame", Engine.ActiveScene);
        PuzzleData puzzle = DataManager.getPuzzleData(true);
        Assert.Equal("sho_05_01", puzzle.puzzleId);
        Assert.True(puzzle.playFlag);
    }

    [Fact]
    public void TheBossSlotCountsDownFourHoursAfterABossClear()
    {
        // The next boss is four hours away, so the timer reads just under four hours and the boss
        // button is disabled.
        Host host = AfterTutorial(p =>
        {
            p.bossSlot.slotLockFlag = false;
            p.bossSlot.firstFlag = false;
            p.setNextBossDateTime(DateUtil.GetCurrentDateTime().AddHours(4));
        });
        Assert.StartsWith("03:59:", TextAt(Slots + "Button.puzzle4/time/Text"));
        Assert.False(Interactable(Slots + "Button.puzzle4"));
        try
        {
            // Moving the clock offset four hours ahead ends the countdown after one wait; finally
            // sets it back to zero so that later tests, which run one at a time, see the real
            // clock.
            DateUtil.clockOffset = TimeSpan.FromHours(4);
            host.Execute("wait 1");
            Assert.False(DataManager.getPlayerData(true).bossCountDownFlag);
            Assert.True(Interactable(Slots + "Button.puzzle4"));
        }
        finally
        {
            DateUtil.clockOffset = TimeSpan.Zero;
        }
    }

    [Fact]
    public void SettingsAreSavedAppliedAndReadBack()
    {
        Host host = AfterTutorial();
        host.Execute("click UI.HomeHeader/Content/button.setting");
        Assert.True(Host.Resolve("configScreen").activeSelf);
        // Slider value 0 turns BGM off with volume 0; a value that is not a number makes the host
        // throw; 50 turns BGM on, saves 50 and sets the volume to 0.5, that is 50 out of 100.
        host.Execute("slider configScreen/Mask/bgm_slider 0");
        Assert.Equal(0, PlayerPrefs.GetInt("SAVE_CONFIG_BGM_ON"));
        Assert.Equal(0f, USnd.AudioManager.GetVolume("BGM"));
        Assert.Throws<HostException>(() => host.Execute("slider configScreen/Mask/bgm_slider half"));
        host.Execute("slider configScreen/Mask/bgm_slider 50");
        Assert.Equal(1, PlayerPrefs.GetInt("SAVE_CONFIG_BGM_ON"));
        Assert.Equal(50, PlayerPrefs.GetInt("SAVE_CONFIG_BGM_VOL"));
        Assert.Equal(0.5f, USnd.AudioManager.GetVolume("BGM"));
        // The SE and auto-batsu buttons each set their saved flag to 0, and info_off shows the
        // auto-batsu off state.
        host.Execute("click configScreen/Mask/Button_se");
        Assert.Equal(0, PlayerPrefs.GetInt("SAVE_CONFIG_SE_ON"));
        Assert.Equal(0f, USnd.AudioManager.GetVolume("SE"));
        host.Execute("click configScreen/Mask/Button_autoBatsu");
        Assert.Equal(0, PlayerPrefs.GetInt("SAVE_CONFIG_AUOTBATSU"));
        Assert.True(Host.Resolve("configScreen/Mask/autoBatsu/info_off").activeSelf);
        host.Execute("key Escape");
        Assert.False(Host.Resolve("configScreen").activeSelf);

        // A restart on the same data must read every setting back into the audio manager and
        // PlayerPrefs.
        Game.Restart(host);
        Assert.Equal(0.5f, USnd.AudioManager.GetVolume("BGM"));
        Assert.Equal(0f, USnd.AudioManager.GetVolume("SE"));
        Assert.Equal(0, PlayerPrefs.GetInt("SAVE_CONFIG_AUOTBATSU"));
    }

    [Theory]
    [InlineData("button.info", "News")]
    [InlineData("button.help", "Help")]
    [InlineData("button.bg.percent", "Collection")]
    public void TheButtonsChangeScene(string button, string scene)
    {
        // Each button leads straight to its scene, with no popup in the way.
        Host host = AfterTutorial();
        host.Execute("click " + button);
        Assert.Equal(scene, Engine.ActiveScene);
    }

    [Fact]
    public void TheBackKeyClosesTheSlotWindowThenAsksToQuit()
    {
        Host host = AfterTutorial();
        // Escape first closes the slot window and then raises the quit dialog, whose other button
        // opens a link that is written to the log.
        host.Execute("click button.Puzzleplay");
        Assert.True(Host.Resolve("Root/AsyncLoad").activeSelf);
        host.Execute("key Escape");
        Assert.False(Host.Resolve("Root/AsyncLoad").activeSelf);
        host.Execute("key Escape");
        Assert.Equal(MultiTextManager.GetText("cmnkey01"), TextAt("Ui.CommnYesNo(Clone)/waku/maintext"));
        host.Execute("click ToGarvetra");
        Assert.Contains("[OpenURL] https://www.publisher.example/", Game.Log);
    }

    [Fact]
    public void ImportantNewsPopsUpOnceAndTheNewsButtonCountsTheUnread()
    {
        // null serves the server's own news data; the news button counts four unread items.
        using (Game.ServeNews(null, out string url))
        {
            Host host = Game.AtHomeWithNews(p => p.slot2.slotLockFlag = false, url, "twi_05_01");
            Assert.Equal("4", TextAt("button.info/image.Newmark/Text"));
            host.Execute("wait 2");
            // The important ones, newest first: 3 (shown again at each start) and 1.
            foreach (string id in new[] { "3", "1" })
            {
                Assert.True(Host.Resolve("Root/UI.CommonInfo").activeSelf);
                Assert.Equal(DPCommon.GetNewsInfo().list.Single(n => n.id == id).title, TextAt("Root/UI.CommonInfo/waku/tittle"));
                host.Execute("click Root/UI.CommonInfo/waku/batsu");
            }
            Assert.False(Host.Resolve("Root/UI.CommonInfo").activeSelf);
            // Both important ids are saved as checked, in the order shown.
            Assert.Equal(new[] { "3", "1" }, DataManager.getPlayerData(true).checkedNewsList);
            // On restart only item 3 pops up again, though it is already checked.
            host = Game.Restart(host, true, url);
            host.Execute("click NextSceneFilter");
            host.Execute("wait 2");
            Assert.True(Host.Resolve("Root/UI.CommonInfo").activeSelf);
            Assert.Equal(DPCommon.GetNewsInfo().list.Single(n => n.id == "3").title, TextAt("Root/UI.CommonInfo/waku/tittle"));
        }
    }

    [Fact]
    public void NewsClosedWithTheBackKeyLetsTheUnlockPopupFollow()
    {
        // One important item that is not redisplayed, with slot 2 left locked so that an unlock
        // popup is due.
        string json = "{\"latest_app_ver_android\": \"1.0.0\", \"list\": [{\"id\": \"1\", \"title\": \"Hello\", \"message\": \"Hi\", \"is_important\": \"1\", \"is_redisplay\": \"0\", \"open_date\": \"2018-07-19 12:00:00\"}]}";
        using (Game.ServeNews(json, out string url))
        {
            Host host = Game.AtHomeWithNews(null, url, "twi_05_01");
            host.Execute("wait 2");
            Assert.Equal("Hello", TextAt("Root/UI.CommonInfo/waku/tittle"));
            // Escape closes the news as batsu does, and after the wait the chain goes on to the
            // unlock popup.
            host.Execute("key Escape");
            Assert.False(Host.Resolve("Root/UI.CommonInfo").activeSelf);
            host.Execute("wait 3");
            Assert.Contains(MultiTextManager.GetText("hmkey32"), TextAt("Ui.CommnYes(Clone)/waku/maintext"));
        }
    }

    [Fact]
    public void AForcedUpdateAsksToUpdateAndQuits()
    {
        // A force-update flag with a higher app version raises the update dialog at Home, and its
        // Yes asks the engine to quit.
        using (Game.ServeNews("{\"app_force_update_flg\": true, \"latest_app_ver_android\": \"9.0.0\", \"list\": []}", out string url))
        {
            Host host = Game.AtHomeWithNews(p => p.slot2.slotLockFlag = false, url, "twi_05_01");
            Assert.Equal(MultiTextManager.GetText("hmkey03"), TextAt("Ui.CommnYes(Clone)/waku/maintext"));
            host.Execute("click Ui.CommnYes(Clone)/waku/Button.Yes");
            Assert.True(Engine.QuitRequested);
        }
    }

    /// <summary>
    /// The first count ids of master list 0.
    /// </summary>
    static string[] Cleared(int count)
    {
        return MasterLoader.getInstance().getMasterDataList(0).Select(m => m.puzzleId).Take(count).ToArray();
    }

    /// <summary>
    /// Opens slot 2, slot 3 and the boss slot before Home starts.
    /// </summary>
    static void Unlocked(PlayerData p)
    {
        p.slot2.slotLockFlag = false;
        p.slot3.slotLockFlag = false;
        p.bossSlot.slotLockFlag = false;
    }

    [Fact]
    public void TheTenthClearAsksForAReview()
    {
        // Ten clears raise the review request, whose expected text is hmkey41 passed through
        // StringUtil.Kinsoku with 20; Escape leaves it open, and Yes closes it, saves reviewFlag
        // and logs a store review request.
        Host host = Game.AtHome(Unlocked, Cleared(10));
        Assert.True(ReviewPopupController.isShowMe);
        Assert.Equal(StringUtil.Kinsoku(MultiTextManager.GetText("hmkey41"), 20), TextAt("Ui.CommnYesNo(Clone)/waku/maintext"));
        host.Execute("key Escape");
        Assert.True(Host.Resolve("Ui.CommnYesNo(Clone)").activeSelf);
        host.Execute("click Ui.CommnYesNo(Clone)/waku/Button.Yes");
        Assert.False(ReviewPopupController.isShowMe);
        Assert.True(DataManager.getPlayerData(true).reviewFlag);
        Assert.Contains("[Store] RequestReview", Game.Log);
    }

    [Fact]
    public void ComingBackFromPlayOpensTheInterstitial()
    {
        // Built by hand instead of with AtHome, so the ad location can be set between the restart
        // and the title tap; eleven clears are stored.
        Host host = Game.Start();
        Game.SavePlayer(p => { p.agreeFlag = p.privacyAgreeFlag = true; p.tutorialFlag = false; Unlocked(p); });
        foreach (string id in Cleared(11)) new PuzzleClearData().StoreClearData(id, "00:01:00");
        host = Game.Restart(host);
        // fullscreen_end leads Home to open the game-end interstitial, and the field is expected
        // back at null once it has opened.
        Interstitial.scene_ad_location_name = "fullscreen_end";
        host.Execute("click NextSceneFilter");
        Assert.Contains("[Applilink] OpenRecommendInterstitial ADL_GAMEEND", Game.Log);
        Assert.Null(Interstitial.scene_ad_location_name);
    }
}
