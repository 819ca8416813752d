// プレイ画面で鳴らすサウンドのキー(名前がsoundManagerのキー)
public class SoundDataInGame
{
    public enum Force
    {
        /// <summary>
        /// Implicit values run from SE_CANCEL at 0 to BG_NORMAL_01 at 4.
        /// </summary>
        SE_CANCEL,
        SE_PAUSE,
        SE_TAP,
        BG_BOSS_01,
        BG_NORMAL_01,
    }
}
