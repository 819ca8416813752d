// パズルのテーマ(マスターのジャンルID action ～ doracura)
public enum PuzzleTheme
{
    /// <summary>
    /// Action is 0, each later member is one higher, and the last is 9.
    /// </summary>
    Action,
    Shooting,
    Thought,
    Sports,
    Adventure,
    Gradius,
    Parodius,
    Bomber,
    Tokimemo,
    Doracura,
}
