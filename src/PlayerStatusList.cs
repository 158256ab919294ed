/*
 * Shows a status window for one player and lets the user swipe through a list of players in a
 * loop, with a temporary close that destroys the window but keeps the list's state, and a reopen
 * that rebuilds it. displayCount counts the windows alive at once. Close tears down the shared
 * fade object and sends OnPlayerStatusExit only when that count reaches zero and no temporary
 * close is in effect. bCoutionWindowNumOver is passed from each window to the next. OnSelectWeapon
 * reopens a temporarily closed window and hands it a pending selection.
 */
using System;
using UnityEngine;

public class PlayerStatusList
{
	public BattlePlayerData playerData;

	public BattlePlayerData[] playerList;

	public PlayerStatus playerStatus;

	public bool isNoAnime;

	/// <summary>
	/// Per-index flags whose negation is passed to KTUIRoot.PlayerStatus; indexes beyond the array
	/// use entry 0.
	/// </summary>
	public bool[] isEnableProtect;

	public int mode;

	private GameObject __messageReciever;

	private int displayCount;

	public bool isLargeFaceEnable;

	public GameObject fadeObj;

	private float displacement = CameraMain.Instance.wxScreen * 0.01f;

	/// <summary>
	/// Copy of the window's bCoutionWindowNumOver, kept so the value survives a swipe or a
	/// temporary close.
	/// </summary>
	private bool bCoutionWindowNumOver;

	/// <summary>
	/// Set by CloseTemp and cleared by ReOpenTemp; while it is set, Close still decrements
	/// displayCount but never tears anything down.
	/// </summary>
	private bool bCloseTemp;

	/// <summary>
	/// With mode 1, the entry at this index is shown with mode 3 instead; -1 matches no index.
	/// </summary>
	public int supportPosition = -1;

	public GameObject messageReciever
	{
		get
		{
			return (!(this.playerStatus != null)) ? this.__messageReciever : this.playerStatus.messageReciever;
		}
		set
		{
			this.__messageReciever = value;
			if (this.playerStatus != null)
			{
				this.playerStatus.messageReciever = value;
			}
		}
	}

	public int activeIndex
	{
		get;
		private set;
	}

	public void Init()
	{
		// The defaults give a one-entry protect table {true} and a one-entry list holding
		// playerData, so later code can index both.
		if (this.isEnableProtect == null)
		{
			this.isEnableProtect = new bool[]
			{
				true
			};
		}
		if (this.playerList == null)
		{
			this.playerList = new BattlePlayerData[]
			{
				this.playerData
			};
		}
		if (this.playerList.Length <= 1)
		{
			this.activeIndex = 0;
		}
		else
		{
			// -1 marks not found: the entry is matched first by reference to the inner playerData,
			// then by uniqueID, and otherwise falls back to 0.
			this.activeIndex = -1;
			for (int i = 0; i < this.playerList.Length; i++)
			{
				if (this.playerList[i].playerData == this.playerData.playerData)
				{
					this.activeIndex = i;
					break;
				}
			}
			if (this.activeIndex == -1)
			{
				for (int j = 0; j < this.playerList.Length; j++)
				{
					if (this.playerList[j].playerData.uniqueID == this.playerData.playerData.uniqueID)
					{
						this.activeIndex = j;
						break;
					}
				}
			}
			if (this.activeIndex == -1)
			{
				this.activeIndex = 0;
			}
		}
		// Skipped when a window already exists, so a second Init builds no second fade object.
		if (this.playerStatus == null)
		{
			this.fadeObj = new GameObject("PlayerListFade");
			this.fadeObj.AddComponent<KTUIDetectOutputTap>();
			LayerID layerID = LayerID.Effect;
			this.fadeObj.AddCameraComponent<KTUIEffectedCamera>(layerID, CameraBase.GetMaxDepth() + 0.1f, true);
			this.playerStatus = this.CreatePlayerStatus(this.activeIndex, this.isNoAnime);
			this.playerStatus.parentList = this;
			this.playerStatus.noFade = true;
			this.playerStatus.messageReciever = this.__messageReciever;
			this.displayCount = 1;
		}
	}

	private PlayerStatus CreatePlayerStatus(int index, bool isNoAnime = true)
	{
		// An index past the end of the list shows playerData instead.
		BattlePlayerData battlePlayerData = (this.playerList == null || index >= this.playerList.Length) ? this.playerData : this.playerList[index];
		if (this.mode == 1 && this.supportPosition == index)
		{
			return KTUIRoot.PlayerStatus(battlePlayerData, isNoAnime, true, 3, this.messageReciever, true, this.isLargeFaceEnable);
		}
		int nProtectIndex = index;
		// Example: with isEnableProtect {true} and index 2, entry 0 is used, so false is passed.
		if (nProtectIndex >= this.isEnableProtect.Length)
		{
			nProtectIndex = 0;
		}
		return KTUIRoot.PlayerStatus(battlePlayerData, isNoAnime, !this.isEnableProtect[nProtectIndex], this.mode, this.messageReciever, true, this.isLargeFaceEnable);
	}

