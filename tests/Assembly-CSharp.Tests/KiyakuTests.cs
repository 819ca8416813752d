/*
 * Walks a new player from the title through the region confirm and the terms screen, checking the
 * scene, the saved player in PlayerPrefs, the screens shown and the log lines for web views and
 * opened links. AtTerms starts a fresh install, taps past the title and picks a region button,
 * which lands on Kiyaku. Tests run online by default because the terms and privacy buttons are
 * expected to load pages; with the network unreachable, a connection popup appears instead.
 */
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The region confirm (Confirm) and the terms agreement (Kiyaku).
public class KiyakuTests
{
    /// <summary>A new player at the terms screen, through the title and the region confirm.</summary>
    static Host AtTerms(string region, bool online = true)
    {
        // online sets the reachability override that the terms links depend on.
        Host host = Game.Start(online: online);
        host.Execute("click NextSceneFilter");
        host.Execute("click Confirm/UI.Confirm/" + region);
        return host;
    }

    [Theory]
    [InlineData("Button.Japan", 1, "jpn")]
    [InlineData("Button.Other", 99, "english")]
    public void TheRegionIsSavedAndChoosesTheStartScreen(string button, int region, string startScreen)
    {
        // Japan saves region 1 and shows the jpn start screen; Other saves 99 and shows the
        // english one.
        AtTerms(button);
        Assert.Equal("Kiyaku", Engine.ActiveScene);
        Assert.Equal(region, DataManager.getPlayerData(true).countryRegion);
        // Reload rereads PlayerPrefs, so the saved JSON itself is checked.
        PlayerPrefs.Reload();
        Assert.Contains("\"countryRegion\":" + region, PlayerPrefs.GetString("save.key.PlayerData"));
        Assert.True(Host.Resolve("Kiyaku/UI.FirstOpen/" + startScreen).activeSelf);
    }

    [Fact]
    public void AgreeingToTheTermsAndPrivacyGoesHome()
    {
        Host host = AtTerms("Button.Japan");
        // TapToStart opens the yes/no terms dialog; its terms link loads the Japanese terms in a
        // web view, which Escape closes.
        host.Execute("click button.TapToStart");
        Assert.True(Host.Resolve("Kiyaku/UI.TermsYesNo").activeSelf);
        host.Execute("click Kiyaku/UI.TermsYesNo/button_term");
        Assert.Contains("[WebView] LoadURL https://aww.mo.garvetra.net/aww/web/kiyaku_ja.html", Game.Log);
        host.Execute("key Escape");
        Assert.False(Host.Resolve("Kiyaku/UI.Terms").activeSelf);

        // Yes saves agreeFlag with an agree date within a minute of now and moves on to the
        // privacy confirm.
        host.Execute("click Kiyaku/UI.TermsYesNo/Button.Yes");
        PlayerData player = DataManager.getPlayerData(true);
        Assert.True(player.agreeFlag);
        Assert.True((DateUtil.GetCurrentDateTime() - player.GetAgreeDate()).TotalMinutes < 1);
        Assert.True(Host.Resolve("Kiyaku/UI.PrivacyConfirm").activeSelf);

        // The privacy link also opens a web view; Confim then leaves for Home, and both flags
        // appear in the saved JSON.
        host.Execute("click Kiyaku/UI.PrivacyConfirm/Viewport/button_privacy");
        Assert.Contains("[WebView] LoadURL https://www.garvetra.com/games/privacy/", Game.Log);
        host.Execute("key Escape");
        host.Execute("click Kiyaku/UI.PrivacyConfirm/Viewport/Button.Confim");
        Assert.Equal("Home", Engine.ActiveScene);
        PlayerPrefs.Reload();
        string saved = PlayerPrefs.GetString("save.key.PlayerData");
        Assert.Contains("\"agreeFlag\":true", saved);
        Assert.Contains("\"privacyAgreeFlag\":true", saved);
    }

    [Fact]
    public void RefusingGoesBackToTheRegionConfirm()
    {
        Host host = AtTerms("Button.Japan");
        host.Execute("click button.TapToStart");
        // No returns to the Confirm scene and resets the region to 0.
        host.Execute("click Kiyaku/UI.TermsYesNo/Button.No");
        Assert.Equal("Confirm", Engine.ActiveScene);
        Assert.Equal(0, DataManager.getPlayerData(true).countryRegion);
    }

    [Fact]
    public void OfflineTheTermsShowTheConnectionPopup()
    {
        // With the network unreachable, the terms link loads nothing and a connection popup
        // appears; only the first ten characters of its text are compared.
        Host host = AtTerms("Button.Japan", online: false);
        host.Execute("click button.TapToStart");
        host.Execute("click Kiyaku/UI.TermsYesNo/button_term");
        Assert.DoesNotContain("[WebView] LoadURL", Game.Log);
        Assert.StartsWith(MultiTextManager.GetText("cmnkey92").Substring(0, 10), Host.Resolve("Ui.CommnYes(Clone)/waku/maintext").GetComponent<Text>().text);
    }

    [Fact]
    public void OutsideJapanTheAdIdTermsOpenAndTheBackgroundClosesThePopup()
    {
        Host host = AtTerms("Button.Other");
        host.Execute("click button.TapToStart");
        // Region 99 offers the Android ad terms, opened as an outside link; tapping the grid
        // background closes the dialog.
        host.Execute("click Kiyaku/UI.TermsYesNo/button_Android");
        Assert.Contains("[OpenURL] https://legal.garvetra.com/games/android/terms/ad_attention/", Game.Log);
        host.Execute("click Kiyaku/UI.TermsYesNo/bg_grid");
        Assert.False(Host.Resolve("Kiyaku/UI.TermsYesNo").activeSelf);
    }

    [Fact]
    public void AGdprCountryConfirmsOnlyAfterReadingTheNotice()
    {
        // A saved player who has agreed, in region 99 with country DE, is started again, so the
        // privacy step comes straight after TapToStart.
        Host host = Game.Start(online: true);
        Game.SavePlayer(p => { p.agreeFlag = true; p.countryRegion = 99; p.country = "DE"; });
        host = Game.Restart(host, online: true);
        host.Execute("click NextSceneFilter");
        host.Execute("click button.TapToStart");
        // Confim starts disabled under the kkkey34 notice and becomes interactable once the
        // English privacy notice has been opened.
        Button confirm = Host.Resolve("Kiyaku/UI.PrivacyConfirm/Viewport/Button.Confim").GetComponent<Button>();
        Assert.False(confirm.interactable);
        Assert.Equal(MultiTextManager.GetText("kkkey34"), Host.Resolve("Kiyaku/UI.PrivacyConfirm/Viewport/maintext").GetComponent<Text>().text);
        host.Execute("click Kiyaku/UI.PrivacyConfirm/Viewport/button_privacy");
        Assert.Contains("[WebView] LoadURL https://aww.mo.garvetra.net/aww/web/privacy_notice_en.html", Game.Log);
        Assert.True(confirm.interactable);
    }

    [Fact]
    public void TheBackKeyOnTheStartScreenAsksToQuit()
    {
        Host host = AtTerms("Button.Japan");
        // Escape on the start screen raises the quit dialog, and its Yes requests quit.
        host.Execute("key Escape");
        Assert.Equal(MultiTextManager.GetText("cmnkey01"), Host.Resolve("Ui.CommnYesNo(Clone)/waku/maintext").GetComponent<Text>().text);
        host.Execute("click Ui.CommnYesNo(Clone)/waku/Button.Yes");
        Assert.True(Engine.QuitRequested);
    }
}
