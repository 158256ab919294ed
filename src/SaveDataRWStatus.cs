/// <summary>
/// Describes which kind of serialisation pass is running and which format version applies to it.
/// The constructor records the mode and parameter, then picks m_nVersion: 3 for SaveData and 20 for
/// every other mode, None included. Each predicate tests the mode. isBattleProgressData groups the
/// initial, before-turn and after-turn progress modes, and isBattleProgressDataAll adds the
/// before-stage and before-battle modes. m_nVersion has a public setter, so the default picked here
/// can be replaced. ClientSettingData passes Mode.SaveData with parameter 0.
/// </summary>
public class SaveDataRWStatus
{
	public enum Mode
	{
		None,
		
		// 戦闘シーンの初期化データ
		BattleInitialData,
		
		// 戦闘シーンのターンビューデータ
		BattleTurnData,
		
		// 戦闘進行データ
		BattleProgressInitialData,
		BattleProgressBeforeTurnData,
		BattleProgressAfterTurnData,
		
		BattleProgressBeforeStage,
		BattleProgressBeforeBattle,
		
		// 保存データ
		SaveData,
	}
	
	private int nVersionBattleNow = 20;
	private int nVersionSaveDataNow = 3;
	private Mode m_eMode {get;set;}
	private int m_nParam {get;set;}
	public int m_nVersion {get;set;}
	
	public bool isBattleInitialData()
	{
		return m_eMode == Mode.BattleInitialData;
	}
	
	public bool isBattleTurnData()
	{
		return m_eMode == Mode.BattleTurnData;
	}
	
	public bool isBattleProgressData()
	{
		return m_eMode == Mode.BattleProgressInitialData ||
			m_eMode == Mode.BattleProgressBeforeTurnData || m_eMode == Mode.BattleProgressAfterTurnData;
	}
	
	public bool isBattleProgressInitialData()
	{
		return m_eMode == Mode.BattleProgressInitialData;
	}
	
	public bool isBattleProgressBeforeTurnData()
	{
		return m_eMode == Mode.BattleProgressBeforeTurnData;
	}
	
	public bool isBattleProgressAfterTurnData()
	{
		return m_eMode == Mode.BattleProgressAfterTurnData;
	}

	// ステージ開始前データ
	public bool isBattleProgressBeforeStage()
	{
		return m_eMode == Mode.BattleProgressBeforeStage;
	}
	
	// バトル開始前データ
	public bool isBattleProgressBeforeBattle()
	{
		return m_eMode == Mode.BattleProgressBeforeBattle;
	}
	
	// バトル開始前、バトル進行、バトル終了前のデータ読み取られるか
	public bool isBattleProgressDataAll()
	{
		return isBattleProgressData() || isBattleProgressBeforeStage() || isBattleProgressBeforeBattle();
	}
	
	public bool isSaveData()
	{
		return m_eMode == Mode.SaveData;
	}
	
	public SaveDataRWStatus(Mode eMode, int nParam = 0)
	{
		m_eMode = eMode;
		m_nParam = nParam;
		
		switch (eMode)
		{
			case Mode.SaveData:
				m_nVersion = nVersionSaveDataNow;
				break;
				
			default:
				m_nVersion = nVersionBattleNow;
				break;
		}
	}
}
