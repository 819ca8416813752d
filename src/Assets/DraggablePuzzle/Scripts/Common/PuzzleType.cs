// パズル種別(SlotDataにintで保存されるので順序を変えないこと)
public enum PuzzleType
{
    /// <summary>
    /// VeryEasy is saved as 0, each next member is one higher, and Boss is 7.
    /// </summary>
    VeryEasy,
    Easy,
    Normal,
    Hard,
    VeryHard,
    ExtraHard,
    MidBoss,
    Boss,
}
