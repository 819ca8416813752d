/*
 * Picks the next puzzle id to hand out by a random draw from a box of candidates. The constructor
 * counts the master data once per puzzle type and boss level, and these fixed totals are the
 * denominators of every progress rate. GachaNormal and GachaBoss follow the same three steps:
 * judge a progress tier from slot and clear data, build a box of puzzle ids for that tier, then
 * draw one id uniformly. Lower tiers draw from easier puzzle types, and most boxes leave out
 * puzzles already cleared.
 */
using System.Collections.Generic;

public class PuzzleBoxData
{
    /// <summary>
    /// Normal tiers returned by JudgeNormalClearType; each selects a different mix of puzzle types
    /// in MakeNormalGachaBox.
    /// </summary>
    private enum NormalClearType
    {
        TUTORIAL = 0,
        SLOT_INI,
        LESS_THAN_75_5X5,
        LESS_THAN_50_10X10,
        LESS_THAN_100_5X5,
        LESS_THAN_25_15X15,
        LESS_THAN_50_15X15,
        LESS_THAN_100_10X10,
        NORMAL,
        SEMI_COMPLETE,
        ALL_COMPLETE
    }

    /// <summary>
    /// Boss tiers chosen by JudgeBossClearType from the share of boss puzzles cleared;
    /// MakeBossGachaBox maps each tier to boss levels.
    /// </summary>
    private enum BossClearType
    {
        TUTORIAL = 0,
        LOCK,
        LESS_THAN_20,
        LESS_THAN_50,
        LESS_THAN_80,
        LESS_THAN_100,
        NORMAL,
        SEMI_COMPLETE,
        ALL_COMPLETE
    }
    
    private List<MasterData> masterData;
    /// <summary>
    /// Totals per puzzle type from the master data, filled once by CountMasterData; Boss puzzles
    /// are split by level 1 to 4.
    /// </summary>
    private int allCount5X5;
    private int allCount10X10;
    private int allCount15X15_1;
    private int allCount15X15_2;
    private int allCount15X15_3;
    private int allCount15X15_4;
    private int allCountMidBoss;
    private int allCountBoss_1;
    private int allCountBoss_2;
    private int allCountBoss_3;
    private int allCountBoss_4;


    public PuzzleBoxData(List<MasterData> masterData)
    {
        this.masterData = masterData;
        CountMasterData(masterData);
    }

    /// <summary>
    /// Adds to the totals rather than resetting them, so it relies on being called once on freshly
    /// zeroed fields. Boss entries with a level outside 1 to 4, and any type not listed, are
    /// counted nowhere.
    /// </summary>
    private void CountMasterData(List<MasterData> masterData)
    {
        foreach (MasterData data in masterData)
        {
            switch (data.puzzleType)
            {
                case PuzzleType.VeryEasy:
                    allCount5X5 += 1;
                    break;
                case PuzzleType.Easy:
                    allCount10X10 += 1;
                    break;
                case PuzzleType.Normal:
                    allCount15X15_1 += 1;
                    break;
                case PuzzleType.Hard:
                    allCount15X15_2 += 1;
                    break;
                case PuzzleType.VeryHard:
                    allCount15X15_3 += 1;
                    break;
                case PuzzleType.ExtraHard:
                    allCount15X15_4 += 1;
                    break;
                case PuzzleType.MidBoss:
                    allCountMidBoss += 1;
                    break;
                case PuzzleType.Boss:
                    if (data.level == 1) allCountBoss_1 += 1;
                    else if (data.level == 2) allCountBoss_2 += 1;
                    else if (data.level == 3) allCountBoss_3 += 1;
                    else if (data.level == 4) allCountBoss_4 += 1;
                    break;
            }
        }
        UnityEngine.Debug.Log(string.Format("15*15:1={0} 2={1} 3={2}, 4={3}", allCount15X15_1, allCount15X15_2, allCount15X15_3, allCount15X15_4));
        UnityEngine.Debug.Log(string.Format("Boss:1={0} 2={1} 3={2}, 4={3}", allCountBoss_1, allCountBoss_2, allCountBoss_3, allCountBoss_4));

    }

