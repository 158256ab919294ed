/*
 * Runs a selection dialog for enlightenment passives in one of two modes, chosen by
 * isMaterialLayout: pick skills offered by material players, or pick which of the base player's
 * own slots to overwrite. SetData builds both skill maps through EnlightenFunc, then Refresh turns
 * the map that matches the mode into listData. The overridden GetItemNum and GetItemData read
 * listData. SetMaxSelect sets the pick cap, isEnabled decides which rows stay open given the
 * current picks, and OnSelectedItem unlocks the decide button and refreshes the counter text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::System.Runtime;

/// <summary>
/// 装備アイテム：目移植関連
/// </summary>
public class SelectEnlightenPassive : SelectDlgBase<SelectEnlightenPassiveButton, SelectEnlightenPassiveButton.ListData>
{
 
	#region constant
	/// <summary>
	/// Cap for high-enlightenment results; the material layout always uses it in that case.
	/// </summary>
	public const int MAX_SELECT = 2;
 
	#endregion
	
	public string methodSelect = "OnSelectEnlightenPassive";
	
	public SelectEnlightenPassiveButton[] passiveButton;
	public SelectEnlightenPassiveButton noSelectButton;
	public UnityEngine.GameObject objReceiver;

	public PlayerData basePlayer = null;
	public PlayerData[] materialPlayerList = null;

	public bool isOnScreen;
	/// <summary>
	/// True lists material candidates, false lists the base player's slots. Set it before SetData,
	/// since most methods here branch on it.
	/// </summary>
	public bool isMaterialLayout = true;

	// 上書きさせるslots限定にするか
	public int[] aSelectSlotIndex = null;
	
	#region SERIALIZED

	public KTUIListBox objList = null;
	public UnityEngine.GameObject prefabEnlightenPassiveButton = null;
	public UnityEngine.GameObject selectNumText = null;

	
	#endregion

	public SelectEnlightenPassiveButton.ListData[] listData;
	private List<ulong> selectedMaterialList = null;
	
	
	/// <summary>
	/// Rebuilt in SetData. Base skills feed slot rows, and candidates with their source player feed
	/// material rows and the duplicate checks in isEnabled.
	/// </summary>
	private Dictionary<int, ConstPassiveSkill> skill_list_base = null;
	private Dictionary<int, EnlightenMaterialData> skill_list_material = null;

	protected override void OnAwake()
	{
		base.OnAwake();

		mustDecide = true;
		methodSelected = methodSelect;
		
		selectedMaterialList = new List<ulong>();
	}

	protected override void OnStart()
	{
		base.OnStart();

		objectDecide.GetComponent<KTUIButton>().disable = true;

	}
	
	protected override int GetItemNum()
	{
		if (listData == null)
			return 0;
		
		return this.listData.Length;
	}

	protected override SelectEnlightenPassiveButton.ListData GetItemData(int nID)
	{
		if (listData == null || listData.Length <= nID)
			return null;
		
		return listData[nID];
	}
	
	protected override void OnAddItem_Add(UnityEngine.GameObject objItem, SelectEnlightenPassiveButton script)
	{
		// The row shows objDisableMsg only when EnlightenFunc gave a disable reason, so such rows
		// are added with their button off.
		if (script.objDisableMsg.activeSelf)
		{
			script.buttonScript.enable = false;
		}

	}

	
	public void UpdateSelected(ulong uid)
	{
		if (isMaterialLayout)
		{
			// Toggle: calling twice with the same uid restores the list. The slot layout ignores
			// the call.
			if (true == selectedMaterialList.Contains(uid))
				selectedMaterialList.Remove(uid);
			else
				selectedMaterialList.Add(uid);
		}
	}
	
	protected override void OnSelectedItem(SelectEnlightenPassiveButton.ListData item)
	{
		// One pick unlocks decide in the material layout. The slot layout needs count to reach
		// nMaxSelect, so with a cap of 2, one pick keeps it locked.
		int count = GetSelectedCount();
		
		if (isMaterialLayout)
			objectDecide.GetComponent<KTUIButton>().disable = count <= 0;
		else 
			objectDecide.GetComponent<KTUIButton>().disable = count < nMaxSelect;
		
		
		UpdateBottomParts();
	}
	
	public void SetData(PlayerData basePlayer, PlayerData[] materialPlayerList, int[] aSelectSlotIndex)
	{
		this.basePlayer = basePlayer;
		this.materialPlayerList = materialPlayerList;
		this.aSelectSlotIndex = aSelectSlotIndex;
		
		skill_list_base = EnlightenFunc.GetBasePassiveSkills(this.basePlayer);
		skill_list_material = EnlightenFunc.GetNewPassiveSkillsList(this.basePlayer, this.materialPlayerList);
		
		// 枠選択のとき　はじめはディスエーブルに
		objectDecide.GetComponent<KTUIButton>().disable = true;

		// Refresh needs the maps built above, UpdateBottomParts prints the nMaxSelect that
		// SetMaxSelect sets, and UpdateList runs after listData is replaced.
		Refresh();
		SetMaxSelect();
		UpdateBottomParts();

		UpdateList();
		
	}

	public void Refresh()
	{
		// With either player input null, listData keeps its previous rows.
		if (!isMaterialLayout && basePlayer != null && materialPlayerList != null)
		{
			var i = 0;
			listData = new SelectEnlightenPassiveButton.ListData[skill_list_base.Count];

			foreach (var kvp in skill_list_base)
			{
				var item = new SelectEnlightenPassiveButton.ListData(basePlayer, materialPlayerList, isMaterialLayout, kvp.Key, aSelectSlotIndex, null);
				listData[i] = item;
				i++;
			}
			
		}

		if (isMaterialLayout && basePlayer != null && materialPlayerList != null)
		{
			// The no-select row appears only when the base is already enlightened and
			// EnlightenFunc allows a change. It then sits at index 0, so three candidates give
			// four rows.
			var isNoSelectEnabled = 0 < basePlayer.nEnlighten && EnlightenFunc.IsAbleChangeEnlightenValueList(basePlayer, materialPlayerList);
			var size = (!isNoSelectEnabled) ? skill_list_material.Count : skill_list_material.Count + 1;
			var i = 0;

			listData = new SelectEnlightenPassiveButton.ListData[size];

			if (isNoSelectEnabled)
			{
				var item = new SelectEnlightenPassiveButton.ListData(basePlayer, materialPlayerList, isMaterialLayout, EnlightenFunc.ENLIGHTEN_PASSIVE_NO_SELECT_INDEX, aSelectSlotIndex, null );
				listData[i] = item;
				i++;
			} 
			
			foreach(var kvp in skill_list_material)
			{
				var item = new SelectEnlightenPassiveButton.ListData(basePlayer, materialPlayerList, isMaterialLayout, kvp.Key, aSelectSlotIndex, kvp.Value.playerData);
				listData[i] = item;
				i++;
			}

		}
		
	}

	public void SetMaxSelect()
	{
		bForceMultiSelect = true;

		var newEnlighten = EnlightenFunc.GetNewEnlightenList(this.basePlayer,this.materialPlayerList);
			
		// The cap follows the enlightenment the base would reach after the merge. A high result
		// gives MAX_SELECT, or, for slot rows, the filter's length (slots {0, 2} give 2). Any
		// other result gives 1.
		if (EnlightenFunc.IsPlayerHighEnlightened_ValueVer(newEnlighten))
		{
			if (!isMaterialLayout && this.aSelectSlotIndex != null && 0 < aSelectSlotIndex.Length )
				nMaxSelect = this.aSelectSlotIndex.Length;
			else
				nMaxSelect = MAX_SELECT;
		}
		else
		{
			nMaxSelect = 1;
		}
	}
  
	
	public void UpdateBottomParts()
	{
		string info = null;
		if (isMaterialLayout)
		{
			info = string.Format("特性：{0}つまで選択可", nMaxSelect);
		}
		else
		{
			info = string.Format("上書き特性：{0}/{1}", GetSelectedCount(), nMaxSelect);
		}

		if (null != selectNumText && null != info)
		{
			selectNumText.ChangeText(info);
		}
		
	}

	protected override bool isEnabled(SelectEnlightenPassiveButton.ListData item, out string text)
	{

		// Slot rows rely on the per-slot check in the row's own Refresh instead.
		if (!this.isMaterialLayout)
		{
			text = null;
			return true;
		}
		
		// Checks run in order: an EnlightenFunc reason blocks a candidate, no picks leaves every
		// row open, a lone no-select pick blocks all other rows, and any real pick blocks the
		// no-select row.
		if (item.index != EnlightenFunc.ENLIGHTEN_PASSIVE_NO_SELECT_INDEX)
		{
			var dsreason = EnlightenFunc.GetDisableEnlightSlot2Reason(basePlayer, materialPlayerList, item.index);

			if (dsreason != string.Empty)
			{
				text = dsreason;
				return false;
			} 
		}
		
		var selectedItem = GetSelectedItem();
		
		if (selectedItem == null  || selectedItem.Length == 0)
		{
			text = null;
			return true;
		}

		if (selectedItem.Length == 1 && selectedItem[0].index == EnlightenFunc.ENLIGHTEN_PASSIVE_NO_SELECT_INDEX)
		{
			if (item.index == EnlightenFunc.ENLIGHTEN_PASSIVE_NO_SELECT_INDEX)
			{
				text = null;
				return true;
			}
			text = null;
			return false;
		}

		
		if (item.index == EnlightenFunc.ENLIGHTEN_PASSIVE_NO_SELECT_INDEX )
		{
			text = null;
			return false;
		}

		
		// Rows with a material player come from skill_list_material keys, so both lookups find
		// entries. The same passive id from another player is refused, and so is a second index
		// from the same player; the row already picked passes both tests.
		if (item.materialPlayer != null && selectedItem != null)
		{
			foreach (var sitem in selectedItem)
			{
				if (null != sitem.materialPlayer)
				{
					if ((sitem.materialPlayer.uniqueID != item.materialPlayer.uniqueID )
					    && skill_list_material[sitem.index].passiveData.id == skill_list_material[item.index].passiveData.id)
					{
						text = "同特性あり";
						return false;
					}
					else if (sitem.materialPlayer.uniqueID == item.materialPlayer.uniqueID
					         && sitem.index != item.index )
					{
						text = "同一武将からの二特性継承不可";
						return false;
					}

				}
			}
		}
		
		text = null;
		return true;
	}
	
	
	
}
