/*
 * Holds one treasure enemy: its enemy ID, appearance round and four fixed 8-slot arrays of player,
 * weapon, equipment and consumable IDs. RecieveData copies a full network packet into these
 * fields, while the Mini receive and send pair carries only enemy ID and round. RWInside writes
 * nothing and returns the instance.
 */
using UnityEngine;

//宝箱の敵のデータ
public class BattleTreasureEnemyData : SavedBaseData
{
	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		/// <summary>
		/// Short field names map in order to anPlayerID, anWeaponID, anEquipID, anConsumablesID,
		/// nEnemyID and nAppearRound.
		/// </summary>
		public int[] pid = null;						//プレイヤーID
		public int[] wid = null;						//武器ID
		public int[] eid = null;						//装備ID
		public int[] cid = null;						//消費アイテムID
		public int enm = 0;								//敵ID
		public int rn = 0;								//発生ラウンド
		
	}


	public class NetworkData_Mini : SavedBaseData.NetworkData_Base
	{
		public int enm = 0;								//敵ID
		public int rn = 0;								//発生ラウンド
	}

	public int[] anPlayerID { get; set; }					//プレイヤーのID何人いるか決まってないので要素数可変
	public int[] anWeaponID { get; set; }					//武器ID
	public int[] anEquipID { get; set; }					//装備ID
	public int[] anConsumablesID { get; set; }				//アイテムID

	public int nEnemyID { get; set; }					//敵ID
	public int nAppearRound { get; set; }				//発生ラウンド
	//--------------------------------------------------------//

	public BattleTreasureEnemyData()
	{
		this.anPlayerID = new int[8];
		this.anWeaponID = new int[8];
		this.anEquipID = new int[8];
		this.anConsumablesID = new int[8];
		this.nEnemyID = 0;
		this.nAppearRound = 0;
	}

	//------------------------------------------------------------//
	//RW
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		return this;
	}

	//ネットワーク受信
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		// The as cast yields null when the argument is not a NetworkData.
		NetworkData data = _data as NetworkData;
		
		// Copies exactly 8 entries from each array, so every incoming array needs at least 8
		// elements.
		for( int i=0 ; i<8; i++ )
		{
			this.anPlayerID[i]		= data.pid[i];
			this.anWeaponID[i]		= data.wid[i];
			this.anEquipID[i]		= data.eid[i];
			this.anConsumablesID[i]	= data.cid[i];
		}
		this.nEnemyID			= data.enm;
		this.nAppearRound		= data.rn;
		
		return this;
	}

	//ネットワーク受信 急速版 王国同期用
	public void RecieveData_Mini(NetworkData_Mini data)
	{
		// The mini packet carries no ID lists, so all four arrays are zeroed rather than kept.
		for (int i = 0; i < 8; i++)
		{
			this.anPlayerID[i] = 0;
			this.anWeaponID[i] = 0;
			this.anEquipID[i] = 0;
			this.anConsumablesID[i] = 0;
		}
		this.nEnemyID = data.enm;
		this.nAppearRound = data.rn;
	}

	//ネットワーク送信作成 急速版 王国同期用
	public NetworkData_Mini CreateSendData_Mini()
	{
		NetworkData_Mini ret = new NetworkData_Mini();
		ret.enm = this.nEnemyID;
		ret.rn = this.nAppearRound;

		return ret;
	}

	public void Clear()
	{
		for( int i=0 ; i<8; i++ )
		{
			this.anPlayerID[i] = 0;
			this.anWeaponID[i] = 0;
			this.anEquipID[i] = 0;
			this.anConsumablesID[i] = 0;
		}
		this.nEnemyID = 0;
		this.nAppearRound = 0;
	}
}
