using System.Runtime.Serialization;

// プレイヤーの所持アイテム情報管理クラスのパーシャルファイル
public partial class GameWorkData : SavedBaseData
	{	
	}
