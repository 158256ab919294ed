/*
 * Renders one row of the reinforcement-selection list from a FriendData entry: the leader's player
 * frame, name, level, status label and friend-point reward. OnChangeItemData rebuilds the row from
 * base.itemData, and the sortType setter forwards the list's sort type to the player frame's own
 * sort display. The frame reference is only resolved while a non-null entry is shown, so a
 * sortType set earlier takes effect when the next entry is shown.
 */
using UnityEngine;

public class FriendSelectItem : SelectDlgItemBase<FriendData>
{
	public UnityEngine.GameObject objectFace;

	/// <summary>
	/// Resolved from objectFace on each non-null refresh; it stays null until then, so
	/// UpdatePlayerFrameSort does nothing before the first real entry.
	/// </summary>
	private PlayerFrameSN playerFrame;

	public UnityEngine.GameObject objectFriendName;

	public UnityEngine.GameObject objectRank;

	public UnityEngine.GameObject objectStatus;

	public UnityEngine.GameObject objectFriendPoint;

	public UnityEngine.GameObject objTitleLevel;

	public UnityEngine.GameObject objFriendPoint;

	public UnityEngine.GameObject objFriendPointParam;

	public UnityEngine.GameObject objBase;

	public UnityEngine.GameObject objNameVita;

	public UnityEngine.GameObject objPSN;

	public UnityEngine.GameObject objPSNHeader;

	private FriendSelectMain.SortType __sortType;

	/// <summary>
	/// Setting this pushes the value to the player frame at once if the frame is already resolved.
	/// </summary>
	public FriendSelectMain.SortType sortType
	{
		get
		{
			return this.__sortType;
		}
		set
		{
			this.__sortType = value;
			this.UpdatePlayerFrameSort();
		}
	}

	private void Update()
	{
	}

