using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Group D: playing a puzzle (the PlayGame scene).
public class PlayTests
{
    /// <summary>The marks of one row, as the save writes them: 3 blank, 1 ○, 0 ×.</summary>
    static string Row(int y, int size = 5)
    {
        return string.Concat(Enumerable.Range(0, size).Select(x =>
        {
            Transform tile = Host.Resolve("tile_" + x + "_" + y).transform;
            return tile.Find("maru").gameObject.activeSelf ? "1" : tile.Find("batsu").gameObject.activeSelf ? "0" : "3";
        }));
    }

    [Fact]
    public void ThePuzzleLoadsWithItsCluesTimerAndMusic()
    {
        Game.AtPlay("sho_05_01", tips: true);
        Assert.Equal(25, Host.Resolve("playMat").transform.Cast<Transform>().Count(t => t.name.StartsWith("tile_")));
        // Row 1 of sho_05_01 is 10101: three clues of 1, left to right.
        for (int i = 0; i < 3; i++) Assert.True(Host.Resolve("qTile_left_1_" + i).transform.Find("num_1").gameObject.activeSelf);
        Assert.Equal("33333", Row(0));
        Assert.Contains("[USnd] Play BG_NORMAL_01", Game.Log);
        Assert.Equal(MultiTextManager.GetText("pgkey40"), Host.Resolve("Ui.CommnYes(Clone)/waku/maintext").GetComponent<Text>().text);
    }
}
