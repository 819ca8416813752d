/*
 * Boots the game through the test harness and checks each start path: language setup, the old-OS
 * warning, first-run initialisation and the news fetch, which scene the title tap leads to, forced
 * terms updates, backup and restore, popups and line wrapping. Game.Start boots a fresh host;
 * Game.SavePlayer edits the saved player and Game.Restart boots again so the new boot reads that
 * edit. Results are read from Engine.ActiveScene, PlayerPrefs, Game.Log and objects found by
 * Host.Resolve.
 */
using System;
using System.IO;
using NewsServer;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Boot (Prepare), title (GarvetraLogo), the saved data and DPCommon's popups.
public class StartTests
{
    static string ExpectedLanguage()
    {
        // A Japanese system language maps to "Japanese"; any other language maps to "English".
        return Application.systemLanguage == SystemLanguage.Japanese ? "Japanese" : "English";
    }

    [Fact]
    public void BootSetsTheLanguageAndGoesToTheTitle()
    {
        Game.Start();
        Assert.Equal(ExpectedLanguage(), PlayerPrefs.GetString("key.dpc.language"));
        Assert.Equal("GarvetraLogo", Engine.ActiveScene);
    }

    [Fact]
    public void AnOldOsShowsTheWarningAndYesGoesOn()
    {
        // Setting the static sm_majorVersion to 4 before boot makes the boot see an old OS, so it
        // stays in Prepare until the warning's Yes is clicked.
        Host host = Game.Start(beforeBoot: () => Game.SetStatic(typeof(DPCommon), "sm_majorVersion", 4));
        Assert.Equal("Prepare", Engine.ActiveScene);
        string text = Host.Resolve("Ui.CommnYes(Clone)/waku/maintext").GetComponent<Text>().text;
        Assert.Contains(MultiTextManager.GetText("ppkey01"), text);
        host.Execute("click Ui.CommnYes(Clone)/waku/Button.Yes");
        Assert.Equal("GarvetraLogo", Engine.ActiveScene);
    }

    [Fact]
    public void FirstRunInitializesFetchesTheNewsAndShowsTheLogo()
    {
        using (Game.ServeNews(null, out string url))
        {
            Host host = Game.Start(online: true, newsServer: url);
            Assert.True(PlayerPrefs.HasKey("save.key.PlayerData"));
            Assert.True(PlayerPrefs.HasKey("save.key.PuzzleData"));
            // The init flag is 1 after the first run.
            Assert.Equal(1, PlayerPrefs.GetInt("key.game.init.flag"));
            Assert.Contains("[Adjust] trackEvent", Game.Log);
            Assert.Contains("[SmartBeat] leaveBreadcrumb DPCommon", Game.Log);
            Assert.NotNull(SingletonMonoBehaviour<SceneNavigator>.Instance);
            NewsInfo news = DPCommon.GetNewsInfo();
            // The list in the served file has four entries.
            Assert.Equal(4, news.list.Count);
            Assert.Equal(File.ReadAllText(Path.Combine(Server.DefaultDataFolder, "news_JA.json")), PlayerPrefs.GetString("key.news.info"));

            GameObject logo = Host.Resolve("GarvetraLogo/UI.GarvetraLogo/bg/garvetra");
            Assert.True(logo.activeSelf);
            // The logo's Animator is in state 1 once the title shows.
            Assert.Equal(1, logo.GetComponent<Animator>().GetInteger("state"));

            host.Execute("click NextSceneFilter");
            Assert.Equal("Confirm", Engine.ActiveScene);
        }
    }

    [Fact]
    public void WithoutTheNewsServerTheFailedFetchIsHandled()
    {
        // With online on and no news server, the fetch fails and is logged, the news info stays
        // null, and the title is still reached.
        Game.Start(online: true);
        Assert.Contains("Failed To Get News Info.", Game.Log);
        Assert.Null(DPCommon.GetNewsInfo());
        Assert.Equal("GarvetraLogo", Engine.ActiveScene);
    }

    /// <summary>
    /// With both agreements set and region 99 the tap goes to Home; with no agreement, regions 1
    /// and 99 go to Kiyaku and region 0 goes to Confirm.
    /// </summary>
    [Theory]
    [InlineData(true, 99, "Home")]
    [InlineData(false, 1, "Kiyaku")]
    [InlineData(false, 99, "Kiyaku")]
    [InlineData(false, 0, "Confirm")]
    public void TheTitleTapFollowsTheAgreementAndRegion(bool agreed, int region, string scene)
    {
        Host host = Game.Start();
        Game.SavePlayer(p => { p.agreeFlag = agreed; p.privacyAgreeFlag = agreed; p.countryRegion = region; });
        host = Game.Restart(host);
        host.Execute("click NextSceneFilter");
        Assert.Equal(scene, Engine.ActiveScene);
    }

