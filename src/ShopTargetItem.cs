/*
 * Shows one equipment item on an upgrade screen. It lists current stats beside the stats after the
 * chosen number of extra levels, the credit and material cost of those levels, the job icons and
 * the character who has the item equipped. nUpLevel holds how many levels to add. UpdateLevelMax
 * walks the level table to find how far the player may select and how far they can pay,
 * RefreshLevelButtons enables the step buttons from those limits, and Refresh rebuilds the display
 * and sets isOK, which disables the decide button when false. Button presses change nUpLevel and
 * then call RefreshLevelButtons and Refresh, in that order; picking a new weapon reports back to
 * parent.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShopTargetItem : ExMonoBehaviour {
	public GameObject txtIcon;
	public GameObject txtName;
	public GameObject objParam;
	public GameObject objCost;
	public GameObject parent;
	/// <summary>
	/// True only when Refresh finds an item below its level cap with enough credit and every
	/// material for the chosen levels; Refresh copies its negation into the decide button's disable
	/// flag.
	/// </summary>
	public bool isOK;
	/// <summary>
	/// Material cost clones made by Refresh, one per distinct material; each Refresh destroys the
	/// previous set before building a new one.
	/// </summary>
	protected GameObject[] objMaterials;
	/// <summary>
	/// Last base and rare materials looked up by UpdateLevelMax or Refresh; long presses on
	/// material icons open their details from these.
	/// </summary>
	protected ConstConsumablesData baseMaterial;
	protected ConstConsumablesData rareMaterial;

	public GameObject objContent;
	public GameObject objImprovedItem;
	public GameObject[] objJobIcons;
	public GameObject[] objJobIconNG;
	public GameObject objParamAtk;
	public GameObject objParamAfterAtk;
	public GameObject objParamHP;
	public GameObject objParamAfterHP;
	public GameObject objParamSpd;
	public GameObject objParamAfterSpd;
	public GameObject objParamLv;
	public GameObject objParamMaxLv;
	public GameObject objImprove;
	public GameObject objSale;
	public GameObject objParamCredit;
	public GameObject objMaterial;

	public GameObject objEquipPlayer;
	public GameObject objTitleEquiped;

	public GameObject objButtonDecide;

	/// <summary>
	/// Both stay at least 1 even when no level is affordable or the item is already at its cap,
	/// because UpdateLevelMax resets them to 1 before its loop.
	/// </summary>
	private int nSelectableMaxLevel = 1; // 選択できる最大のLv
	private int nUpgradableMaxLevel = 1; // 強化できる最大のLv

	/// <summary>
	/// Number of levels to add on top of the item's current level, not the target level;
	/// RefreshLevelButtons keeps it at least 1.
	/// </summary>
	private int nUpLevel = 1;

	public EquipItemData itemData {get; set;}

	/// <summary>
	/// Setting through the property recalculates both limits and the button states but does not
	/// call Refresh; the button handlers below assign the field directly and so skip
	/// UpdateLevelMax.
	/// </summary>
	public int nLevel {
		get
		{
			return nUpLevel;
		}
		set{
			nUpLevel = value;
			UpdateLevelMax();
			RefreshLevelButtons();
		}
	}

	protected override void  OnStart()
	{
		base.OnStart();

		// Refresh indexes both arrays from 0 to 3 by ref, so empty inspector arrays are replaced
		// with four empty slots before the first Refresh.
		if(objJobIcons.Length == 0)
		{
			objJobIcons = new GameObject[4];
		}

		if(objJobIconNG.Length == 0)
		{
			objJobIconNG = new GameObject[4];
		}

		Refresh();
	}

	// 所持している素材とクレジット、武器の強化上限から最大の強化レベルを算出する
	public void UpdateLevelMax()
	{
		if(itemData == null)
		{
			return;
		}
		
		EquipItemData.SengokuEquip equip = itemData as EquipItemData.SengokuEquip;
		int[]	matIds = new int[4];
		int[]	matNum = new int[4];
		int		nUsedCredit = 0;
		
		int nSaleItemPowerupCost = GameData.Instance.sponsorData.GetActiveTotalParam(ConstSponsorData.RewardType.SaleItemPowerupCost);

		nSelectableMaxLevel = 1;
		nUpgradableMaxLevel = 1;
		// Walks each further level up to the cap, adding up credit and material cost.
		// nSelectableMaxLevel is set before the affordability checks and nUpgradableMaxLevel after
		// them, so selectable ends one level past the last affordable one unless the cap comes
		// first. Example: cap 10, current level 7 and enough for two levels gives selectable 3 and
		// upgradable 2.
		for(int n = 1; n <= equip.sengokuEquip.nMaxLevel - equip.nLevel; n++)
		{
			nSelectableMaxLevel = n;
			
			ConstEquipLevelTable cTable = ConstData.Instance.equipLevelTable[equip.nLevel + n];
			ConstEquipMaterialTable mTable = ConstData.Instance.equipMaterialTable[equip.sengokuEquip.nMaterialType];

			// The discount is a percentage cut with integer division; e.g. credit 1000 at 20
			// percent off adds 1000*80/100 = 800.
			if(nSaleItemPowerupCost > 0)
			{
				nUsedCredit += cTable.credit*(100-nSaleItemPowerupCost)/100;
			}
			else
			{
				nUsedCredit += cTable.credit;
			}
			// Costs are cumulative, so this compares the total for all levels so far with the
			// credit owned.
			if(GameData.Instance.selfData.nCredit < nUsedCredit)
			{
				break;
			}

			// matIds holds up to four distinct material ids, with their summed amounts in matNum;
			// a zero id marks an unused slot. The scan finds the first free slot and any slot
			// already holding this level's base or rare material, so amounts of the same material
			// merge.
			int baseId = -1;
			int rareId = -1;
            int idSpace = -1;
            for (int j = 0; j < matIds.Length; j++) {
                if (idSpace < 0 && matIds[j] == 0) {
                    idSpace = j;
                }
                if (matIds[j] == mTable.baseMaterial) {
                    baseId = j;
                }
                if (cTable.rareType > 0 && matIds[j] == mTable.rareMaterial[cTable.rareType - 1]) {
                    rareId = j;
                }
            }
            if (baseId < 0) {
                baseId = idSpace;
            }
            matIds[baseId] = mTable.baseMaterial;
            matNum[baseId] += cTable.baseNum[mTable.materialCountID - 1];
            if (cTable.rareType > 0) {
                if (rareId < 0) {
                    // A new rare material goes to the first free slot, or to the next one when the
                    // base material has just taken that slot. Example: the first level with empty
                    // arrays gives idSpace 0 and baseId 0, so rare goes to slot 1; a later level
                    // with a different rare material finds base in slot 0 and free slot 2, so it
                    // uses slot 2.
                    rareId = baseId != idSpace ? idSpace : idSpace + 1;
                }
                matIds[rareId] = mTable.rareMaterial[cTable.rareType - 1];
                matNum[rareId] += cTable.rareNum[mTable.materialCountID - 1];

                rareMaterial = ConstData.Instance.consumablesData[matIds[rareId]];
				// A rare material shortfall stops the walk before the base material is checked.
				if(GameData.Instance.consumableData.GetConsumableCount(rareMaterial.id) < matNum[rareId])
                {
                    break;
                }
            }
            baseMaterial = ConstData.Instance.consumablesData[matIds[baseId]];
			if(GameData.Instance.consumableData.GetConsumableCount(baseMaterial.id) < matNum[baseId])
            {
                break;
            }

			// Reached only when credit and both materials cover every level up to n.
			nUpgradableMaxLevel = n;
		}
	}

	// アイテム情報を取得して表示する
	public void Refresh()
	{
		if(itemData != null)
		{
			// Reloads the item by its unique id so the display reflects the current saved data,
			// for example after an upgrade changed its level.
			itemData = GameData.Instance.equipItemData.GetItemFromUniqueID(itemData.uniqueID);

			// 素材のゲームオブジェクトを削除
			if(objMaterials != null)
			{
				for(int i=0; i<objMaterials.Length; i++)
				{
					Destroy(objMaterials[i]);
				}
				objMaterials = null;
			}

			isOK = true;

			// 中身のGameObject
			this.gameObject.FindFromNameInChildWithCache("Content", ref objContent);
			objContent.SetActive(true);

			EquipItemData.SengokuEquip equip = itemData as EquipItemData.SengokuEquip;

			txtName.SetActive(true);
			txtIcon.SetActive(true);

			txtName.ChangeText(itemData.name);
			txtIcon.GetComponent<EquipItemFrame_SS>().bRockIconVisible = false;
			txtIcon.GetComponent<EquipItemFrame_SS>().equipItemData = itemData;

			// The level is raised by nUpLevel only while the preview frame is given the item and
			// is lowered again at once, so the stats, costs and level label below use the current
			// level.
			equip.nLevel += nUpLevel;

			this.gameObject.FindFromNameInChildWithCache("ImprovedItem", ref objImprovedItem);
			objImprovedItem.GetComponent<EquipItemFrame_SS>().bRockIconVisible = false;
			objImprovedItem.GetComponent<EquipItemFrame_SS>().equipItemData = equip;

			equip.nLevel -= nUpLevel;

			// Bit i of uEnableJob enables job i+1: its icon is shown and its _ng icon hidden, and
			// the reverse when the bit is clear; e.g. 5 (binary 0101) shows jobs 1 and 3.
			for(int i=0; i<4; i++)
			{
				GameObject objJobIcon = this.gameObject.FindFromNameInChildWithCache("JobIcon" + (i+1).ToString(), ref objJobIcons[i]);
				objJobIcon.GetComponent<Renderer>().enabled = true;
				if((equip.sengokuEquip.uEnableJob & (1 << i)) == 0)
				{
					objJobIcon.SetActive(false);
					GameObject objJobIcon_ng = this.gameObject.FindFromNameInChildWithCache("JobIcon" + (i+1).ToString() + "_ng", ref objJobIconNG[i]);
					objJobIcon_ng.SetActive(true);
				}
				else
				{
					objJobIcon.SetActive(true);
					GameObject objJobIcon_ng = this.gameObject.FindFromNameInChildWithCache("JobIcon" + (i+1).ToString() + "_ng", ref objJobIconNG[i]);
					objJobIcon_ng.SetActive(false);
				}
			}

			// Each stat shows its current value and its value after nUpLevel levels of growth,
			// with a plus sign on positive values; the after value is colored by the sign of the
			// growth.
			string strPlus = ((equip.GetAttack() <= 0) ? String.Empty : "+");
			objParam.FindFromNameInChildWithCache("Param_Atk", ref objParamAtk);
			objParamAtk.ChangeText(strPlus + equip.GetAttack().ToString());
			
			strPlus = ((equip.GetAttack() + equip.sengokuEquip.nAttackGrowth <= 0) ? String.Empty : "+");
			objParam.FindFromNameInChildWithCache("Param_After_Atk", ref objParamAfterAtk);
			objParamAfterAtk.ChangeText(strPlus + (equip.GetAttack() + equip.sengokuEquip.nAttackGrowth*nUpLevel).ToString());
			
			if(equip.sengokuEquip.nAttackGrowth > 0)
			{
				objParamAfterAtk.SetObjectColor(GameColor.PlusValue);
			}
			else if(equip.sengokuEquip.nAttackGrowth < 0)
			{
				objParamAfterAtk.SetObjectColor(GameColor.MinusValue);
			}
			else
			{
				objParamAfterAtk.SetObjectColor(GameColor.NormalText);
			}

			strPlus = ((equip.GetHP() <= 0) ? String.Empty : "+");
			objParam.FindFromNameInChildWithCache("Param_HP", ref objParamHP);
			objParamHP.ChangeText(strPlus + equip.GetHP().ToString());

			strPlus = ((equip.GetHP()+ equip.sengokuEquip.nHPGrowth <= 0) ? String.Empty : "+");
			objParam.FindFromNameInChildWithCache("Param_After_HP", ref objParamAfterHP);
			objParamAfterHP.ChangeText(strPlus + (equip.GetHP() + equip.sengokuEquip.nHPGrowth*nUpLevel).ToString());
			
			if(equip.sengokuEquip.nHPGrowth > 0)
			{
				objParamAfterHP.SetObjectColor(GameColor.PlusValue);
			}
			else if(equip.sengokuEquip.nHPGrowth < 0)
			{
				objParamAfterHP.SetObjectColor(GameColor.MinusValue);
			}
			else
			{
				objParamAfterHP.SetObjectColor(GameColor.NormalText);
			}

			strPlus = ((equip.GetSpeed() <= 0) ? String.Empty : "+");
			objParam.FindFromNameInChildWithCache("Param_Spd", ref objParamSpd);
			objParamSpd.ChangeText(strPlus + equip.GetSpeed().ToString());

			objParam.FindFromNameInChildWithCache("Param_After_Spd", ref objParamAfterSpd);
			strPlus = ((equip.GetSpeed() + equip.sengokuEquip.nSpeedGrowth <= 0) ? String.Empty : "+");
			objParamAfterSpd.ChangeText(strPlus + (equip.GetSpeed() + equip.sengokuEquip.nSpeedGrowth*nUpLevel).ToString());
			
			if(equip.sengokuEquip.nSpeedGrowth > 0)
			{
				objParamAfterSpd.SetObjectColor(GameColor.PlusValue);
			}
			else if(equip.sengokuEquip.nSpeedGrowth < 0)
			{
				objParamAfterSpd.SetObjectColor(GameColor.MinusValue);
			}
			else
			{
				objParamAfterSpd.SetObjectColor(GameColor.NormalText);
			}
			
			// Level zero shows an empty label rather than +0.
			if(equip.nLevel > 0)
			{
				this.gameObject.FindFromNameInChildWithCache("Param_Lv", ref objParamLv);
				objParamLv.ChangeText("+" + equip.nLevel.ToString());
			}
			else
			{
				this.gameObject.FindFromNameInChildWithCache("Param_Lv", ref objParamLv);
				objParamLv.ChangeText(String.Empty);
			}
			this.gameObject.FindFromNameInChildWithCache("Param_Max_Lv", ref objParamMaxLv);
			objParamMaxLv.ChangeText(string.Format("強化上限 {0}".Localize(), equip.sengokuEquip.nMaxLevel));

			// At the cap there is nothing to upgrade, so the improve display and cost box are
			// hidden and isOK is cleared.
			if(equip.nLevel == equip.sengokuEquip.nMaxLevel)
			{
				objParam.FindFromNameInChildWithCache("Improve", ref objImprove);
				objImprove.SetActive(false);
				objCost.SetActive(false);

				isOK = false;
			}
			else
			{
				int[] matIds = new int[4];
				int[] matNum = new int[4];
				bool[] matRareFlg = new bool[4];
				int	  useCredit = 0;
				int nSaleItemPowerupCost = GameData.Instance.sponsorData.GetActiveTotalParam(ConstSponsorData.RewardType.SaleItemPowerupCost);

				// Merges costs into four material slots the same way as UpdateLevelMax, but over
				// exactly nUpLevel levels and without stopping on a shortfall; matRareFlg records
				// which slots hold rare materials so each clone gets the right name and lookup.
				for(int n = 1; n <= nUpLevel; n++)
				{
					ConstEquipLevelTable cTable = ConstData.Instance.equipLevelTable[equip.nLevel + n];
					ConstEquipMaterialTable mTable = ConstData.Instance.equipMaterialTable[equip.sengokuEquip.nMaterialType];

					if(nSaleItemPowerupCost > 0)
					{
						useCredit += cTable.credit*(100-nSaleItemPowerupCost)/100;
					}
					else
					{
						useCredit += cTable.credit;
					}
					
					int baseId = -1;
					int rareId = -1;
					int idSpace = -1;
					for(int j=0; j<matIds.Length; j++)
					{
	                    if (idSpace < 0 && matIds[j] == 0) {
	                        idSpace = j;
	                    }
						if(matIds[j] == mTable.baseMaterial)
						{
							baseId = j;
						}
						if(cTable.rareType > 0 && matIds[j] == mTable.rareMaterial[cTable.rareType - 1])
						{
							rareId = j;
						}
					}
	                if (baseId < 0) {
	                    baseId = idSpace;
	                }
					matIds[baseId] = mTable.baseMaterial;
					matNum[baseId] += cTable.baseNum[mTable.materialCountID-1];
					matRareFlg[baseId] = false;
					
					if(cTable.rareType > 0)
					{
	                    if (rareId < 0) {
	                        rareId = baseId != idSpace ? idSpace : idSpace + 1;
	                    }
						matIds[rareId] = mTable.rareMaterial[cTable.rareType - 1];
						matNum[rareId] += cTable.rareNum[mTable.materialCountID-1];
						matRareFlg[rareId] = true;
					}
				}

				int		matIdsNum = 0;
				// Slots fill from index 0 with no gaps, so counting up to the first zero id gives
				// the number of distinct materials.
				for(int n=0; n<matIds.Length; n++)
				{
					if(matIds[n] > 0)
					{
						matIdsNum++;
					}
					else
					{
						break;
					}
				}

				// 素材表示の初期化
				objMaterials = new GameObject[matIdsNum];

				if(nSaleItemPowerupCost > 0)
				{
					objCost.FindFromNameInChildWithCache("Sale", ref objSale);
					objSale.ChangeText(string.Format("{0}%Off", nSaleItemPowerupCost));
					objSale.SetActive(true);
				}
				else
				{
					objCost.FindFromNameInChildWithCache("Sale", ref objSale);
					objSale.SetActive(false);
				}

				// 元データ取得
				objParam.FindFromNameInChildWithCache("Improve", ref objImprove);
				objImprove.SetActive(true);
				objCost.SetActive(true);

				objCost.FindFromNameInChildWithCache("Param_Credit", ref objParamCredit);
				objParamCredit.ChangeText(useCredit.ToString("N0"));

				// The template is activated so clones made from it are active, and it is
				// deactivated again after layout so only the clones show.
				GameObject objSrcMat = this.gameObject.FindFromNameInChildWithCache("Material", ref objMaterial);
				objSrcMat.SetActive(true);

				for(int n=0; n<matIdsNum; n++)
				{
					if(!matRareFlg[n])
					{
						GameObject objMat = Instantiate(objSrcMat) as GameObject;

						objMat.transform.parent = this.gameObject.FindFromNameInChild("CostBox").transform;
						objMat.name = "baseMaterial";
						baseMaterial = ConstData.Instance.consumablesData[matIds[n]];
						objMat.FindFromNameInChild("Icon").GetComponent<ItemIcon>().iconID = baseMaterial.nKind;

						// The label shows required over owned; a shortfall colors it red and
						// clears isOK.
						int useNum = matNum[n];
						int haveNum = GameData.Instance.consumableData.GetConsumableCount(baseMaterial.id);
						objMat.FindFromNameInChild("Param_Num").ChangeText(useNum + "/" + haveNum);
						// G1-189 改装素材が足りない場合の表示を改善
						if(useNum > haveNum){
							objMat.FindFromNameInChild("Param_Num").SetObjectColor(GameColor.MinusValue);
							isOK = false;
						}
						else{
							objMat.FindFromNameInChild("Param_Num").SetObjectColor(GameColor.NormalText);
						}

						objMaterials[n] = objMat;
					}
					else
					{
						GameObject objMat = Instantiate(objSrcMat) as GameObject;
						// Rare clones carry the material id in their name so OnPushButtonLong can
						// look the material up again.
						objMat.name = "rareMaterial_" + matIds[n];
						
						objMat.transform.parent = this.gameObject.FindFromNameInChild("CostBox").transform;
						rareMaterial = ConstData.Instance.consumablesData[matIds[n]];
						objMat.FindFromNameInChild("Icon").GetComponent<ItemIcon>().iconID = rareMaterial.nKind;
						
						int useNum = matNum[n];
						int haveNum = GameData.Instance.consumableData.GetConsumableCount(rareMaterial.id);
						objMat.FindFromNameInChild("Param_Num").ChangeText(useNum + "/" + haveNum);
						// G1-189 改装素材が足りない場合の表示を改善
						if(useNum > haveNum){
							objMat.FindFromNameInChild("Param_Num").SetObjectColor(GameColor.MinusValue);
							isOK = false;
						}
						else{
							objMat.FindFromNameInChild("Param_Num").SetObjectColor(GameColor.NormalText);
						}
						
						objMaterials[n] = objMat;
					}
				}

				// 素材の配置
				Rect Rect = objSrcMat.GetBound();
				float fObjSrcMat_W = Rect.width;
				// Clones are spaced by the template's width and centered around local x 0 at the
				// template's height and depth; e.g. width 100 and three materials give x = -100,
				// 0, 100.
				float fLeftBase_X = - fObjSrcMat_W/2.0f * (objMaterials.Length - 1);
				Vector3 rect = objSrcMat.transform.localPosition;
				for(int n=0; n<objMaterials.Length; n++)
				{
					// 中心位置から横にずらす
					objMaterials[n].transform.localPosition = new Vector3(fLeftBase_X, rect.y, rect.z);

					fLeftBase_X += fObjSrcMat_W;
				}

				objSrcMat.SetActive(false);

				// オーバーチェック
				if(GameData.Instance.selfData.nCredit < useCredit)
				{
					// Too little credit for the cumulative cost colors the amount red and blocks
					// the upgrade; enough credit with an active discount colors it as a plus
					// value.
					isOK = false;
					this.gameObject.FindFromNameInChildWithCache("Param_Credit", ref objParamCredit);
					objParamCredit.SetObjectColor(GameColor.MinusValue);
				}
				else if(nSaleItemPowerupCost > 0)
				{
					this.gameObject.FindFromNameInChildWithCache("Param_Credit", ref objParamCredit);
					objParamCredit.SetObjectColor(GameColor.PlusValue);
				}
				else
				{
					this.gameObject.FindFromNameInChildWithCache("Param_Credit", ref objParamCredit);
					objParamCredit.SetObjectColor(GameColor.NormalText);
				}
			}


			// 装備武器欄の更新
			PlayerData pData =  GameData.Instance.playerData.GetEquipedData(itemData);

			// When a character has this item equipped, that character's frame and the equipped
			// title are shown; otherwise both are hidden.
			if(pData != null)
			{
				this.gameObject.FindFromNameInChildWithCache("EquipPlayer", ref objEquipPlayer);
				objEquipPlayer.SetActive(true);

				this.gameObject.FindFromNameInChildWithCache("Title_Equiped", ref objTitleEquiped);
				objTitleEquiped.SetActive(true);

				objEquipPlayer.GetComponent<PlayerFrameSN>().SetBaseParts(true);
				objEquipPlayer.GetComponent<PlayerFrameSN>().playerData = pData;
			}
			else
			{
				this.gameObject.FindFromNameInChildWithCache("EquipPlayer", ref objEquipPlayer);
				objEquipPlayer.SetActive(false);
				
				this.gameObject.FindFromNameInChildWithCache("Title_Equiped", ref objTitleEquiped);
				objTitleEquiped.SetActive(false);
			}
		}
		else
		{
			// No item is selected, so the content is hidden and the decide button ends up
			// disabled.
			this.gameObject.FindFromNameInChildWithCache("Content", ref objContent);
			objContent.SetActive(false);

			isOK = false;
		}

		// Every path above sets isOK before this point.
		if(objButtonDecide != null)
		{
			objButtonDecide.GetComponent<KTUIButton>().disable = !isOK;
		}
	}

	// 強化レベルボタンの有効無効を更新する
	public void RefreshLevelButtons() {
		// Clamps nUpLevel to at least 1 and disables Min and Minus at that value. Max is disabled
		// once the affordable limit is reached and Plus once the selectable limit is reached, so
		// Plus can go one level past what can be paid for. The upper bound is not clamped here.
		if (nUpLevel <= 1) {
			this.nUpLevel = 1;
			GameObjectExtension.FindFromNameInChild(base.gameObject, "Button_Min").GetComponent<KTUIButton>().disable = true;
			GameObjectExtension.FindFromNameInChild(base.gameObject, "Button_Minus").GetComponent<KTUIButton>().disable = true;
		} else {
			GameObjectExtension.FindFromNameInChild(base.gameObject, "Button_Min").GetComponent<KTUIButton>().disable = false;
			GameObjectExtension.FindFromNameInChild(base.gameObject, "Button_Minus").GetComponent<KTUIButton>().disable = false;
		}
		
		if (nUpLevel >= nUpgradableMaxLevel) {
			GameObjectExtension.FindFromNameInChild(base.gameObject, "Button_Max").GetComponent<KTUIButton>().disable = true;
		} else {
			GameObjectExtension.FindFromNameInChild(base.gameObject, "Button_Max").GetComponent<KTUIButton>().disable = false;
		}
		
		if (nUpLevel >= nSelectableMaxLevel) {
			GameObjectExtension.FindFromNameInChild(base.gameObject, "Button_Plus").GetComponent<KTUIButton>().disable = true;
		} else {
			GameObjectExtension.FindFromNameInChild(base.gameObject, "Button_Plus").GetComponent<KTUIButton>().disable = false;
		}
	}
	
	/// <summary>
	/// Runs as a coroutine that yields once. The step buttons change the field nUpLevel directly,
	/// so the limits from the last UpdateLevelMax stay in use; Minus below 1 is pulled back by
	/// RefreshLevelButtons before Refresh reads the value.
	/// </summary>
	public IEnumerator OnPushButton(string name)
	{
		if( name == "Button_Select")
		{
			// methodSelected names the handler below, OnSelectWeapon, and only single selection is
			// allowed.
			ItemSelectMain scriptChild = KTUIRoot.ItemSelect(this.gameObject,null);
			scriptChild.methodSelected = "OnSelectWeapon";
			scriptChild.multiSelect = false;
			
			scriptChild.SetMode_SelectStrengthenWeapon();
		}
		else if(name == "Button_Min")
		{
			nUpLevel = 1;
			this.RefreshLevelButtons();
			this.Refresh();
		}
		else if(name == "Button_Minus")
		{
			nUpLevel--;
            this.RefreshLevelButtons();
			this.Refresh();
		}
		else if(name == "Button_Max")
		{
			nUpLevel = nUpgradableMaxLevel;
			this.RefreshLevelButtons();
			this.Refresh();
		}
		else if(name == "Button_Plus")
		{
			nUpLevel++;
			this.RefreshLevelButtons();
			this.Refresh();
		}

		yield return null;
	}
	
	/// <summary>
	/// Long presses open detail views for the target item, for material icons by clone name, and
	/// for the equipping character when there is one.
	/// </summary>
	public void OnPushButtonLong(string name)
	{
		if(name == "TargetItem")
		{
			KTUIRoot.ItemStatus(itemData, this.gameObject);
		}
		
		// Base clones are all named baseMaterial, so this opens the base material stored by the
		// last lookup.
		if(name == "baseMaterial")
		{
			KTUIRoot.ItemStatusConstData(baseMaterial, null);
		}
		
		if(name == "rareMaterial")
		{
			KTUIRoot.ItemStatusConstData(rareMaterial, null);
		}
		
		// Refresh names rare clones rareMaterial_ plus the material id; the value SplitNameInt(1,
		// '_') returns for that name is used as the consumables key.
		if(name.Contains("rareMaterial_"))
		{
			ConstConsumablesData matData = ConstData.Instance.consumablesData[name.SplitNameInt(1, '_')];
			KTUIRoot.ItemStatusConstData(matData, null);
		}


		if(name == "EquipPlayer")
		{
			PlayerData pData =  GameData.Instance.playerData.GetEquipedData(itemData);

			if(pData != null)
			{
				KTUIRoot.PlayerStatus(pData);
			}
		}
	}

	public void OnSelectWeapon(SelectDlgBase<EquipSelectItem, EquipItemData>.Result result)
	{
		// A result that is not a weapon leaves itemData null, so Refresh hides the content and the
		// parent receives null.
		itemData = result.item as EquipItemData.Weapon;

		this.Refresh();
		parent.SendMessage("OnSelectTarget", itemData);
	}

	/// <summary>
	/// Forwards the protect-setting notification to parent without arguments.
	/// </summary>
	public void OnItemProtectSet()
	{
		parent.SendMessage("ChildItemProtectSet");
	}
}
