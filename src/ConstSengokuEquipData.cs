/*
 * Holds one equipment record with stats, growth values, a passive skill id with four buff-up and
 * bonus pairs, limits, price and text, exchanged through DataRW. The passive property resolves the
 * skill id lazily against the global constant data. The buy price applies the active sponsor
 * discounts to nPrice.
 */
using System;

public class ConstSengokuEquipData : ConstBaseData
{
	private int __nPassive_bak;
	private ConstPassiveSkill __passive_bak;

	public int nSortID;

	public string name { get; set; }
	public int nKind { get; set; }
	public int nIcon { get; set; }
	public UInt32 uEnableJob { get; set; }
	public int nMaterialType { get; set; }
	public int nMaxLevel{ get; set; }
	public int nChangeHP { get; set; }
	public int nChangeAttack { get; set; }
	public int nChangeSpeed { get; set; }
	public int nHPGrowth { get; set; }
	public int nAttackGrowth { get; set; }
	public int nSpeedGrowth { get; set; }
	public int nPassive { get; set; }
	public int nPassiveBuffUp1 { get; set; }
	public int nPassiveBonus1 { get; set; }
	public int nPassiveBuffUp2 { get; set; }
	public int nPassiveBonus2 { get; set; }
	public int nPassiveBuffUp3 { get; set; }
	public int nPassiveBonus3 { get; set; }
	public int nPassiveBuffUp4 { get; set; }
	public int nPassiveBonus4 { get; set; }
	public int nLimitSex { get; set; }
	public int nLimitPower { get; set; }
	public ConstPassiveSkill passive 
		{
		get
			{
			// The lookup reruns only when nPassive differs from the cached id. The cache starts at
			// 0 and null, so an id of 0 or below returns null without indexing passiveSkill.
			if (nPassive != __nPassive_bak)
				{
				__nPassive_bak = nPassive;
				__passive_bak = nPassive > 0 ? ConstData.Instance.passiveSkill[nPassive] : null;
				}

			return __passive_bak;
			}
		}
	public int nPrice { get; set; }
	public string strExplain { get; set; }

	protected override bool RW( DataRW data )
	{
		this.id = (int)data.RW_MS((UInt32)this.id);
		this.name = data.RW( this.name );		
		this.nKind = (int)data.RW_MS((UInt32)this.nKind);		
		this.nIcon = (int)data.RW_MS((UInt32)this.nIcon);
		this.uEnableJob = data.RW_MS( this.uEnableJob );
		this.nMaterialType = data.RW_MS( this.nMaterialType );		
		this.nMaxLevel = data.RW_MS( this.nMaxLevel );
		this.nChangeHP = data.RW_MS( this.nChangeHP );
		this.nChangeAttack = data.RW_MS( this.nChangeAttack );
		this.nChangeSpeed = data.RW_MS( this.nChangeSpeed );
		this.nHPGrowth = data.RW_MS( this.nHPGrowth );
		this.nAttackGrowth = data.RW_MS( this.nAttackGrowth );
		this.nSpeedGrowth = data.RW_MS( this.nSpeedGrowth );
		this.nPassive = (int)data.RW_MS((UInt32)this.nPassive);
		this.nPrice = (int)data.RW_MS(( UInt32)this.nPrice );
		// The flag, the two zero ints and the two empty strings fill slots in the stream without
		// touching any field, which keeps the later fields at their positions.
		data.RW(false);		// 文字を送らなくなったので
		data.RW_MS( (UInt32)0 );
		data.RW_MS( (UInt32)0 );
		data.RW( "" );		
		data.RW( "" );
		this.strExplain = data.RW( this.strExplain );
		this.nSortID = data.RW_MSU( this.nSortID );
		
		// 非公開パラメータ
		this.nPassiveBuffUp1 = data.RW_MS( this.nPassiveBuffUp1 );
		// The four buff-up and bonus pairs, plus both limits, come after nSortID at the end of the
		// record.
		this.nPassiveBonus1 = data.RW_MS( this.nPassiveBonus1 );
		this.nPassiveBuffUp2 = data.RW_MS( this.nPassiveBuffUp2 );
		this.nPassiveBonus2 = data.RW_MS( this.nPassiveBonus2 );
		this.nPassiveBuffUp3 = data.RW_MS( this.nPassiveBuffUp3 );
		this.nPassiveBonus3 = data.RW_MS( this.nPassiveBonus3 );
		this.nPassiveBuffUp4 = data.RW_MS( this.nPassiveBuffUp4 );
		this.nPassiveBonus4 = data.RW_MS( this.nPassiveBonus4 );
		this.nLimitSex = data.RW_MS( this.nLimitSex );
		this.nLimitPower = data.RW_MS( this.nLimitPower );

		return true;
	}

	public bool IsWeapon()
		{
		return IsArmor() == false;
		}

	public bool IsArmor()
		{
		// Armor is any kind whose category equals the id of weaponCategory entry 3, and IsWeapon
		// is simply the opposite. nKind must be a valid weaponKind index.
		return ConstData.Instance.weaponKind[this.nKind].nCategory == ConstData.Instance.weaponCategory[3].id;
		}

	public int GetBuyPrice()
	{
		// スポンサー効果でショップが割引になっている
		int saleShopPer = GameData.Instance.sponsorData.GetActiveTotalParam(
			ConstSponsorData.RewardType.SaleShopAll
			) + GameData.Instance.sponsorData.GetActiveTotalParam(
			ConstSponsorData.RewardType.SaleShopSengokuEquip
			);


		// Both sponsor discounts are summed as a percentage. For nPrice 999 and a total of 15, the
		// result is floor(999 * 85 / 100.0) = floor(849.15) = 849. A total of 0 or less returns
		// nPrice unchanged.
		if (saleShopPer > 0)
		{
			return UnityEngine.Mathf.FloorToInt(this.nPrice * (100 - saleShopPer) / 100.0f);
		}
		else
		{
			return this.nPrice;
		}
	}

	public int GetSellPrice()
		{
		// The sell price is a tenth of nPrice truncated toward zero, so 995 gives 99.
		return (int)(this.nPrice * 0.1f);
		}

	// 非公開パラメータ
	public int GetPassiveBuffUp( int index )
		{
		// Index 0 to 3 selects pair 1 to 4, and any other index returns 0 instead of throwing.
		// GetPassiveBonus uses the same mapping.
		switch( index )
			{
			case 0: return this.nPassiveBuffUp1;
			case 1: return this.nPassiveBuffUp2;
			case 2: return this.nPassiveBuffUp3;
			case 3: return this.nPassiveBuffUp4;
			default: return 0;
			}
		}
	public int GetPassiveBonus( int index )
		{
		switch( index )
			{
			case 0: return this.nPassiveBonus1;
			case 1: return this.nPassiveBonus2;
			case 2: return this.nPassiveBonus3;
			case 3: return this.nPassiveBonus4;
			default: return 0;
			}
		}
	}
