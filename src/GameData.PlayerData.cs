/*
 * Computes training results for PlayerData, where material characters (FoodPlayers) are spent to
 * give experience and raise a character's maximum level, plus small lookups keyed on rarity.
 * GetTrainingLevelupParam loops over the materials, summing experience and collecting max-level
 * sources, then applies sponsor, premium and campaign bonuses. It then calls
 * CheckPlayerLevelUpCount for levels gained and CheckPlayerLevelUpMaxLv for the max-level
 * increase. Max-level gains travel as rates in hundredths of a level, so 100 means one level, and
 * the helpers clamp them against fixed caps and the player's potential. All results land in one
 * PlayerDataLevelUp.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PlayerDataExtension
{
	/// <summary>
	/// nUpLevel is levels gained and nAddExpAll the total exp after bonuses. nAddExp is the part
	/// below the level cap, reduced to the leftover after level-ups. nMaxLevelUpRate is the
	/// max-level gain in hundredths, and bMaxLevelUpRateOver is set when some offered gain was cut
	/// off.
	/// </summary>
	public class PlayerDataLevelUp
	{
		public int		nUpLevel;
		public int	nAddExp = 0;								// 経験値
		public int	nAddExpAll = 0;								// 経験値
		public	int	nMaxLevelUpRate = 0;
		public	bool	bMaxLevelUpRateOver = false;
		public	PlayerDataLevelUp()
		{
			this.Clear();
		}
		public	void	Clear()
		{
			this.nUpLevel = 0;
			this.nAddExp = 0;
			this.nAddExpAll = 0;
			this.nMaxLevelUpRate = 0;
			this.bMaxLevelUpRateOver = false;
		}
	}

	// プレイヤーの強化費用
	public static int GetPlayerDataLevelUpCost(this PlayerData player, int materialNum) 
	{
		int ret = 0;

		// Cost scales with current level and material count, e.g. level 5 with 3 materials costs
		// 1500 before discounts.
		ret = player.nLevel * 100 * materialNum;

		int sprate = 0;
		// パートナー特典による、スキル強化費用の減少
		foreach( SponsorSettingOne sponsor in GameData.Instance.sponsorData.GetActiveSponsorList( ) )
		{
			if( sponsor.sponsorData != null 
				&& sponsor.sponsorData.sponsor != null 
				&& sponsor.sponsorData.sponsor.partnerRewardType == ConstSponsorData.RewardType.SaleLevelupCost )
			{
				sprate = sprate + sponsor.sponsorData.sponsor.GetRewardBonusValue( sponsor.sponsorData.nLevel );
			}
		}
		// Discounts from every active SaleLevelupCost sponsor add up; a total of 20 turns 1500
		// into floor(1500 * 80 / 100) = 1200.
		if( sprate > 0 )
		{
			ret = (int)Mathf.FloorToInt( ret * (100-sprate) / 100.0f );
		}

		return ret;
	}	
	
	// 特訓に使うパラメーター情報を取得
	public static PlayerDataLevelUp GetTrainingLevelupParam(this PlayerData player, PlayerData[] FoodPlayers) 
	{
		PlayerDataLevelUp resultParam = new PlayerDataLevelUp();

		if (player == null) 
		{
			return resultParam;
		}

		ConstJobData job = ConstData.Instance.jobData[player.nJob];

		// Maps each max-level target granted by material passives to the number of materials
		// granting it; sorting lets CheckPlayerLevelUpMaxLv visit targets from lowest to highest.
		SortedDictionary<int, int> passiveMaxLevelUp = new SortedDictionary<int, int>();

		// 最大レベルアップアイテム群
		int nMaxLevelUpRatePlayer = 0;
		// 限界最大遺伝子から受け継いだスキル
		int nMaxLevelUpRateAddLevelPalyer = 0;

		for (int foodIndex = 0; foodIndex < FoodPlayers.Length; ++foodIndex) 
		{
			// Null slots are skipped. A material with the same id adds its full rarity rate. One
			// sharing only same_id adds a tenth, and only when neither character has an
			// IncreaseMaxLevelSp group; e.g. rarity 3 gives 200 or 20.
			if (FoodPlayers[foodIndex] != null) 
			{
				// アイテムタイプの食材(28)or合成対象が同キャラ限界突破はMAXレベルアップ
				if (FoodPlayers[foodIndex].id == player.id) 
				{
					nMaxLevelUpRatePlayer += player.GetTrainingMaxLevelUpPlayerRate( FoodPlayers[foodIndex] ); 
				} 
				else if (FoodPlayers[foodIndex].same_id == player.same_id) 
				{	// (29)
					// THA元限界突破使用
					if( FoodPlayers[foodIndex].nIncMaxLvSpPSkillPower <= 0 && player.nIncMaxLvSpPSkillPower <= 0 )
					{
						nMaxLevelUpRatePlayer += (int)Mathf.FloorToInt(player.GetTrainingMaxLevelUpPlayerRate( FoodPlayers[foodIndex] ) / 10);
					}
				}

				// THA元限界突破使用
				// 最大レベル引継ぎ計算のためのパッシブスキル抽出
				if( player.nIncMaxLvSpPSkillPower > 0 )
				{
					// The IncreaseMaxLevelSp total packs the group in its last two digits and a
					// target level above them, e.g. 3502 is group 2, level 35. With a matching
					// group, a total with no level adds the rarity rate to the inherited pool. A
					// level above the current maximum is counted in passiveMaxLevelUp, and one at
					// or below it sets bMaxLevelUpRateOver.
					int GSTotalEffect = ConstPassiveSkill.GetTotalEffect(FoodPlayers[foodIndex].GetPassiveEffectList(PassiveSkillEffectID.IncreaseMaxLevelSp));

					// 先にパッシブグループIDの確認
					int GSPassiveGroup = GSTotalEffect % 100;
					int GSAddlevel = GSTotalEffect / 100;

					if (GSAddlevel <= 0)
					{
						if( player.nIncMaxLvSpPSkillPower == GSPassiveGroup )
						{
							nMaxLevelUpRateAddLevelPalyer += player.GetTrainingMaxLevelUpPlayerRate( FoodPlayers[foodIndex] );
						}
					}
					else 
					{
						if( player.nIncMaxLvSpPSkillPower == GSPassiveGroup )
						{
							if (GSAddlevel > player.nMaxLevel) 
							{
								if( passiveMaxLevelUp.ContainsKey( GSAddlevel ) )
								{
									int nValue = passiveMaxLevelUp[ GSAddlevel ];
									passiveMaxLevelUp[ GSAddlevel ] = nValue + 1;
								}
								else
								{
									passiveMaxLevelUp.Add( GSAddlevel, 1 );
								}
							}
							else if (GSAddlevel > 0) 
							{
								// 最大レベルが引き継ぎ遺伝子の最大レベルまで上げれない際(人型以外で限界突破要素が含まれる場合に、限界突破アビリティが付着している)
								resultParam.bMaxLevelUpRateOver = true;
							}
						}
					}

				}
				// 上記処理に含まれるが、後の処理の関係上、一度抜いて確認
				// パッシブ最大レベルアップ計算
				int nAddLevel = ConstPassiveSkill.GetTotalEffect( FoodPlayers[foodIndex].GetPassiveEffectList( PassiveSkillEffectID.IncreaseMaxLevel ) );
				// IncreaseMaxLevel totals are target maximum levels, counted per target when above
				// the current maximum; any other nonzero target marks the gain as capped.
				if (nAddLevel > player.nMaxLevel) 
				{
					if( passiveMaxLevelUp.ContainsKey( nAddLevel ) )
					{
						int nValue = passiveMaxLevelUp[ nAddLevel ];
						passiveMaxLevelUp[ nAddLevel ] = nValue + 1;
					}
					else
					{
						passiveMaxLevelUp.Add( nAddLevel, 1 );
					}
				} 
				else if (nAddLevel != 0) 
				{
					// 最大レベルが引き継ぎ遺伝子の最大レベルまで上げれない際(人型以外で限界突破要素が含まれる場合に、限界突破アビリティが付着している)
					resultParam.bMaxLevelUpRateOver = true;
				}
			

				ConstJobData materialJob = ConstData.Instance.jobData[FoodPlayers[foodIndex].nJob];
				// 職ボーナス計算
				int bonusRate = 100; 
				// Materials of the player's job type, or of type 5, get a 150 percent bonus.
				if (job.nType == materialJob.nType || materialJob.nType == 5 ) 
				{
					bonusRate = 150;
				}

				// 経験値計算
				// 餌にする場合
				int baseAddExp1 = Mathf.FloorToInt(Mathf.Pow((FoodPlayers[foodIndex].nRare+1) * FoodPlayers[foodIndex].nLevel , 2) * 2);
				int baseAddExp2 = Mathf.Max ( 0, Mathf.FloorToInt( Mathf.Pow( FoodPlayers[foodIndex].nRare , 2) )) * 350;
				// Example: a rarity-2, level-10 material gives (3*10)^2*2 = 1800 plus 2^2*350 =
				// 1400, and with the 150 bonus floor(3200*150/100) = 4800. The result is raised to
				// at least 10, then the IncreaseGivenExp passive is added with the same job bonus.
				int baseAddExp = Mathf.FloorToInt((baseAddExp1 + baseAddExp2) * bonusRate / 100.0f);
				baseAddExp = Mathf.Max (10, baseAddExp);
				
				// アビリティで経験値ボーナスがついてるか
				int nPassiveAddExp = ConstPassiveSkill.GetTotalEffect( FoodPlayers[foodIndex].GetPassiveEffectList( PassiveSkillEffectID.IncreaseGivenExp ) );
				baseAddExp = baseAddExp + (int)Mathf.FloorToInt(nPassiveAddExp * bonusRate / 100.0f);

				// 実際のボーナスに反映していない数値
				resultParam.nAddExpAll = resultParam.nAddExpAll + baseAddExp;
			}
		}


		// 提携ボーナスを取得
		int nSponsorBonusRateExpUp = 0;
		// Sponsor GetExpUp bonuses, the premium bonus and the campaign rate's distance from 100
		// are combined into one percentage.
		foreach( SponsorSettingOne sponsor in GameData.Instance.sponsorData.GetActiveSponsorList( ) )
		{
			if( sponsor.sponsorData != null 
				&& sponsor.sponsorData.sponsor != null 
				&& sponsor.sponsorData.sponsor.partnerRewardType == ConstSponsorData.RewardType.GetExpUp )
			{
				nSponsorBonusRateExpUp = nSponsorBonusRateExpUp + sponsor.sponsorData.sponsor.GetRewardBonusValue( sponsor.sponsorData.nLevel );
			}
		}
		int nExpUp = 0;
		if( nSponsorBonusRateExpUp > 0 )
		{
			nExpUp = nExpUp + nSponsorBonusRateExpUp;
		}	
		nExpUp = nExpUp + GameData.Instance.selfData.nPremiumExpBonus;

		//　期間限定キャンペーン
		{
			int		limit_rate = LimitEventData.GetLimitCampaign_Levelup();
			if( limit_rate != 100 ){
				// 最終的に増加分のみにしたいため100を引いたものが最終的な数値
				nExpUp = nExpUp + ( limit_rate - 100 );
			}
		}

		// Only a positive total is applied, so a campaign below 100 can cancel other bonuses but
		// never lowers the base. Example: sponsors 10, premium 5 and campaign 120 give 35, turning
		// 4800 into 6480.
		if( nExpUp > 0 )
		{
			resultParam.nAddExpAll = (int)Mathf.FloorToInt( resultParam.nAddExpAll * ( 100 + nExpUp ) / 100.0f );
		}
		resultParam.nAddExp = resultParam.nAddExpAll;
		// ボーナス計算
		// １００より下のレベルで適応になる
		int enableLevelUpExp = player.GetPlayerEnableAddExp( );
		if( resultParam.nAddExp > enableLevelUpExp )
		{
			resultParam.nAddExp = enableLevelUpExp;
		}
		// 経験値でレベルアップするかのチェック
		resultParam.nUpLevel = player.CheckPlayerLevelUpCount(ref resultParam.nAddExp);
		// パッシブスキルを足しているため、食材に遺伝子の限界突破が含まれるかチェック
		resultParam.nMaxLevelUpRate = player.CheckPlayerLevelUpMaxLv( nMaxLevelUpRatePlayer, passiveMaxLevelUp, nMaxLevelUpRateAddLevelPalyer, ref resultParam.bMaxLevelUpRateOver );

		return resultParam;
	}

	// 特訓に使う最大レベルアップレートを精算
	private static int CheckPlayerLevelUpMaxLvParamPlayer(this PlayerData player, int nMaxLevelUpRatePlayer, int nResultMaxLevelUpRateTemp, ref bool bOver )
	{
		// Clamps the same-character rate so nAddMaxLevel plus everything already granted
		// (nResultMaxLevelUpRateTemp) stays within 20 extra levels. Example: nAddMaxLevel 17, 100
		// granted and a rate of 350 gives 17 + 1 + 3 > 20, so the result is (20 - 17 - 1) * 100 =
		// 200 and bOver is set. An exact fit with no remainder passes unchanged, and an already
		// reached cap gives 0.
		int nResult = nMaxLevelUpRatePlayer;
		// プレイヤー特訓遺伝子の剥離
		int playerAddLevel = nMaxLevelUpRatePlayer / 100;
		int playerMod = nMaxLevelUpRatePlayer % 100;

		if ( nMaxLevelUpRatePlayer > 0 ) {
			if (player.nAddMaxLevel + (nResultMaxLevelUpRateTemp / 100) >= 20) {
				bOver = true;
				nResult = 0;
			}
			else if( player.nAddMaxLevel + (nResultMaxLevelUpRateTemp / 100) + playerAddLevel >= 20 ) {
				
				// 特訓計算が成立しているかの確認
				// すでに最大値にしているれているか
				if( player.nAddMaxLevel + (nResultMaxLevelUpRateTemp / 100) + playerAddLevel == 20 
				    && playerMod == 0 ) {
					// 特訓の遺伝子必要単位ピッタリなら等倍で計算できる
					nResult = nMaxLevelUpRatePlayer;
				} else {
					// 上限に合わせたレベルに計算し直し
					int calculationAdd = 20 - player.nAddMaxLevel - nResultMaxLevelUpRateTemp / 100;
					playerAddLevel = calculationAdd;
					playerMod = 0;
					nResult = playerAddLevel * 100;
					
					bOver = true;
				}
			}
		}
		
		return nResult;
	}

	private static int CheckPlayerLevelUpMaxLvParamAddLevelPalyer(this PlayerData player, int nMaxLevelUpRatePlayer, int nResultMaxLevelUpRateTemp, ref bool bOver )
	{
		// Same clamp for the inherited pool, but the ceiling is the current nMaxLevel, and 0 is
		// returned only when nMaxLevel equals nPotentialMaxLevel and the ceiling is already
		// reached.
		int nResult = nMaxLevelUpRatePlayer;
		// 特訓で上げれる上限と引継ぎ遺伝子(根性はプレイヤー遺伝子の結果を丸める)
		int playerAddLevel = nMaxLevelUpRatePlayer / 100;
		int playerMod = nMaxLevelUpRatePlayer % 100;
		
		if ( nMaxLevelUpRatePlayer > 0 ) {
			if (player.nMaxLevel == player.nPotentialMaxLevel
				&& (player.nAddMaxLevel + (nResultMaxLevelUpRateTemp / 100)) >= player.nMaxLevel ) {
				bOver = true;
				nResult = 0;

			} else if (player.nAddMaxLevel + (nResultMaxLevelUpRateTemp / 100) + playerAddLevel >= player.nMaxLevel) {
				// 特訓計算が成立しているかの確認
				// すでに最大値にしているれているか
				if( player.nAddMaxLevel + (nResultMaxLevelUpRateTemp / 100) + playerAddLevel == player.nMaxLevel 
				    && playerMod == 0 ) {
					// 特訓の遺伝子必要単位ピッタリなら等倍で計算できる
					nResult = nMaxLevelUpRatePlayer;
				} else {
					// 上限に合わせたレベルに計算し直し
					int calculationAdd = player.nMaxLevel - player.nAddMaxLevel - nResultMaxLevelUpRateTemp / 100;
					playerAddLevel = calculationAdd;
					playerMod = 0;
					nResult = playerAddLevel * 100;
					
					bOver = true;
				}
			}
		}
		
		return nResult;
	}

	// 特訓に使う最大レベルアップレートを精算
	public static int CheckPlayerLevelUpMaxLv(this PlayerData player, int nMaxLevelUpRatePlayer, SortedDictionary<int, int> passiveMaxLevelUp, int nMaxLevelUpRateAddLevelPalyer, ref bool bOver )
	{
		// The threshold is GetRareMaxLevel() + 20, e.g. 60 for rarity 3. Targets are visited in
		// ascending order, each adding its material count as levels. The same-character rate is
		// clamped and added once: at a target equal to the threshold, just before the first target
		// above it, or after the loop otherwise. If a target equal to the threshold is itself cut,
		// the rate is not added.
		int nResult = 0;

		// パッシブスキル計算をパッシブスキル検出からここで計算するように

		// THA限界突破パッシブの合算用
		int nAddMaxLevelupSkill = 0;
		// プレイヤーの計算確認用
		bool bPlayerCalc = false;
		if( passiveMaxLevelUp.Count > 0 ) {
			foreach( KeyValuePair<int, int> passive in passiveMaxLevelUp) 
			{
				int addlevel = passive.Key;
				int stack = passive.Value;

				if (addlevel < (player.nRare * 10 + 10) + 20) 
				{

					// Example: maximum 45 and three materials targeting 47 give stack 47 - 45 = 2,
					// adding 200 and setting bOver.
					if ( stack + player.nMaxLevel > addlevel ) {
						stack = addlevel - player.nMaxLevel;
						bOver = true;
					}
					
					nAddMaxLevelupSkill = nAddMaxLevelupSkill + stack * 100;

				} else if (addlevel == (player.nRare * 10 + 10) + 20) 
				{
					if (stack + player.nMaxLevel > addlevel) 
					{
						stack = addlevel - player.nMaxLevel;

						bOver = true;
						nAddMaxLevelupSkill = nAddMaxLevelupSkill + stack * 100;

						bPlayerCalc = true;
					} 
					else 
					{
						nAddMaxLevelupSkill = nAddMaxLevelupSkill + stack * 100;

						nAddMaxLevelupSkill = nAddMaxLevelupSkill + CheckPlayerLevelUpMaxLvParamPlayer(player, nMaxLevelUpRatePlayer, nAddMaxLevelupSkill, ref bOver );

						bPlayerCalc = true;
					}

				} else if (addlevel > (player.nRare * 10 + 10) 
				           + 20) {	

					if ( stack + player.nMaxLevel > addlevel ) {
						stack = addlevel - player.nMaxLevel;
						bOver = true;
					}

					if (bPlayerCalc == false) {
						nAddMaxLevelupSkill = nAddMaxLevelupSkill + CheckPlayerLevelUpMaxLvParamPlayer(player, nMaxLevelUpRatePlayer, nAddMaxLevelupSkill, ref bOver );

						bPlayerCalc = true;
					}

					nAddMaxLevelupSkill = nAddMaxLevelupSkill + stack * 100;
				}
				
				
			}
		}

		// THA限界突破パッシブの記録がなかった際に行う特訓最大レベルアップレートの精算
		if (bPlayerCalc == false) {
			nAddMaxLevelupSkill = nAddMaxLevelupSkill + CheckPlayerLevelUpMaxLvParamPlayer(player, nMaxLevelUpRatePlayer, nAddMaxLevelupSkill, ref bOver );

			bPlayerCalc = true;
		}

		// 引き継ぎ遺伝子
		if (nMaxLevelUpRateAddLevelPalyer > 0) {
			// The inherited pool is clamped against the total granted above, so it has to follow
			// those steps.
			nAddMaxLevelupSkill = nAddMaxLevelupSkill + CheckPlayerLevelUpMaxLvParamAddLevelPalyer(player, nMaxLevelUpRateAddLevelPalyer, nAddMaxLevelupSkill, ref bOver );
		}




		// 限界突破
		if (player.nPotentialMaxLevel > 0) 
		{
			// A gain that would carry rarity maximum plus nAddMaxLevel past the potential is cut
			// to the gap, e.g. potential 50, rarity maximum 40 and nAddMaxLevel 5 keep 500. A
			// negative gap is clamped to 0 below.
			if( player.nPotentialMaxLevel >= player.GetRareMaxLevel() 
				&& player.nPotentialMaxLevel < (player.GetRareMaxLevel() + player.nAddMaxLevel) + (nAddMaxLevelupSkill / 100) ) 
			{
				nAddMaxLevelupSkill = (player.nPotentialMaxLevel - (player.GetRareMaxLevel() + player.nAddMaxLevel)) * 100;

				// 最大レベルに調整された時、上げる余地がなくなるので動作停止させる
				bOver = true;
			}

			if (nAddMaxLevelupSkill < 0) {
				nAddMaxLevelupSkill = 0;
			}
		}

		nResult = nAddMaxLevelupSkill;


		return nResult;

	}
	
	// レベルアップ回数を取得
	public static int CheckPlayerLevelUpCount(this PlayerData player, ref int nAddExp)
	{
		// Pays each level's unExp from stored exp plus nAddExp, stopping before nMaxLevel.
		// Example: nExp 50, nAddExp 200 and costs 100, 120, 200 give 250, then 150, then 30, so 2
		// levels and nAddExp 30. With no level gained nAddExp is left untouched.
		int nLevelUpCount = 0;

		int nowExp = player.nExp + nAddExp;

		// レベルアップの計算
		int upLevelId = 0;
		for( upLevelId = 0 ; upLevelId + player.nLevel < player.nMaxLevel ; ++upLevelId ) {
			uint needExp = (uint)ConstData.Instance.playerLevel[ player.nLevel + upLevelId ].unExp;
			if( nowExp >= needExp ) {
				if ( nowExp >= needExp ) {
					nowExp = nowExp - (int)needExp;
				}
				++nLevelUpCount;
			} else {
				// 該当しなかったらループ離脱
				break;
			}
		}
		
		if( nLevelUpCount > 0 ) {
			nAddExp = nowExp;
		}

		return nLevelUpCount;
	}

	// 特訓で使うレートを検出
	public static int GetTrainingMaxLevelUpPlayerRate(this PlayerData player, PlayerData foodPlayer) 
	{
		// Rates by material rarity in hundredths of a level, so rarity 4 is 5 levels and rarity 1
		// half a level; other rarities give 0.
		switch (foodPlayer.nRare) 
		{
		case 4:
			return 500;
		case 3:
			return 200;
		case 2:
			return 100;
		case 1:
			return 50;
		}
		
		return 0;
	}

	// プレイヤーのレア値に応じたレベル上限を求める
	public static int GetRareMaxLevel(this PlayerData player)
	{
		return player.nRare * 10 + 10;
	}

	//===============================================================================================================================
	// プレイヤーの追加できる経験値を計算して返す
	//===============================================================================================================================
	public static int GetPlayerEnableAddExp(this PlayerData player )
	{
		// Sums unExp for each level from nLevel up to min(100, nMaxLevel), minus current nExp.
		// Example: level 98 with costs 300 and 400 and nExp 100 gives 600. A player already at the
		// cap gets -nExp.
		int nMaxLevel = Mathf.Min( 100, player.nMaxLevel );
		int nExp = player.nExp * (-1);
		for( int nLevel = player.nLevel ; nLevel < nMaxLevel ; ++nLevel ) {
			uint unNextExp = ConstData.Instance.playerLevel[ nLevel ].unExp;
			nExp += (int)unNextExp;
		}
		return nExp;
	}

	//===============================================================================================================================
	// プレイヤーを採用するために必要な引換券の数
	//===============================================================================================================================
	public static int GetEmployTicketNum(this PlayerData player)
	{
		// Any IncreaseMagatama effect returns its total directly. Otherwise any listed passive
		// divides the rarity price by 5 with integer division: rarity 4 costs 70 or 14, 3 costs 20
		// or 4, and 2 costs 1 or 0.
		int denominator = 1;

		int param = ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList( PassiveSkillEffectID.IncreaseGivenExp ) );
		param += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList( PassiveSkillEffectID.IncreaseMaxLevel ) );
		param += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList( PassiveSkillEffectID.IncreaseSucceedPassiveRate ) );
		param += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList( PassiveSkillEffectID.IncreaseGivenCredit ) );
		param += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList( PassiveSkillEffectID.IncreaseMaxLevelSp ) );
		param += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList( PassiveSkillEffectID.IncreaseEnlighten ) );
		param += ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList( PassiveSkillEffectID.IncreaseHighEnlighten ) );
		int magatama = ConstPassiveSkill.GetTotalEffect( player.GetPassiveEffectList( PassiveSkillEffectID.IncreaseMagatama ) );
		if( 0 < magatama ) { return magatama; }

		if( 0 < param ) { denominator = 5; }

		switch (player.nRare) 
		{
			case 4:
				return 70 / denominator;
			case 3:
				return 20 / denominator;
			case 2:
				return 1 / denominator;
			case 1:
				return 0 / denominator;
		}
		
		return 0;
	}

	// 助っ人チャンスレート
	public static int GetAssistChanceRate(this PlayerData player)
	{
		switch (player.nRare)
		{
			case 1:
				return 1;
			case 2:
				return 2;
			case 3:
				return 5;
			case 4:
				return 10;
		}
		return 0;
	}

	/// エンライトンのレベルに従い追加で消費する頭数を返す
	public static int GetAdditionalCostByEnlighten( this int enlighten )
	{
		// Before IsOpenHighEnlighten, the result is enlighten / NORMAL_ENLIGHT_COST_STEP capped at
		// NORMAL_ENLIGHT_COST_MAX. Afterwards, up to HIGH_ENLIGHT_BORDER, it uses enlighten - 1
		// instead. Beyond the border it adds twice the quotient of (enlighten -
		// HIGH_ENLIGHT_BORDER) by HIGH_ENLIGHT_COST_STEP, rounded up by the + STEP - 1 term.
		if( enlighten <= 0 ) { return 0; }

		// 奥義開放前
		if( !GameData.Instance.serverDefineData.IsOpenHighEnlighten() ) {
			// エンライトン01なら0、04なら1
			return Mathf.Min( Mathf.FloorToInt((float)( enlighten / EnlightenFunc.NORMAL_ENLIGHT_COST_STEP )), EnlightenFunc.NORMAL_ENLIGHT_COST_MAX );
		}
		// 通常エンライトン領域
		else if( enlighten <= EnlightenFunc.HIGH_ENLIGHT_BORDER ) {
			// エンライトン01なら0、04なら1
			return Mathf.Min( Mathf.FloorToInt((float)( (enlighten-1) / EnlightenFunc.NORMAL_ENLIGHT_COST_STEP )), EnlightenFunc.NORMAL_ENLIGHT_COST_MAX );
		}
		// 奥義エンライトン領域
		else {
			// 通常エンライトンで使うコスト値に加算した値を返す
			return EnlightenFunc.NORMAL_ENLIGHT_COST_MAX + Mathf.FloorToInt((float)( (enlighten - EnlightenFunc.HIGH_ENLIGHT_BORDER + EnlightenFunc.HIGH_ENLIGHT_COST_STEP - 1) / EnlightenFunc.HIGH_ENLIGHT_COST_STEP ))*2;
		}
	}
}
