/*
 * Runs one formation deck screen: a 3x3 grid of player pieces from the base class plus three sub
 * slots, which the user rearranges by long-touch dragging. OnDragStart records the dragged piece,
 * and OnDragging picks the nearest other slot as the swap target. OnUpdate eases the other pieces
 * toward their slots while the target previews the swap, and OnDragEnd exchanges array cells,
 * names and posIDs, then tells mainScript. OnStart wires the drag components, fills the member and
 * cost counters and may lock the deck by clearing bModePlayer, which silences these handlers.
 * Other methods paint event and expedition bonus markers and handle cost-limit expansion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerSet_Formation : PlayerSet_Formation_Base
{
	public GameObject rootObject;
	public SetupCorpsFormationMain mainScript;
	/// <summary>
	/// Piece currently being dragged; set by OnDragStart, read by OnDragging, OnUpdate and
	/// OnBeforeDragging, and cleared in OnDragEnd.
	/// </summary>
	private GameObject draggingPlayer;
	/// <summary>
	/// Swap target chosen by OnDragging, or null when no slot is close enough; OnDragEnd swaps only
	/// when both this and draggingPlayer are set.
	/// </summary>
	private GameObject changedPlayer;
	/// <summary>
	/// Piece last pushed for selection; OnCancelSelectPlayer clears it.
	/// </summary>
	private PlayerPieceBase playerSelectingScript;
	public int nDeckIndex;
	public GameObject objectNumNow;
	public GameObject objectNumMax;
	public GameObject objectCostNow;
	public GameObject objectCostMax;
	public GameObject objectDeckNumber;
	public GameObject objectLocked;
	public GameObject objSubTitle;
	public GameObject objLine_Horizon_sub1;
	public GameObject objLine_Vertical_sub1;
	public GameObject objLine_Vertical_sub2;
	/// <summary>
	/// Weighted sum of the bought cost expansions, worked out by UpdateMaxCost: expansion 0 adds 1,
	/// 1 adds 2, 2 adds 3 and 3 adds 4.
	/// </summary>
	private int nCostLimitExpire;
	public GameObject[] objSubPlayer;
	public GameObject objBackWindow;
	public GameObject objButtonCostLimitBreak;
	/// <summary>
	/// Home local positions of the three sub slots. They are recorded in OnStart even when the
	/// slots are hidden, because OnDragging derives its snap range from them.
	/// </summary>
	protected Vector3[] subPlayerPos = new Vector3[3];
	protected GameObject[] subPlayer = new GameObject[3];
	protected PlayerPieceBase[] subPlayerScript = new PlayerPieceBase[3];
	/// <summary>
	/// False while the deck is locked. OnUpdate, OnDragging, OnDragStart, OnDragEnd and
	/// OnPushButton then do nothing, and OnBeforeDragging cancels all motion.
	/// </summary>
	private bool bModePlayer = true;

	public PlayerPieceBase[] SubPlayerScript
	{
		get { return this.subPlayerScript; }
	}

	public bool ModePlayer
	{
		get { return this.bModePlayer; }
		set { this.bModePlayer = value; }
	}

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();

		// The finds below write into objSubPlayer[i] by ref, so the array must have three entries
		// before the loops run.
		if (this.objSubPlayer == null || this.objSubPlayer.Length == 0)
		{
			this.objSubPlayer = new GameObject[3];
		}

		if (this.isSubPlayerEnabled())
		{
			// SubPlayerの設定
			for (int i = 0; i < 3; ++i)
			{
				this.subPlayer[i] = this.gameObject.FindFromNameInChildWithCache("SubPlayer" + i.ToString(), ref this.objSubPlayer[i]);

				// Each sub piece gets a long-touch drag component whose messages come back to this
				// object, which is how OnDragStart, OnDragging, OnDragEnd and the push handlers
				// receive its events.
				KTUIDragMove dragMove = this.subPlayer[i].AddComponent<KTUIDragMove>();
				dragMove.mouseProcessType = MouseProcessType.LongTouch;
				dragMove.isCreateCollider = false;
				dragMove.messageReciever = this.gameObject;

				this.subPlayerScript[i] = this.subPlayer[i].AddComponent<PlayerPiece_Formation>();
				this.subPlayerScript[i].battlePlayerData = this.mainScript.GetSubPlayerData(i, this.nDeckIndex);
				this.subPlayerScript[i].mouseProcessType = MouseProcessType.LongTouch;
				// Sub slots use posID (slot, 0); OnDragEnd and OnUpdate read only posID.x to index
				// subPlayer and subPlayerPos.
				this.subPlayerScript[i].posID = new PlayerPosID(i, 0);
				this.subPlayerScript[i].parentScript = null;
				this.subPlayerPos[i] = this.subPlayer[i].transform.localPosition.Duplicate();
			}
		}
		else
		{
			// SubPlayerを非表示にする
			for (int i = 0; i < 3; ++i)
			{
				// Positions are still stored for hidden slots, since OnDragging reads
				// subPlayerPos[0] and [1] to size the snap range.
				this.subPlayer[i] = this.gameObject.FindFromNameInChildWithCache("SubPlayer" + i.ToString(), ref this.objSubPlayer[i]);
				this.subPlayerPos[i] = this.subPlayer[i].transform.localPosition.Duplicate();
				this.subPlayer[i].SetActive(false);
			}
			this.gameObject.FindFromNameInChildWithCache("SubTitle", ref this.objSubTitle).SetActive(false);
			this.gameObject.FindFromNameInChildWithCache("Line_Horizon_sub1", ref this.objLine_Horizon_sub1).SetActive(false);
			this.gameObject.FindFromNameInChildWithCache("Line_Vertical_sub1", ref this.objLine_Vertical_sub1).SetActive(false);
			this.gameObject.FindFromNameInChildWithCache("Line_Vertical_sub2", ref this.objLine_Vertical_sub2).SetActive(false);
		}
		// BackWindow also reports drags to this object; OnDragStart ignores that name, so a
		// background drag never sets draggingPlayer.
		KTUIDragMove dragMoveFotBackWindow = this.gameObject.FindFromNameInChildWithCache("BackWindow", ref this.objBackWindow).AddComponent<KTUIDragMove>();
		dragMoveFotBackWindow.mouseProcessType = MouseProcessType.LongTouch;
		dragMoveFotBackWindow.isCreateCollider = false;
		dragMoveFotBackWindow.isFlashOnPush = false;
		dragMoveFotBackWindow.messageReciever = this.gameObject;

		// コスト上限の表示
		this.objectCostMax.ChangeText(GameData.Instance.selfData.nMaxCost.ToString());
		// The label and the counter widget's nMax both get the same limit; UpdateMaxCost later
		// rewrites both together.
		this.objectCostNow.GetComponent<KTUILimitedNumber>().nMax = GameData.Instance.selfData.nMaxCost;

		// メンバー上限の表示
		this.objectNumMax.ChangeText(GameFuncs.GetBattleMemberMax().ToString());
		// The member limit is set the same way, on both the label and the counter widget.
		this.objectNumNow.GetComponent<KTUILimitedNumber>().nMax = GameFuncs.GetBattleMemberMax();

		// 編成番号の表示
		this.objectDeckNumber.ChangeText((this.nDeckIndex + 1).ToString());

		// コストと人数の初期化
		this.UpdateCost(this.mainScript.GetTotalMemberNumDeckIndex(this.nDeckIndex), this.mainScript.GetTotalCostDeckIndex(this.nDeckIndex));

		// イベント更新
		this.UpdateExpedition();

		// イベントボーナス更新
		this.UpdateEventBonus();

		// ロック
		if ((GameData.Instance.eventWorkData != null && GameWorkData.Instance.isEventFormation && GameData.Instance.eventWorkData.IsLockedFormation(20 + this.nDeckIndex))
			|| (GameWorkData.Instance.isAssaultFormation && GameWorkData.Instance.dataAssaultEvent.dbAssaultData.CheckDeckLocked(this.nDeckIndex))
			|| (GameWorkData.Instance.isExpeditionFormation && GameWorkData.Instance.expedition.GetFormation() == 30 + this.nDeckIndex))
		{
			// Reached when the event, assault or expedition data reports this deck as locked; the
			// event and expedition checks compare an id offset by nDeckIndex. Clearing bModePlayer
			// makes the drag and short-press handlers no-ops, and the loops below turn off push
			// flashing so the pieces give no feedback.
			this.objectLocked.SetActive(true);
			this.bModePlayer = false;

			// ドラッグや押下も禁止
			for (int y = 0; y < 3; ++y)
			{
				for (int x = 0; x < 3; ++x)
				{
					KTUIDragMove dragMoveForPlayer = playerScript[x, y].GetComponent<KTUIDragMove>();
					dragMoveForPlayer.isFlashOnPush = false;
				}
			}
			if (this.isSubPlayerEnabled())
			{
				for (int i = 0; i < 3; ++i)
				{
					// The sub pieces are looked up again by name, and only their push flash is
					// turned off.
					this.subPlayer[i] = this.gameObject.FindFromNameInChildWithCache("SubPlayer" + i.ToString(), ref this.objSubPlayer[i]);
					KTUIDragMove dragMoveForSubPlayer = this.subPlayer[i].GetComponent<KTUIDragMove>();
					dragMoveForSubPlayer.isFlashOnPush = false;
				}
			}
			KTUIButton buttonCostLimitBreak = this.gameObject.FindFromNameInChildWithCache("Button_CostLimitBreak", ref this.objButtonCostLimitBreak).GetComponent<KTUIButton>();
			// The cost-limit button is disabled as well, on top of OnPushButton ignoring presses
			// while locked.
			buttonCostLimitBreak.disable = true;
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// Runs every frame only while unlocked; a locked deck leaves pieces where they are.
		if (this.bModePlayer)
		{
			// 位置計算と移動
			for (int y = 0; y < 3; y++)
			{
				for (int x = 0; x < 3; x++)
				{
					Vector3 destination = Vector3.zero;
					bool move = true;

					// The dragged piece is left to its drag component, so it is neither eased nor
					// snapped here.
					if (this.player[x, y] == this.draggingPlayer)
					{
						destination = Vector3.zero;
						move = false;
					}
					else if (this.player[x, y] == this.changedPlayer && this.draggingPlayer != null)
					{
						// The swap target previews the swap by sliding to the dragged piece's old
						// slot. That slot is found from the dragged piece's posID and from whether
						// its name starts with Player or SubPlayer.
						PlayerPieceBase script = this.draggingPlayer.GetComponent<PlayerPieceBase>();

						if (this.draggingPlayer.name.Length >= 6 && this.draggingPlayer.name.Substring(0, 6) == "Player")
						{
							destination = this.GetPlayerPos(script.posID.x, script.posID.y, true);
						}
						else if (this.draggingPlayer.name.Length >= 9 && this.draggingPlayer.name.Substring(0, 9) == "SubPlayer")
						{
							destination = this.subPlayerPos[script.posID.x];
						}
					}
					else
					{
						// Every other piece heads back to its own grid slot, which also pulls a
						// former target back once it stops being the target.
						destination = this.GetPlayerPos(x, y, true);
					}

					if (move)
					{
						Vector3 diff = destination - this.player[x, y].transform.localPosition;
						// Within 0.001 units the piece snaps exactly onto the slot, so the easing
						// ends instead of creeping on forever.
						if (diff.magnitude < 0.001f)
						{
							this.player[x, y].transform.localPosition = destination;
						}
						else
						{
							// This easing does not depend on frame rate: each frame the remaining
							// gap shrinks to 0.01^(3*dt) of itself, so after frames totalling a
							// third of a second about 1% is left. At 60 fps dt is about 0.0167 and
							// 0.01^0.05 is about 0.794, so each frame covers roughly 20.6% of the
							// gap.
							this.player[x, y].transform.localPosition += diff * (1.0f - Mathf.Pow(0.01f, 3.0f * GameMath.DeltaTime()));
						}
					}
				}
			}

			// Same easing for the three sub slots, whose homes are the stored subPlayerPos entries
			// rather than GetPlayerPos.
			for (int i = 0; i < 3; ++i)
			{
				Vector3 destination = Vector3.zero;
				bool move = true;

				if (this.subPlayer[i] == this.draggingPlayer)
				{
					destination = Vector3.zero;
					move = false;
				}
				else if (this.subPlayer[i] == this.changedPlayer && this.draggingPlayer != null)
				{
					PlayerPieceBase script = this.draggingPlayer.GetComponent<PlayerPieceBase>();

					if (this.draggingPlayer.name.Length >= 6 && this.draggingPlayer.name.Substring(0, 6) == "Player")
					{
						destination = this.GetPlayerPos(script.posID.x, script.posID.y, true);
					}
					else if (this.draggingPlayer.name.Length >= 9 && this.draggingPlayer.name.Substring(0, 9) == "SubPlayer")
					{
						destination = this.subPlayerPos[script.posID.x];
					}
				}
				else
				{
					destination = this.subPlayerPos[i];
				}

				if (move)
				{
					Vector3 diff = destination - this.subPlayer[i].transform.localPosition;
					if (diff.magnitude < 0.001f)
					{
						this.subPlayer[i].transform.localPosition = destination;
					}
					else
					{
						this.subPlayer[i].transform.localPosition += diff * (1.0f - Mathf.Pow(0.01f, 3.0f * GameMath.DeltaTime()));
					}
				}
			}
		}
	}

	/// <summary>
	/// Called for grid pieces. It gives each one the same long-touch drag wiring as the sub pieces,
	/// so its events reach this object, and returns the added formation piece component.
	/// </summary>
	protected override PlayerPiece_Formation AddPieceScript(GameObject obj)
	{
		// ドラッグを有効に設定
		KTUIDragMove dragMove = obj.AddComponent<KTUIDragMove>();
		dragMove.mouseProcessType = MouseProcessType.LongTouch;
		dragMove.isCreateCollider = false;
		dragMove.messageReciever = this.gameObject;

		// スクリプトを返す
		return obj.AddComponent<PlayerPiece_Formation>();
	}

	/// <summary>
	/// Scans the seven player entries mainScript holds for this deck and returns the first whose
	/// posID equals (x, y). Null entries are skipped, and an empty slot yields null.
	/// </summary>
	protected override BattlePlayerData GetBattlePlayerData(int x, int y)
	{
		for (int i = 0; i < 7; ++i)
		{
			BattlePlayerData player = this.mainScript.GetPlayerData(i, this.nDeckIndex);
			if (player == null) continue;

			PlayerPosID posID = player.posID;

			if (posID.x != x) continue;
			if (this.mainScript.GetPlayerData(i, this.nDeckIndex).posID.y != y) continue;

			return this.mainScript.GetPlayerData(i, this.nDeckIndex);
		}
		return null;
	}

	/// <summary>
	/// Picks the swap target during a drag: the nearest other piece within fRange, measured with a
	/// stretched x axis so the catch area is an ellipse. fRange is half the vertical gap from grid
	/// slot (0,0) to sub slot 0. fScaleX makes half the horizontal gap from (0,0) to sub slot 1
	/// count the same as fRange. Example: a vertical gap of 2 gives fRange 1; a horizontal gap of
	/// 1.6 gives fScaleX 1/0.8 = 1.25, so a piece 0.8 off in x alone sits exactly on the edge and
	/// is not taken.
	/// </summary>
	public void OnDragging(string name)
	{
		if (this.bModePlayer && this.draggingPlayer != null)
		{
			// ドラッグ中のプレイヤーからなるべく近い点を探す
			this.changedPlayer = null;
			// Starts high so the first slot inside the range wins. changedPlayer was reset just
			// above, so moving out of every range drops the target.
			float fMinLength = 10000000.0f;
			Vector3 subOffset = this.subPlayerPos[0] - this.playerPos[0, 0];
			float fRange = Mathf.Abs(subOffset.y * 0.5f);
			float fScaleX = fRange / ((this.subPlayerPos[1] - this.playerPos[0, 0]).x * 0.5f);
			for (int y = 0; y < 3; y++)
			{
				for (int x = 0; x < 3; x++)
				{
					if (this.player[x, y] == this.draggingPlayer) continue;

					Vector3 destination = this.GetPlayerPos(x, y, true);
					Vector3 diff = destination - this.draggingPlayer.transform.localPosition;
					float fLength = Mathf.Sqrt(diff.x * diff.x * fScaleX * fScaleX + diff.y * diff.y);
					if (fLength < fRange && fLength < fMinLength)
					{
						fMinLength = fLength;
						this.changedPlayer = this.player[x, y];
					}
				}
			}
			// Sub slots compete only when they are in use, and they must beat the best grid
			// distance found so far.
			if (this.isSubPlayerEnabled())
			{
				for (int i = 0; i < 3; ++i)
				{
					if (this.subPlayer[i] == this.draggingPlayer) continue;

					Vector3 subDestination = this.subPlayerPos[i];
					Vector3 subDiff = subDestination - this.draggingPlayer.transform.localPosition;
					float fSubLength = Mathf.Sqrt(subDiff.x * subDiff.x * fScaleX * fScaleX + subDiff.y * subDiff.y);
					if (fSubLength < fRange && fSubLength < fMinLength)
					{
						fMinLength = fSubLength;
						this.changedPlayer = this.subPlayer[i];
					}
				}
			}
		}
	}

	/// <summary>
	/// Resolves a piece by name, trying the base lookup first and then the SubPlayer prefix. The
	/// slot index is the single character after that prefix, so the names run SubPlayer0 to
	/// SubPlayer2; any other name gives null.
	/// </summary>
	protected GameObject GetPlayerObjectFromNameContainSub(string name)
	{
		GameObject baseObj = this.GetPlayerObjectFromName(name);
		if (baseObj != null)
		{
			return baseObj;
		}
		if (name.Length >= 9 && name.Substring(0, 9) == "SubPlayer")
		{
			return this.subPlayer[int.Parse(name.Substring(9, 1))];
		}
		return null;
	}

	/// <summary>
	/// While the deck is locked, multi-touch is handed to the drag component on objPlayerParent
	/// instead of the pieces.
	/// </summary>
	public void OnMultiTouching(MouseManager_EventParam_MultiTouch p)
	{
		if (!this.bModePlayer)
		{
            KTUIDragMove dragMove = this.objPlayerParent.GetComponent<KTUIDragMove>();
			dragMove.OnStartMultiTouch(p);
		}
	}

	/// <summary>
	/// Adjusts a drag step before it is applied. Locked decks and drags without a chosen piece get
	/// zero motion. Otherwise the step is cancelled on any axis that would carry the dragged piece
	/// further past the local bounds, y from -2.83 to 1.25 and x from -1.65 to 1.65. Motion back
	/// toward the inside is still allowed.
	/// </summary>
	public void OnBeforeDragging(KTUIDragMove.SlidingParam param)
	{
		if (!this.bModePlayer)
		{
			param.fMoveY = 0;
			param.fMoveX = 0;
			return;
		}
		// ドラッグを妨げる
		if (this.draggingPlayer == null)
		{
			param.fMoveX = 0;
			param.fMoveY = 0;
			return;
		}

		if (this.draggingPlayer.transform.localPosition.y > 1.25 && param.fMoveY > 0) param.fMoveY = 0;
		if (this.draggingPlayer.transform.localPosition.y < -2.83 && param.fMoveY < 0) param.fMoveY = 0;
		if (this.draggingPlayer.transform.localPosition.x > 1.65 && param.fMoveX > 0) param.fMoveX = 0;
		if (this.draggingPlayer.transform.localPosition.x < -1.65 && param.fMoveX < 0) param.fMoveX = 0;
	}

	/// <summary>
	/// A picked-up piece plays a focus sound; the background window is ignored, so it never becomes
	/// draggingPlayer.
	/// </summary>
	public void OnDragStart(string name)
	{
		// ドラッグを開始
		if (this.bModePlayer)
		{
			if (name != "BackWindow")
			{
				this.draggingPlayer = this.GetPlayerObjectFromNameContainSub(name);

				SoundManager.Instance.PlaySE(SE_ID.Global_Focus);
			}
		}
	}
	/// <summary>
	/// Completes a swap when a target was chosen. The four branches cover the grid and sub
	/// pairings, told apart by name prefix. Each branch writes the two objects and scripts into
	/// each other's array cells and renames them after their new cell, so later name-based lookups
	/// land on the right slot.
	/// </summary>
	public void OnDragEnd(string name)
	{
		if (this.bModePlayer)
		{
			if (this.draggingPlayer != null && this.changedPlayer != null)
			{
				PlayerPieceBase dragging = this.draggingPlayer.GetComponent<PlayerPieceBase>();
				PlayerPieceBase changed = this.changedPlayer.GetComponent<PlayerPieceBase>();

				if (this.changedPlayer.name.Length >= 6 && this.changedPlayer.name.Substring(0, 6) == "Player"
						&& this.draggingPlayer.name.Length >= 6 && this.draggingPlayer.name.Substring(0, 6) == "Player")
				{
					// PlayerとPlayerでの入れ替え
					this.player[changed.posID.x, changed.posID.y] = this.draggingPlayer;
					// Array cells are indexed with the posIDs from before the swap, which is why
					// the posIDs are exchanged only after all four branches.
					this.player[changed.posID.x, changed.posID.y].name = "Player" + changed.posID.x.ToString() + changed.posID.y.ToString();
					this.playerScript[changed.posID.x, changed.posID.y] = dragging;

					this.player[dragging.posID.x, dragging.posID.y] = this.changedPlayer;
					this.player[dragging.posID.x, dragging.posID.y].name = "Player" + dragging.posID.x.ToString() + dragging.posID.y.ToString();
					this.playerScript[dragging.posID.x, dragging.posID.y] = changed;
				}
				else if (this.changedPlayer.name.Length >= 6 && this.changedPlayer.name.Substring(0, 6) == "Player"
						&& this.draggingPlayer.name.Length >= 9 && this.draggingPlayer.name.Substring(0, 9) == "SubPlayer")
				{
					// PlayerとSubPlayerでの入れ替え
					this.player[changed.posID.x, changed.posID.y] = this.draggingPlayer;
					this.player[changed.posID.x, changed.posID.y].name = "Player" + changed.posID.x.ToString() + changed.posID.y.ToString();
					this.playerScript[changed.posID.x, changed.posID.y] = dragging;

					// The dragged piece came from a sub slot, so its posID.x is the sub slot index
					// it vacates.
					this.subPlayer[dragging.posID.x] = this.changedPlayer;
					this.subPlayer[dragging.posID.x].name = "SubPlayer" + dragging.posID.x.ToString();
					this.subPlayerScript[dragging.posID.x] = changed;
				}
				else if (this.changedPlayer.name.Length >= 9 && this.changedPlayer.name.Substring(0, 9) == "SubPlayer"
						&& this.draggingPlayer.name.Length >= 6 && this.draggingPlayer.name.Substring(0, 6) == "Player")
				{
					// SubPlayerとPlayerでの入れ替え
					this.subPlayer[changed.posID.x] = this.draggingPlayer;
					this.subPlayer[changed.posID.x].name = "SubPlayer" + changed.posID.x.ToString();
					this.subPlayerScript[changed.posID.x] = dragging;
					this.player[dragging.posID.x, dragging.posID.y] = this.changedPlayer;
					this.player[dragging.posID.x, dragging.posID.y].name = "Player" + dragging.posID.x.ToString() + dragging.posID.y.ToString();
					this.playerScript[dragging.posID.x, dragging.posID.y] = changed;
				}
				else
				{
					// SubPlayerとSubPlayerでの入れ替え
					this.subPlayer[changed.posID.x] = this.draggingPlayer;
					this.subPlayer[changed.posID.x].name = "SubPlayer" + changed.posID.x.ToString();
					this.subPlayerScript[changed.posID.x] = dragging;
					this.subPlayer[dragging.posID.x] = this.changedPlayer;
					this.subPlayer[dragging.posID.x].name = "SubPlayer" + dragging.posID.x.ToString();
					this.subPlayerScript[dragging.posID.x] = changed;
				}

				// 位置情報交換
				PlayerPosID temp = dragging.posID;
				// The pieces swap posIDs, and each BattlePlayerData that exists takes its piece's
				// new posID too, so GetBattlePlayerData finds it in the new cell. Empty slots have
				// no data to update.
				dragging.posID = changed.posID;
				if (dragging.battlePlayerData != null)
				{
					dragging.battlePlayerData.posID = changed.posID;
				}
				changed.posID = temp;
				if (changed.battlePlayerData != null)
				{
					changed.battlePlayerData.posID = temp;
				}
				// mainScript is told only after the data posIDs have changed.
				this.mainScript.UpdatePlayerData();

				this.draggingPlayer.AddPushAnime(1, 1.0f, KTUIButtonAnime.Type.Both);
				this.changedPlayer.AddPushAnime(1, 1.0f, KTUIButtonAnime.Type.Both);
			}
			// Both references are cleared on every drag end, swap or not, so the next drag starts
			// fresh.
			this.draggingPlayer = null;
			this.changedPlayer = null;
		}
	}

	/// <summary>
	/// Coroutine for short presses while unlocked. Each grid or sub press first records the piece
	/// in playerSelectingScript. A press on an empty grid slot is refused with a message when the
	/// deck already holds the battle member maximum. Other presses go to mainScript.OnPushPlayer,
	/// and the cost-limit button waits on CostLimitBreak.
	/// </summary>
	public IEnumerator OnPushButton(string name)
	{
		if (this.bModePlayer)
		{
			if (name.Length >= 6 && name.Substring(0, 6) == "Player")
			{
				PlayerData data = null;
				GameObject @object = this.GetPlayerObjectFromNameContainSub(name);
				this.playerSelectingScript = @object.GetComponent<PlayerPieceBase>();
				{
					if (this.playerSelectingScript.battlePlayerData != null)
					{
						data = playerSelectingScript.battlePlayerData.playerData;
					}
					// data is null only for an empty slot, so the member cap blocks additions,
					// while pressing a filled slot still goes through.
					if (data == null && mainScript.GetTotalMemberNum() >= GameFuncs.GetBattleMemberMax())
					{
						KTUIRoot.Message("これ以上、武将を追加することはできません。".Localize(), null, null, SE_ID.ButtonError);
					}
					else
					{
						this.mainScript.OnPushPlayer(@object);
					}
				}
			}
			else if (name.Length >= 9 && name.Substring(0, 9) == "SubPlayer")
			{
				GameObject @object = this.GetPlayerObjectFromNameContainSub(name);
				this.playerSelectingScript = @object.GetComponent<PlayerPieceBase>();
				this.mainScript.OnPushPlayer(@object);
			}
			else if (name == "Button_CostLimitBreak")
			{
				yield return this.StartCoroutine(this.CostLimitBreak());
			}
		}
	}

	/// <summary>
	/// Long presses are handled even on a locked deck, since bModePlayer is not checked here. Only
	/// pieces with data are forwarded to OnPushLongPlayer, after the mouse-down state is reset.
	/// </summary>
	public void OnPushButtonLong(string name)
	{
		MouseManager.Instance.ResetMouseDown();

		if (name.Length >= 6 && name.Substring(0, 6) == "Player")
		{
			GameObject @object = this.GetPlayerObjectFromNameContainSub(name);
			PlayerPieceBase script = @object.GetComponent<PlayerPieceBase>();
			if (script.battlePlayerData == null) return;

			this.mainScript.OnPushLongPlayer(@object);
		}
		else if (name.Length >= 9 && name.Substring(0, 9) == "SubPlayer")
		{
			GameObject @object = this.GetPlayerObjectFromNameContainSub(name);
			PlayerPieceBase script = @object.GetComponent<PlayerPieceBase>();
			if (script.battlePlayerData == null) return;

			this.mainScript.OnPushLongPlayer(@object);
		}
	}

	public void OnCancelSelectPlayer()
	{
		this.playerSelectingScript = null;
	}

	/// <summary>
	/// Turns the mouse colliders of all nine grid pieces and all three sub pieces on or off
	/// together.
	/// </summary>
	public void SetColliderState(bool bEnable)
	{
		for (int y = 0; y < 3; ++y)
		{
			for (int x = 0; x < 3; ++x)
			{
				MouseCollider collider = this.player[x, y].GetCollider();
				collider.enabled = bEnable;
			}
		}
		for (int i = 0; i < 3; ++i)
		{
			MouseCollider collider = this.subPlayer[i].GetCollider();
			collider.enabled = bEnable;
		}
	}

	/// <summary>
	/// Re-reads each slot's data from mainScript. Grid slots go through GetBattlePlayerData's posID
	/// search. Sub slots are fetched by index and skipped when their script was never created, as
	/// on an expedition formation.
	/// </summary>
	public void ReloadPlayerData()
	{
		// Playerデータ再設定
		for (int y = 0; y < 3; ++y)
		{
			for (int x = 0; x < 3; ++x)
			{
				this.playerScript[x, y].battlePlayerData = this.GetBattlePlayerData(x, y);
			}
		}

		for (int i = 0; i < 3; ++i)
		{
			if (this.subPlayerScript[i] != null)
			{
				this.subPlayerScript[i].battlePlayerData = this.mainScript.GetSubPlayerData(i, this.nDeckIndex);
			}
		}
	}

	/// <summary>
	/// Marks ranking-event bonus players. It finds the first valid ranking whose event dungeon list
	/// contains the selected event and gathers that ranking's valid bonus-player entries. For every
	/// grid and sub piece it hides PartsEvent, then shows it with BuffArrow1 only when some entry
	/// targets that piece's player. With no selected event or no matching ranking, nothing is
	/// touched and earlier markers remain.
	/// </summary>
	public void UpdateEventBonus()
	{
		// ランキングイベント
		if (GameWorkData.Instance.cHome_SelectedEventData != null)
		{
			// ランキングイベント
			RankingInfo rankingInfo = System.Array.Find(GameWorkData.Instance.rankingInfoList, x => x.isValid() && x.eventDungeonID.IsContains(GameWorkData.Instance.cHome_SelectedEventData.nEventID));

			if (rankingInfo != null)
			{
				RankingBonusPlayerData[] rankingBonusPlayerDataArray = System.Array.FindAll(GameWorkData.Instance.rankingBonusPlayerList, x => x.isValid() && x.nRankingID == rankingInfo.rankingID);

				for (int y = 0; y < 3; ++y)
				{
					for (int x = 0; x < 3; ++x)
					{
						PlayerPiece_Formation playerScript = this.playerScript[x, y] as PlayerPiece_Formation;
						if (playerScript != null)
						{
							GameObject partsEvent = playerScript.gameObject.FindFromNameInChild("PartsEvent");
							if (partsEvent != null)
							{
								partsEvent.SetActive(false);

								if (playerScript.battlePlayerData != null)
								{
									PlayerData playerData = playerScript.battlePlayerData.playerData;

									// The loop stops at the first matching entry; if BuffArrow1 is
									// missing, the marker stays hidden and the next entries are
									// tried.
									foreach (RankingBonusPlayerData rankingBonusPlayerData in rankingBonusPlayerDataArray)
									{
										if (rankingBonusPlayerData.IsTarget(playerData.playerData))
										{
											GameObject buffArrow = partsEvent.gameObject.FindFromNameInChild("BuffArrow1");
											if (buffArrow != null)
											{
												partsEvent.SetActive(true);
												buffArrow.SetActive(true);
												break;
											}
										}
									}
								}
							}
						}
					}
				}

				// Sub pieces get the same treatment and are skipped where their script was never
				// created.
				for (int i = 0; i < 3; ++i)
				{
					PlayerPieceBase playerScript = this.subPlayerScript[i];
					if (playerScript != null)
					{
						GameObject partsEvent = playerScript.gameObject.FindFromNameInChild("PartsEvent");
						if (partsEvent != null)
						{
							partsEvent.SetActive(false);

							if (playerScript.battlePlayerData != null)
							{
								PlayerData playerData = playerScript.battlePlayerData.playerData;

								foreach (RankingBonusPlayerData rankingBonusPlayerData in rankingBonusPlayerDataArray)
								{
									if (rankingBonusPlayerData.IsTarget(playerData.playerData))
									{
										GameObject buffArrow = partsEvent.gameObject.FindFromNameInChild("BuffArrow1");
										if (buffArrow != null)
										{
											partsEvent.SetActive(true);
											buffArrow.SetActive(true);
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes the current member count and total cost into the counters whose maxima OnStart and
	/// UpdateMaxCost set.
	/// </summary>
	public void UpdateCost(int nMember, int nCost)
	{
		// コストと人数に反映
		this.objectNumNow.GetComponent<KTUILimitedNumber>().nNow = nMember;
		this.objectCostNow.GetComponent<KTUILimitedNumber>().nNow = nCost;
	}

	/// <summary>
	/// Fills the expedition bonus display, only on an expedition formation, when no expedition is
	/// running and the selected dungeon is found with difficulty 0. Each piece counts how many
	/// bonuses its player meets and shows one to three arrows. The totals then give the success and
	/// discovery rates shown in ExpeditionInfo.
	/// </summary>
	public void UpdateExpedition()
	{
		if (GameWorkData.Instance.isExpeditionFormation == false) return;

		// ダンジョン情報の取得
		ExpeditionDataOne expeditionOne = null;
		foreach (var expedition in GameWorkData.Instance.expedition.expeditions)
		{
			if (expedition.nDungeonID == GameWorkData.Instance.nHome_SelectExpeditionDungeonID)
			{
				expeditionOne = expedition;
				break;
			}
		}

		// 探索分野上限を確認するためのマスタデータ取得
		ExpeditionModifierOne modifier = expeditionOne != null ? GameWorkData.Instance.expedition.GetModifierByCategory(expeditionOne.nCategory) : null;

		if (GameWorkData.Instance.expedition.onExpedition() == false && expeditionOne != null && expeditionOne.nDifficultyID == 0)
		{
			int nCountBonus1 = 0;
			int nCountBonus2 = 0;
			int nCountEvent = 0;
			int nBonusGreatSuccessRate = 0;
			int nBonusDiscoveryRate = 0;

			// 特定の状態を持っているプレイヤーの数を集計
			// ダンジョン固有のボーナスキャラの取得
			List<ExpeditionBonusCharacter> bonusCharaList = GameWorkData.Instance.expedition.GetBonusCharacterForDungeon(expeditionOne.nDungeonID);
			for (int y = 0; y < 3; ++y)
			{
				for (int x = 0; x < 3; ++x)
				{
					PlayerPiece_Formation script = this.playerScript[x, y] as PlayerPiece_Formation;
					GameObject partsExpedition = script.gameObject.FindFromNameInChild("PartsExpedition");
					// 初期化
					if (partsExpedition != null) partsExpedition.SetActive(false);

					if (script != null && script.battlePlayerData != null)
					{
						PlayerData playerData = script.battlePlayerData.playerData;
						if (playerData != null)
						{
							// nFlames counts every bonus this player meets: the two instructions,
							// the event instruction, each matching fixed dungeon bonus and each
							// bonus-character entry with the player's id.
							int nFlames = 0;
							if (playerData.isMatchExpeditionInstruction(expeditionOne.nInstructionID1))
							{
								nFlames++;
								nCountBonus1++;
							}
							if (playerData.isMatchExpeditionInstruction(expeditionOne.nInstructionID2))
							{
								nFlames++;
								nCountBonus2++;
							}
							if (playerData.isMatchExpeditionInstruction(expeditionOne.nEventPowerInstruction))
							{
								nFlames++;
								nCountEvent++;
							}

							// ダンジョン固定ボーナスの判定
							if (expeditionOne.nEventPowerInstruction == 0 && modifier != null && modifier.aBonusInstructions.Length > 0)
							{
								// Fixed dungeon bonuses apply only when the expedition has no
								// event instruction. Their rates are added straight into the
								// totals for each matching player rather than multiplied by a
								// count later.
								foreach (int nBonusInstructionID in modifier.aBonusInstructions)
								{
									ConstExpeditionInstruction instructionMaster = ConstData.Instance.expeditionInstruction[nBonusInstructionID];
									if (instructionMaster != null && playerData.isMatchExpeditionInstruction(nBonusInstructionID))
									{
										nFlames++;
										nBonusGreatSuccessRate += instructionMaster.nEvaluationBonus;
										nBonusDiscoveryRate += instructionMaster.nSpecialDungeonDiscoveryRateUp;
									}
								}
							}

							// ダンジョン固有キャラボーナスの判定
							if (bonusCharaList.Count > 0)
							{
								foreach (ExpeditionBonusCharacter bonusChara in bonusCharaList)
								{
									if (playerData.id == bonusChara.nPlayerID)
									{
										nFlames++;
										nBonusGreatSuccessRate += bonusChara.nGreatSuccessBonus;
										nBonusDiscoveryRate += bonusChara.nDiscoveryBonus;
									}
								}
							}

							if (partsExpedition != null)
							{
								GameObject buffArrow1 = partsExpedition.FindFromNameInChild("BuffArrow1");
								GameObject buffArrow2 = partsExpedition.FindFromNameInChild("BuffArrow2");
								GameObject buffArrow3 = partsExpedition.FindFromNameInChild("BuffArrow3");
								buffArrow1.SetActive(false);
								buffArrow2.SetActive(false);
								buffArrow3.SetActive(false);

								if (nFlames > 0)
								{
									// Example: a player who matches instruction 1, the event
									// instruction and a bonus character gets nFlames 3 and shows
									// BuffArrow3; a fourth match would still show 3.
									nFlames = Mathf.Min(3, nFlames);  // 最大3
									partsExpedition.SetActive(true);
									GameObject buffArrow = partsExpedition.FindFromNameInChild("BuffArrow" + nFlames);
									buffArrow.SetActive(true);
								}
							}
						}
					}
				}
			}

			// 有効化表示のの探索指示文を作成
			string instructionStr = string.Empty;
			// The names of the active instructions are joined with " / " in this order:
			// instruction 1, instruction 2, then either the event instruction or the first fixed
			// dungeon bonus.
			string bonusDungeonString = string.Empty;
			// 成果報酬増加確率
			int nGreatSuccess1 = 0;
			int nGreatSuccess2 = 0;
			int nGreatSuccessEvent = 0;
			// 特別報酬発見確率
			int nSpecialDungeon1 = 0;
			int nSpecialDungeon2 = 0;
			int nSpecialDungeonEvent = 0;
			// 1つでも探索指示IDがあったら追加
			if (expeditionOne.nInstructionID1 > 0)
			{
				ConstExpeditionInstruction instruction1 = ConstData.Instance.expeditionInstruction[expeditionOne.nInstructionID1];
				if (instruction1 != null)
				{
					instructionStr = instruction1.name;
					nGreatSuccess1 = instruction1.nEvaluationBonus;
					nSpecialDungeon1 = instruction1.nSpecialDungeonDiscoveryRateUp;
				}
			}
			if (expeditionOne.nInstructionID2 > 0)
			{
				ConstExpeditionInstruction instruction2 = ConstData.Instance.expeditionInstruction[expeditionOne.nInstructionID2];
				if (instruction2 != null)
				{
					instructionStr += " / " + instruction2.name;
					nGreatSuccess2 = instruction2.nEvaluationBonus;
					nSpecialDungeon2 = instruction2.nSpecialDungeonDiscoveryRateUp;
				}
			}
			// イベント指示は最後に足すようにする
			if (expeditionOne.nEventPowerInstruction > 0)
			{
				ConstExpeditionInstruction instruction = ConstData.Instance.expeditionInstruction[expeditionOne.nEventPowerInstruction];
				if (instruction != null)
				{
					instructionStr += " / " + instruction.name;
					nGreatSuccessEvent = instruction.nEvaluationBonus;
					nSpecialDungeonEvent = instruction.nSpecialDungeonDiscoveryRateUp;
				}
			}
			else if (modifier != null && modifier.aBonusInstructions.Length > 0)
			{
				ConstExpeditionInstruction instruction = ConstData.Instance.expeditionInstruction[modifier.aBonusInstructions[0]];
				if (instruction != null)
				{
					bonusDungeonString = instruction.name;
					instructionStr += " / " + bonusDungeonString;
				}
			}

			// 有効化表示のテキストを切り替える
			GameObject objExInfo = this.gameObject.FindFromNameInChild("ExpeditionInfo");
			if (objExInfo != null)
			{
				objExInfo.SetActive(true);
				GameObject objTextBonus1 = objExInfo.FindFromNameInChild("TextBonus1");
				objTextBonus1.ChangeText(instructionStr);

				// 成果報酬の増加確率計算
				// 探索指示と、イベント効果扱いの追加
				int nRate = nGreatSuccess1 * nCountBonus1 + nGreatSuccess2 * nCountBonus2 + nGreatSuccessEvent * nCountEvent + nBonusGreatSuccessRate;
				// 成果報酬大成功探索報酬特殊エントリーを持っていたら表示と追加
				if (modifier != null && modifier.nGreatSuccessRate > 0)
				{
					// The success rate adds each instruction's bonus times the number of players
					// meeting it, plus the summed fixed and character bonuses and any modifier
					// rate. Example: instruction 1 worth 5 met by two players and instruction 2
					// worth 3 met by one give 13, and a modifier of 10 makes 23. The display is
					// capped at 100% and turns PlusValue when the modifier contributes.
					nRate += modifier.nGreatSuccessRate;
				}
				GameObject objTexValue = objExInfo.FindFromNameInChild("Evaluation_Param");
				if (objTexValue != null)
				{
					objTexValue.ChangeText(string.Format("{0}%", Mathf.Min(100, nRate)));
					if (modifier != null && modifier.nGreatSuccessRate > 0)
					{
						objTexValue.SetObjectColor(GameColor.PlusValue);
					}
				}
				// 特別報酬の増加確率
				int nDRate = nSpecialDungeon1 * nCountBonus1 + nSpecialDungeon2 * nCountBonus2 + nSpecialDungeonEvent * nCountEvent +
						GameWorkData.Instance.expedition.GetData(expeditionOne.nDungeonID).nDiscoveryRate + nBonusDiscoveryRate;
				// The discovery rate adds the dungeon's own nDiscoveryRate from the expedition
				// data to the per-count and bonus terms, and is likewise capped at 100% on
				// display.
				GameObject objTexSValue = objExInfo.FindFromNameInChild("SpecialDungeon_Param");
				objTexSValue.ChangeText(string.Format("{0}%", Mathf.Min(100, nDRate)));

				if(bonusCharaList.Count == 0)
				{
					// BonusPlayers is hidden when the dungeon has no bonus characters.
					GameObject bonusParent = objExInfo.FindFromNameInChild("BonusPlayers");
					if(bonusParent != null)
					{
						bonusParent.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Compares what has been bought with what the shop offers. nCostLimitExpire weights bought
	/// expansions 0 to 3 as 1 to 4, and nExtendCost weights in-shop items of kinds 5, 6, 10 and 11
	/// the same way, following the pairing CostLimitBreak uses. Example: expansions 0 and 1 bought
	/// give 3, and kinds 5, 6 and 10 in the shop give 6; since 3 &lt; 6 the button is shown. Equal
	/// sums hide it.
	/// </summary>
	public void UpdateMaxCost()
	{
		this.nCostLimitExpire = 0;

		if (GameData.Instance.selfData.IsCostExpand(0) == true)
		{
			this.nCostLimitExpire += 1;
		}
		if (GameData.Instance.selfData.IsCostExpand(1) == true)
		{
			this.nCostLimitExpire += 2;
		}
		if (GameData.Instance.selfData.IsCostExpand(2) == true)
		{
			this.nCostLimitExpire += 3;
		}
		if (GameData.Instance.selfData.IsCostExpand(3) == true)
		{
			this.nCostLimitExpire += 4;
		}

		int nExtendCost = 0;
		foreach (ConstShopItemData c in GameData.Instance.shopData.GetShopItemList())
		{
			if (c != null && c.nKind == 5 && c.IsInShop() == true)
			{
				nExtendCost++;
			}
			else if(c != null && c.nKind == 6 && c.IsInShop() == true)
			{
				nExtendCost += 2;
			}
			else if (c != null && c.nKind == 10 && c.IsInShop() == true)
			{
				nExtendCost += 3;
			}
			else if (c != null && c.nKind == 11 && c.IsInShop() == true)
			{
				nExtendCost += 4;
			}
		}

		if (this.nCostLimitExpire < nExtendCost)
		{
			this.gameObject.FindFromNameInChildWithCache("Button_CostLimitBreak", ref this.objButtonCostLimitBreak).SetActive(true);
		}
		else
		{
			this.gameObject.FindFromNameInChildWithCache("Button_CostLimitBreak", ref this.objButtonCostLimitBreak).SetActive(false);
		}

		// コスト制限の解除
		this.objectCostMax.ChangeText(GameData.Instance.selfData.nMaxCost.ToString());
		this.objectCostMax.SetObjectColor(GameColor.NormalText);
		this.objectCostNow.GetComponent<KTUILimitedNumber>().nMax = GameData.Instance.selfData.nMaxCost;

		// The limit label turns PlusValue once any expansion is bought, after being reset to
		// NormalText above.
		if (this.nCostLimitExpire > 0)
		{
			this.objectCostMax.SetObjectColor(GameColor.PlusValue);
		}
	}

	/// <summary>
	/// Picks the shop item to buy: the first item in list order whose kind pairs with an expansion
	/// not yet bought (kind 5 with 0, 6 with 1, 10 with 2, 11 with 3). List order, not expansion
	/// order, decides. With none left it ends at once; otherwise it opens the payment confirmation
	/// and yields each frame until the user has chosen.
	/// </summary>
	protected IEnumerator CostLimitBreak()
	{
		ConstShopItemData ShopItem = null;
		foreach (ConstShopItemData c in GameData.Instance.shopData.GetShopItemList())
		{
			if (!GameData.Instance.selfData.IsCostExpand(0) && c != null && c.nKind == 5)
			{
				ShopItem = c;
				break;
			}
			if (!GameData.Instance.selfData.IsCostExpand(1) && c != null && c.nKind == 6)
			{
				ShopItem = c;
				break;
			}
			if (!GameData.Instance.selfData.IsCostExpand(2) && c != null && c.nKind == 10)
			{
				ShopItem = c;
				break;
			}
			if (!GameData.Instance.selfData.IsCostExpand(3) && c != null && c.nKind == 11)
			{
				ShopItem = c;
				break;
			}
		}

		if (ShopItem == null)
		{
			yield break;
		}

		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNo(ShopData.E_PAYMENT_TYPE.SHOP_ITEM, ShopItem, this.gameObject);
		yesNoWindow.resultReciever = yesNo;

		// 確認画面での結果を待つ
		while (yesNo.isSelect == false)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Asks mainScript to refresh the cost limits after a purchase.
	/// </summary>
	public void PurchaseSuccess()
	{
		this.mainScript.CostLimitRefresh();
	}

	/// <summary>
	/// Collects slot data in a fixed order, skipping empty slots: grid rows from y = 2 down to 0,
	/// left to right within a row, then sub slots 0 to 2. Example: with data only in (1,2), (0,0)
	/// and sub slot 1, the result holds those three in that order.
	/// </summary>
	public BattlePlayerData[] GetBattlePlayerListSorted()
	{
		List<BattlePlayerData> players = new List<BattlePlayerData>();

		for (int y = 2; y >= 0; --y)
		{
			for (int x = 0; x < 3; ++x)
			{
				if (this.playerScript[x, y].battlePlayerData != null)
				{
					players.Add(this.playerScript[x, y].battlePlayerData);
				}
			}
		}

		for (int i = 0; i < 3; ++i)
		{
			if (this.subPlayerScript[i] != null && this.subPlayerScript[i].battlePlayerData != null)
			{
				players.Add(this.subPlayerScript[i].battlePlayerData);
			}
		}

		return players.ToArray();
	}

	/// <summary>
	/// Sub slots are used on every formation except an expedition formation; OnStart and OnDragging
	/// both check this.
	/// </summary>
	public bool isSubPlayerEnabled()
	{
		if (GameWorkData.Instance.isExpeditionFormation) return false;

		return true;
	}
}
