/// <summary>
/// Holds one weapon's constant data, serialized field by field through RW in a fixed stream order,
/// and derives battle and shop values from it. The skill property caches the skill looked up by
/// nSkillID in ConstData.Instance.weaponSkillData, and actionType and GetActionOrder both go
/// through it. Buy prices depend on the active sponsor discounts in GameData.Instance.sponsorData.
/// </summary>
public class ConstWeaponData : ConstBaseData
{
	/// <summary>
	/// Last nSkillID that skill resolved; starts at 0 with a null skill, which matches the result
	/// for ID 0.
	/// </summary>
	private int __nSkillID_bak;
	private ConstPlayerSkill __skill_bak;

	// 配布アイテム時の表示ソート値
	public int nSortID;

	// カスタマイズ時の最大値.
	public int nCustomizeLimit;

	public ConstWeaponData()
	{
	}

	//----

	public string name { get; set; }

	/// <summary>
	/// 武器の種類 0:剣 1:魔法 2:銃
	/// </summary>
	public int nKind { get; set; }		// 0:剣 1:魔法 2:銃

	/// <summary>
	/// 武器のアイコン
	/// </summary>
	public int nIcon { get; set; }

	/// <summary>
	/// 攻撃力/回復力
	/// </summary>
	public int nAttack { get; set; }

	/// <summary>
	/// ジョブ装備可能ビット
	/// </summary>
	public uint uEnableJob { get; set; }


	/// <summary>
	/// 1/1000毎秒
	/// </summary>
	public int nWait { get; set; }	

	public int nSkillID { get; set; }
	public ConstPlayerSkill skill
	{
		get
		{
			// The table is looked up again only when nSkillID has changed since the last read,
			// including after the setter or RW changes it.
			if (this.nSkillID != this.__nSkillID_bak)
			{
                this.__nSkillID_bak = this.nSkillID;
                // IDs of zero or below mean no skill and give null without touching the table.
                this.__skill_bak = (this.nSkillID <= 0) ? null : ConstData.Instance.weaponSkillData[this.nSkillID];
            }
			return __skill_bak;
		}
		set
		{
			if( value == null )
			{
				this.nSkillID = 0;
			}
			else
			{
				this.nSkillID = value.id;
			}
		}
	}
	/// <summary>
	/// アクションタイプ
	/// </summary>
	public ConstActionType actionType { get { return this.skill.actionType; } }

	/// <summary>
	/// 武器を付けた時の速度の変化（パーセント）
	/// </summary>
	public int nChangeSpeed { get; set; }

	/// <summary>
	/// 価格
	/// </summary>
	public int nPrice { get; set; }

	/// <summary>
	/// 説明文
	/// </summary>
	public string explain { get; set; }

	/// <summary>
	/// バトル時の武器説明文.
	/// </summary>
	public string explainBattle {get;set;}

	//----

	protected override bool RW(DataRW data)
	{
		// The order of these calls defines the stream layout, so it must stay the same for reading
		// and writing.
		this.id = (int)data.RW_MS((uint)this.id);
		this.name = data.RW(this.name);
		this.nKind = (int)data.RW_MS((uint)this.nKind);
		this.nIcon = (int)data.RW_MS((uint)this.nIcon);
		this.nAttack = (int)data.RW_MS((uint)this.nAttack);
		this.uEnableJob = data.RW_MS(this.uEnableJob);
		this.nWait = (int)data.RW_MS((uint)this.nWait);
		this.nSkillID = (int)data.RW_MS((uint)this.nSkillID);
		// このデータでは既存アイテムだけの配布なのでスキル付武器を想定する必要がない.
		data.RW_MS(0);
		data.RW_MS( 0);
		this.nChangeSpeed = data.RW_MS(this.nChangeSpeed);
		this.nPrice = (int)data.RW_MS((uint)this.nPrice);
		// The values at these positions fill stream slots this class does not keep, and whatever
		// they read is discarded.
		data.RW( false );
		data.RW_MS(0u);
		data.RW_MS(0u);
		data.RW(string.Empty);
		data.RW(string.Empty);
		this.explain = data.RW(this.explain);

		// 武器配布用.
		nSortID = data.RW_MSU(nSortID);
		nCustomizeLimit = ( int )data.RW_MS( ( uint )nCustomizeLimit );
		explainBattle = data.RW( explainBattle );
		return true;
	}

	//----

	/// <summary>
	/// バトル中スキル選択肢に表示するアクション順序.
	/// </summary>
	public BattleActionOrder GetActionOrder()
	{
		switch( skill.GetSkillType( PlayerLine.Invalid ) )
		{
		case PlayerSkillType.Attack:
			return( BattleActionOrder.Attack );
		case PlayerSkillType.Heal:
			return( BattleActionOrder.Heal );
		case PlayerSkillType.Support:
		case PlayerSkillType.Charge:	// チャージもBuffの位置にしとく.
			return( BattleActionOrder.Support );
		default:
			return( BattleActionOrder.None );
		}
	}

	/// <summary>
	/// 購入価格を返す
	/// </summary>
	/// <returns></returns>
	public int GetBuyPrice()
	{
		// Example: all-shop rate 5 plus weapon rate 15 gives 20, so a price of 1000 becomes
		// floor(1000 * 80 / 100.0) = 800.
		var totalRate = GameData.Instance.sponsorData.GetActiveTotalParam( ConstSponsorData.RewardType.SaleShopAll ) +
						GameData.Instance.sponsorData.GetActiveTotalParam( ConstSponsorData.RewardType.SaleShopWeapon );
		if( totalRate > 0 )
		{
			return( UnityEngine.Mathf.FloorToInt( this.nPrice * ( 100 - totalRate ) / 100.0f ) );
		}

		return( this.nPrice );
	}

	/// <summary>
	/// 売却価格を返す
	/// </summary>
	/// <returns></returns>
	public int GetSellPrice()
	{
		// One tenth of the price, truncated, so 1234 sells for 123.
		return( (int)( nPrice * 0.1f ) );
	}

	/// <summary>
	/// 武器詳細で表示する「発動時間」を算出する.
	/// </summary>
	/// <returns></returns>
	public int GetWaitDisplay()
	{
		// Example: nWait 2000 gives floor(1000000 / 2000) = 500.
		return UnityEngine.Mathf.FloorToInt( 1000000f / nWait );
	}
}
