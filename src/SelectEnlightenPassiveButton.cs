/*
 * Renders one row of the enlightenment passive dialog from a ListData: OnChangeItemData forwards
 * it to SetData, which sends the no-select index to RefreshNoSelect and every other index to
 * Refresh. Refresh rebuilds the base and candidate skill maps through EnlightenFunc, finds this
 * row's skill and source player by index, and shows the matching button variant. It also forces
 * the row disabled when EnlightenFunc returns a reason. OnPushButton forwards picks to parent,
 * toggles one detail window, and opens player status from the icon.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 目移植：特性継承関連
/// </summary>
public class SelectEnlightenPassiveButton : SelectDlgItemBase<SelectEnlightenPassiveButton.ListData>
{
	public const int NO_SELECT_INDEX = -1;
	
	public UnityEngine.GameObject detailWindow;
	public UnityEngine.GameObject passiveButton;
	public UnityEngine.GameObject detailButton;
	public UnityEngine.GameObject noSelectButton; 
	public UnityEngine.GameObject passiveButtonNoPlayer;

	public new UnityEngine.GameObject parent;

	public PlayerData basePlayer;
	public PlayerData[] materialPlayerList;
	
	public int[] aSelectSlotIndex = null;
	
	protected UnityEngine.GameObject objDetail;

	private ConstPassiveSkill passiveSkill;

	private PlayerData playerData;

	public UnityEngine.GameObject objChance;

	public UnityEngine.GameObject objCommonFrameBase;

	public UnityEngine.GameObject objName;

	public UnityEngine.GameObject objChanceParam;

	public UnityEngine.GameObject objDisableMsg;
	
	public PlayerFrameSN playerIcon;
	
	public UnityEngine.GameObject objBasePlayer; 
	
	public bool isMaterialLayout = true;
	
	public int nPassiveIndex = 1;

	protected override void OnChangeItemData()
	{

		// ListData.materialPlayer is not passed on; Refresh looks the source player up again in
		// the candidate map.
		SetData(this.itemData.basePlayer, this.itemData.materialPlayerList, this.itemData.isMaterialLayout, this.itemData.index, this.itemData.aSelectSlotIndex);
	}


	public void SetData(PlayerData basePlayer, PlayerData[] materialPlayerList, bool isMaterialLayout, int index, int[] aSelectSlotIndex)
	{

		this.basePlayer = basePlayer;
		this.materialPlayerList = materialPlayerList;
		this.isMaterialLayout = isMaterialLayout;
		nPassiveIndex = index;
		this.aSelectSlotIndex = aSelectSlotIndex;
		
		if( nPassiveIndex == EnlightenFunc.ENLIGHTEN_PASSIVE_NO_SELECT_INDEX)
			RefreshNoSelect();
		else 
			Refresh();

	}
	
	public void Refresh()
	{
		// Each call starts from the material-player look with the base marker hidden, so a reused
		// row drops state left by its previous data.
		gameObject.SetActive(true);
		passiveButton.SetActive(true);
		noSelectButton.SetActive(false);
		passiveButtonNoPlayer.SetActive(false);
		objBasePlayer.SetActive(false);
		
		// 基本の特性
		Dictionary<int, ConstPassiveSkill> basePassiveSkills = EnlightenFunc.GetBasePassiveSkills(this.basePlayer);
		
		// 継承候補も特性（継承して習得可能な特性リスト）
		Dictionary<int, EnlightenMaterialData> newPassiveSkills = EnlightenFunc.GetNewPassiveSkillsList(this.basePlayer, this.materialPlayerList);

		passiveSkill = null;
		playerData = null;
		
		
		if (!isMaterialLayout)
		{
			// Keys are unique, so at most one entry matches. With no match passiveSkill stays null
			// and the name shows なし.
			foreach (var kvp in basePassiveSkills)
			{
				if (kvp.Key == nPassiveIndex )
				{
					passiveSkill = kvp.Value;
				}
			}
			
			passiveButton.SetActive(false);

			passiveButtonNoPlayer.SetActive(true);
			// The slot variant has no player icon, so the hit area and the flash, selected and
			// message objects are retargeted to passiveButtonNoPlayer.
			gameObject.GetComponent<KTUIBoundObject>().bound = new Rect(-0.5f, 0, 4.65f, 0.9f);
			objFlashOnPush = passiveButtonNoPlayer.FindFromNameInChild("Frame", int.MaxValue);
			objSelected = passiveButtonNoPlayer.FindFromNameInChild("Selected", int.MaxValue);
			objSelectedText = passiveButtonNoPlayer.FindFromNameInChild("SelectedText", int.MaxValue);

			objDisableMsg = passiveButtonNoPlayer.FindFromNameInChild("DisableMsg", int.MaxValue);
			objDisableMsg.SetActive(false);	
			if (null != this.aSelectSlotIndex)
			{
				// Every filtered slot is checked. Any non-empty reason disables the row, and when
				// several slots give reasons, the last one is the text shown.
				foreach (var slotindex in this.aSelectSlotIndex)
				{
					var dsreason = EnlightenFunc.GetDisableEnlightSlot1Reason(basePlayer, materialPlayerList, this.nPassiveIndex, slotindex);

					
					if (dsreason != string.Empty)
					{
						bForceDisable = true;
						objDisableMsg.SetActive(true);
						objDisableMsg.ChangeText(dsreason);
					} 

				}
			}
			
			
			objName = passiveButtonNoPlayer.FindFromNameInChild("Name", int.MaxValue);

		}

		if (isMaterialLayout)
		{
			foreach (var kvp in newPassiveSkills)
			{
				if (kvp.Key == nPassiveIndex)
				{
					passiveSkill = kvp.Value.passiveData;
					playerData = kvp.Value.playerData;
				}
			}
			
			
			objDisableMsg.SetActive(false);
			// Candidate rows use the per-skill check instead of the per-slot one.
			var dsreason = EnlightenFunc.GetDisableEnlightSlot2Reason(basePlayer, materialPlayerList, this.nPassiveIndex);

			if (dsreason != string.Empty)
			{
				bForceDisable = true;
				objDisableMsg.SetActive(true);
				objDisableMsg.ChangeText(dsreason);
			} 
			
			
			objName = passiveButton.FindFromNameInChild("Name", int.MaxValue);
		}
		

		// Only a real skill, with id above zero, gets its name and a detail button.
		if (passiveSkill != null && passiveSkill.id > 0)
		{
			objName.ChangeText(passiveSkill.name);
			detailButton.SetActive(true);
		}
		else
		{
			objName.ChangeText(StringExtension.Localize("なし"));
			detailButton.SetActive(false);
		}



		if (playerData != null)
		{
			playerIcon.gameObject.SetActive(true);
			playerIcon.SetBaseParts(true);
			playerIcon.playerData = playerData;

			// Marks candidates whose source is the base player itself.
			if (playerData.uniqueID == basePlayer.uniqueID)
			{
				objBasePlayer.SetActive(true);
			}
		}
		else
		{
			playerIcon.gameObject.SetActive(false);	
		}

	}

	public void RefreshNoSelect()
	{
		passiveButton.SetActive(false);
		detailButton.SetActive(false);
		noSelectButton.SetActive(true);
		passiveButtonNoPlayer.SetActive(false);
		gameObject.GetComponent<KTUIBoundObject>().bound = new Rect(-0.5f, 0, 4.65f, 0.9f);

		objFlashOnPush = noSelectButton.FindFromNameInChild("Frame", int.MaxValue);
		objSelected = noSelectButton.FindFromNameInChild("Selected", int.MaxValue);
		objSelectedText = noSelectButton.FindFromNameInChild("SelectedText", int.MaxValue);
	}


	public void OnPushButton(string name)
	{
		if (name == "PassiveButton" || name == "NoSelectButton")
		{
			// Sends this row's GameObject name rather than the child button's name, so the parent
			// can tell rows apart.
			parent.SendMessage("OnPushButton", this.name);
		}
		else if (name == "DetailButton")
		{
			//1枚ずつしか詳細を見られないようにする
			if (objDetail != null)
			{
				// A second press closes the open window instead of opening another one.
				objDetail.Close();
				objDetail = null;
			}
			else
			{
				SelectPassive selectDlg = gameObject.GetComponentInParent<SelectPassive>();
				if (selectDlg)
				{
					// Presses inside an off-screen SelectPassive are ignored. With no
					// SelectPassive above, the window opens.
					if (!selectDlg.isOnScreen)
						return;
				}

				if ((passiveSkill != null))
				{
					objDetail = (UnityEngine.GameObject)GameObject.Instantiate(detailWindow);
					DetailSinglePassive script = objDetail.GetComponent<DetailSinglePassive>();
					script.passiveSkill = passiveSkill;
					script.messageReciever = gameObject;
					script.isEnlighten = true;
					// Centred horizontally and aligned to the detail button's height.
					objDetail.transform.position = new UnityEngine.Vector3(0f, detailButton.transform.position.y, objDetail.transform.position.z);
				}
			}
		}
		else if (name == "PlayerIcon")
		{
			KTUIRoot.PlayerStatus(playerData, false, false, 0, null, true, false);
		} 

	}

	public void OnPushButtonLong(string name)
	{
		if (name == "PlayerIcon")
		{
			// Tap and long press both open the source player's status.
			KTUIRoot.PlayerStatus(playerData, false, false, 0, null, true, false);
		} 
	}
	
	
	#region ダイアログ表示用　データ
	public class ListData
	{
		public PlayerData basePlayer;

		public PlayerData[] materialPlayerList;

		/// <summary>
		/// Null for slot rows and the no-select row; only candidate rows built from
		/// skill_list_material carry it.
		/// </summary>
		public PlayerData materialPlayer;

		public int index;

		public bool isMaterialLayout;

		public int[] aSelectSlotIndex;
		
		public ListData(PlayerData basePlayer, PlayerData[] materialPlayerList, bool isMaterialLayout, int index, int[] aSelectSlotIndex, PlayerData materialPlayer)
		{   
			this.basePlayer = basePlayer;
			this.materialPlayerList = materialPlayerList;
			this.isMaterialLayout = isMaterialLayout;
			this.index = index;
			this.aSelectSlotIndex = aSelectSlotIndex;

			this.materialPlayer = materialPlayer;

		}
	}
	#endregion
}
