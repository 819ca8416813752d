/*
 * Opens a tweet intent whose text is the puzzle's title plus a hashtag. The Japanese title is used
 * only when the DPCommon language is exactly "Japanese"; otherwise the English title is used.
 */
using System;
using UnityEngine;

/// <summary>
/// SNSシェア
///
/// パズルの題名をつけて、SNSの投稿画面を開く
/// </summary>
public class ShareManager : MonoBehaviour
{
    private const string SHARE_URL = "https://twitter.com/intent/tweet?text=";
    private const string HASH_TAG = "#DraggablePuzzle";

    public void ClickShareAction(string puzzleId)
    {
        MasterData masterData = MasterLoader.getInstance().GetMasterDataByPuzzleId(puzzleId);
        string title = DPCommon.getInstance().dpcLanguage.Equals("Japanese") ? masterData.title : masterData.titleEn;
        Application.OpenURL(SHARE_URL + Uri.EscapeDataString(title + " " + HASH_TAG));
    }
}
