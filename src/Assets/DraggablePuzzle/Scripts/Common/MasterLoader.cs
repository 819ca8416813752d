/*
 * Loads the tab-separated puzzle master from a Resources text asset into a lazily created
 * singleton and answers queries over that in-memory list. getInstance parses every line into
 * MasterData, dropping rows whose fifth column is 0 or less, and the private list is never
 * reloaded afterwards. getMasterDataList filters by boss type and the bufferFlg marker.
 * GetMasterDataListByPuzzleTheme narrows that result to one genre and sorts it by genreOrder. The
 * lookup methods throw DPCLogicalException instead of returning null. PuzzleThemeToString and
 * StringToPuzzleTheme translate between the enum and the genreId strings stored in the file.
 */
using System.IO;
using UnityEngine;
using System;
using System.Collections.Generic;

// マスターローダ
//
// マスターの元になるタブ区切りのテキストデータを、Resourcesから読み込む。
public class MasterLoader {

    // シングルトンインスタンス
    private static MasterLoader _instance;

    // パズルマスター
    private List<MasterData> _masterData;

    private MasterLoader()
    {
    }

    // インスタンス取得
    public static MasterLoader getInstance()
    {
        // LoadMaster runs before _instance is set, so a load that throws leaves it null and the
        // next call tries again.
        if (_instance == null)
        {
            MasterLoader instance = new MasterLoader();
            instance.LoadMaster();
            _instance = instance;
        }
        return _instance;
    }

    /// <summary>
    /// マスターをローカルから読み込んでくる。
    /// </summary>
    private void LoadMaster()
    {
        // Resources.Load returns null for a missing asset, and the next line then throws
        // NullReferenceException.
        TextAsset masterFileTxt = Resources.Load ("Master/dpc_puzzle_mst_20180719") as TextAsset;
        StringReader reader = new StringReader(masterFileTxt.text);
        _masterData = new List<MasterData>();

        // Reads to the end of the text, one line per row. Each line needs at least 15
        // tab-separated columns; a shorter or blank line throws IndexOutOfRangeException, and a
        // non-integer in a parsed column throws FormatException.
        while (reader.Peek() > -1)
        {
            string line = reader.ReadLine();
            string[] col = line.Split('\t');

            // 5列目の値が0以下になっているデータは、非表示にするために読み込まない。
            int h_flg = int.Parse(col[4]);
            // Rows whose fifth column is 0 or less, e.g. 0 or -1, never enter _masterData, so no
            // query can return them.
            if ( h_flg > 0)
            {
                MasterData data = new MasterData(uniqId: int.Parse(col[0]),
                                                 genreId: col[1],
                                                 puzzleId: col[2],
                                                 rowLength: int.Parse(col[3]),
                                                 colLength: int.Parse(col[3]),
                                                 level: int.Parse(col[4]),
                                                 rate: int.Parse(col[4]),
                                                 title: col[5],
                                                 titleEn: col[6],
                                                 genreOrder: int.Parse(col[7]),
                                                 ipTitle: col[8],
                                                 ipTitleEn: col[9],
                                                 ipInfo: col[10],
                                                 ipInfoEn: col[11],
                                                 midBossFlg: int.Parse(col[12]),
                                                 bossFlg: int.Parse(col[13]),
                                                 bufferFlg: int.Parse(col[14]));
                _masterData.Add(data);
            }
        }
    }

    /// <summary>
    /// パズルマスターを使って
    /// パズルのリストを作成して返す
    /// </summary>
    /// <returns>パズルのリスト</returns>
    /// <param name="mode">0:すべて, 1:ボス以外, 2ボスのみ</param>
    public List<MasterData> getMasterDataList(int mode = 0, bool exclusionOmakeFlg = true)
    {
        List<MasterData> retList = new List<MasterData>();
        // Mode 1 drops only Boss puzzles, so MidBoss rows stay; mode 2 keeps only Boss.
        if (mode == 1)
        {
            foreach (MasterData item in _masterData)
            {
                // With exclusionOmakeFlg set (the default), rows whose bufferFlg is true are
                // skipped before the type check in every mode.
                if (exclusionOmakeFlg)
                {
                    if (item.bufferFlg)
                    {
                        continue;
                    }
                }

                if (item.puzzleType != PuzzleType.Boss)
                {
                    retList.Add(item);
                }
            }
        }
        else if (mode == 2)
        {
            foreach (MasterData item in _masterData)
            {
                if (exclusionOmakeFlg)
                {
                    if (item.bufferFlg)
                    {
                        continue;
                    }
                }

                if (item.puzzleType == PuzzleType.Boss)
                {
                    retList.Add(item);
                }
            }
        }
        else
        {
            // Any mode other than 1 or 2, including negatives, lands here and keeps every type.
            foreach (MasterData item in _masterData)
            {
                if (exclusionOmakeFlg)
                {
                    if (item.bufferFlg)
                    {
                        continue;
                    }
                }
                retList.Add(item);
            }
        }
        return retList;
    }

    /// <summary>
    /// パズルマスターの件数を返す
    /// </summary>
    /// <returns>件数</returns>
    public int GetAllCount(bool exclusionOmakeFlg = true)
    {
        // Counts the same rows getMasterDataList(0) returns, so by default bufferFlg rows are
        // excluded.
        return getMasterDataList(0, exclusionOmakeFlg).Count;
    }

