/*
 * Drives the Home side screens through a Host. Each test builds a game with Game.AtHome or
 * Game.AtHomeWithNews, sends text commands such as "click", "drag" and "key Escape" through
 * Host.Execute, and then checks several results: scene names, resolved UI objects, the Game.Log
 * text and saved PlayerPrefs. The news tests do all their work inside the disposable returned by
 * Game.ServeNews, because the url it hands out is only served while that block is open. TextAt and
 * Shown resolve their path anew on each call, so every assertion reads the scene as the previous
 * command left it.
 */
using System;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// News, Help, How to play, License and Other.
public class OtherScreensTests
{
    static string TextAt(string path) { return Host.Resolve(path).GetComponent<Text>().text; }
    static bool Shown(string path) { return Host.Resolve(path).activeInHierarchy; }
    /// <summary>
    /// Builds the path of the nth news item, where Item(1) is the first item shown. The path ends
    /// in a slash so a child name can be appended, and trimming that slash gives the item itself
    /// for click and drag commands.
    /// </summary>
    static string Item(int n) { return "News.Content/info(Clone)[" + n + "]/waku/"; }

    /// <summary>A player at Home who taps these buttons.</summary>
    static Host Through(Action<PlayerData> change, params string[] buttons)
    {
        Host host = Game.AtHome(change);
        // Buttons are clicked in the order given, so a route through several screens must list
        // them in the order they are reached.
        foreach (string button in buttons) host.Execute("click " + button);
        return host;
    }

    [Fact]
    public void NewsListsImportantThenNewestHidesFutureItemsAndSavesWhatWasRead()
    {
        // The url from ServeNews is only usable while this using block holds the disposable, so
        // every step of the test stays inside it.
        using (Game.ServeNews(null, out string url))
        {
            // Ids 1 and 3 are marked read before the game starts, so of the items shown only id 2
            // can carry the new mark.
            Host host = Game.AtHomeWithNews(p => p.checkedNewsList.AddRange(new[] { "1", "3" }), url);
            host.Execute("click button.info");
            Assert.Equal("News", Engine.ActiveScene);
            // Titles come from DPCommon.GetNewsInfo, so expectations follow the served news rather
            // than fixed text. Single throws if an id is missing or repeated.
            Func<string, string> title = id => DPCommon.GetNewsInfo().list.Single(n => n.id == id).title;
            // 3 and 1 are important (3 is newer), 2 is not, 4 is not published yet.
            Assert.Equal(3, Host.Resolve("News.Content").transform.Cast<Transform>().Count(t => t.name == "info(Clone)"));
            // The title line is followed by a newline and then the date, so matching the title
            // plus a newline checks the title without fixing the date format.
            Assert.StartsWith(title("3") + "\n", TextAt(Item(1) + "tittle"));
            Assert.EndsWith(" 12:00", TextAt(Item(1) + "tittle")); // 03:00 UTC in Japan time
            Assert.StartsWith(title("1") + "\n", TextAt(Item(2) + "tittle"));
            Assert.StartsWith(title("2") + "\n", TextAt(Item(3) + "tittle"));
            Assert.Equal(MultiTextManager.GetText("nwkey01"), TextAt(Item(1) + "important"));
            // The third item holds news 2, which is not important and is unread, so it alone lacks
            // the badge and shows the new mark.
            Assert.False(Shown(Item(3) + "important"));
            Assert.False(Shown(Item(1) + "newmark"));
            Assert.True(Shown(Item(3) + "newmark"));
            // The drag runs from the first item to the second, and only its reaching the
            // pointer-up handler is checked, through the log.
            host.Execute("drag " + Item(1).TrimEnd('/') + " " + Item(2).TrimEnd('/'));
            Assert.Contains("OnPointerUp", Game.Log);

            // Opening the third item shows news 2 in the shared info panel and marks that item
            // read.
            host.Execute("click " + Item(3).TrimEnd('/'));
            Assert.Equal(title("2"), TextAt("News/UI.CommonInfo/waku/tittle"));
            Assert.False(Shown(Item(3) + "newmark"));
            PlayerPrefs.Reload();
            // The check parses the stored JSON string with JsonUtility, so it covers what was
            // saved rather than the in-memory PlayerData.
            Assert.Contains("2", JsonUtility.FromJson<PlayerData>(PlayerPrefs.GetString("save.key.PlayerData")).checkedNewsList);
            host.Execute("click News/UI.CommonInfo/waku/batsu");
            Assert.False(Shown("News/UI.CommonInfo"));
            // Going back and opening News again rebuilds the list, and the third item still lacks
            // the new mark because the read id was kept.
            host.Execute("click button.back");
            Assert.Equal("Home", Engine.ActiveScene);
            host.Execute("click button.info");
            Assert.False(Shown(Item(3) + "newmark"));
        }
    }

