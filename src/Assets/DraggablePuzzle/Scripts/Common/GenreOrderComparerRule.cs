/*
 * Orders MasterData ascending by genreOrder; GetMasterDataListByPuzzleTheme sorts with it, so
 * genreOrder 1 precedes 2.
 */
using System.Collections.Generic;
using UnityEngine;

//
// Puzzleの順序比較ルールクラス
// 
public class GenreOrderComparerRule : IComparer<MasterData>
{
    public int Compare(MasterData x, MasterData y)
    {
        if (x.genreOrder < y.genreOrder)
        {
            return -1;
        }
        else if (x.genreOrder > y.genreOrder)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
};
