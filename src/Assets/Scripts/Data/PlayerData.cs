/*
 * Holds one player's saved state: consent and country settings, tutorial and completion flags,
 * five puzzle slots, the next boss time and the checked news list. It is marked Serializable so it
 * can be written out as a whole. Slots are reached by field, by slot number or type, or in fixed
 * order through SlotItems, which the search helpers walk. SetClearState and DeleteSlotData find
 * the slot holding a puzzle and free it; for a boss puzzle before full completion they also start
 * a four-hour countdown. Dates are kept as "yyyy-MM-dd HH:mm:ss" strings and converted on get and
 * set.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerData
{
    public bool agreeFlag;
    public string agreeDate;
    public int countryRegion;
    public string country;
    public bool privacyAgreeFlag;
    public bool tutorialFlag;
    public SlotData mainSlot;
    public SlotData slot1;
    public SlotData slot2;
    public SlotData slot3;
    public SlotData bossSlot;
    public bool allCompleteFlag;
    public string nextBossDateTime;
    public bool bossCountDownFlag;
    public List<string> checkedNewsList;
    public bool reviewFlag;
    /// <summary>
    /// Only the boss slot is built with true; the other four slots get false. agreeDate and
    /// nextBossDateTime stay null here, which their getters treat as unset.
    /// </summary>
    public PlayerData(bool tutorialFlag = true, bool allCompleteFlag = false, bool agreeFlag = false)
    {
        this.agreeFlag = agreeFlag;
        this.country = string.Empty;
        this.privacyAgreeFlag = false;
        this.tutorialFlag = tutorialFlag;
        this.mainSlot = new SlotData(false);
        this.slot1 = new SlotData(false);
        this.slot2 = new SlotData(false);
        this.slot3 = new SlotData(false);
        this.bossSlot = new SlotData(true);
        this.allCompleteFlag = allCompleteFlag;
        this.bossCountDownFlag = false;
        this.checkedNewsList = new List<string>();
        this.reviewFlag = false;
    }
    
    /// <summary>
    /// Frees the slot holding puzzleId and returns it, and throws if no set slot holds it. Any
    /// clear also ends the tutorial. Example: a Boss clear at 10:00 with allCompleteFlag false
    /// stores 14:00 as nextBossDateTime and sets bossCountDownFlag.
    /// </summary>
    public SlotData SetClearState(string puzzleId, PuzzleType type)
    {
        // ピースのデータをクリア状態に設定する
        SlotData slot = FindSlotDataByPuzzleId(puzzleId);

        // チュートリアルのクリア扱い
        if (tutorialFlag)
        {
            tutorialFlag = false;
        }

        if ((type == PuzzleType.Boss) && !allCompleteFlag)
        {
            DateTime current = DateUtil.GetCurrentDateTime();
            TimeSpan ts = new TimeSpan(4, 0, 0);
            this.setNextBossDateTime(current + ts);
            bossCountDownFlag = true;
            slot.setFlag = false;
            slot.playFlag = false;
        }
        else
        {
            slot.setFlag = false;
            slot.playFlag = false;
        }

        return slot;
    }

    /// <summary>
    /// Releases the slot and starts the boss countdown just as SetClearState does, but leaves
    /// tutorialFlag unchanged.
    /// </summary>
    public SlotData DeleteSlotData(string puzzleId, PuzzleType type)
    {
        // ピースのデータをクリア状態に設定する
        SlotData slot = FindSlotDataByPuzzleId(puzzleId);

        if ((type == PuzzleType.Boss) && !allCompleteFlag)
        {
            DateTime current = DateUtil.GetCurrentDateTime();
            TimeSpan ts = new TimeSpan(4, 0, 0);
            this.setNextBossDateTime(current + ts);
            bossCountDownFlag = true;
            slot.setFlag = false;
            slot.playFlag = false;
        }
        else
        {
            slot.setFlag = false;
            slot.playFlag = false;
        }

        return slot;
    }

    public System.DateTime getNextBossDateTime()
    {
        // An unset value returns the current time from DateUtil rather than a past or future time.
        if ((nextBossDateTime == null) || (this.nextBossDateTime.Equals(string.Empty)))
        {
            return DateUtil.GetCurrentDateTime();
        }
        else
        {
            // Parses the string written by setNextBossDateTime; DateTime.Parse throws
            // FormatException on text it can't read.
            return System.DateTime.Parse(this.nextBossDateTime);
        }
    }

    public void setNextBossDateTime(System.DateTime nextBossDateTime)
    {
        this.nextBossDateTime = nextBossDateTime.ToString("yyyy-MM-dd HH:mm:ss");
    }

    public System.DateTime GetAgreeDate()
    {
        // A null or empty agreeDate returns the fixed fallback parsed below instead of throwing.
        if ((agreeDate == null) || (this.agreeDate.Equals(string.Empty)))
        {
            return System.DateTime.Parse("2000-01-01 00:00:00");
        }
        else
        {
            return System.DateTime.Parse(this.agreeDate);
        }
    }

    public void SetAgreeDate(System.DateTime agreeDateTime)
    {
        this.agreeDate = agreeDateTime.ToString("yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>
    /// Yields the slots in a fixed order (main, 1, 2, 3, boss); the searches below return the first
    /// match in this order.
    /// </summary>
    public IEnumerable<SlotData> SlotItems()
    {
        yield return mainSlot;
        yield return slot1;
        yield return slot2;
        yield return slot3;
        yield return bossSlot;
    }

    // スロットにセットされているかどうか
    public bool CheckSetOnSlot(string puzzleId)
    {
        // Needs both a matching id and setFlag, so a slot that still names a freed puzzle doesn't
        // count.
        foreach (SlotData data in SlotItems())
        {
            if (puzzleId.Equals(data.puzzleId) && data.setFlag)
            {
                return true;
            }
        }
        return false;
    }

    public SlotData GetSlotData(int slotNo)
    {
        SlotType type = GetSlotTypeFrom(slotNo);
        return GetSlotData(type);
    }

    public SlotData GetSlotData(SlotType type)
    {
        SlotData slotData = null;
        switch (type)
        {
            case SlotType.Slot1:
                slotData = slot1;
                break;
            case SlotType.Slot2:
                slotData = slot2;
                break;
            case SlotType.Slot3:
                slotData = slot3;
                break;
            case SlotType.MainSlot:
                slotData = mainSlot;
                break;
            case SlotType.BossSlot:
                slotData = bossSlot;
                break;
        }
        return slotData;
    }

    /// <summary>
    /// Values 0 to 3 map to MainSlot, Slot1, Slot2 and Slot3; 4 and any other number, such as -1 or
    /// 9, map to BossSlot.
    /// </summary>
    public SlotType GetSlotTypeFrom(int slotNo)
    {
        switch (slotNo)
        {
            case 0:
                return SlotType.MainSlot;
            case 1:
                return SlotType.Slot1;
            case 2:
                return SlotType.Slot2;
            case 3:
                return SlotType.Slot3;
            case 4:
            default:
                return SlotType.BossSlot;
        }
    }
    
    /// <summary>
    /// puzzleId must be non-null, since Equals is called on it. Returns the first set slot in
    /// SlotItems order that holds the id, else throws DPCLogicalException.
    /// </summary>
    private SlotData FindSlotDataByPuzzleId(string puzzleId)
    {
        foreach (SlotData data in SlotItems())
        {
            if (data.setFlag && puzzleId.Equals(data.puzzleId))
            {
                return data; 
            }
        }
        throw new DPCLogicalException("Not Found Set SlotData!! puzzleId:" + puzzleId);
    }
}