	public void OnPlayerSlideEnd(bool isRight)
	{
		if (this.playerStatus == null || this.playerList == null || this.playerList.Length <= 1 || this.displayCount > 1)
		{
			return;
		}
		this.playerStatus.SetMoveDestination((!isRight) ? (-this.displacement) : this.displacement);
		UnityEngine.Object.Destroy(this.playerStatus.GetComponent<KTUIMostTopWindow>());
		// Read before the window is replaced, so the new window inherits it.
		this.bCoutionWindowNumOver = this.playerStatus.bCoutionWindowNumOver;
		this.activeIndex = ((!isRight) ? this.GetRightIndex() : this.GetLeftIndex());
		this.playerStatus = this.CreatePlayerStatus(this.activeIndex, true);
		this.playerStatus.parentList = this;
		this.playerStatus.noFade = true;
		this.playerStatus.messageReciever = this.__messageReciever;
		this.playerStatus.bCoutionWindowNumOver = this.bCoutionWindowNumOver;
		this.playerStatus.Reposition((!isRight) ? this.displacement : (-this.displacement));
		this.playerStatus.SetMoveDestination(0f);
		this.displayCount++;
		if (this.messageReciever != null)
		{
			this.messageReciever.SendMessage("OnPlayerStatusSwipe", isRight, SendMessageOptions.DontRequireReceiver);
		}
	}

	private int GetLeftIndex()
	{
		return (this.activeIndex <= 0) ? (this.playerList.Length - 1) : (this.activeIndex - 1);
	}

	private int GetRightIndex()
	{
		return (this.activeIndex >= this.playerList.Length - 1) ? 0 : (this.activeIndex + 1);
	}

	public void Close()
	{
		if ((this.displayCount -= 1) <= 0 && !this.bCloseTemp)
		{
			// fadeObj is checked and cleared here because ReOpenTemp rebuilds it when it is null.
			if (this.fadeObj != null)
			{
				this.fadeObj.Close(null);
				this.fadeObj = null;
			}
			if (this.messageReciever != null)
			{
				this.messageReciever.SendMessage("OnPlayerStatusExit", SendMessageOptions.DontRequireReceiver);
			}
			this.playerStatus = null;
		}
	}

	public void Exit()
	{
		if (this.playerStatus != null)
		{
			this.playerStatus.Exit();
		}
	}

	public void CloseTemp()
	{
		// Saves the caution flag and clears it on the window before DestroyImmediate. The fade
		// object is only hidden, so ReOpenTemp can reuse it.
		this.bCloseTemp = true;
		if (this.playerStatus != null)
		{
			this.bCoutionWindowNumOver = this.playerStatus.bCoutionWindowNumOver;
			this.playerStatus.bCoutionWindowNumOver = false;
			UnityEngine.Object.DestroyImmediate(this.playerStatus.gameObject);
			this.playerStatus = null;
			if (this.fadeObj != null)
			{
				this.fadeObj.SetActive(false);
			}
		}
	}

	public void ReOpenTemp()
	{
		// Does nothing while a window is shown. Otherwise it reuses the hidden fade object or
		// builds a new one if Close cleared it, then restores the saved caution flag on the new
		// window.
		if (this.playerStatus == null)
		{
			if (this.fadeObj != null)
			{
				this.fadeObj.SetActive(true);
			}
			else
			{
				this.fadeObj = new GameObject("PlayerListFade");
				this.fadeObj.AddComponent<KTUIDetectOutputTap>();
				LayerID layerID = LayerID.Effect;
				this.fadeObj.AddCameraComponent<KTUIEffectedCamera>(layerID, CameraBase.GetMaxDepth() + 0.1f, true);
			}
			this.playerStatus = this.CreatePlayerStatus(this.activeIndex, this.isNoAnime);
			this.playerStatus.parentList = this;
			this.playerStatus.noFade = true;
			this.playerStatus.messageReciever = this.__messageReciever;
			this.playerStatus.bCoutionWindowNumOver = this.bCoutionWindowNumOver;
			this.displayCount++;
			this.bCloseTemp = false;
		}
	}

	public void OnSelectWeapon(string methodSelected, SelectDlgBase<WeaponFrame, EquipItemData>.Result result)
	{
		// Reopening first makes sure a window exists to receive the pending method and result; an
		// already shown window receives them directly.
		this.ReOpenTemp();
		if (this.playerStatus != null)
		{
			this.playerStatus.pendingMethod = methodSelected;
			this.playerStatus.pendingResult = result;
		}
	}
}
