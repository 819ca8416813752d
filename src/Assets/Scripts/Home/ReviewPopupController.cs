/*
 * Shows a yes/no popup through DPCommon, and the static isShowMe flag marks it as open. Yes saves
 * reviewFlag in the player data, asks ReviewManager for a review and then closes. Either answer
 * ends in Close.
 */
using UnityEngine;

/// <summary>
/// レビュー依頼ポップアップ
///
/// 「はい」でストアのレビュー画面を開き、評価済みとして保存する。閉じたらonCloseを呼ぶ。
/// 表示中はisShowMeがtrue(ホームのバックキーは効かない)。
/// </summary>
public class ReviewPopupController : MonoBehaviour
{
    public static bool isShowMe = false;

    private System.Action onClose;

    /// <summary>
    /// レビュー依頼ポップアップを表示する
    /// </summary>
    public void ShowReviewPopupu(System.Action onClose)
    {
        this.onClose = onClose;
        isShowMe = true;
        DPCommon.getInstance().ShowPopupYesNo(MultiTextManager.GetText("hmkey41"), true, PushReviewAction, Close);
    }

    // 評価する
    private void PushReviewAction()
    {
        PlayerData player = DataManager.getPlayerData(true);
        player.reviewFlag = true;
        DataManager.SaveData(player);
        ReviewManager.Instance.RequestReview();
        Close();
    }

    private void Close()
    {
        isShowMe = false;
        // The callback may be null; in that case Close only clears the flag.
        if (onClose != null)
        {
            onClose();
        }
    }
}
