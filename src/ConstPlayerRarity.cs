/// <summary>
/// Rarity record: a name, four passive unlock levels, weapon gauge, damage and critical values, and
/// enlighten requirements and gains. All of these are read and written in declaration order after
/// the ID.
/// </summary>
public class ConstPlayerRarity : ConstBaseData
{
	public ConstPlayerRarity()
	{
		name = string.Empty;
		passiveOpenLevel = new int[4];
		// These defaults apply until RW fills the record.
		weaponGageRate = 100;
		weaponDamageRate = 100;
		weaponCriticalCorrect = 0;
		enlightenLevelReq = 0;
		enlightenGainSame = 0;
		enlightenGainDiff = 0;
		enlightenMaxGain = 0;
	}
	
	public string name{get;set;}
	public int[] passiveOpenLevel{get;set;}
	public int weaponGageRate{get;set;}
	public int weaponDamageRate{get;set;}
	public int weaponCriticalCorrect{get;set;}
	//覚醒情報
	public int enlightenLevelReq {get;set;}
	public int enlightenGainSame {get;set;}
	public int enlightenGainDiff {get;set;}
	public int enlightenMaxGain {get;set;}
	
	protected override bool RW (DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		name = data.RW(name);
		// Exactly four entries, matching the array allocated in the constructor.
		for(int i = 0;i < 4;i++){
			passiveOpenLevel[i] = data.RW_MSU(passiveOpenLevel[i]);
		}
		weaponGageRate = data.RW_MSU(weaponGageRate);
		weaponDamageRate = data.RW_MSU(weaponDamageRate);
		weaponCriticalCorrect = data.RW_MSU(weaponCriticalCorrect);
		enlightenLevelReq = data.RW_MSU(enlightenLevelReq);
		enlightenGainSame = data.RW_MSU(enlightenGainSame);
		enlightenGainDiff = data.RW_MSU(enlightenGainDiff);
		enlightenMaxGain = data.RW_MSU(enlightenMaxGain);
		return true;
	}

}
