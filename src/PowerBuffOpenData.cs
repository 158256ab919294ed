using System.Collections.Generic;
using System.Runtime.Serialization;

// プレイヤーの所持アイテム情報管理クラスのパーシャルファイル
public partial class GameWorkData : SavedBaseData
{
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