    /// <summary>
    /// Example: a player past the tutorial, on a slot without firstFlag, with 14 of 20 VeryEasy
    /// puzzles cleared or set, gets 0.7, which falls to LESS_THAN_75_5X5, so the draw comes from
    /// the remaining VeryEasy puzzles.
    /// </summary>
    public string GachaNormal(PlayerData player, SlotData selectedSlot, PuzzleClearData clearData)
    {
        // クリアレベル判定
        NormalClearType type = JudgeNormalClearType(player, selectedSlot, clearData);

        // 対象のパズルの箱を生成
        List<string> box = MakeNormalGachaBox(type, player, clearData);

        // ガチャを引く
        string puzzleId = ExtractPuzzleId(box);
        return puzzleId;
    }

    /// <summary>
    /// Boss tiers depend only on clear data, so slot contents play no part in the boss draw.
    /// </summary>
    public string GachaBoss(PuzzleClearData clearData)
    {
        // クリアレベル判定
        BossClearType type = JudgeBossClearType(clearData);

        // 対象のパズルの箱を生成
        List<string> box = MakeBossGachaBox(type, clearData);

        // ガチャを引く
        string puzzleId = ExtractPuzzleId(box);
        return puzzleId;
    }

    private string ExtractPuzzleId(List<string> box)
    {
        // UnityEngine.Random.Range with int arguments excludes the upper bound, so each index from
        // 0 to Count-1 is equally likely. An empty box gives index 0, and the list indexer throws
        // ArgumentOutOfRangeException.
        string puzzleId = box[UnityEngine.Random.Range(0, box.Count)];
        return puzzleId;
    }

    
    /// <summary>
    /// Checks run in this order and the first true one decides: the completion and tutorial flags,
    /// then rate thresholds by size, then the 15-row completion check. Order matters because the
    /// thresholds overlap; a player below 75% of 5-row puzzles is also below 100%, and only the
    /// earlier check names the tier.
    /// </summary>
    private NormalClearType JudgeNormalClearType(PlayerData player, SlotData selectedSlot, PuzzleClearData clearData)
    {
        if (player.allCompleteFlag)
        {
            return NormalClearType.ALL_COMPLETE;
        }
        if (player.tutorialFlag)
        {
            return NormalClearType.TUTORIAL;
        }
        // SLOT_INI needs the selected slot's firstFlag plus any 5-row shortfall; it is tested
        // before the 75% check but builds the same VeryEasy box.
        if (selectedSlot.firstFlag && CheckRateConditionFor(5, 1f, player, clearData) == -1)
        {
            return NormalClearType.SLOT_INI;
        }
        if (CheckRateConditionFor(5, 0.75f, player, clearData) == -1)
        {
            return NormalClearType.LESS_THAN_75_5X5;
        }
        if (CheckRateConditionFor(10, 0.25f, player, clearData) == -1)
        {
            return NormalClearType.LESS_THAN_50_10X10;
        }
        if (CheckRateConditionFor(5, 1f, player, clearData) == -1)
        {
            return NormalClearType.LESS_THAN_100_5X5;
        }
        // 15-row thresholds are 5% then 95%; a rate at or above 95% moves on to the 10-row check
        // at 100%.
        if (CheckRateConditionFor(15, 0.05f, player, clearData) == -1)
        {
            return NormalClearType.LESS_THAN_25_15X15;
        }
        if (CheckRateConditionFor(15, 0.95f, player, clearData) == -1)
        {
            return NormalClearType.LESS_THAN_50_15X15;
        }
        if (CheckRateConditionFor(10, 1f, player, clearData) == -1)
        {
            return NormalClearType.LESS_THAN_100_10X10;
        }
        if (!CheckCompleteExceptLevel4(player ,clearData))
        {
            return NormalClearType.NORMAL;
        }
        return NormalClearType.SEMI_COMPLETE;

    }