	protected override void OnChangeItemData()
	{
		// A null entry is the placeholder row. Only the name text can remain, showing emptyString
		// when it is set, and every stat object is hidden.
		if (base.itemData == null)
		{
			if (this.emptyString != null)
			{
				GameObjectExtension.ChangeText(this.objectFriendName, this.emptyString);
				this.objectFriendName.SetActive(true);
			}
			else
			{
				this.objectFriendName.SetActive(false);
			}
			this.objectRank.SetActive(false);
			this.objectStatus.SetActive(false);
			this.objectFriendPoint.SetActive(false);
			this.objTitleLevel.SetActive(false);
			this.objFriendPoint.SetActive(false);
			this.objBase.SetActive(false);
		}
		else
		{
			this.playerFrame = this.objectFace.GetComponent<PlayerFrameSN>();
			this.playerFrame.isFriend = true;
			this.playerFrame.SetBattleStartItemParts(true);
			// Hidden entries keep whatever playerData the frame already had; the frame learns
			// about them through isHide instead.
			if (!base.itemData.bIsHide)
			{
				this.playerFrame.playerData = base.itemData.leader;
			}
			this.playerFrame.isHide = base.itemData.bIsHide;
			this.UpdatePlayerFrameSort();
			if (base.itemData.bIsHide)
			{
				GameObjectExtension.ChangeText(this.objectFriendName, "???");
			}
			else
			{
				GameObjectExtension.ChangeText(this.objectFriendName, base.itemData.name);
			}
			this.objectFriendName.SetActive(true);
			GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "Title_Level", ref this.objTitleLevel, 2147483647);
			GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "FriendPoint", ref this.objFriendPoint, 2147483647);
			GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "FriendPoint_Param", ref this.objFriendPointParam, 2147483647);
			GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "Base", ref this.objBase, 2147483647);
			this.objTitleLevel.SetActive(true);
			this.objFriendPoint.SetActive(true);
			this.objFriendPointParam.SetActive(true);
			this.objBase.SetActive(true);
			this.objectFriendPoint.SetActive(true);
			this.objectRank.SetActive(true);
			GameObjectExtension.ChangeText(this.objectRank, base.itemData.nLevel.ToString());
			// Base reward for statuses that are neither friend nor NPC.
			int nFriendPoint = 5;
			switch (base.itemData.eStatus)
			{
			case E_FRIEND_STATUS.FRIEND:
				GameObjectExtension.ChangeText(this.objectStatus, "友人".Localize());
				nFriendPoint = 20;
				break;
			// Both NPC statuses give no friend points and hide the level, title and point panels.
			// objectFriendPoint itself stays visible and shows 0.
			case E_FRIEND_STATUS.SUPPORT_NPC:
				GameObjectExtension.ChangeText(this.objectStatus, "ゲスト");
				this.objTitleLevel.SetActive(false);
				this.objectRank.SetActive(false);
				nFriendPoint = 0;
				this.objFriendPoint.SetActive(false);
				this.objFriendPointParam.SetActive(false);
				this.objBase.SetActive(false);
				break;
			case E_FRIEND_STATUS.DEFAULT_NPC:
				GameObjectExtension.ChangeText(this.objectStatus, "NPC");
				this.objTitleLevel.SetActive(false);
				this.objectRank.SetActive(false);
				nFriendPoint = 0;
				this.objFriendPoint.SetActive(false);
				this.objFriendPointParam.SetActive(false);
				this.objBase.SetActive(false);
				break;
			case E_FRIEND_STATUS.OTHER_FRIEND_MARGIN:
				GameObjectExtension.ChangeText(this.objectStatus, "友人申請可能");
				break;
			default:
				GameObjectExtension.ChangeText(this.objectStatus, string.Empty);
				break;
			}
			this.objectStatus.SetActive(true);
			int limitCampaign_FriendPoint = LimitEventData.GetLimitCampaign_FriendPoint();
			// The campaign value is a percentage, and the integer arithmetic truncates before
			// FloorToInt. For example, a friend's 20 at 150 gives 30, and the base 5 at 150 gives
			// 750/100 = 7.
			nFriendPoint = Mathf.FloorToInt((float)(nFriendPoint * limitCampaign_FriendPoint / 100));
			GameObjectExtension.ChangeText(this.objectFriendPoint, nFriendPoint.ToString());
			Color objectColor = GameColor.NormalText;
			// The colour shows whether the campaign raises or lowers the reward relative to 100
			// percent.
			if (limitCampaign_FriendPoint > 100)
			{
				objectColor = GameColor.PlusValue;
			}
			else if (limitCampaign_FriendPoint < 100)
			{
				objectColor = GameColor.MinusValue;
			}
			GameObjectExtension.SetObjectColor(this.objectFriendPoint, objectColor);
		}
	}

	private void UpdatePlayerFrameSort()
	{
		if (this.playerFrame != null)
		{
			// Only Cost, HP, Attack, Speed and Power have a counterpart here; Level, Rarity, Job,
			// Id and None clear the frame's sort display.
			switch (this.__sortType)
			{
			case FriendSelectMain.SortType.Cost:
				this.playerFrame.sortType = PlayerSelectSMain.SortType.Cost;
				break;
			case FriendSelectMain.SortType.HP:
				this.playerFrame.sortType = PlayerSelectSMain.SortType.HP;
				break;
			case FriendSelectMain.SortType.Attack:
				this.playerFrame.sortType = PlayerSelectSMain.SortType.Attack;
				break;
			case FriendSelectMain.SortType.Speed:
				this.playerFrame.sortType = PlayerSelectSMain.SortType.Speed;
				break;
			case FriendSelectMain.SortType.Power:
				this.playerFrame.sortType = PlayerSelectSMain.SortType.Power;
				break;
			default:
				this.playerFrame.sortType = PlayerSelectSMain.SortType.None;
				break;
			}
			this.playerFrame.UpdateItem();
		}
	}
}