    [Fact]
    public void ANewsItemOpenedTwiceClosesWithOneTap()
    {
        using (Game.ServeNews(null, out string url))
        {
            Host host = Game.AtHomeWithNews(null, url);
            host.Execute("click button.info");
            // Opening, closing with Escape and reopening the same item sets up the case where one
            // tap on batsu must hide the panel.
            host.Execute("click " + Item(1).TrimEnd('/'));
            host.Execute("key Escape");
            host.Execute("click " + Item(1).TrimEnd('/'));
            // Only log text written after this point is searched, so sounds from the earlier
            // Escape are not counted. A single SE_CANCEL means the close ran once.
            int before = Game.Log.Length;
            host.Execute("click News/UI.CommonInfo/waku/batsu");
            Assert.False(Shown("News/UI.CommonInfo"));
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(Game.Log.Substring(before), "Play SE_CANCEL"));
        }
    }

    [Fact]
    public void HelpAsksForAReviewAndStartsTheTutorial()
    {
        Host host = Through(null, "button.help");
        Assert.Equal(MultiTextManager.GetText("hpkey01"), TextAt("tittle/Text"));
        // The review button must both log the store request and save reviewFlag as true. The check
        // matches the serialized text literally, so the JSON spelling matters.
        host.Execute("click button.reviews");
        Assert.Contains("[Store] RequestReview", Game.Log);
        PlayerPrefs.Reload();
        Assert.Contains("\"reviewFlag\":true", PlayerPrefs.GetString("save.key.PlayerData"));
        host.Execute("click button.tutorial");
        Assert.Equal("PlayGame", Engine.ActiveScene);
        // After the scene change the puzzle data must be twi_05_01 with its tutorialFlag set.
        PuzzleData puzzle = DataManager.getPuzzleData(true);
        Assert.Equal("twi_05_01", puzzle.puzzleId);
        Assert.True(puzzle.tutorialFlag);
    }

    [Fact]
    public void HowToPlayShowsThePageOfTheLanguage()
    {
        Host host = Through(null, "button.help", "button.howtoplay");
        // A Japanese system language picks the Japanese page and any other language picks the
        // English one, so the test holds on either machine setting.
        string page = Application.systemLanguage == SystemLanguage.Japanese ? "how_to_play.html" : "how_to_play_en.html";
        Assert.Contains("[WebView] LoadURL https://game.example/web/how_to_play/" + page, Game.Log);
        // Back from the page returns to Help and must also hide the web view.
        host.Execute("click button.back");
        Assert.Equal("Help", Engine.ActiveScene);
        Assert.Contains("[WebView] SetVisibility False", Game.Log);
    }

    [Fact]
    public void LicenseShowsTheNotices()
    {
        // The two notice blocks are checked only by their opening words.
        Host host = Through(null, "button.help", "button.leagal", "button.license");
        Assert.StartsWith("Newtonsoft.Json", TextAt("UI.LicenseContent/Scroll View/Viewport/Content/Text"));
        Assert.StartsWith(".NET", TextAt("UI.LicenseContent/Scroll View/Viewport/Content/Text2"));
        // Escape from the license content lands in Other, not Help.
        host.Execute("key Escape");
        Assert.Equal("Other", Engine.ActiveScene);
    }

    [Fact]
    public void OtherShowsTheTermsAndTheGdprNoticeAndOpensTheContactPage()
    {
        // The player gets countryRegion 99 and country DE. With them the personal button carries
        // the cmnkey15 text, and the privacy page loaded is the English notice.
        Host host = Through(p => { p.countryRegion = 99; p.country = "DE"; }, "button.help", "button.leagal");
        Assert.Equal(MultiTextManager.GetText("cmnkey15"), TextAt("button.personal/personal"));
        host.Execute("click button.contents_term");
        Assert.Contains("[WebView] LoadURL https://aww.publisher.example/aww/web/kiyaku_en.html", Game.Log);
        // Terms close with their batsu button and privacy closes with Escape, so both ways of
        // closing a web view are covered.
        host.Execute("click Other/UI.Terms/WebViewFrame/batsu");
        Assert.False(Shown("Other/UI.Terms"));
        host.Execute("click button.personal");
        Assert.Contains("[WebView] LoadURL https://aww.publisher.example/aww/web/privacy_notice_en.html", Game.Log);
        host.Execute("key Escape");
        Assert.False(Shown("Other/UI.Privacy"));
        // Contact opens an external URL rather than a web view, and only its https start is
        // checked.
        host.Execute("click button.contact");
        Assert.Contains("[OpenURL] https://", Game.Log);
        host.Execute("key Escape");
        Assert.Equal("Help", Engine.ActiveScene);
    }
}