    /// <summary>
    /// Adds two sources: set slots whose puzzleSize equals the size, and clear records whose master
    /// rowLength equals it, skipping MidBoss and Boss in both. Each clear record needs a "puzzleId"
    /// key, or the dictionary indexer throws KeyNotFoundException.
    /// </summary>
    private int CountClearAndSelectedPuzzle(int puzzleSize, PlayerData player, PuzzleClearData clearData)
    {
        int num = 0;
        // スロットにセットされているピースを判定
        foreach (SlotData setData in player.SlotItems())
        {
            if ((setData.puzzleType == PuzzleType.MidBoss) || (setData.puzzleType == PuzzleType.Boss))
            {
                continue;
            }
            if (setData.puzzleSize == puzzleSize && setData.setFlag)
            {
                num++;
            }
        }

        // クリアデータをに保存されているピースを判定
        foreach (Dictionary<string, string> clearMasterData in clearData.getClearDataList())
        {
            MasterData master = MasterLoader.FindMasterDataByPuzzleId(masterData, clearMasterData["puzzleId"]);
            if ((master.puzzleType == PuzzleType.MidBoss) || (master.puzzleType == PuzzleType.Boss))
            {
                continue;
            }

            if (puzzleSize == master.rowLength)
            {
                num++;
            }
        }

        return num;
    }

