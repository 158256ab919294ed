public class DefineOverrideData : SavedBaseData
{
	public DefineOverrideData()
	{ }

	public static void RecieveData(NetworkData_Base _data)
	{
		// These server values replace the static caps for the whole game; the TEMP limits in
		// GameDefine follow them.
		NetworkData data = _data as NetworkData;
		GameDefine.MAX_PLAYER = data.mp;
		GameDefine.MAX_EQUIP_ITEM = data.mei;
		GameDefine.MAX_WARGOD = data.mwg;
	}

	/// <summary>
	/// データ送受信用のクラス
	/// </summary>
	public new class NetworkData : NetworkData_Base
	{
		/// <summary>
		/// 持ち可能な最大数 - キャラ
		/// </summary>
		public int mp;
		/// <summary>
		/// 持ち可能な最大数 - アイテム
		/// </summary>
		public int mei;
		/// <summary>
		/// 持ち可能な最大数 - 戦乙女
		/// </summary>
		public int mwg;

		public NetworkData() : base()
		{}
	}
}
