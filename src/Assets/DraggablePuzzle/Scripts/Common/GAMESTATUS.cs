// プレイ画面の状態
public enum GAMESTATUS
{
    /// <summary>
    /// Implicit values: PLAY_TEST is 0, and each later member is one higher.
    /// </summary>
    PLAY_TEST,
    LOADING,
    PLAY_GAME,
    INIT_RESULT,
    PLAY_RESULT,
}
