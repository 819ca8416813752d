/*
 * Orders MasterData pieces for sorting: bossOrder decides first and genreOrder only breaks ties,
 * so bossOrder 1 with genreOrder 5 sorts before bossOrder 2 with genreOrder 0.
 */
using System.Collections.Generic;

//
// (中)ボスのピースの順序比較ルールクラス
// bossOrderの昇順、同じならgenreOrderの昇順
//
public class BossOrderComparerRule : IComparer<MasterData>
{
    public int Compare(MasterData x, MasterData y)
    {
        if (x.bossOrder < y.bossOrder)
        {
            return -1;
        }
        else if (x.bossOrder > y.bossOrder)
        {
            return 1;
        }
        else if (x.genreOrder < y.genreOrder)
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
