/*
 * Builds the enlighten confirmation panel and the result animation frame for one base player fed
 * by a set of material players. EnlightenConfirm takes its data through SetPlayers, which stores
 * the base, the materials and two parallel skill-selection arrays and then calls Refresh; Refresh
 * fills the material list, writes current and projected values side by side and ends in
 * RefreshInfo, which prices the operation in credits and enables or disables the decide button.
 * EnlightenMaterialData pairs a player with a passive skill and an index, and is the value type of
 * the dictionary Refresh reads selections from. EnlightenResultFrame receives before and after
 * figures through its properties, swaps in changed values with a blink on start, and raises bEnd
 * once its start delay has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Works from its public fields and looks up its UI by child name on every call, so Refresh can run
/// from OnStart with inspector-set data and again after each SetPlayers.
/// </summary>
public class EnlightenConfirm : ExMonoBehaviour {
	protected override void OnAwake()
	{
		base.OnAwake();
	}


	// Use this for initialization
	protected override void OnStart()
	{
		base.OnStart();
		// Refresh tolerates unset players: it skips the comparison block and still runs
		// RefreshInfo, which prices a single material when materialPlayers is null.
		Refresh();
	}

	/// <summary>
	/// Replaces all four inputs before redrawing, so a call with new materials also replaces the
	/// selections; the two int arrays are read as parallel arrays, slot code and dictionary key per
	/// entry.
	/// </summary>
	public void SetPlayers(PlayerData basePlayer, PlayerData[] materialPlayer, int[] aPassiveSelected, int[] aPassiveSelected2)
	{
		this.basePlayer		= basePlayer;
		this.materialPlayers	= materialPlayer;
		this.aPassiveSelected	= aPassiveSelected;
		this.aPassiveSelected2	= aPassiveSelected2;
		this.Refresh();
	}

	public void Refresh()
	{

		// Both must be set for any of the comparison UI to be written; with either null only the
		// credit line and decide button are updated.
		if (this.basePlayer != null && this.materialPlayers != null)
		{
			GameObject objBaseAvatar = this.gameObject.FindFromNameInChild("BasePlayerAvatar");
			objBaseAvatar.GetComponent<PlayerFrameSN>().SetBaseParts(true);
			objBaseAvatar.GetComponent<PlayerFrameSN>().playerData = this.basePlayer;


			GameObject objBasePlayer = this.gameObject.FindFromNameInChild("BasePlayer");

			GameObject objBaseName = objBasePlayer.FindFromNameInChild("Name");
			objBaseName.ChangeText(basePlayer.name);

			#region 素材キャラクター
			// The list is rebuilt only when both the prefab and the list box are assigned;
			// DeleteAllItems first keeps repeated calls from stacking old avatars.
			if (this.prefabMaterialPlayer != null && this.listMaterial != null)
			{
				this.listMaterial.DeleteAllItems();
				for (Int32 i = 0;i < this.materialPlayers.Length;i++)
				{
					PlayerData p = this.materialPlayers[i];
					GameObject item = GameObject.Instantiate(prefabMaterialPlayer, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
					// The index suffix is what OnPushButtonLong parses back, so item 2 becomes
					// MaterialPlayerAvatar_2 and maps to materialPlayers[2].
					item.name = "MaterialPlayerAvatar_" + i;
					item.GetComponent<PlayerFrameSN>().SetBaseParts(true);
					item.GetComponent<PlayerFrameSN>().playerData = p;
					// Routes the item's button messages to this panel so OnPushButton and
					// OnPushButtonLong receive them.
					item.GetComponent<KTUIButton>().messageReciever = base.gameObject;

					this.listMaterial.AddListItem(item);
				}
			}
			#endregion

			#region ベース
			// Current figures come from a battle wrapper of the unchanged base player; the
			// projected figures below use the same constructor arguments so the two sets compare
			// like for like.
			BattlePlayerData	battleSrcPlayer			= new BattlePlayerData(basePlayer, new PlayerPosID(), false, false);
			Int32				nSrcAfterMaxHP			= battleSrcPlayer.GetMaxHP();
			Int32				nSrcAfterAtk			= battleSrcPlayer.GetAttack(false);
			Int32				nSrcAfterSpeed			= battleSrcPlayer.GetBattleSpeed(null);

			GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_HP"), nSrcAfterMaxHP.ToString());
			GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_Attack"), nSrcAfterAtk.ToString());
			GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_Speed"), nSrcAfterSpeed.ToString());

			// パッシブスキル
			if (basePlayer.passive[3] != null && basePlayer.passive[3].id > 0)
			{
				// Slots 3 and 4 are the ones this screen treats as the enlighten skills; a null
				// slot or an id of 0 or less shows the localized none text.
				GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_Skill"), basePlayer.passive[3].name);
			}
			else
			{
				GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_Skill"), "なし".Localize());
			}
			if (basePlayer.passive[4] != null && basePlayer.passive[4].id > 0)
			{
				GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_Skill2"), basePlayer.passive[4].name);
			}
			else
			{
				GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_Skill2"), "なし".Localize());
			}


			// nEnlighten is in hundredths of a percent: 1250 * 0.01 = 12.5, shown as 12.5%.
			GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_Enlighten"), string.Format("{0:F1}", basePlayer.nEnlighten * 0.01f) + "%");

			GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_Cost"), basePlayer.nCost.ToString());
			#endregion // ベース

			#region 結果
			// 新しい結果覚醒値を求める
			Int32 nNewEnlighten = EnlightenFunc.GetNewEnlightenList(basePlayer, materialPlayers);

			// 仮プレイヤー情報作成
			PlayerData monsterAfter = new PlayerData();
			// The provisional player carries the base's identity, level, job, equipment, passives
			// and the three nReiso values, with only nEnlighten replaced by the value from
			// EnlightenFunc.GetNewEnlightenList.
			monsterAfter.uniqueID		= basePlayer.uniqueID;
			monsterAfter.id				= basePlayer.id;
			monsterAfter.nLevel			= basePlayer.nLevel;
			monsterAfter.nAddMaxLevel	= basePlayer.nAddMaxLevel;
			monsterAfter.nJob			= basePlayer.nJob;
			monsterAfter.nJobRank		= basePlayer.nJobRank;
			monsterAfter.nEnlighten		= nNewEnlighten;
			monsterAfter.passive		= basePlayer.passive;
			monsterAfter.equipedWeapon	= basePlayer.equipedWeapon;
			monsterAfter.equipedSWeapon1	= basePlayer.equipedSWeapon1;
			monsterAfter.equipedSWeapon2	= basePlayer.equipedSWeapon2;

			monsterAfter.nReisoHP = basePlayer.nReisoHP;
			monsterAfter.nReisoStr = basePlayer.nReisoStr;
			monsterAfter.nReisoSpd = basePlayer.nReisoSpd;

			// Fixed-skill flags are copied only for slots whose skill exists and reports isValid;
			// other slots keep whatever isFixPassive value the new PlayerData starts with.
			for (Int32 i = 0; i < 5; i++)
			{
				monsterAfter.passive[i] = basePlayer.passive[i];
				// 固定スキル
				if (monsterAfter.passive[i] != null && monsterAfter.passive[i].isValid())
				{
					monsterAfter.isFixPassive[i] = basePlayer.isFixPassive[i];
				}
			}

			BattlePlayerData	battleAfterPlayer		= new BattlePlayerData(monsterAfter, new PlayerPosID(), false, false);
			Int32				nAfterMaxHP				= battleAfterPlayer.GetMaxHP();
			Int32				nAfterAtk				= battleAfterPlayer.GetAttack(false);
			Int32				nAfterSpeed				= battleAfterPlayer.GetBattleSpeed(null);
			// These start as the current slot 3 and 4 skill ids and are replaced only by a
			// selected skill. An empty passive[3] or passive[4] counts as id 0, as in the display
			// branch above.
			Int32				nBeforePassiveId		= basePlayer.passive[3] != null ? basePlayer.passive[3].id : 0;
			Int32				nBeforePassiveId2		= basePlayer.passive[4] != null ? basePlayer.passive[4].id : 0;

			// このカードの新しい覚醒値情報
			Dictionary<Int32, EnlightenMaterialData> dicPlayerData = EnlightenFunc.GetNewPassiveSkillsList(basePlayer, materialPlayers);

			// もし、スキルを選択していれば
			if ((aPassiveSelected != null && aPassiveSelected.Length > 0) &&
				(aPassiveSelected2 != null && aPassiveSelected2.Length > 0) &&
				(aPassiveSelected.Length == aPassiveSelected2.Length))
			{
				// Selections apply only when both arrays are non-null, non-empty and equal in
				// length. A code of 1 replaces the slot 3 id and 2 the slot 4 id with the skill
				// stored under the matching key in dicPlayerData; other codes are ignored, and a
				// later entry with the same code wins. A key absent from the dictionary makes the
				// indexer throw.
				for (Int32 i = 0; i < aPassiveSelected.Length; i++)
				{
					if (aPassiveSelected[i] == 1)
					{
						nBeforePassiveId = dicPlayerData[aPassiveSelected2[i]].passiveData.id;
					}
					else if (aPassiveSelected[i] == 2)
					{
						nBeforePassiveId2 = dicPlayerData[aPassiveSelected2[i]].passiveData.id;
					}
				}
			}

			// Cost moves by the difference in enlighten-based surcharge: with a base cost of 20,
			// an old surcharge of 1 and a new one of 3, the result is 20 + 3 - 1 = 22.
			Int32				nAfterCost				= basePlayer.nCost + nNewEnlighten.GetAdditionalCostByEnlighten() - basePlayer.nEnlighten.GetAdditionalCostByEnlighten();

			// テキストに変換
			GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_HPAfter"), nAfterMaxHP.ToString());
			GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_AttackAfter"), nAfterAtk.ToString());
			GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_SpeedAfter"), nAfterSpeed.ToString());

			// パッシブスキル
			if (nBeforePassiveId > 0)
			{
				// Projected skill names are looked up by id in the constant skill table; an id of
				// 0 shows the none text instead.
				GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_SkillAfter"), ConstData.Instance.passiveSkill[nBeforePassiveId].name);
			}
			else
			{
				GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_SkillAfter"), "なし".Localize());
			}
			if (nBeforePassiveId2 > 0)
			{
				GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_SkillAfter2"), ConstData.Instance.passiveSkill[nBeforePassiveId2].name);
			}
			else
			{
				GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_SkillAfter2"), "なし".Localize());
			}

			GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_EnlightenAfter"), string.Format("{0:F1}", nNewEnlighten * 0.01f) + "%");

			GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_CostAfter"), nAfterCost.ToString());


			// 差分を見て変わっていたら色を変える

			if (nAfterMaxHP > nSrcAfterMaxHP)
			{
				// Only a rise is highlighted; an equal or lower value keeps the normal color, and
				// the same holds for attack and speed below.
				GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_HPAfter"), GameColor.PlusValue);
			}
			else
			{
				GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_HPAfter"), GameColor.NormalText);
			}

			if (nAfterAtk > nSrcAfterAtk)
			{
				GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_AttackAfter"), GameColor.PlusValue);
			}
			else
			{
				GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_AttackAfter"), GameColor.NormalText);
			}

			if (nAfterSpeed > nSrcAfterSpeed)
			{
				GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_SpeedAfter"), GameColor.PlusValue);
			}
			else
			{
				GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_SpeedAfter"), GameColor.NormalText);
			}

			// A skill slot is highlighted when its projected id differs from the current one,
			// using the same null-as-0 rule as the starting value, so any selection that picks a
			// different skill lights up.
			if (nBeforePassiveId != (basePlayer.passive[3] != null ? basePlayer.passive[3].id : 0))
			{
				GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_SkillAfter"), GameColor.PlusValue);
			}
			else
			{
				GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_SkillAfter"), GameColor.NormalText);
			}

			if (nBeforePassiveId2 != (basePlayer.passive[4] != null ? basePlayer.passive[4].id : 0))
			{
				GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_SkillAfter2"), GameColor.PlusValue);
			}
			else
			{
				GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_SkillAfter2"), GameColor.NormalText);
			}

			// Enlighten is highlighted only when the new value is strictly higher than the stored
			// one.
			if (nNewEnlighten > basePlayer.nEnlighten)
			{
				GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_EnlightenAfter"), GameColor.PlusValue);
			}
			else
			{
				GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_EnlightenAfter"), GameColor.NormalText);
			}

			// Cost uses MinusValue when it rises, so a higher cost is shown as a drawback; equal
			// or lower cost stays normal.
			if (nAfterCost > basePlayer.nCost)
			{
				GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_CostAfter"), GameColor.MinusValue);
			}
			else
			{
				GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_CostAfter"), GameColor.NormalText);
			}
			#endregion // 結果
		}

		// Runs even when the players are missing, so the price and button state are refreshed on
		// every call.
		RefreshInfo();
	}

	public void RefreshInfo()
	{
		// Price starts at 100000 credits per material player, or 100000 for one when
		// materialPlayers is null; an empty array gives 0.
		GameData gd = GameData.Instance;
		// 必要コスト
		int nCurrency = 100000;
		if (this.materialPlayers != null)
		{
			nCurrency = 100000 * this.materialPlayers.Length;
		}

		// スポンサーランプ ：　覚醒コスト割引
		var discount = GameData.Instance.sponsorData.GetActiveTotalParam(ConstSponsorData.RewardType.SaleEnlightenCost);
		// limit_discount is a percentage still to pay, 100 meaning no campaign, while discount is
		// a percentage off; the two are combined into one off value.
		var limit_discount = LimitEventData.GetLimitCampaign_EnlightenDiscount();
		if (discount > 0 || limit_discount != 100)
		{
			// With 3 materials, discount 10 and limit_discount 80, the off value is 10 + 20 = 30,
			// so 300000 * 70 / 100 = 210000 and the Sale label reads 30%Off; the cast truncates
			// any fraction.
			nCurrency = (int)(nCurrency * (100 - (discount + (100f - limit_discount))) / 100f);
			GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Sale"), $"{discount + (100 - limit_discount)}%Off");
			GameObjectExtension.FindFromNameInChild(this.gameObject, "Sale").SetActive(true);
		}
		else
		{
			GameObjectExtension.FindFromNameInChild(this.gameObject, "Sale").SetActive(false);
		}

		// N0 adds group separators per the current culture, so 210000 is shown as 210,000 under a
		// culture that groups with commas.
		GameObjectExtension.ChangeText(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_Credit"), nCurrency.ToString("N0"));

		// Compares the discounted price with the player's credits; falling short colors the price
		// and disables the decide button. With enough credits the price takes PlusValue only when
		// the sponsor discount is positive, so a campaign discount alone leaves it normal.
		if (gd.selfData.nCredit < nCurrency)
		{
			// Enoughない
			GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_Credit"), GameColor.MinusValue);

			// buttonDecide is optional; without it the child named Decide is looked up and its
			// KTUIButton used, in both branches.
			if (this.buttonDecide != null)
			{
				this.buttonDecide.enable = false;
			}
			else
			{
				this.gameObject.FindFromNameInChild("Decide").GetComponent<KTUIButton>().enable = false;
			}
		}
		else
		{
			// Enoughある
			GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChild(this.gameObject, "Param_Credit"), discount > 0 ? GameColor.PlusValue : GameColor.NormalText);

			if (this.buttonDecide != null)
			{
				this.buttonDecide.enable = true;
			}
			else
			{
				this.gameObject.FindFromNameInChild("Decide").GetComponent<KTUIButton>().enable = true;
			}
		}


	}

	public void OnPushButton(string name)
	{
		// Short presses are not handled here: every button name is passed on to objReceiver.
		this.objReceiver.SendMessage("OnPushButton", name);
	}

	public void OnPushButtonLong(string name)
	{
		// Long presses open a status view for the pressed avatar; names other than the base avatar
		// and the indexed material avatars are ignored.
		if (name == "BasePlayerAvatar")
		{
			KTUIRoot.PlayerStatus(this.basePlayer, false, true, 0, null,true);
		}
		else if (name.StartsWith("MaterialPlayerAvatar_"))
		{
			// The text after the prefix is parsed as the index into materialPlayers, matching the
			// names given when the list was built.
			Int32 nIndex = System.Convert.ToInt32(name.Substring("MaterialPlayerAvatar_".Length));
			KTUIRoot.PlayerStatus(this.materialPlayers[nIndex], false, true, 0, null, true);
		}
	}

	public GameObject				objInfo;
	public GameObject				objReceiver;
	/// <summary>
	/// basePlayer and materialPlayers gate the comparison in Refresh, and the length of
	/// materialPlayers also sets the credit price.
	/// </summary>
	public PlayerData				basePlayer;
	public PlayerData[]				materialPlayers;
	public PlayerData				afterPlayer;
	/// <summary>
	/// Parallel arrays: aPassiveSelected holds the target slot code, 1 or 2, and aPassiveSelected2
	/// the dictionary key of the chosen skill at the same index.
	/// </summary>
	public Int32[]					aPassiveSelected, aPassiveSelected2;

	public KTUIButton				buttonDecide;
	public KTUIListBox				listMaterial;
	public GameObject				prefabMaterialPlayer;
}

/// <summary>
/// Value type of the dictionary returned by EnlightenFunc.GetNewPassiveSkillsList; Refresh reads
/// only passiveData.id from it.
/// </summary>
public class EnlightenMaterialData{
	public EnlightenMaterialData(PlayerData player, ConstPassiveSkill skill, Int32 nIndex) {
		this.playerData		= player;
		this.passiveData	= skill;
		this.nPassiveIndex	= nIndex;
	}

	public PlayerData playerData;
	public ConstPassiveSkill passiveData;
	public Int32 nPassiveIndex;
}




/// <summary>
/// Its Before and After properties must be set before OnStart runs, because OnStart reads them once
/// to write the labels and decide which parts change.
/// </summary>
public class EnlightenResultFrame : AnimationBase
{
	protected override void OnStart()
	{
		base.OnStart();

		// Each Now object shows a current value and each New object its replacement; all fourteen
		// are found by child name once here and reused below.
		this.objOldMaxHP		= GameObjectExtension.FindFromNameInChild(this.gameObject, "HP_Now"				);
		this.objOldAttack		= GameObjectExtension.FindFromNameInChild(this.gameObject, "Atk_Now"			);
		this.objOldSpeed		= GameObjectExtension.FindFromNameInChild(this.gameObject, "Spd_Now"			);
		this.objOldEnlighten	= GameObjectExtension.FindFromNameInChild(this.gameObject, "Percent_Now"		);
		this.objOldCost			= GameObjectExtension.FindFromNameInChild(this.gameObject, "Cost_Now"			);
		this.objOldPassive		= GameObjectExtension.FindFromNameInChild(this.gameObject, "Skill_Now"	);
		this.objOldPassive2		= GameObjectExtension.FindFromNameInChild(this.gameObject, "Skill_Now2"	);

		this.objNewMaxHP		= GameObjectExtension.FindFromNameInChild(this.gameObject, "HP_New"				);
		this.objNewAttack		= GameObjectExtension.FindFromNameInChild(this.gameObject, "Atk_New"			);
		this.objNewSpeed		= GameObjectExtension.FindFromNameInChild(this.gameObject, "Spd_New"			);
		this.objNewEnlighten	= GameObjectExtension.FindFromNameInChild(this.gameObject, "Percent_New"		);
		this.objNewCost			= GameObjectExtension.FindFromNameInChild(this.gameObject, "Cost_New"			);
		this.objNewPassive		= GameObjectExtension.FindFromNameInChild(this.gameObject, "Skill_New"	);
		this.objNewPassive2		= GameObjectExtension.FindFromNameInChild(this.gameObject, "Skill_New2"	);

		// 初期値設定
		this.objOldMaxHP.FindFromNameInChild("Param_Hp").ChangeText(this.nBeforeMaxHP.ToString());
		// Current values are written for every part; enlighten uses the same
		// hundredths-of-a-percent format as the confirmation panel.
		this.objOldAttack.FindFromNameInChild("Param_Attack").ChangeText(this.nBeforeAttack.ToString());
		this.objOldSpeed.FindFromNameInChild("Param_Speed").ChangeText(this.nBeforeSpeed.ToString());
		this.objOldEnlighten.FindFromNameInChild("Param_Percent").ChangeText(string.Format("{0:F1}", this.nBeforeEnlighten * 0.01f) + "%");
		this.objOldCost.FindFromNameInChild("Param_Cost").ChangeText(this.nBeforeCost.ToString());
		this.objOldPassive.FindFromNameInChild("Param_Skill").ChangeText(ConstData.Instance.passiveSkill[this.nBeforePassive].name);
		this.objOldPassive2.FindFromNameInChild("Param_Skill2").ChangeText(ConstData.Instance.passiveSkill[this.nBeforePassive2].name);

		// For each changed value the New object takes the Now object's local position, shows the
		// new value and blinks while the Now object is hidden; unchanged values stay on their Now
		// object. nAnimeNum counts the changed parts.
		if (this.nBeforeMaxHP != this.nAfterMaxHP)
		{
			this.bAnimeParts[(int)AnimeParts.AnimeParts_Hp] = true;

			this.objNewMaxHP.transform.localPosition = this.objOldMaxHP.transform.localPosition;
			this.objNewMaxHP.SetActive(true);

			this.objNewMaxHP.FindFromNameInChild("Param_Hp").ChangeText(this.nAfterMaxHP.ToString());
			this.objOldMaxHP.SetActive(false);
			this.objNewMaxHP.GetComponentInChildren<AnimationColorBlink>().Show(true);

			this.nAnimeNum ++;
		}

		if (this.nBeforeAttack != this.nAfterAttack)
		{
			this.bAnimeParts[(int)AnimeParts.AnimeParts_Atk] = true;
			this.objNewAttack.transform.localPosition = this.objOldAttack.transform.localPosition;
			this.objNewAttack.SetActive(true);

			this.objNewAttack.FindFromNameInChild("Param_Attack").ChangeText(this.nAfterAttack.ToString());
			this.objOldAttack.SetActive(false);
			this.objNewAttack.GetComponentInChildren<AnimationColorBlink>().Show(true);

			this.nAnimeNum ++;
		}

		if (this.nBeforeSpeed != this.nAfterSpeed)
		{
			this.bAnimeParts[(int)AnimeParts.AnimeParts_Spd] = true;
			this.objNewSpeed.transform.localPosition = this.objOldSpeed.transform.localPosition;
			this.objNewSpeed.SetActive(true);

			this.objNewSpeed.FindFromNameInChild("Param_Speed").ChangeText(this.nAfterSpeed.ToString());
			this.objOldSpeed.SetActive(false);
			this.objNewSpeed.GetComponentInChildren<AnimationColorBlink>().Show(true);

			this.nAnimeNum ++;
		}

		if (this.nBeforeEnlighten != this.nAfterEnlighten)
		{
			this.bAnimeParts[(int)AnimeParts.AnimeParts_Percent] = true;
			this.objNewEnlighten.transform.localPosition = this.objOldEnlighten.transform.localPosition;
			this.objNewEnlighten.SetActive(true);

			this.objNewEnlighten.FindFromNameInChild("Param_Percent").ChangeText(string.Format("{0:F1}", this.nAfterEnlighten * 0.01f) + "%");
			this.objOldEnlighten.SetActive(false);
			this.objNewEnlighten.GetComponentInChildren<AnimationColorBlink>().Show(true);

			this.nAnimeNum ++;
		}

		if (this.nBeforeCost != this.nAfterCost)
		{

			this.bAnimeParts[(int)AnimeParts.AnimeParts_Cost] = true;
			this.objNewCost.transform.localPosition = this.objOldCost.transform.localPosition;
			this.objNewCost.SetActive(true);
			this.objNewCost.FindFromNameInChild("Param_Cost").ChangeText(this.nAfterCost.ToString());
			this.objOldCost.SetActive(false);

			this.objNewCost.GetComponentInChildren<AnimationColorBlink>().Show(true);
			this.nAnimeNum ++;
		}

		if (this.nBeforePassive != this.nAfterPassive)
		{
			this.bAnimeParts[(int)AnimeParts.AnimeParts_Skill] = true;
			this.objNewPassive.transform.localPosition = this.objOldPassive.transform.localPosition;
			this.objNewPassive.SetActive(true);
			this.objNewPassive.FindFromNameInChild("Param_Skill").ChangeText(ConstData.Instance.passiveSkill[this.nAfterPassive].name);
			this.objOldPassive.SetActive(false);

			this.objNewPassive.GetComponentInChildren<AnimationColorBlink>().Show(true);
			this.nAnimeNum ++;
		}

		if (this.nBeforePassive2 != this.nAfterPassive2)
		{
			// Both skill slots set the same AnimeParts_Skill flag, so the flag array cannot tell
			// which slot changed.
			this.bAnimeParts[(int)AnimeParts.AnimeParts_Skill] = true;
			this.objNewPassive2.transform.localPosition = this.objOldPassive2.transform.localPosition;
			this.objNewPassive2.SetActive(true);
			this.objNewPassive2.FindFromNameInChild("Param_Skill2").ChangeText(ConstData.Instance.passiveSkill[this.nAfterPassive2].name);
			this.objOldPassive2.SetActive(false);

			this.objNewPassive2.GetComponentInChildren<AnimationColorBlink>().Show(true);
			this.nAnimeNum ++;
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// The value returned by UpdateBase is what the START state compares with fStartDelay,
		// which is 1.0 by default.
		float fAnimeParam = this.UpdateBase();

		// Only START and END are entered here: once the value passes fStartDelay the animation
		// time is reset and the state becomes END, and the next update sets bEnd.
		switch (this.eState)
		{
			case E_STATE.START:
				if (fAnimeParam > this.fStartDelay)
				{
					this.animationTime.Reset();
					this.eState = E_STATE.END;
				}
				break;

			case E_STATE.END:
				// bEnd stays true on every later update; this class never clears it.
				this.bEnd = true;
				break;
		}
	}

	public PlayerData	playerData		{ get; set; }
	public Int32		nPassiveIndex	{ get; set; }
	public Int32		nNewPassiveId	{ get; set; }
	public Int32		nBeforeEnlighten { get; set; }
	public Int32		nBeforePassive	{ get; set; }
	public Int32		nBeforePassive2	{ get; set; }
	public Int32		nBeforeCost		{ get; set; }
	public Int32		nBeforeMaxHP	{ get; set; }
	public Int32		nBeforeAttack	{ get; set; }
	public Int32		nBeforeSpeed	{ get; set; }

	public Int32		nAfterEnlighten	{ get; set; }
	public Int32		nAfterPassive	{ get; set; }
	public Int32		nAfterPassive2	{ get; set; }
	public Int32		nAfterCost		{ get; set; }
	public Int32		nAfterMaxHP		{ get; set; }
	public Int32		nAfterAttack	{ get; set; }
	public Int32		nAfterSpeed		{ get; set; }


	public enum E_STATE
	{
		START = 0,		// スタート遅延
		FLYOUT,			// 文字を少し飛び出させる
		FLYIN,			// 文字を戻す
		IMPACT,			// 座標が移動(wipeIn)
		END,
	}

	/// <summary>
	/// Indexes bAnimeParts; Num_AnimeParts is the count and sizes that array, so a new part has to
	/// be placed before it.
	/// </summary>
	public enum	AnimeParts
	{
		AnimeParts_Hp = 0,
		AnimeParts_Atk,
		AnimeParts_Spd,
		AnimeParts_Percent,
		AnimeParts_Cost,
		AnimeParts_Skill,
		Num_AnimeParts,
	}

	/// <summary>
	/// Starts as START because an unset enum field holds 0.
	/// </summary>
	protected E_STATE	eState;

	private GameObject	objOldMaxHP;
	private GameObject	objOldAttack;
	private GameObject	objOldSpeed;
	private GameObject	objOldEnlighten;
	private GameObject	objOldCost;
	private GameObject	objOldPassive;
	private GameObject	objOldPassive2;

	private GameObject	objNewMaxHP;
	private GameObject	objNewAttack;
	private GameObject	objNewSpeed;
	private GameObject	objNewEnlighten;
	private GameObject	objNewCost;
	private GameObject	objNewPassive;
	private GameObject	objNewPassive2;

	// パーツごとのアニメ
	int					nAnimeNum;				// アニメするパーツ数
	bool[]				bAnimeParts = new bool[(int)AnimeParts.Num_AnimeParts];

	public bool bEnd;
	protected float fStartDelay		= 1.0f;
	protected float fFlyOutTime		= 0.5f;
	protected Vector3 vFlyoutScale	= new Vector3(8, 8, 1);
	protected float fFlyInTime		= 0.3f;
	protected float fImpactTime		= 0.1f;
	protected Vector3 vImpactMove	= new Vector3(0.3f, 0.3f, 0);
}
