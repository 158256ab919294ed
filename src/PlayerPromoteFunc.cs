/*
 * Builds a lookup of the promotion constant records keyed by their id.
 */
using System.Collections.Generic;

public static class PlayerPromoteFunc
{
    public static int PROMOTE_EXP_MAX = 10000;	//最大経験値	

    /// <summary>
    /// クラスチェンジ進化v3で利用可能なデータのリストを返却
    /// </summary>
    /// <returns type='Dictionary<int, ConstPlayerPromote>'>取得可能のデータリスト</returns> 
    public static Dictionary<int, ConstPlayerPromote> GetValidDataList()
    {
        // A new dictionary is built on each call by a full pass over the records.
        Dictionary<int, ConstPlayerPromote> dataList = new Dictionary<int, ConstPlayerPromote>();
        ConstBaseDataArray<ConstPlayerPromote> playerPromote = ConstData.Instance.playerPromote;
        for (int i = 0; i < playerPromote.Length; i++)
        {
            ConstPlayerPromote constData = playerPromote[i];
            if (constData != null)
            {
                // Dictionary.Add throws on a repeated id, so two records with the same id stop the
                // build.
                dataList.Add(constData.id, constData);
            }
        }
        return dataList;
    }
}
