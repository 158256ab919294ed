/*
 * Keeps one shared set of debug settings, created on first use of Instance. CreateInstance resets
 * every field through Init and then, if GameController returns stored bytes under "DebugSetting",
 * overlays them through SetSaveData. Saving and loading both run through RWInside, so one field
 * order serves both directions.
 */
using UnityEngine;

/// <summary>
/// コンフィグ（デバック用）データ
/// </summary>
public class DebugData : SavedBaseData
{
	static DebugData __Instance = null;

	// Save Data
	public bool isPlayerMoveCost;
	public bool isNoBattleWait;

	// CostEnergy
	public float fPlayerMoveCost = 0.1f;


	public bool isMustDamage = true;
	public float fDamageDispTime_1 = 0;
	public float fDamageDispTime_2 = 0;
	public bool isEffectDebug = false;
	private bool __isAutoWeaponUse = false;
	private bool __isWeaponUseWithSkill = false;
	public bool isDebugBattleMenu = false;


	DebugData()
	{
	}

	public static DebugData Instance
	{
		get
		{
			CreateInstance();
			return __Instance;
		}
	}
	
	static DebugData() {
	}

	public bool isAutoWeaponUse
	{
		get { return false; }
		set {}
	}
	public bool isWeaponUseWithSkill
	{
		get { return false; }
		set {}
	}

	/// <summary>
	/// Does nothing once __Instance exists; Init runs before loading so the fields keep their
	/// defaults when no stored bytes are found.
	/// </summary>
	public static void CreateInstance()
	{
		if (__Instance == null)
		{
			__Instance = new DebugData();
			__Instance.Init();
			
			byte[] buffer = GameController.Instance.ReadLocalData("DebugSetting");
			if(buffer != null)
				__Instance.SetSaveData(buffer);
		}		
	}

	/// <summary>
	/// GetSaveData and SetSaveData share this sequence, so reordering or inserting a line makes
	/// bytes written earlier load into the wrong fields.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		fPlayerMoveCost		= data.RW(fPlayerMoveCost);
		isPlayerMoveCost	= data.RW_MS(isPlayerMoveCost);
		fDamageDispTime_1	= data.RW(fDamageDispTime_1);
		fDamageDispTime_2	= data.RW(fDamageDispTime_2);
		isNoBattleWait		= data.RW_MS(isNoBattleWait);
		isMustDamage		= data.RW_MS(isMustDamage);
		// Overwrites the value just read, so isMustDamage is true after every load or save pass.
		isMustDamage = true;
		isEffectDebug		= data.RW_MS(isEffectDebug);
		__isAutoWeaponUse		= data.RW_MS(__isAutoWeaponUse);
		__isWeaponUseWithSkill		= data.RW_MS(__isWeaponUseWithSkill);
		isDebugBattleMenu		= data.RW_MS(isDebugBattleMenu);

		return this;
	}

	public void Init()
	{
		fPlayerMoveCost = 0.1f;
		isPlayerMoveCost = false;
		fDamageDispTime_1 = 0;
		fDamageDispTime_2 = 0;
		isNoBattleWait = false;
		isMustDamage = true;
		isEffectDebug = false;
		__isAutoWeaponUse = false;
		__isWeaponUseWithSkill = false;
		isDebugBattleMenu		= false;
	}

	public byte[] GetSaveData()
	{
		DataRW dataRW = DataRW.CreateWriter();
		RW(dataRW, new SaveDataRWStatus(SaveDataRWStatus.Mode.SaveData));

		return (dataRW.GetBinary());
	}

	public bool SetSaveData(byte[] buffer)
	{
		DataRW dataRW = DataRW.CreateReader(buffer);
		RW(dataRW, new SaveDataRWStatus(SaveDataRWStatus.Mode.SaveData));
		return (true);
	}
}