    /// <summary>
    /// パズルマスター 
    /// </summary>
    /// <returns>master data (throws DPCLogicalException if not found)</returns>
    /// <param name="uniqId">Uniq identifier.</param>
    public MasterData GetMasterDataById(int uniqId)
    {
        // List.Find returns the first match in file order, so with duplicate uniqIds the earlier
        // row wins; no match throws instead of returning null.
        MasterData masterData = _masterData.Find(x => x.uniqId == uniqId);
        if (masterData == null)
        {
            string msg = "Master data is not found: find key: uniqid = " + uniqId;
            throw new DPCLogicalException(msg);
        }
        return masterData;
    }

    /// <summary>
    /// IDを指定して、マスターデータを取得して返却する
    /// </summary>
    /// <returns>master data (throws DPCLogicalException if not found)</returns>
    /// <param name="puzzleId">Puzzle identifier.</param>
    public MasterData GetMasterDataByPuzzleId(string puzzleId)
    {
        MasterData masterData = _masterData.Find(x => x.puzzleId == puzzleId);
        if (masterData == null)
        {
            string msg = "Master data is not found: find key: puzzleId = " + puzzleId;
            throw new DPCLogicalException(msg);
        }
        return masterData;
    }

    /// <summary>
    /// 指定されたパズルIDを持つマスターデータを検索して見つける
    /// </summary>
    /// <returns>見つかったマスターデータ</returns>
    /// <param name="masterData">検索対象マスターデータ</param>
    /// <param name="puzzleId">検索キーパズルID</param>
    public static MasterData FindMasterDataByPuzzleId(List<MasterData> masterData, string puzzleId)
    {
        // Searches a caller-supplied list, such as a filtered result of getMasterDataList, and
        // throws when no item has the puzzleId; duplicates resolve to the first.
        MasterData masterDataFound = masterData.Find(x => x.puzzleId == puzzleId);
        if (masterDataFound == null)
        {
            string msg = "Master data is not found: find key: puzzleId = " + puzzleId;
            throw new DPCLogicalException(msg);
        }
        return masterDataFound;
    }

    /// <summary>
    /// PuzzleTheme（enum）を表す文字列を返す
    /// </summary>
    /// <returns>The theme to string.</returns>
    /// <param name="theme">Theme.</param>
    public static string PuzzleThemeToString(PuzzleTheme theme)
    {
        // Inverse of StringToPuzzleTheme; an enum value without a case yields String.Empty rather
        // than throwing.
        string ret = String.Empty;
        switch (theme)
        {
            case PuzzleTheme.Action:
                ret = "action";
                break;
            case PuzzleTheme.Shooting:
                ret = "shooting";
                break;
            case PuzzleTheme.Thought:
                ret = "thought";
                break;
            case PuzzleTheme.Sports:
                ret = "sports";
                break;
            case PuzzleTheme.Adventure:
                ret = "adventure";
                break;
            case PuzzleTheme.Bomber:
                ret = "bomber";
                break;
            case PuzzleTheme.Gradius:
                ret = "gradius";
                break;
            case PuzzleTheme.Parodius:
                ret = "parodius";
                break;
            case PuzzleTheme.Tokimemo:
                ret = "tokimemo";
                break;
            case PuzzleTheme.Doracura:
                ret = "doracura";
                break;
        }
        return ret;
    }

    /// <summary>
    /// 文字列からPuzzleTheme（enum）へ変換する
    /// </summary>
    /// <returns>文字列からPuzzleTheme（enum）へ変換した値</returns>
    /// <param name="genreId">ジャンルID</param>
    public static PuzzleTheme StringToPuzzleTheme(string genreId)
    {
        // String switch matching is case-sensitive, so a value such as "Action" falls to default
        // and throws DPCLogicalException.
        switch (genreId)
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

    /// <summary>
    /// パズルマスターを作成し、順序でソートして返す
    /// </summary>
    /// <returns>パズルマスターのリスト</returns>
    /// <param name="theme">パズルテーマ</param>
    /// <param name="mode">0:中ボス・ボス以外, 1:中ボスのみ, 2ボスのみ, それ以外:すべて</param>
    public List<MasterData> GetMasterDataListByPuzzleTheme(PuzzleTheme theme, int mode = 0, bool exclusionOmakeFlg = true)
    {
        List<MasterData> retList = new List<MasterData>();
        string genreId = PuzzleThemeToString(theme);
        // getMasterDataList is called with mode 0, so every puzzle type arrives here and only the
        // bufferFlg filter has applied. This method's mode is applied below with a different
        // numbering: mode 1 there means non-Boss, but here it means MidBoss only.
        List<MasterData> masterdata = getMasterDataList(mode: 0, exclusionOmakeFlg: exclusionOmakeFlg);
        foreach (MasterData md in masterdata)
        {
            // genreId must equal the theme string exactly as written in the file.
            if (md.genreId.Equals(genreId))
            {
                if (mode == 0)
                {
                    if (md.puzzleType != PuzzleType.MidBoss && md.puzzleType != PuzzleType.Boss)
                    {
                        retList.Add(md);
                    }
                }
                else if (mode == 1)
                {
                    if (md.puzzleType == PuzzleType.MidBoss)
                    {
                        retList.Add(md);
                    }
                }
                else if (mode == 2)
                {
                    if (md.puzzleType == PuzzleType.Boss)
                    {
                        retList.Add(md);
                    }
                }
                else
                {
                    retList.Add(md);
                }
            }
        }
        // 順序でソートする
        IComparer<MasterData> comparer = new GenreOrderComparerRule();
        // List.Sort is not stable, so puzzles sharing a genreOrder may come back in any order
        // relative to each other.
        retList.Sort(comparer);
        return retList;
    }
}
