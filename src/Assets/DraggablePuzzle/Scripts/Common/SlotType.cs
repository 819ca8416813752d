// スロット種別(PuzzleDataにintで保存されるので順序を変えないこと)
public enum SlotType
{
    /// <summary>
    /// MainSlot is saved as 0, Slot1 to Slot3 as 1 to 3, and BossSlot as 4.
    /// </summary>
    MainSlot,
    Slot1,
    Slot2,
    Slot3,
    BossSlot,
}
