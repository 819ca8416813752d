/*
 * Holds one puzzle row from the master file, built by MasterLoader.LoadMaster, with every field
 * readonly. The constructor copies the given values and derives three more: puzzleType from the
 * mid-boss and boss flags, bossOrder from the numeric tail of puzzleId, and bufferFlg from its
 * flag or the rate. GetPuzzleTheme turns genreId into a PuzzleTheme and throws DPCLogicalException
 * for a value it does not know.
 */
using UnityEngine;
using System;


/// <summary>
/// Master.csvからパースされるデータクラス
/// </summary>
public class MasterData
{
    // ID
    public readonly int uniqId;
    public readonly string genreId;
    public readonly string puzzleId;

    // 断ピース行のながさ
    public readonly int rowLength;

    // 断ピース列の長さ
    public readonly int colLength;

    // 断ピース数
    public readonly int level;

    public readonly int rate;

    // パズルタイトル
    public readonly string title;

    // 英語表記パズルタイトル
    public readonly string titleEn;

    // 同じテーマ内の順序比較に使う値、指定がなければ0
    public readonly int genreOrder;

    // クリア後に表示されるIPタイトル
    public readonly string ipTitle;
    public readonly string ipTitleEn;

    // クリア後に表示されるIP解説
    public readonly string ipInfo;
    public readonly string ipInfoEn;

    // パズル種別
    public readonly PuzzleType puzzleType;

    // ボスの場合の番号
    public readonly int bossOrder;

    // オマケ
    public readonly bool bufferFlg;

    public MasterData(int uniqId, string genreId, string puzzleId, int rowLength,
        int colLength, int level, int rate, string title, string titleEn, int genreOrder,
        string ipTitle, string ipTitleEn, string ipInfo, string ipInfoEn, int midBossFlg, int bossFlg, int bufferFlg)
    {
        this.uniqId = uniqId;
        this.genreId = genreId;
        this.puzzleId = puzzleId;
        this.rowLength = rowLength;
        this.colLength = colLength;
        this.level = level;
        this.rate = rate;
        this.title = title;
        this.titleEn = titleEn;
        this.genreOrder = genreOrder;
        this.ipTitle = ipTitle;
        this.ipTitleEn = ipTitleEn;
        this.ipInfo = ipInfo;
        this.ipInfoEn = ipInfoEn;
        // puzzleType must be assigned before the next line, because MakeBossOrder is passed this
        // field.
        this.puzzleType = this.MakePuzzleType(rowLength, colLength, level, midBossFlg, bossFlg);
        this.bossOrder = this.MakeBossOrder(puzzleId, puzzleType);

        // True for a bufferFlg of 1 or any rate of 11 or more. For example, rate 11 with flag 0
        // gives true, and rate 10 with flag 0 gives false.
        if (bufferFlg == 1 || rate >= 11)
        {
            this.bufferFlg = true;
        }
        else
        {
            this.bufferFlg = false;
        }
    }

    /**
     *  パズル種別を作る
     */
    private PuzzleType MakePuzzleType(int rowLength, int colLength, int level, int midBossFlg, int bossFlg)
    {
        // MIDBOSS
        if (midBossFlg == 1)
        {
            // The mid-boss flag is checked first, so a row with both flags at 1 becomes MidBoss;
            // any flag value other than 1 counts as unset.
            return PuzzleType.MidBoss;
        }

        // BOSS
        if (bossFlg == 1)
        {
            return PuzzleType.Boss;
        }

        // それ以外はNormal
        return PuzzleType.Normal;
    }

    /// <summary>
    /// Only MidBoss and Boss get an order, taken from the last '_' segment of puzzleId, so
    /// "x_boss_3" gives 3. A non-numeric tail, or a Normal puzzle, gives 0, and an id without '_'
    /// is parsed whole.
    /// </summary>
    private int MakeBossOrder(string puzzleId, PuzzleType puzzleType)
    {
        if (puzzleType == PuzzleType.MidBoss || puzzleType == PuzzleType.Boss)
        {
            var arr = puzzleId.Split('_');
            int lastIndex = arr.Length - 1;
            int order;
            if (Int32.TryParse(arr[lastIndex], out order))
            {
                return order;
            }
        }
        return 0;
    }

    /// <summary>
    /// Uses the same string-to-theme mapping as MasterLoader.StringToPuzzleTheme, with the same
    /// exception for unknown values.
    /// </summary>
    public PuzzleTheme GetPuzzleTheme()
    {
        switch (this.genreId)
        {
            case "action":
                return PuzzleTheme.Action;
            case "shooting":
                return PuzzleTheme.Shooting;
            case "thought":
                return PuzzleTheme.Thought;
            case "sports":
                return PuzzleTheme.Sports;
            case "adventure":
                return PuzzleTheme.Adventure;
            case "gradius":
                return PuzzleTheme.Gradius;
            case "parodius":
                return PuzzleTheme.Parodius;
            case "bomber":
                return PuzzleTheme.Bomber;
            case "tokimemo":
                return PuzzleTheme.Tokimemo;
            case "doracura":
                return PuzzleTheme.Doracura;
            default:
                throw new DPCLogicalException(string.Format("Invalid genreId = {0}", genreId));
        }
    }
}
