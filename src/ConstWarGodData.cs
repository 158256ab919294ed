/// <summary>
/// 軍神データ
/// </summary>
public class ConstWarGodData : ConstBaseData
{
	public enum EffectType : int
	{
		None = 0,
		Attack,
		Support,
		Debuff,
		Heal,
	}

	public enum TriggerTiming : int
	{
		None = 0,
		TurnStart,
		TurnEnd,
		BattleEnd,
	}

	public enum SortType : int
	{
		None = 0,
		Default,
		Rubi,
		Level,
		Type,
	}

	public string name;
	public string rubi;
	/// <summary>
	/// Type and trigger fields are private ints, exposed through typed properties such as type and
	/// triggerTiming.
	/// </summary>
	private int nType;
	public string effect;
	public int nImageID;
	private int nTriggerTiming;
	private int nTriggerCondition;
	public int nTriggerChance;
	public int nTriggerChanceMax;
	public int nTriggerCount;
	private int nTriggerSkill;
	private int nTriggerPassive;
	public string lore;
	public int nSortID;
	public int nMaxLevel;
	public int nEffectIcon;
	public int nClientVersion;

	public EffectType type { get { return (EffectType)nType; } }

	/// <summary>
	/// Maps each effect type to a fixed RGB tint, given as 0–255 components divided by 255. None
	/// and unknown values give white.
	/// </summary>
	public UnityEngine.Color iconColor
	{
		get
		{
			switch (this.type)
			{
			case EffectType.Attack:
				return new UnityEngine.Color(255 / 255f, 119 / 255f, 136 / 255f);
			case EffectType.Support:
				return new UnityEngine.Color(255 / 255f, 255 / 255f, 119 / 255f);
			case EffectType.Debuff:
				return new UnityEngine.Color(0 / 255f, 255 / 255f, 255 / 255f);
			case EffectType.Heal:
				return new UnityEngine.Color(136 / 255f, 255 / 255f, 119 / 255f);
			default:
				return UnityEngine.Color.white;
			}
		}
	}

	/// <summary>
	/// Gives a localized label per effect type. None and unknown values give an empty string.
	/// </summary>
	public string typeText
	{
		get
		{
			switch (this.type)
			{
			case EffectType.Attack:
				return "攻撃".Localize();
			case EffectType.Support:
				return "支援".Localize();
			case EffectType.Debuff:
				return "妨害".Localize();
			case EffectType.Heal:
				return "回復".Localize();
			default:
				return string.Empty;
			}
		}
	}

	public TriggerTiming triggerTiming { get { return (TriggerTiming)nTriggerTiming; } }
	/// <summary>
	/// These trigger references query ConstData on every access with no cache, and an ID of zero or
	/// less gives null.
	/// </summary>
	public ConstBattleCondition triggerCondition { get { return nTriggerCondition <= 0 ? null : ConstData.Instance.battleCondition[nTriggerCondition]; } }
	public ConstPlayerSkill triggerSkill { get { return nTriggerSkill <= 0 ? null : ConstData.Instance.playerSkill[nTriggerSkill]; } }
	public ConstPassiveSkill triggerPassive{ get { return nTriggerPassive <= 0 ? null : ConstData.Instance.passiveSkill[nTriggerPassive]; } }

	// データ読み書き
	protected override bool RW(DataRW data)
	{
		// nSortID is read right after id, and nClientVersion comes before nMaxLevel. Stored data
		// must follow this sequence, not the declaration order.
		id = (int)data.RW_MS((uint)id);
		nSortID = data.RW_MSU(nSortID);
		name = data.RW(name);
		rubi = data.RW(rubi);
		nType = data.RW_MSU(nType);
		effect = data.RW(effect);
		nImageID = data.RW_MSU(nImageID);
		nTriggerTiming = data.RW_MSU(nTriggerTiming);
		nTriggerCondition = data.RW_MSU(nTriggerCondition);
		nTriggerChance = data.RW_MSU(nTriggerChance);
		nTriggerChanceMax = data.RW_MSU(nTriggerChanceMax);
		nTriggerCount = data.RW_MSU(nTriggerCount);
		nTriggerSkill = data.RW_MSU(nTriggerSkill);
		nTriggerPassive = data.RW_MSU(nTriggerPassive);
		lore = data.RW(lore);
		nClientVersion = data.RW_MSU(nClientVersion);
		nMaxLevel = data.RW_MSU(nMaxLevel);
		nEffectIcon = data.RW_MSU(nEffectIcon);

		return true;
	}

	// このデータに紐づくスキルのバージョンなどを見る
	public bool isClientOK()
	{
		// A linked passive skill that is not usable on this client disqualifies the entry.
		// Otherwise the entry's own nClientVersion must not exceed NetConf.Instance.VERSION.
		if (this.triggerPassive != null && !this.triggerPassive.isClientOK())
		{
			return false;
		}

		return nClientVersion <= NetConf.Instance.VERSION;
	}

	public static int Compare(ConstWarGodData a, ConstWarGodData b, int nSortType = 0)
	{
		// Invalid entries go after valid ones, and when both are invalid the result is 1.
		if (!a.isValid()) { return 1; }
		if (!b.isValid()) { return -1; }

		SortType type = (SortType)nSortType;
		switch(type)
		{
			// Subtraction gives ascending order: sort IDs 3 and 7 return -4, which places a first.
			case SortType.Default: return a.nSortID - b.nSortID;
			case SortType.Rubi: return a.rubi.CompareTo(b.rubi);
			case SortType.Level:
			{
				// Level order uses the player's owned war gods, so unowned entries sort after
				// owned ones.
				WarGodData aWarGod = GameData.Instance.warGodData.Get(a.id);
				WarGodData bWarGod = GameData.Instance.warGodData.Get(b.id);
				
				if (aWarGod == null) { return 1; }
				if (bWarGod == null) { return -1; }

				return aWarGod.nLevel - bWarGod.nLevel;
			}
			case SortType.Type: return a.nType - b.nType;
			default: return a.id - b.id;
		}
	}

	public static int ReleaseCount
	{
		get
		{
			int count = 0;
			// Counts table entries that exist and have a positive nSortID.
			for (int i = 0; i < ConstData.Instance.warGodData.Length; i++)
			{
				if (ConstData.Instance.warGodData[i] != null && ConstData.Instance.warGodData[i].nSortID > 0)
				{
					count += 1;
				}
			}
			return count;
		}
	}
}