    [Fact]
    public void UpdatedTermsClearTheAgreementAndAskAgain()
    {
        using (Game.ServeNews("{\"kiyaku_force_update_flg\": true, \"kiyaku_update_date\": \"2030-01-01 00:00:00\", \"list\": []}", out string url))
        {
            Host host = Game.Start();
            Game.SavePlayer(p => { p.agreeFlag = true; p.privacyAgreeFlag = true; p.countryRegion = 1; p.SetAgreeDate(DateUtil.GetCurrentDateTime()); });
            host = Game.Restart(host, online: true, newsServer: url);
            host.Execute("click NextSceneFilter");
            Assert.Equal("Kiyaku", Engine.ActiveScene);
            Assert.False(DataManager.getPlayerData(true).agreeFlag);
            // Kiyaku opens with the re-agree popup.
            string popup = Host.Resolve("Ui.CommnYes(Clone)/waku/maintext").GetComponent<Text>().text;
            Assert.Contains(MultiTextManager.GetText("cmnkey11"), popup);
            Assert.Contains(MultiTextManager.GetText("kkkey01"), popup);
            // The flag reads false once Kiyaku has shown the re-agree popup.
            Assert.False(DPCommon.showReagreePopupFlg);
        }
    }

    [Fact]
    public void EscapeOnTheTitleShowsTheToast()
    {
        Host host = Game.Start();
        host.Execute("key Escape");
        // Escape on the title shows a toast and stays on GarvetraLogo.
        Assert.Contains("ToastPlugin.Show(" + MultiTextManager.GetText("cmnkey93") + ")", Game.Log);
        Assert.Equal("GarvetraLogo", Engine.ActiveScene);
    }

    [Fact]
    public void TheSecondRunReadsTheSavedDataBack()
    {
        Host host = Game.Start();
        Game.SavePlayer(p => p.countryRegion = 99);
        host = Game.Restart(host);
        // The "Initialized Game." line is absent on a run that finds saved data.
        Assert.DoesNotContain("Initialized Game.", Game.Log);
        Assert.Equal(99, DataManager.getPlayerData(true).countryRegion);
    }

    [Fact]
    public void QuitWritesTheBackupThatALostInstallRestores()
    {
        Host host = Game.Start();
        Game.SavePlayer(p => p.countryRegion = 99);
        new PuzzleClearData().StoreClearData("twi_05_01", "00:01:02");
        // Quitting writes PPlayer.txt and PClear.txt to the persistent data path.
        host.Quit();
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "PPlayer.txt")));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "PClear.txt")));

        // Deleting the PlayerPrefs file acts as a lost install: the boot initialises again, but
        // the backup files restore region 99 and the clear record.
        File.Delete(PlayerPrefs.FilePath);
        Game.Start(Game.DataPath);
        Assert.Contains("Initialized Game.", Game.Log);
        Assert.Equal(99, DataManager.getPlayerData(true).countryRegion);
        // The saved clear record starts with the puzzle id and the time, joined by '#'.
        Assert.StartsWith("twi_05_01#00:01:02", PlayerPrefs.GetString("save.key.clear.twi_05_01"));
    }

    [Fact]
    public void PopupButtonsRunTheirCallbacksWithSounds()
    {
        Host host = Game.Start();
        DPCommon common = DPCommon.getInstance();
        string answer = null;
        common.ShowPopupYesNo("あいうえおかきくけこさしすせそたちつてとなにぬねの。", true, () => answer = "yes", () => answer = "no");
        Assert.Equal("あいうえおかきくけこさしすせそたちつてと\nなにぬねの。", Host.Resolve("Ui.CommnYesNo(Clone)/waku/maintext").GetComponent<Text>().text);
        Assert.Equal(MultiTextManager.GetText("cmnkey02"), Host.Resolve("Ui.CommnYesNo(Clone)/waku/Button.Yes/Yes").GetComponent<Text>().text);
        // No runs the no callback, plays SE_CANCEL and hides the popup; the Yes of ShowPopupYes
        // plays SE_TAP.
        host.Execute("click Ui.CommnYesNo(Clone)/waku/Button.No");
        Assert.Equal("no", answer);
        Assert.Contains("[USnd] Play SE_CANCEL", Game.Log);
        Assert.False(Host.Resolve("Ui.CommnYesNo(Clone)").activeSelf);

        common.ShowPopupYes("OK?", false, () => answer = "closed");
        host.Execute("click Ui.CommnYes(Clone)/waku/Button.Yes");
        Assert.Equal("closed", answer);
        Assert.Contains("[USnd] Play SE_TAP", Game.Log);
    }

    /// <summary>
    /// "、" stays at the end of a line; "「" moves down with the text it opens; English text breaks
    /// at spaces; existing newlines are kept.
    /// </summary>
    [Theory]
    [InlineData("あいうえお、かきくけこ", 5, "あいうえお、\nかきくけこ")]
    [InlineData("あいう「えお」かき", 4, "あいう\n「えお」\nかき")]
    [InlineData("The quick brown fox", 12, "The quick\nbrown fox")]
    [InlineData("一行目\n二行目", 5, "一行目\n二行目")]
    public void KinsokuKeepsTheLineBreakRules(string text, int perLine, string expected)
    {
        Assert.Equal(expected, StringUtil.Kinsoku(text, perLine));
    }
}
