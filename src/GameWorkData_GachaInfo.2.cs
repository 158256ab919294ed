using System.Collections.Generic;
using System.Runtime.Serialization;

// プレイヤーの所持アイテム情報管理クラスのパーシャルファイル
public partial class GameWorkData : SavedBaseData, ISerializable
{
    /// <summary> 力をおわける解放 </summary>
    public PowerBuffOpenData[] PowerBuffOpen { get; set; }

    /// <summary> 力をおわける解放をクリア </summary>
    public void ClearPowerBuffOpen()
    {
        // Keeps only entries whose item type passes IsKindPowerBonusData; the rest are dropped
        // after being announced.
        if (PowerBuffOpen != null)
        {
            List<PowerBuffOpenData> list = new List<PowerBuffOpenData>();
            foreach (var item in PowerBuffOpen)
            {
                // Dereferences each item, so the array must hold no null entries.
                if (PlayerItem.IsKindPowerBonusData(PlayerItem.GetType(item.nID)) == true)
                {
                    list.Add(item);
                }
            }
            PowerBuffOpen = list.ToArray();
        }
    }
}


/// <summary> 力をおわける解放データ </summary>
public class PowerBuffOpenData
{
    /// <summary> アイテムマスタID </summary>
    public int nID = 0;
    /// <summary> ダンジョン一覧ID </summary>
    public int nDungeonListID = 0;
    /// <summary> 獲得数 </summary>
    public int nAmount;
}
