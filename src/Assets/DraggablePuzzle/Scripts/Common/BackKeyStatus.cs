// バックキーの状態(backKeyManager.setBackKeyStatusに渡す値)
public static class BackKeyStatus
{
    /// <summary>
    /// Values skip 3 between Pause (2) and Absober (4).
    /// </summary>
    public const int PlayGameTest = 0;
    public const int PlayGameCommon = 1;
    public const int Pause = 2;
    public const int Absober = 4;
}