    /// <summary>
    /// Uses the same two sources as CountClearAndSelectedPuzzle, but counts MidBoss only, with no
    /// size filter.
    /// </summary>
    private int CountMidBossClearAndSelectedPuzzle(PlayerData player, PuzzleClearData clearData)
    {
        int num = 0;
        // スロットにセットされているピースを判定
        foreach (SlotData setData in player.SlotItems())
        {
            if ((setData.puzzleType == PuzzleType.MidBoss) && setData.setFlag)
            {
                num++;
            }
        }

        // クリアデータをに保存されているピースを判定
        foreach (Dictionary<string, string> clearMasterData in clearData.getClearDataList())
        {
            MasterData master = MasterLoader.FindMasterDataByPuzzleId(masterData, clearMasterData["puzzleId"]);
            PuzzleType type = master.puzzleType;
            
            if (type == PuzzleType.MidBoss)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Returns -1, 0 or 1 as the counted share is below, exactly equal to or above compRate.
    /// Example: 3 of 12 10-row puzzles gives 0.25, which equals 0.25 and returns 0, so only 2 or
    /// fewer meet the -1 condition. Sizes other than 5, 10 and 15 leave allNum at 0; float division
    /// then yields Infinity or NaN, and both end at 1.
    /// </summary>
    private int CheckRateConditionFor(int puzzleSize, float compRate, PlayerData player, PuzzleClearData clearData)
    {
        int clearAndSelectedNum = CountClearAndSelectedPuzzle(puzzleSize, player, clearData);
        int allNum = 0;
        if (puzzleSize == 5)
        {
            allNum = allCount5X5;
        }
        else if (puzzleSize == 10)
        {
            allNum = allCount10X10;
        }
        else if (puzzleSize == 15)
        {
            // The 15-row total sums all four 15X15 counts, which come from types Normal through
            // ExtraHard.
            allNum = allCount15X15_1 + allCount15X15_2 + allCount15X15_3 + allCount15X15_4;
        }
        float nowRate = ((float) clearAndSelectedNum) / allNum;
        if (nowRate == compRate)
        {
            return 0;
        }
        if (nowRate < compRate)
        {
            return -1;
        }

        return 1;
    }

    /// <summary>
    /// True once the counted 15-row and MidBoss pieces reach the totals of Normal, Hard, VeryHard
    /// and MidBoss; allCount15X15_4 stays out of allNum. Counted pieces are matched by rowLength,
    /// so the left side is not limited to those three types.
    /// </summary>
    private bool CheckCompleteExceptLevel4(PlayerData player, PuzzleClearData clearData)
    {
        int clearAndSelectedNum = CountClearAndSelectedPuzzle(15, player, clearData);
        clearAndSelectedNum += CountMidBossClearAndSelectedPuzzle(player, clearData);

        int allNum = allCount15X15_1 + allCount15X15_2 + allCount15X15_3 + allCountMidBoss;
        
        if (clearAndSelectedNum >= allNum)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each tier pools one or more per-type boxes with AddRange, so each puzzle's chance is one
    /// over the pooled size. TUTORIAL always yields the single fixed id below, without checking
    /// clear data or slots.
    /// </summary>
    private List<string> MakeNormalGachaBox(NormalClearType type, PlayerData player, PuzzleClearData clearData)
    {
        List<string> box = new List<string>();
        switch (type)
        {
            case NormalClearType.TUTORIAL:
                box.Add("twi_05_01");
                break;
        
            case NormalClearType.SLOT_INI:
                box = MakeGachaBox(PuzzleType.VeryEasy, player, clearData);
                break;
            case NormalClearType.LESS_THAN_75_5X5:
                box = MakeGachaBox(PuzzleType.VeryEasy, player, clearData);
                break;
            case NormalClearType.LESS_THAN_50_10X10:
                box = MakeGachaBox(PuzzleType.VeryEasy, player, clearData);
                box.AddRange(MakeGachaBox(PuzzleType.Easy, player, clearData));
                break;
            case NormalClearType.LESS_THAN_100_5X5:
                box = MakeGachaBox(PuzzleType.VeryEasy, player, clearData);
                break;
            case NormalClearType.LESS_THAN_25_15X15:
                box = MakeGachaBox(PuzzleType.Easy, player, clearData);
                box.AddRange(MakeGachaBox(PuzzleType.Normal, player, clearData));
                break;
            case NormalClearType.LESS_THAN_50_15X15:
                box = MakeGachaBox(PuzzleType.Easy, player, clearData);
                box.AddRange(MakeGachaBox(PuzzleType.Normal, player, clearData));
                box.AddRange(MakeGachaBox(PuzzleType.Hard, player, clearData));
                box.AddRange(MakeGachaBox(PuzzleType.MidBoss, player, clearData));
                break;
            case NormalClearType.LESS_THAN_100_10X10:
                box = MakeGachaBox(PuzzleType.Easy, player, clearData);
                break;
            case NormalClearType.NORMAL:
                box = MakeGachaBox(PuzzleType.Normal, player, clearData);
                box.AddRange(MakeGachaBox(PuzzleType.Hard, player, clearData));
                box.AddRange(MakeGachaBox(PuzzleType.VeryHard, player, clearData));
                box.AddRange(MakeGachaBox(PuzzleType.MidBoss, player, clearData));
                break;
            
            case NormalClearType.SEMI_COMPLETE:
                box = MakeGachaBox(PuzzleType.ExtraHard, player, clearData);
                break;
            
            case NormalClearType.ALL_COMPLETE:
                box = MakeGachaBoxAllComplete(player);
                break;
        }
        
        return box;
    }

    /// <summary>
    /// Keeps puzzles of the given type, in masterData order, that are neither in clear data nor set
    /// on a slot; returns an empty list when all are done.
    /// </summary>
    private List<string> MakeGachaBox(PuzzleType type, PlayerData player, PuzzleClearData clearData)
    {
        // ボックスに入れるパズルを選出
        List<string> box = new List<string>();
        foreach (MasterData data in masterData)
        {
            if (data.puzzleType == type)
            {
                // クリア済みに含まれていたら除外
                if (clearData.CheckClear(data.puzzleId)) {
                    continue;
                }

                // 今回引いたパズルが含まれていたら除外
                if (player.CheckSetOnSlot(data.puzzleId))
                {
                    continue;
                }
                
                box.Add(data.puzzleId);
            }
        }

        return box;
    }

    /// <summary>
    /// Ignores type and clear state, so after full completion every master puzzle, Boss and MidBoss
    /// included, can be drawn again unless it sits on a slot.
    /// </summary>
    private List<string> MakeGachaBoxAllComplete(PlayerData player)
    {
        // ボックスに入れるパズルを選出
        List<string> box = new List<string>();
        foreach (MasterData data in masterData)
        {
            // 今回引いたパズルが含まれていたら除外
            if (player.CheckSetOnSlot(data.puzzleId))
            {
                continue;
            }
            
            box.Add(data.puzzleId);
        }

        return box;
    }

    
    /// <summary>
    /// Uses only cleared boss puzzles. Example: 40 boss puzzles with 10 cleared gives 0.25, not
    /// below 0.2 but below 0.5, so LESS_THAN_50. From 80% on, the tier depends on whether every
    /// level-1 boss is cleared, then on whether levels 1 to 3 all are.
    /// </summary>
    private BossClearType JudgeBossClearType(PuzzleClearData clearData)
    {
        if (CheckBossAllRateConditionFor(0.2f, clearData))
        {
            return BossClearType.LESS_THAN_20;
        }
        if (CheckBossAllRateConditionFor(0.5f, clearData))
        {
            return BossClearType.LESS_THAN_50;
        }
        if (CheckBossAllRateConditionFor(0.8f, clearData))
        {
            return BossClearType.LESS_THAN_80;
        }
        if (CheckBossRateConditionFor(1, 1f, clearData))
        {
            return BossClearType.LESS_THAN_100;
        }
        if (!CheckBossCompleteExceptLevel4(clearData))
        {
            return BossClearType.NORMAL;
        }
        return BossClearType.SEMI_COMPLETE;

    }
    
    /// <summary>
    /// Counts clear records whose master is a Boss at this level; slot contents are not consulted.
    /// </summary>
    private int CountBossClearAndSelectedPuzzle(int puzzleLevel, PuzzleClearData clearData)
    {
        int num = 0;

        // クリアデータをに保存されているピースを判定
        foreach (Dictionary<string, string> clearMasterData in clearData.getClearDataList())
        {
            MasterData master = MasterLoader.FindMasterDataByPuzzleId(masterData, clearMasterData["puzzleId"]);

            var type = master.puzzleType;
            
            if (type != PuzzleType.Boss)
            {
                continue;
            }

            if (puzzleLevel == master.level)
            {
                num++;
            }
        }
        return num;
    }
    
    /// <summary>
    /// True when cleared bosses across all four levels are strictly below compRate of all boss
    /// puzzles; an equal share returns false.
    /// </summary>
    private bool CheckBossAllRateConditionFor(float compRate, PuzzleClearData clearData)
    {
        int clearAndSelectedNum = CountBossClearAndSelectedPuzzle(1, clearData);
        clearAndSelectedNum += CountBossClearAndSelectedPuzzle(2, clearData);
        clearAndSelectedNum += CountBossClearAndSelectedPuzzle(3, clearData);
        clearAndSelectedNum += CountBossClearAndSelectedPuzzle(4, clearData);

        int allNum = allCountBoss_1 + allCountBoss_2 + allCountBoss_3 + allCountBoss_4;
        float nowRate = ((float)clearAndSelectedNum) / allNum;

        if (nowRate < compRate)
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Levels outside 1 to 4 keep allNum at 0, so the rate is Infinity or NaN and the result is
    /// false.
    /// </summary>
    private bool CheckBossRateConditionFor(int puzzleLevel, float compRate, PuzzleClearData clearData)
    {
        int clearAndSelectedNum = CountBossClearAndSelectedPuzzle(puzzleLevel, clearData);
        int allNum = 0;
        if (puzzleLevel == 1)
        {
            allNum = allCountBoss_1;
        }
        else if (puzzleLevel == 2)
        {
            allNum = allCountBoss_2;
        }
        else if (puzzleLevel == 3)
        {
            allNum = allCountBoss_3;
        }
        else if (puzzleLevel == 4)
        {
            allNum = allCountBoss_4;
        }
        
        float nowRate = ((float) clearAndSelectedNum) / allNum;
        
        if (nowRate < compRate)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Measures cleared level-1 to level-3 bosses against those levels' totals; level-4 bosses are
    /// left out of both sides.
    /// </summary>
    private bool CheckBossCompleteExceptLevel4(PuzzleClearData clearData)
    {
        int clearAndSelectedNum = CountBossClearAndSelectedPuzzle(1, clearData);
        clearAndSelectedNum += CountBossClearAndSelectedPuzzle(2, clearData);
        clearAndSelectedNum += CountBossClearAndSelectedPuzzle(3, clearData);
        int allNum = allCountBoss_1 + allCountBoss_2 + allCountBoss_3;
           
        var rate = ((float) clearAndSelectedNum) / allNum;
        if (rate >= 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Tiers up to 80% widen the box level by level; LESS_THAN_100 goes back to level 1 alone,
    /// NORMAL uses levels 2 and 3, and SEMI_COMPLETE level 4. Any other value returns the empty
    /// list, and ExtractPuzzleId throws when drawing from it.
    /// </summary>
    private List<string> MakeBossGachaBox(BossClearType type, PuzzleClearData clearData)
    {
        List<string> box = new List<string>();
        switch (type)
        {
            case BossClearType.LESS_THAN_20:
                box = MakeBossGachaBox(1, clearData);
                break;
            case BossClearType.LESS_THAN_50:
                box = MakeBossGachaBox(1, clearData);
                box.AddRange(MakeBossGachaBox(2, clearData));
                break;
            case BossClearType.LESS_THAN_80:
                box = MakeBossGachaBox(1, clearData);
                box.AddRange(MakeBossGachaBox(2, clearData));
                box.AddRange(MakeBossGachaBox(3, clearData));
                break;
            case BossClearType.LESS_THAN_100:
                box = MakeBossGachaBox(1, clearData);
                break;
            case BossClearType.NORMAL:
                box = MakeBossGachaBox(2, clearData);
                box.AddRange(MakeBossGachaBox(3, clearData));
                break;
            case BossClearType.SEMI_COMPLETE:
                box = MakeBossGachaBox(4, clearData);
                break;
        }
        
        return box;
    }

    /// <summary>
    /// Only cleared status filters here; boss puzzles currently on a slot stay in the box.
    /// </summary>
    private List<string> MakeBossGachaBox(int puzzleLevel, PuzzleClearData clearData)
    {
        // ボックスに入れるパズルを選出
        List<string> box = new List<string>();
        foreach (MasterData data in masterData)
        {
            if (data.puzzleType == PuzzleType.Boss)
            {
                // クリア済みに含まれていたら除外
                if (clearData.CheckClear(data.puzzleId))
                {
                    continue;
                }

                // レベルが違えば除外
                if (data.level != puzzleLevel)
                {
                    continue;
                }

                box.Add(data.puzzleId);
            }
        }

        return box;
        
    }


    
    /// <summary>
    /// Builds a one-line progress summary of counted over total for each size, for MidBoss and for
    /// all boss levels; it only reads state and changes nothing.
    /// </summary>
    public string GetDebugString(PlayerData player, PuzzleClearData clearData)
    {
        int m5 = CountClearAndSelectedPuzzle(5, player, clearData);
        int m10 = CountClearAndSelectedPuzzle(10, player, clearData);
        int m15 = CountClearAndSelectedPuzzle(15, player, clearData);
        
        int mmB = CountMidBossClearAndSelectedPuzzle(player, clearData);

        int boB = CountBossClearAndSelectedPuzzle(1, clearData) +  CountBossClearAndSelectedPuzzle(2, clearData) + 
                         CountBossClearAndSelectedPuzzle(3, clearData) + CountBossClearAndSelectedPuzzle(4, clearData);

        int bo = allCountBoss_1 + allCountBoss_2 + allCountBoss_3 + allCountBoss_4;
        
        string str = string.Format("size5 = {0}/{1}, size10 = {2}/{3}, size15 = {4}/{5}, sizeMid = {6}/{7}, boss = {8}/{9}", 
            m5, allCount5X5, m10, allCount10X10, m15, allCount15X15_1 + allCount15X15_2 + allCount15X15_3 + allCount15X15_4, 
            mmB, allCountMidBoss, boB, bo);

        
        return str;
    }
}
