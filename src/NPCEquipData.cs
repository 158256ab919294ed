//----------------------------------------------------------------------------------
//! @file       NPCEquipData.cs
//! @brief      選択状態などのデータを定義します
//----------------------------------------------------------------------------------

using System;
using System.Collections.Generic;


/// <summary>
/// Holds the equipment state of a single NPC. It is filled from and turned into
/// NPCEquipData.NetworkData by copying into new arrays, so this object never shares arrays with a
/// message object.
/// </summary>
public  class NPCEquipData : SavedBaseData      //セーブデーター不要と判断されたためSavedBaseData継承だけしておく  
{
	public NPCEquipData()
	{
		npc_id = 0;
		// The sizes 16 and 2 are repeated in RecieveData and CreateSendData, so a size change has
		// to be made in all three places.
		weapon_customize = new int[16];
		equip_level = new int[2];
	}
	
	public ulong npc_id { get; set; }
	
	/// <summary>
	/// The setter is private, so only the constructor and RecieveData replace this array, and both
	/// give it 16 elements; callers can still change individual elements.
	/// </summary>
	public int[] weapon_customize { get; private set; }

	public int[] equip_level { get; private set; }

	/// <summary>
	/// 送受信処理
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		// The value returned by data.RW is assigned back to npc_id. Only npc_id goes through this
		// path; the two arrays are carried only by NetworkData.
		npc_id = data.RW(npc_id);

		return (this);
	}

	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		// If the argument is not an NPCEquipData.NetworkData, the as-cast yields null and the next
		// line throws NullReferenceException.
		NetworkData data = _data as NetworkData;

		npc_id = data.id;

		this.weapon_customize = new int[16];
		// CopyTo throws if data.wc is null or longer than 16. A shorter source leaves the
		// remaining slots at 0, for example 10 values leave indices 10 to 15 as zero.
		data.wc.CopyTo(this.weapon_customize, 0);

		this.equip_level = new int[2];
		data.elv.CopyTo(this.equip_level, 0);

		return (this);
	}


	//----------------------------------------------------------------------------------
	/*!
	@brief  送信データ作成
	@param  なし
	@return 送信データ
	*/
	//----------------------------------------------------------------------------------
	public override SavedBaseData.NetworkData_Base CreateSendData()
	{
		NetworkData retData = new NetworkData();

		retData.id = this.npc_id;

		retData.wc = new int[16];
		// weapon_customize always has 16 elements here, so the copy always fits the new 16-element
		// wc.
		this.weapon_customize.CopyTo(retData.wc, 0);

		retData.elv = new int[2];
		this.equip_level.CopyTo(retData.elv, 0);

		return ((SavedBaseData.NetworkData_Base)retData);
	}

	//----------------------------------------------------------------------------------
	// ネットワーク送受信データ定義
	//----------------------------------------------------------------------------------
	public class NetworkData : NetworkData_Base
	{
		public ulong	id  	;
		public int[]	wc	;
		public int[]	elv ;
	}
}
