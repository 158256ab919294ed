/*
 * Runs the 3x3 grid of player pieces during battle: it works out where each piece is drawn, turns
 * drag and button input into moves, plays back replays, and swaps dead members for reserve ones.
 * Moves are stored in two stages. BattleData.Instance.playerMoveData holds the committed moves,
 * and animationData holds at most one move still being animated. Every position lookup passes a
 * piece's own slot through the committed moves and then through the pending one. AddMoveAnime
 * commits any pending move through ApplyAnimationMove before it starts a new one, and OnUpdate
 * commits the move once its animation finishes. The static Instance is set when the object is
 * constructed and cleared in OnDestroyCalled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 武将体力配置スクリプト.
/// </summary>
public class PlayerSet : PlayerSetBase
{
	public enum FrameSprite {
		Empty,
		Normal,
		Friend,
	}

	public GameObject effectPlayerMove;
	/// <summary>
	/// Prefabs indexed by SS_PlayerMove cast to int in OnUpdate, so their order must match Up,
	/// Down, Left, Right.
	/// </summary>
	public GameObject[] effectPlayerMoveSS;

	public Sprite[] spriteFrame;

	public GameObject weaponUseAnimationPrefab;

	public GameObject paramUpPrefab;
	public GameObject paramDownPrefab;

	/// <summary>
	/// The guide effect currently shown for a fixed line or column rule; OnUpdate destroys and
	/// rebuilds it only when the rule's effect type changes.
	/// </summary>
	private GameObject effectPlayerMoveObj = null;
	/// <summary>
	/// The effect type built last time; OnUpdate compares it with the type computed each frame to
	/// decide whether to rebuild.
	/// </summary>
	private PlayerMoveEffectType m_eEffectPlayerMove = PlayerMoveEffectType.None;
	/// <summary>
	/// True when the fixed-direction value of the active rule is zero or below; it selects the
	/// opposite arrow of the SS_PlayerMove pair.
	/// </summary>
	private bool m_isEffectPlayerMoveReverse = false;

	/// <summary>
	/// Seconds one move animation takes; a value of zero or below makes the move complete on the
	/// next frame.
	/// </summary>
	public float moveAnimationTime = 0.3f;
	/// <summary>
	/// Together with moveAnimationTop, shapes the easing curve in GetPlayerPos: the curve passes
	/// through rate moveAnimationTop at progress moveAnimationCenter. A value of about 1 or more
	/// selects the fixed ease-out curve instead.
	/// </summary>
	public float moveAnimationCenter = 1.0f;
	public float moveAnimationTop = 1.0f;
	/// <summary>
	/// Extra copy of a piece pushed off the grid edge, drawn while the move animates and destroyed
	/// by ApplyAnimationMove.
	/// </summary>
	private GameObject animationPlayer = null;
	/// <summary>
	/// Grid slot whose piece the extra copy follows in OnUpdate.
	/// </summary>
	private PlayerPosID animationPlayerID;
	/// <summary>
	/// The move being animated, not yet added to playerMoveData with the commit flag; null when
	/// nothing animates.
	/// </summary>
	private PlayerMoveDataOne animationData = null;
	/// <summary>
	/// Progress of the pending move from 0 to 1, advanced in OnUpdate and reset whenever a move
	/// starts or is committed.
	/// </summary>
	private float animationFrame = 0.0f;
	protected bool isContinueMove;
	/// <summary>
	/// Accumulates frame time in OnUpdate and is reset to zero at slide start and slide end.
	/// </summary>
	private float fContinueMoveTime;
	/// <summary>
	/// Nine entries, one per grid cell, so MovePlayer can gather every piece on the moving line
	/// without allocating.
	/// </summary>
	private PlayerPiece[] moveAnimeTempStock = new PlayerPiece[9];
	/// <summary>
	/// Positions of living pieces standing on their skill positions, rebuilt every frame in
	/// OnUpdate and passed to the formation combo check; it has room for seven entries.
	/// </summary>
	private PlayerPosID[] skillOnPos;
	/// <summary>
	/// Number of valid entries in skillOnPos, reset to zero at the start of each OnUpdate scan.
	/// </summary>
	private int nSkillOnPos;
	/// <summary>
	/// Combo effect kept alive while a formation combo holds; it is null when no combo effect is
	/// active.
	/// </summary>
	private EffectShuriken formationComboEffect = null;

	private const float fDragMoveInterval = 0.2f;       //! ドラッグ中にパネルの移動を行う間隔.（ドラッグ時も、MouseUp時に移動している時と同挙動にする為の対策用）
	private const float fRequiredDistRate_For_InitialMoveX = 0.2f;
	private const float fRequiredDistRate_For_InitialMoveY = 0.2f;
	/// <summary>
	/// Moves made since the last mouse down or up; both handlers reset it and OnPlayerSlideEnd
	/// increments it on each successful move.
	/// </summary>
	private int nMoveCountInCurrentMouseDown;
	/// <summary>
	/// Set while the dead-member selection dialog is open; OnPushButton polls it until
	/// OnForceSalvageConfirm or OnForceSalvageCancel clears it.
	/// </summary>
	private bool bDeadSalvageConfirm;
	/// <summary>
	/// Answer recorded by the salvage confirm or cancel callback and read once the wait ends.
	/// </summary>
	private bool bDeadSalvageYesNo;

	public PlayerSet()
	{
		isContinueMove = false;
		fContinueMoveTime = 0.0f;
		// -1 in both coordinates means no panel is being held, the same state OnPlayerMouseUp
		// restores.
		m_nMovingX = -1;
		m_nMovingY = -1;
		m_eEffectPlayerMove = PlayerMoveEffectType.None;
		m_isEffectPlayerMoveReverse = false;

		// The most recently constructed object becomes the shared instance that other code reaches
		// through PlayerSet.Instance.
		Instance = this;

		nSkillOnPos = 0;
		skillOnPos = new PlayerPosID[7];
	}

	public static PlayerSet Instance
	{
		get;
		private set;
	}

	//! 今動かしている（＝ドラッグ中の）パネル座標.
	public int m_nMovingX
	{
		get;
		set;
	}

	/// <summary>
	/// Display-grid row of the held panel, set by OnPlayerMouseDown after the move conversion and
	/// set back to -1 on mouse up.
	/// </summary>
	public int m_nMovingY
	{
		get;
		set;
	}

	/**
	 * 変数リセット処理.
	 */
	private void ResetControlVariables()
	{
		// Called from both the mouse down and mouse up handlers, so the per-press move count
		// covers exactly one press.
		nMoveCountInCurrentMouseDown = 0;
	}

	protected override void OnDestroyCalled()
	{
		// Cleared so the static property does not keep returning an object that has been
		// destroyed.
		Instance = null;
		base.OnDestroyCalled();
	}

	/**
	 * 初期化.
	 */
	protected override void Reset()
	{
		// Discarding the committed moves here resets the position mapping that every lookup in
		// this class reads.
		base.Reset();

		// 移動キャッシュ
		BattleData.Instance.playerMoveData.Clear();
	}

	/// <summary>
	/// Detaches battle data from all nine pieces; like the other grid loops it assumes the grid is
	/// 3 by 3.
	/// </summary>
	public void ClearAllPlayer()
	{
		for (int y = 0; y < 3; y++) {
			for (int x = 0; x < 3; x++) {
				playerScript[x, y].battlePlayerData = null;
			}
		}
	}

	public void StartTurn()
	{
	}

	/// <summary>
	/// Ends the damage number display on every piece frame that carries an AnimationDamage
	/// component; frames without one are skipped.
	/// </summary>
	public void FinishEffect()
	{
		for (int y = 0; y < 3; y++) {
			for (int x = 0; x < 3; x++) {
				AnimationDamage script = playerScript[x, y].objFrame.GetComponent<AnimationDamage>();
				if(script != null) {
					script.NumberDispFinish();
				}
			}
		}
	}

	protected override void ResetPosition_UpdateIcon(int x, int y, PlayerPieceBase script)
	{
		// The skill flag is checked at the piece's unmoved slot (x, y). OnUpdate checks it at the
		// moved position instead. A piece with no battle data is never flagged.
		if ((script as PlayerPiece).battlePlayerData != null) {
			(script as PlayerPiece).isSkillPos = (script as PlayerPiece).battlePlayerData.isSkillPos(new PlayerPosID(x, y));
		}
		else {
			(script as PlayerPiece).isSkillPos = false;
		}
		(script as PlayerPiece).ResetSkillPosRate();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// Runs every frame whether or not anything is being dragged.
		fContinueMoveTime += Time.deltaTime;

		// While a move is pending, progress grows by deltaTime / moveAnimationTime. At 60 frames
		// per second and 0.3 seconds, each frame adds about 0.056, so the move completes after
		// about 18 frames.
		if (animationData) {
			if (moveAnimationTime > 0.0f) {
				animationFrame += Time.deltaTime / moveAnimationTime;
				if (animationFrame > 1.0f) {
					animationFrame = 1.0f;
				}
			}
			else {
				animationFrame = 1.0f;
			}

			// A threshold just under 1 lets float rounding still reach the commit, which adds the
			// move to playerMoveData and clears animationData.
			if (animationFrame > 0.999f) {
				ApplyAnimationMove();
			}
		}

		// The skill list is rebuilt from scratch in the loop below, so positions left from the
		// last frame are overwritten.
		nSkillOnPos = 0;

		for (int y = 0; y < 3; y++) {
			for (int x = 0; x < 3; x++) {	// ※ 本来は PlayerNum 分の要素数をつくればいいのだが、3x3前提でコーディングしているので..
				// Every piece's position is rewritten each frame, which is how the eased
				// interpolation from GetPlayerPos becomes visible.
				player[x, y].transform.localPosition = GetPlayerPos(x, y);

				int this_x, this_y;
				// Maps the piece's own slot to its current position: first through the committed
				// moves, then through the pending move. The same two steps recur in several
				// methods below.
				BattleData.Instance.playerMoveData.GetPos(out this_x, out this_y, x, y);
				if (animationData) {
					animationData.GetPos(out this_x, out this_y, this_x, this_y);
				}

				PlayerPiece script = playerScript[x, y] as PlayerPiece;
				script.UpdatePlayerActionType(new PlayerPosID(this_x, this_y));

				if (script.battlePlayerData != null) {
					script.isSkillPos = script.battlePlayerData.isSkillPos(new PlayerPosID(this_x, this_y));
				}
				else {
					script.isSkillPos = false;
				}

				// Only living pieces with battle data count toward formation combos, even when a
				// dead piece stands on a skill position.
				if (script.isSkillPos && script.battlePlayerData != null && script.battlePlayerData.isLiving) {
					skillOnPos[nSkillOnPos] = new PlayerPosID(this_x, this_y);
					nSkillOnPos++;
				}

				// The off-edge copy tracks the slot of the piece it mirrors, but passes isLoop as
				// false to GetPlayerPos.
				if ((animationPlayer) && (animationPlayerID.Equals(x, y))) {
					animationPlayer.transform.localPosition = GetPlayerPos(x, y, false);
				}
			}
		}

		// フォーメーションコンボ演出
		int nFormationLine = 0;
		FormationCombo formationCombo = FormationCombo.None;
		// When the flag is off or BattleMain is missing, the combo stays None, and any existing
		// combo effect is torn down below.
		if (BattleMain.Instance != null && BattleMain.Instance.isFormationComboEffectDisp) {
			formationCombo = BattleTurnResult.GetFormationCombo(skillOnPos, nSkillOnPos, null, out nFormationLine);
		}
		if (formationCombo != FormationCombo.None) {
			if (formationComboEffect == null) {
				// The prefab is picked by the FormationCombo value cast to byte, so
				// objFormationComboEffect must be ordered like that enum.
				GameObject effect = GameObject.Instantiate(BattleMain.Instance.objFormationComboEffect[(byte)formationCombo]) as GameObject;
				effect.ToChildObject(gameObject);

				Vector3 pos = Vector3.zero;
				float fAngle = 0.0f;
				// Column places the effect at the middle row of the combo column, and Row at the
				// middle column of the combo row. Slanting leaves the effect at the local origin
				// and tilts it 70 degrees unless the line index is 0.
				switch (formationCombo) {
				case FormationCombo.Column:
					pos = playerGPos[nFormationLine, 1];
					break;
				case FormationCombo.Row:
					pos = playerGPos[1, nFormationLine];
					break;
				case FormationCombo.Slanting:
					if (nFormationLine != 0) {
						fAngle = 70.0f;
					}
					break;
				}
				effect.transform.localPosition = new Vector3(pos.x, pos.y, 1.0f);
				effect.transform.localEulerAngles = new Vector3(0, 0, fAngle);

				SetSortingLayer setSortingLayer = effect.AddComponent<SetSortingLayer>();
				// Order 600 draws the combo effect above pieces that sort lower in the same layer;
				// isChild is set along with it.
				setSortingLayer.OrderInLayer = 600;
				setSortingLayer.isChild = true;

				formationComboEffect = effect.AddComponent<EffectShuriken>() as EffectShuriken;
				// Auto delete is off while the combo lasts. When the combo ends, Stop is called
				// and auto delete is switched on, so the component removes itself, and the
				// reference is dropped so the next combo builds a fresh effect.
				formationComboEffect.isAutoDelete = false;
			}
		}
		else {
			if (formationComboEffect != null) {
				formationComboEffect.Stop();
				formationComboEffect.isAutoDelete = true;
				formationComboEffect = null;
			}
		}

		// When the visible timer has run out outside a replay, input is ended once. Hiding the
		// timer makes the condition false on later frames, so PlayerInputFinish is not called
		// again.
		if (BattleMain.Instance != null && BattleMain.Instance.limitTime != null && BattleMain.Instance.limitTime.isVisible && BattleMain.Instance.limitTime.isLimitEnd && !BattleData.Instance.isPlayingReplay) {
			BattleMain.Instance.limitTime.isVisible = false;
			MouseManager.Instance.ResetMouseDown();
			BattleMain.Instance.PlayerInputFinish();
		}


		/////////////////////////// HOWTO ///////////////////////////
		PlayerMoveEffectType eNewType = PlayerMoveEffectType.None;
		// A fixed column takes priority over a fixed line; the line rule is only checked when no
		// column is fixed. With neither rule, the type stays None.
		if (GameWorkData.Instance.specialRule.playerColumnFix != PlayerColumn.Invalid) {
			switch (GameWorkData.Instance.specialRule.playerColumnFix) {
			case PlayerColumn.Left:		eNewType = PlayerMoveEffectType.LeftColumn;		break;
			case PlayerColumn.Middle:	eNewType = PlayerMoveEffectType.MiddleColumn;	break;
			case PlayerColumn.Right:	eNewType = PlayerMoveEffectType.RightColumn;	break;
			}
			m_isEffectPlayerMoveReverse = (GameWorkData.Instance.specialRule.playerColumnFixDir > 0)?(false):(true);
		}
		else if (GameWorkData.Instance.specialRule.playerLineFix != PlayerLine.Invalid) {
			switch (GameWorkData.Instance.specialRule.playerLineFix) {
			case PlayerLine.Front:		eNewType = PlayerMoveEffectType.FrontLine;	break;
			case PlayerLine.Middle:		eNewType = PlayerMoveEffectType.MiddleLine;	break;
			case PlayerLine.Back:		eNewType = PlayerMoveEffectType.BackLine;	break;
			}
			m_isEffectPlayerMoveReverse = (GameWorkData.Instance.specialRule.playerLineFixDir > 0)?(false):(true);
		}

		// When a rule is removed, the type becomes None, so the old guide effect is destroyed and
		// nothing replaces it.
		if (m_eEffectPlayerMove != eNewType) {
			m_eEffectPlayerMove = eNewType;

			if (effectPlayerMoveObj != null) {
				GameObject.Destroy(effectPlayerMoveObj);
				effectPlayerMoveObj = null;
			}

			if (eNewType != PlayerMoveEffectType.None) {
				// Defaults to the centre slot (1, 1), with the effect 0.4 units below it. Each
				// case then moves only the axis that its rule fixes.
				int nPX		= 1;
				int nPY		= 1;
				float fYPlus	= -0.4f;

				SS_PlayerMove eSSType = SS_PlayerMove.Up;
				switch (m_eEffectPlayerMove) {
				// Line rules use the Left arrow and pick a row: FrontLine is row 2 and BackLine is
				// row 0. Column rules use the Up arrow and pick a column from 0 to 2.
				case PlayerMoveEffectType.FrontLine:	nPY = 2; eSSType = SS_PlayerMove.Left;	break;
				case PlayerMoveEffectType.MiddleLine:	nPY = 1; eSSType = SS_PlayerMove.Left;	break;
				case PlayerMoveEffectType.BackLine:		nPY = 0; eSSType = SS_PlayerMove.Left;	break;
				case PlayerMoveEffectType.LeftColumn:	nPX = 0; eSSType = SS_PlayerMove.Up;	break;
				case PlayerMoveEffectType.MiddleColumn:	nPX = 1; eSSType = SS_PlayerMove.Up;	break;
				case PlayerMoveEffectType.RightColumn:	nPX = 2; eSSType = SS_PlayerMove.Up;	break;
				}
				if (m_isEffectPlayerMoveReverse) {
					// Adding 1 relies on the order Up, Down, Left, Right: a reversed Up becomes
					// Down, and a reversed Left becomes Right.
					eSSType = (SS_PlayerMove)(eSSType + 1);
				}

				// Uses the fixed playerPos table rather than GetPlayerPos, so the guide stays on
				// the slot and does not follow animating pieces.
				Vector3 posEffect = new Vector3(playerPos[nPX, nPY].x, playerPos[nPX, nPY].y + fYPlus, 1);

				effectPlayerMoveObj = GameObject.Instantiate(effectPlayerMoveSS[(int)eSSType]) as GameObject;
				effectPlayerMoveObj.ToChildObject(objPlayerParent);
				effectPlayerMoveObj.transform.localPosition = posEffect;
				effectPlayerMoveObj.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
				// Layer offset 100 is applied both to the child objects here and to the
				// component's sorting offset below.
				effectPlayerMoveObj.SetLayerChildAll(objPlayerParent, 100);

				EffectSpriteStudio script = effectPlayerMoveObj.AddComponent<EffectSpriteStudio>();
				script.nSortingLayerOffset = 100;
				script.nLoopCount = 0;
				// The effect is not deleted automatically; it stays until OnUpdate destroys it
				// when the rule's effect type changes.
				script.isAutoDelete = false;
			}
		}
	}

	protected override PlayerPieceBase AddPieceScript(GameObject obj)
	{
		// Every piece is a PlayerPiece, which the casts from PlayerPieceBase throughout this class
		// rely on.
		return obj.AddComponent<PlayerPiece>();
	}

	/// <summary>
	/// Inverse of the usual mapping. It searches for the slot whose current position, committed
	/// plus pending, equals (nX, nY). For example, if the piece from slot (0, 1) now stands at (2,
	/// 1), asking for (2, 1) returns slot (0, 1)'s data. It returns null if no slot maps there.
	/// </summary>
	public BattlePlayerData GetBattlePlayerDataWithMove(int nX, int nY)
	{
		for (int y = 0; y < 3; y++) {
			for (int x = 0; x < 3; x++) {
				int this_x, this_y;
				BattleData.Instance.playerMoveData.GetPos(out this_x, out this_y, x, y);
				if (animationData) {
					animationData.GetPos(out this_x, out this_y, this_x, this_y);
				}

				if (this_x == nX && this_y == nY) {
					return GetBattlePlayerData(x, y);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first playerData entry whose posID matches. If that entry is dead, it returns
	/// the first living sub member with the same posID instead. Sub members are searched only when
	/// a main entry exists at the position, and the result is null when none does.
	/// </summary>
	protected override BattlePlayerData GetBattlePlayerData(int x, int y)
	{
		for (int i = 0; i < BattleData.Instance.playerData.Length; i++) {
			if (BattleData.Instance.playerData[i] != null) {
				if (BattleData.Instance.playerData[i].posID.x == x) {
					if (BattleData.Instance.playerData[i].posID.y == y) {
						if (BattleData.Instance.playerData[i].isDead == true && BattleData.Instance.subPlayerData != null) {
							for (int j = 0; j < BattleData.Instance.subPlayerData.Length; j++) {
								if (BattleData.Instance.subPlayerData[j] != null) {
									if (BattleData.Instance.subPlayerData[j].posID.x == x) {
										if (BattleData.Instance.subPlayerData[j].posID.y == y) {
											if (BattleData.Instance.subPlayerData[j].isLiving) {
												return BattleData.Instance.subPlayerData[j];
											}
										}
									}
								}
							}
						}

						return BattleData.Instance.playerData[i];
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// [重要] 独自座標の x/y 値から、表示座標の x/y 値に変換する.
	/// </summary>
	/// <param name="pos">変換したい独自座標.</param>
	/// <returns>変換結果.</returns>
	public PlayerPosID ConvPlayerPosID(PlayerPosID pos)
	{
		int x;
		int y;
		// Unlike the other lookups, the pending step uses GetPosWithAnime and returns its output
		// position, so a piece that is still moving reports where it is heading.
		BattleData.Instance.playerMoveData.GetPos(out x, out y, pos.x, pos.y);
		if (animationData) {
			int x2;
			int y2;
			animationData.GetPosWithAnime(out x2, out y2, ref x, ref y);
			return new PlayerPosID(x2, y2);
		}
		return new PlayerPosID(x, y);
	}

	protected override Vector3 GetPlayerPos(int x, int y, bool isLoop = true)
	{
		Vector3 pos;

		int this_x, this_y;
		BattleData.Instance.playerMoveData.GetPos(out this_x, out this_y, x, y);
		if (animationData) {
			int next_x;
			int next_y;
			// this_x and this_y give the start of the animated step, and next_x and next_y give
			// its end; the piece is drawn between the two.
			animationData.GetPosWithAnime(out next_x, out next_y, ref this_x, ref this_y, isLoop);
			Vector3 now_pos = GetPlayerPosDirect(this_x, this_y);
			Vector3 nex_pos = GetPlayerPosDirect(next_x, next_y);
			float n1 = -1.0f;
			float n2 = 2.0f;
			// Solves rate = n1*f^2 + n2*f so that rate(1) = 1 and rate(center) = top. For example,
			// center 0.5 and top 1.2 give n1 = 0.7 / (0.5 * -0.5) = -2.8 and n2 = 3.8, so
			// rate(0.5) = -0.7 + 1.9 = 1.2, an overshoot. The fallback n1 = -1, n2 = 2 is a plain
			// ease-out.
			if (moveAnimationCenter < 1.0f - 0.0001f) {
				n1 = (moveAnimationTop - moveAnimationCenter) / (moveAnimationCenter * (moveAnimationCenter - 1.0f));
				n2 = 1.0f - n1;
			}
			float rate = (n1 * animationFrame * animationFrame) + (n2 * animationFrame);
			pos = now_pos + (nex_pos - now_pos) * rate;
		}
		else {
			pos = GetPlayerPosDirect(this_x, this_y);
		}

		return pos;
	}

	private PlayerMoveDataOne GetPlayerMoveDataOne(PlayerPosID posID, int nDir)
	{

		int x, y;
		// An invalid posID makes Get fail, and the method returns null without building a move.
		if (posID.Get(out x, out y)) {
			BattleData.Instance.playerMoveData.GetPos(out x, out y, x, y);
			if (animationData) {
				animationData.GetPos(out x, out y, x, y);
			}

			// The move starts from the piece's current position, committed plus pending, not from
			// its original slot.
			PlayerMoveDataOne data = PlayerMoveDataOne.Create(x, y, nDir);
			if (data == null) {
				return null;
			}
			// A fixed line accepts only Horizon moves on that line in the fixed direction, and a
			// fixed column accepts only Vertical moves on that column. When both are set, no move
			// passes, because each check rejects the other type.
			if (GameWorkData.Instance.specialRule.isLineFix) {
				if (GameWorkData.Instance.specialRule.playerLineFix != PlayerLine.Invalid) {
					if (data.type == PlayerMoveDataOne.MoveType.Horizon) {
						if (data.nLine != (int)GameWorkData.Instance.specialRule.playerLineFix) {
							return null;
						}
						if (data.nDir != GameWorkData.Instance.specialRule.playerLineFixDir) {
							return null;
						}
					}
					else {
						return null;
					}
				}
				if (GameWorkData.Instance.specialRule.playerColumnFix != PlayerColumn.Invalid) {
					if (data.type == PlayerMoveDataOne.MoveType.Vertical) {
						if (data.nLine != (int)GameWorkData.Instance.specialRule.playerColumnFix) {
							return null;
						}
						if (data.nDir != GameWorkData.Instance.specialRule.playerColumnFixDir) {
							return null;
						}
					}
					else {
						return null;
					}
				}
			}
			return data;
		}

		return null;
	}

	/// <summary>
	/// Shows the action type on every existing piece when player input starts.
	/// </summary>
	public void StartInput()
	{
		for (int y = 0; y < 3; y++) {
			for (int x = 0; x < 3; x++) {
				if (playerScript[x, y] != null) {
					(playerScript[x, y] as PlayerPiece).ShowActionType(true);
				}
			}
		}
	}

	public void FinishInput()
	{
		for (int y = 0; y < 3; y++) {
			for (int x = 0; x < 3; x++) {
				if (playerScript[x, y] != null) {
					(playerScript[x, y] as PlayerPiece).ShowActionType(false);
				}
			}
		}

		// Commits any move still animating, so playerMoveData is final before input is handed off.
		ApplyAnimationMove();
	}

	public IEnumerator StartReplay()
	{
		// Push speed-up stays enabled for the whole replay and is switched off before the method
		// returns.
		GameMath.EnablePushSpeedup(true, 3.0f, true);

		if (BattleData.Instance.replayRW != null) {
			int nNum = BattleData.Instance.playerMoveDataRead.moveDataNum;
			// Spreads the recorded moves over at most 5 seconds. Each move normally gets 0.5
			// seconds, but 20 moves would take 10 seconds, so each gets 5 / 20 = 0.25 seconds
			// instead.
			float fOneTime = 0.5f;
			if (nNum * fOneTime > 5.0f) {
				fOneTime = 5.0f / nNum;
			}

			yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));

			for (int i = 0; i < nNum; i++) {
				// AddMoveAnime commits the previous move first, so each recorded move starts from
				// the result of the one before.
				AddMoveAnime(BattleData.Instance.playerMoveDataRead.moveData[i]);
				yield return StartCoroutine(GameFuncs.WaitForSeconds(fOneTime));
			}

			yield return StartCoroutine(GameFuncs.WaitForSeconds(1.0f));
		}
		else if (BattleData.Instance.replayLog != null) {
			BattleReplayLog replayLog = BattleData.Instance.replayLog;

			yield return StartCoroutine(GameFuncs.WaitForSeconds(1.0f));

			// A log replay shows only the single move stored for this turn, read at index nTurn -
			// 1.
			AddMoveAnime(PlayerMoveDataOne.CreateRecordLog(replayLog.controlRecord.GetMoveData(replayLog.nTurn - 1)));
			yield return StartCoroutine(GameFuncs.WaitForSeconds(0.7f));
			// Commits the move before the weapon lookup, so the positions compared below are
			// final.
			ApplyAnimationMove();

			BattleControlRecord.EventData weaponEvent = replayLog.controlRecord.GetEvent(replayLog.nTurn - 1, BattleControlRecord.EventData.Type.Weapon);
			if (weaponEvent != null) {
				for (int y = 0; y < 3; y++) {
					for (int x = 0; x < 3; x++) {
						PlayerPosID post = BattleData.Instance.playerMoveData.GetPos(new PlayerPosID(x, y));
						// The event parameter is matched against each slot's committed position
						// cast to int. The matching piece is marked to use its weapon only if it
						// is living and its weapon is enabled.
						if (((int)post == weaponEvent.nParam) &&
							(playerScript[x, y] != null) &&
							(playerScript[x, y].battlePlayerData != null)) {
							BattlePlayerData data = playerScript[x, y].battlePlayerData;
							if (data.isLiving && data.IsWeaponEnable()) {
								data.isUseWeapon = true;
							}
						}

					}
				}
			}
			yield return StartCoroutine(GameFuncs.WaitForSeconds(0.3f));
		}

		GameMath.EnablePushSpeedup(false);
		// Input is finished after either replay kind, and also when neither replay source exists.
		BattleMain.Instance.PlayerInputFinish();
	}

	/// <summary>
	/// Does nothing when no move is pending. Otherwise it adds the move to playerMoveData with the
	/// commit flag, resets progress, and removes the off-edge copy.
	/// </summary>
	public void ApplyAnimationMove()
	{
		if (animationData) {
			BattleData.Instance.playerMoveData.Add(animationData, true);
			animationData = null;
			animationFrame = 0.0f;
		}
		if (animationPlayer) {
			GameObject.Destroy(animationPlayer);
			animationPlayer = null;
		}
	}

	/// <summary>
	/// Returns the pieces the move pushes off an edge, in the same order as the grid coordinates
	/// placed in xy. The array is empty when GetPosWipeOut reports nothing.
	/// </summary>
	private GameObject[] GetWipeOutPlayer(PlayerMoveDataOne data, out Vector2[] xy)
	{
		List<GameObject> wipeOut = new List<GameObject>();
		if (BattleData.Instance.playerMoveData.GetPosWipeOut(out xy, data)) {
			foreach (Vector2 v in xy) {
				wipeOut.Add(player[(int)v.x, (int)v.y]);
			}
		}

		return wipeOut.ToArray();
	}

	/**
	 * キャラ移動開始イベントハンドラ.
	 */
	public void OnPlayerSlideStart(PlayerPosID posID)
	{
		// Reset before the input check, so the values return to zero even while input is disabled.
		isContinueMove = false;
		fContinueMoveTime = 0.0f;

		if (!BattleMain.Instance.isPlayerInputEnable()) {
			return;
		}
	}

	private void AddMoveAnime(PlayerMoveDataOne data)
	{
		// A move is refused once the visible timer has expired, or once a positive move limit has
		// been reached.
		if (BattleMain.Instance.limitTime != null && BattleMain.Instance.limitTime.isVisible && BattleMain.Instance.limitTime.isLimitEnd) {
			return;
		}
		if (GameWorkData.Instance.stage.limitMove > 0 && BattleMain.Instance.nMoveCount >= GameWorkData.Instance.stage.limitMove) {
			return;
		}
		// The time cost is taken before Add is attempted, so it is charged even if the move is
		// then rejected.
		if (GameWorkData.Instance.stage.fMoveCost > 0.0f && BattleMain.Instance.limitTime != null) {
			BattleMain.Instance.limitTime.DecreaseByRate(GameWorkData.Instance.stage.fMoveCost);
		}

		// Finishes any animation still running, so at most one move is ever pending.
		ApplyAnimationMove();

		SoundManager.Instance.PlaySE(SE_ID.Battle_Move);

		// Only a move accepted by Add with the flag false counts as a move, starts the timer and
		// becomes the pending animation. ApplyAnimationMove later adds it again with the flag
		// true.
		if (BattleData.Instance.playerMoveData.Add(data, false)) {
			BattleMain.Instance.limitTime.isTimeStart = true;
			BattleMain.Instance.nMoveCount += 1;
			BattleMain.Instance.objMoveNum.ChangeText((GameWorkData.Instance.stage.limitMove - BattleMain.Instance.nMoveCount).ToString());
			// The move counter colours show how much of the limit is used. With a limit of 10, it
			// turns yellow at 5 moves (10 / 5 = 2) and red and blinking at 10.
			if (BattleMain.Instance.nMoveCount >= GameWorkData.Instance.stage.limitMove) {
				BattleMain.Instance.objMoveNum.SetObjectColor(GameColor.MinusValue);
				BattleMain.Instance.objMoveNum.SetBlink(true);
				BattleMain.Instance.objMoveNum.GetComponent<AnimationColorBlink>().enabled = true;
			}
			else if ((float)GameWorkData.Instance.stage.limitMove / BattleMain.Instance.nMoveCount <= 2.0f) {
				BattleMain.Instance.objMoveNum.SetObjectColor(GameColor.YellowNum);
				BattleMain.Instance.objMoveNum.SetBlink(false);
				BattleMain.Instance.objMoveNum.GetComponent<AnimationColorBlink>().enabled = false;
			}
			else {
				BattleMain.Instance.objMoveNum.SetObjectColor(GameColor.NormalText);
				BattleMain.Instance.objMoveNum.SetBlink(false);
				BattleMain.Instance.objMoveNum.GetComponent<AnimationColorBlink>().enabled = false;
			}

			// The new move starts animating from progress 0 on the next OnUpdate.
			animationData = data;
			animationFrame = 0.0f;

			Vector2[] xy;
			GameObject[] wipeOutArray = GetWipeOutPlayer(data, out xy);
			if (wipeOutArray != null && wipeOutArray.Length > 0) {
				for (int i = 0; i < wipeOutArray.Length; i++) {
					GameObject wipeOut = wipeOutArray[i];

					// The copy shows the same battle data as the pushed piece and starts at that
					// piece's slot. Its action display is removed and its posID invalidated, so it
					// is not treated as a grid piece.
					animationPlayer = GameObject.Instantiate(objPlayerFrame) as GameObject;
					AddPieceScript(animationPlayer);
					animationPlayer.transform.parent = player[0, 0].transform.parent;
					animationPlayer.transform.localPosition = GetPlayerPos((int)xy[i].x, (int)xy[i].y);

					PlayerPieceBase script = animationPlayer.GetComponent<PlayerPieceBase>();
					(script as PlayerPiece).DestroyPlayerAction();
					animationPlayerID = wipeOut.GetComponent<PlayerPieceBase>().posID;
					script.battlePlayerData = wipeOut.GetComponent<PlayerPieceBase>().battlePlayerData;
					script.posID.Invalid();
				}
			}
		}
	}

	public bool IsAnimate()
	{
		// True exactly while a move is pending and not yet committed.
		return (animationData != null);
	}

	/// <summary>
	/// Yields lazily, so entries replaced during enumeration are read as they are at that moment.
	/// Members already swapped for living reserves are therefore skipped.
	/// </summary>
	private IEnumerable GetDeadBattlePlayerList()
	{
		//リプレイ動画もしくはバージョンアップによって、死んでるキャラの情報が消えてしまっている場合の対応
		//playerDataから取得
		//バージョン10から、Nameが保存されてるから、playerDataから取得してもNameは出るからこれで運用.
		if (BattleData.Instance.isPlayingReplay && BattleData.Instance.battleRecordVersion < 10) {
			for (int y = 0; y < 3; y++) {
				for (int x = 0; x < 3; x++) {
					if ((playerScript[x, y] != null) && (playerScript[x, y].battlePlayerData != null) && playerScript[x, y].battlePlayerData.isDead && playerScript[x, y].battlePlayerData.isNormalActor) {
						yield return playerScript[x, y].battlePlayerData;
					}
				}
			}
		}
		else {
			foreach (BattlePlayerData deadMember in BattleData.Instance.playerData) {
				if (deadMember != null) {
					if (deadMember.isDead && deadMember.isNormalActor) {
						yield return deadMember;
					}
				}
			}
		}
	}

	/// <summary>
	/// Repeats passes over the dead members until a pass finds no dead member on the grid, or a
	/// dead member cannot be replaced. Each replacement waits for its effect to reach the looping
	/// state, swaps the data, and then waits for the effect to finish.
	/// </summary>
	public IEnumerator MemberChangeEffect()
	{
		//死んでるかどうかチェック
		//死んでいたら救援者を出して入れ替える
		//救援者に代わることで、動けるキャラがいなくなり、ゲームオーバーになった場合には失敗
		bool isLessMember = false;
		bool isAllLiving = false;
		//救援者を出しても数がたらない場合と、全員生存している場合
		//つまり、死んでいるメンバーが置いていれたない場合
		//isLessMember	・・・	救援者が足りない
		//isAllLiving	・・・	戦死し、成功者がいてない
		//                            全員生きているのであれば演出処理不要
		while (!isLessMember && !isAllLiving) {
			// Assumed true at the start of each pass; any dead member still shown on a piece makes
			// the loop run again.
			isAllLiving = true;
			foreach (BattlePlayerData deadMember in GetDeadBattlePlayerList()) {
				//死んでいるメンバーを登録して、そのふくを取得
				PlayerPiece script = null;
				for (int y = 0; y < 3; y++) {
					for (int x = 0; x < 3; x++) {
						// Matches the piece by reference to the dead member's data; if several
						// match, the last one in scan order is used.
						if ((playerScript[x, y] != null) && (playerScript[x, y].battlePlayerData == deadMember)) {
							script = playerScript[x, y] as PlayerPiece;
						}
					}
				}

				if (script != null) {
					isAllLiving = false;

					//救国者がいれば、死んだメンバーと入れ替える
					bool isChange = false;
					if (BattleData.Instance.subPlayerData != null) {
						for (int i = 0; i < BattleData.Instance.subPlayerData.Length; i++) {
							if (BattleData.Instance.subPlayerData[i] != null) {
								// Only reserve members whose posID is InvalidPos, meaning not yet
								// placed, can step in.
								if (BattleData.Instance.subPlayerData[i].posID == PlayerPosID.InvalidPos) {
									//演出表示開始
									BattleEffectManager.MemberChangeEffectOne_Status lethalEffect = new BattleEffectManager.MemberChangeEffectOne_Status();
									StartCoroutine(BattleMain.Instance.effectManager.MemberChangeEffectOne(BattleData.Instance.subPlayerData[i], lethalEffect));

									while (lethalEffect.status != BattleEffectManager.MemberChangeEffectOne_Status.Status.Looping) { yield return null; }
									lethalEffect.FinishLoop();

									//救援者のデータを撃破したキャラクターと同じ位置に配置してUIに反映する
									BattleData.Instance.subPlayerData[i].posID = deadMember.posID;
									BattleMain.Instance.UpdateSubPlayerNum();
									script.battlePlayerData = BattleData.Instance.subPlayerData[i];
									script.FaceChangeEffect();
									// Overwrites the playerData entry at the dead member's
									// position with the reserve and sets its actor ID to that
									// array index.
									for (int j = 0; j < BattleData.Instance.playerData.Length; j++) {
										if ((BattleData.Instance.playerData[j] != null) && (BattleData.Instance.playerData[j].posID == BattleData.Instance.subPlayerData[i].posID)) {
											BattleData.Instance.playerData[j] = BattleData.Instance.subPlayerData[i];
											BattleData.Instance.playerData[j].actorID.nActorID = j;
											break;
										}
									}

									while (lethalEffect.status != BattleEffectManager.MemberChangeEffectOne_Status.Status.Finish) { yield return null; }

									isChange = true;

									//救援者の配置を左詰めにする
									for (i++; i < BattleData.Instance.subPlayerData.Length; i++) {
										BattleData.Instance.subPlayerData[i-1] = BattleData.Instance.subPlayerData[i];
										BattleData.Instance.subPlayerData[i] = null;
									}
									break;
								}
							}
						}
					}

					// With no reserve left to place, the outer loop stops, and the result is left
					// to the game-over check.
					if (!isChange) {
						//救援者が足りない場合。ゲームオーバー判定に渡す
						isLessMember = true;
					}
				}
			}
		}
	}

	private IEnumerator MemberChangeEffectOne(BattlePlayerData player)
	{
		//顔の非同期読み込み待ち
		ResourceManager<Texture2D, Sprite>.ResourceReadAsync resFace = FaceReader.Instance.Get(player.playerData.nFaceID);
		// Waits for the face image to load only if it is not ready yet; the three animated
		// elements below all start together.
		if (!resFace.isFinish) {
			yield return StartCoroutine(ResourceManager<Texture2D, Sprite>.WaitForReadEnd(resFace));
		}

		//Rolo表示
		SoundManager.Instance.PlaySE(SE_ID.Battle_GeneralChange);

		AnimationStatus statusBg = BattleMain.Instance.effectManager.CreateAnimeSprite("Fade", SpriteCorrecter.Find("White"),
		                                                                               new Vector3(0, 0, 15),
		                                                                               "COL:0:0,A:0:0,A:0.5:0.6,A:2.5:0.6,A:3:0,S:0:10000").GetStatus();
		BattleMain.Instance.effectManager.CreateAnimeSprite("Image", resFace.resource,
		                                                    new Vector3(0, 0, 10),
		                                                    "PY:0:0,PX:0:-4,PX:0.5:-0.1,PX:2.5:0.1,PX:3:4,A:0:0,A:0.5:1,A:2.5:1,A:3:0,S:0:2");
		BattleMain.Instance.effectManager.CreateAnimeText("Text", string.Format("{0}が\n救援に駆けつけた！！".Localize(), player.playerData.name),
		                                                  new Vector3(0, 0, 5),
		                                                  "PY:0:-1,PX:0:4,PX:0.5:0.1,PX:2.5:-0.1,PX:3:-4,A:0:0,A:0.5:1,A:2.5:1,A:3:0,S:0:0.5");

		// The method returns when the background fade animation reports that it has ended.
		yield return StartCoroutine(statusBg.WaitEnd());
	}

	/// <summary>
	/// 生存しているキャラが0人になっていないかのチェック
	/// </summary>
	/// <returns>生存しているキャラが0人の時はtrue</returns>
	public bool IsMemberLess()
	{
		// Counts living members in playerData only; reserve members are not included.
		return (BattleData.Instance.playerData.GetLivingMemberNum() <= 0);
	}

	/// <summary>
	/// マウスダウンイベントハンドラ.
	/// </summary>
	/// <param name="posID">押下されたパネルの独自座標位置.</param>
	public void OnPlayerMouseDown(PlayerPosID posID)
	{
		// 移動パネルをマーキング
		int nGridX, nGridY;
		// Converts the pressed panel into display coordinates, committed plus pending, so the
		// highlight marks the panel where the player actually sees it.
		BattleData.Instance.playerMoveData.GetPos(out nGridX, out nGridY, posID.x, posID.y);
		if (animationData) {
			animationData.GetPos(out nGridX, out nGridY, nGridX, nGridY);
		}
		m_nMovingX = nGridX;
		m_nMovingY = nGridY;

		ResetControlVariables();
	}

	/// <summary>
	/// マウスアップイベントハンドラ.
	/// </summary>
	/// <param name="posID">押下されたパネルの独自座標位置.</param>
	public void OnPlayerMouseUp(PlayerPosID posID)
	{
		//! 移動候補マーキング消す.
		m_nMovingX = -1;
		m_nMovingY = -1;

		ResetControlVariables();
	}

	public bool ForceMovePlayer(PlayerPosID posID, int nDir, int nDist = 1)
	{
		// Uses posID directly as a grid position. It skips the position conversion, the line-fix
		// rules and the can't-move check that MovePlayer applies. The result is true whenever move
		// data could be built, even if AddMoveAnime then refuses the move.
		PlayerMoveDataOne data = PlayerMoveDataOne.Create(posID.x, posID.y, nDir);
		if (data != null) {
			data.nDist = nDist;
			AddMoveAnime(data);
			return true;
		}
		return false;
	}

	public bool ForceMovePlayer(PlayerMoveDataOne data, int nDist = 1)
	{
		if (data != null) {
			// Overwrites the distance on the caller's move object before queuing it.
			data.nDist = nDist;
			AddMoveAnime(data);
			return true;
		}
		return false;
	}

	/// <summary>
	/// 武将を移動させる
	/// </summary>
	/// <param name="posID">動かす武将の独自座標位置</param>
	/// <param name="nDir">方向・距離をあらわす数値</param>
	/// <returns>移動できた場合はtrue</returns>
	public bool MovePlayer(PlayerPosID posID, int nDir)
	{
		// A null result means the position is invalid or a line-fix rule forbids the move.
		PlayerMoveDataOne data = GetPlayerMoveDataOne(posID, nDir);
		if (data != null) {
			//移動する武将に移動できない武将が含まれている場合、移動させない
			int x, y;
			bool bIsMove = true;
			int nAddNum = 0;
			for (y = 0; y < 3; y++) {
				for (x = 0; x < 3; x++) {
					// Collects every living piece whose current position lies on the moving line.
					// If any of them cannot move, the whole line stays put and no push animation
					// plays.
					if ((playerScript[x, y] != null) && (playerScript[x, y].battlePlayerData != null) && !playerScript[x, y].battlePlayerData.isDead) {

						int nX, nY;
						BattleData.Instance.playerMoveData.GetPos(out nX, out nY, x, y);
						if (animationData) {
							animationData.GetPos(out nX, out nY, nX, nY);
						}
						if (data.IsMovePos(nX, nY)) {
							if (playerScript[x, y].battlePlayerData.IsCantMove()) {
								bIsMove = false;
							}

							moveAnimeTempStock[nAddNum] = playerScript[x, y] as PlayerPiece;
							nAddNum++;
						}
					}
				}
			}

			if (bIsMove) {
				for (int i = 0; i < nAddNum; i++) {
					// The push animation plays only when the whole line may move. The method then
					// returns true even if AddMoveAnime later refuses the move because of the time
					// or move limit.
					moveAnimeTempStock[i].objRenderFrame.AddPushAnime(1, 1.0f, KTUIButtonAnime.Type.Both, 1.0f);
				}
				AddMoveAnime(data);
			}
			return bIsMove;
		}

		return false;
	}


	/// <summary>
	/// キャラ移動用ハンドラ.
	/// </summary>
	/// <param name="posID">ドラッグ開始パネルの独自座標位置.</param>
	/// <param name="isMove">移動させるか？.</param>
	/// <param name="nDir">方向・距離をあらわす数値.</param>
	public void OnPlayerSlideEnd(PlayerPosID posID, bool isMove, int nDir)
	{
		isContinueMove = false;
		fContinueMoveTime = 0.0f;

		// The continue-move state is reset before this input check, so it is cleared even when the
		// slide is ignored.
		if (!BattleMain.Instance.isPlayerInputEnable()) {
			return;
		}

		if (isMove) {
			if (MovePlayer(posID, nDir)) {
				//バトル評価項目-移動数
				GameWorkData.Instance.battleEvaluation.nMoveCount++;
				GameWorkData.Instance.battleEvaluation.isNoMove = false;
				nMoveCountInCurrentMouseDown++;
			}
		}
	}

	public bool IsEnableMovePiece(PlayerPosID pos)
	{
		// With no line-fix rule, every piece may move. Otherwise, the piece's current position
		// must lie in the fixed column and on the fixed line, whichever of the two are set.
		if (GameWorkData.Instance.specialRule.isLineFix) {
			int x, y;
			BattleData.Instance.playerMoveData.GetPos(out x, out y, pos.x, pos.y);
			if(animationData) {
				animationData.GetPos(out x, out y, x, y);
			}
			if (GameWorkData.Instance.specialRule.playerColumnFix != PlayerColumn.Invalid &&
			    x != (int)GameWorkData.Instance.specialRule.playerColumnFix) {
				return false;
			}
			if (GameWorkData.Instance.specialRule.playerLineFix != PlayerLine.Invalid &&
			    y != (int)GameWorkData.Instance.specialRule.playerLineFix) {

				return false;
			}
		}
		return true;
	}


	/// <summary>
	/// ドラッグ時のパネル動作用ハンドラ.
	/// </summary>
	/// <param name="posID">押下されたパネルの独自座標位置.</param>
	/// <param name="pos">ドラッグ位置.</param>
	public void OnPlayerSliding(PlayerPosID posID, Vector3 pos)
	{
	}


	/// <summary>
	/// 鼓舞ボタンがクリックされた際のイベントハンドラ.
	/// </summary>
	/// <param name="name">ボタン名.</param>
	public void OnPushButtonImmediate(string name)
	{
		if (!BattleMain.Instance.isPlayerInputEnable()) {
			return;
		}
	}

	public void OnForceSalvageConfirm()
	{
		// Ends the wait loop in OnPushButton with a yes answer.
		bDeadSalvageConfirm = false;
		bDeadSalvageYesNo = true;
	}
	public void OnForceSalvageCancel()
	{
		// Ends the same wait with a no answer, which sends the salvage offer back to its first
		// prompt.
		bDeadSalvageConfirm = false;
		bDeadSalvageYesNo = false;
	}

	public IEnumerator OnPushButton(string name)
	{
		if (!BattleMain.Instance.isPlayerInputEnable()) {
		}
		else {
			if (name == "Undo") {
				// Undo discards all committed moves and restores the full time limit. The timer
				// restarts immediately only when isBattleNoWait returns true.
				BattleData.Instance.playerMoveData.Clear();
				BattleMain.Instance.limitTime.fLimitTime = GameWorkData.Instance.stage.limitTime;
				BattleMain.Instance.limitTime.isVisible = true;
				BattleMain.Instance.limitTime.isTimeStart = GameFuncs.isBattleNoWait();
			}
			else if (name == "Decide") {
				BattleMain.Instance.PlayerInputFinish();
			}
			else if (name == "Exit") {
				KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
				yesNo.isErrorSE = true;

				yield return StartCoroutine(yesNo.YesNo("撤退します。\nよろしいですか？".Localize()));
				if (yesNo.isYes) {
					ulong[] auDeadMembers = null;
					if (GameWorkData.Instance.battleEvaluation != null && GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.Count > 0) {

						auDeadMembers = GameWorkData.Instance.battleEvaluation.deadPlayerUIDs.ToArray();
					}

					bool bForceSalvage = false;
					bool bAssaultRemainUpdate = false;
					int nAssaultRemain = 0;
					int nFormation = 0;

					//If Assault
					if (GameWorkData.Instance.stage.assaultEvent) {
						bAssaultRemainUpdate = true;
						// Assault stages send the current turn as the remaining count and skip the
						// salvage offer.
						nAssaultRemain = GameWorkData.Instance.stage.nowTurn;
					}
					else if (GameWorkData.Instance.stage.dungeonDetail.isForceEvent && auDeadMembers != null && auDeadMembers.Length > 0) {
						// Offers salvage repeatedly. Saying no to the offer leaves the loop
						// without salvage, confirming a dead-member selection leaves it with
						// salvage, and cancelling the selection shows the offer again.
						while (true) {
							int nItemCount = GameData.Instance.consumableData.GetConsumableCount(GameDefine.FORCE_EVENT_SALVAGE_ITEM_ID);
							string sItemName = ConstData.Instance.consumablesData[GameDefine.FORCE_EVENT_SALVAGE_ITEM_ID].name;
							if (nItemCount > 0) {
								yield return StartCoroutine(yesNo.YesNo(string.Format("{0}により\nこの戦闘における武将の撤退を\n無効にすることが可能です。\n\n{1}を使用しますか？\n（現在の所持数：{2}個）".Localize(), sItemName, sItemName, nItemCount)));
							}
							else {
								// A fresh result object is used, so the wait below does not see
								// the answer left from the earlier dialog.
								yesNo = new KTUIYesNo.Blocked();

								// This stone count appears in both texts and is passed to the
								// payment window.
								int nStone = 25;
								string strTop = string.Format("貴石{0}個で\nこの戦闘における武将の撤退を\n無効にすることが可能です。".Localize(), nStone);
								string strButtom = string.Format("使用しますか？".Localize());

								string strTopBuy = string.Format("貴石{0}個で\nこの戦闘における武将の撤退を\n無効にすることが可能です。".Localize(), nStone);
								string strButtomBuy = "貴石を購入しますか？".Localize();

								ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNoOther(strTop, strButtom, strTopBuy, strButtomBuy, nStone, gameObject);
								// Ties the payment window's answer to yesNo, which the loop below
								// polls through isSelect.
								yesNoWindow.resultReciever = yesNo;

								while (!yesNo.isSelect) { yield return null; }
							}

							if (!yesNo.isYes) {
								break;
							}

							List<PlayerData> deadPlayerList = new List<PlayerData>();
							foreach(ulong uniqueID in auDeadMembers) {
								PlayerData pd = GameData.Instance.playerData.GetPlayerFromUniqueID(uniqueID);
								if(pd != null) {
									deadPlayerList.Add(pd);
								}
							}
							//PlayerSelectSYesNo
							bDeadSalvageConfirm = true;
							// The selection dialog runs in stone mode when no salvage item is
							// held, and in item mode otherwise.
							KTUIRoot.PlayerSelectYesNoLong(gameObject, deadPlayerList.ToArray(),
							                               nItemCount <= 0 ? PlayerSelectSYesNo.Mode.ForceSalvageStone : PlayerSelectSYesNo.Mode.ForceSalvageItem);

							while (bDeadSalvageConfirm) {yield return null;}

							bForceSalvage = bDeadSalvageYesNo;

							if (bForceSalvage) {
								break;
							}
						}
					}

					GameMath.EnablePushSpeedup(false);
					BattleData.Instance.FinishBattle(false);
					GameWorkData.Instance.ClearBattleData(false);

					//強制助勢した場合はResultを送るまで待つ
					if (bForceSalvage || GameWorkData.Instance.stage.assaultEvent) {
						//Resultを送る
						yield return StartCoroutine(GameWorkData.Instance.SendClearBattleResultData(auDeadMembers, bForceSalvage, bAssaultRemainUpdate, nAssaultRemain, nFormation));
					}
					else {
						//Resultを送る
						StartCoroutine(GameWorkData.Instance.SendClearBattleResultData(auDeadMembers, bForceSalvage, bAssaultRemainUpdate, nAssaultRemain, nFormation));
					}
					GameWorkData.Instance.ClearBattleWorkData();

					GameController.Instance.SceneReply_BattleMain_Exit();
				}
			}
		}
	}

	/// <summary>
	/// キャラ情報が出るボタンが長押しされた際のイベントハンドラ.
	/// </summary>
	/// <param name="name">ボタン名.</param>
	public void OnPushButtonLong(string name)
	{
		// リプレイ中はロング押下で情報キルときには、このまま戻る
		if (BattleData.Instance.isPlayingReplay) {
			return;
		}
		// A non-null szOnlyArrowedButton blocks long presses on the status buttons.
		if (KTUIButton.szOnlyArrowedButton != null) {
			return;
		}

		if (!BattleMain.Instance.isPlayerInputEnable()) {
			return;
		}
		// ステータスWinOpenに不干渉ステータスのみ受け付ける
		if (!ProgressManager.IsPlayerStatusBattle()) {
			return;
		}

		BattlePlayerData initial = null;
		List<BattlePlayerData> playerList = new List<BattlePlayerData>();

		// Names beginning with "Player" refer to grid pieces. The list holds living pieces from
		// row 2 down to row 0, left to right, and starts on the pressed piece.
		if (name.Length >= 6 && name.Substring(0, 6) == "Player") {
			GameObject script = GetPlayerObjectFromName(name);

			PlayerPieceBase piece = script.GetComponent<PlayerPieceBase>();
			if (piece.battlePlayerData != null) {
				initial = piece.battlePlayerData;
			}
			for (int y = 2; y >= 0; y--) {
				for (int x = 0; x < 3; x++) {
					piece = player[x, y].GetComponent<PlayerPieceBase>();
					if (piece.battlePlayerData != null && piece.battlePlayerData.isLiving) {
						playerList.Add(piece.battlePlayerData);
					}
				}
			}
		}
		else if (name.Length >= 9 && name.Substring(0, 9) == "SubMember") {
			// The text after "SubMember" is parsed as a reserve index, so it must be digits or
			// int.Parse throws. The pressed reserve is the starting entry only if it is not yet
			// placed.
			int nNum = int.Parse(name.Substring(9));

			if (BattleData.Instance.subPlayerData[nNum] != null && BattleData.Instance.subPlayerData[nNum].posID == PlayerPosID.InvalidPos) {
				initial = BattleData.Instance.subPlayerData[nNum];
			}
			for (int i = 0; i < BattleData.Instance.subPlayerData.Length; i++) {
				if (BattleData.Instance.subPlayerData[i] != null) {
					playerList.Add(BattleData.Instance.subPlayerData[i]);
				}
			}
		}

		// The status list opens only when the starting member exists and is living.
		if (initial != null && initial.isLiving) {
			KTUIRoot.PlayerStatusBattleList(playerList.ToArray(), initial);
		}
	}


	/// <summary>
	/// 移動周回時のコールバック.
	/// </summary>
	public void OnDecideRotation()
	{
		if (!BattleMain.Instance.isPlayerInputEnable()) {
			return;
		}

		// Ends player input at once whenever input is currently enabled.
		BattleMain.Instance.PlayerInputFinish();
	}

	/// <summary>
	/// 「鬼神降臨」ボタンコールバック.
	/// </summary>
	/// <param name="name">ボタン名.</param>
	public void OnOverButton(string name)
	{
		if (!BattleMain.Instance.isPlayerInputEnable()) {
			return;
		}
	}

	/// <summary>
	/// 「退却」ボタンコールバック.
	/// </summary>
	/// <param name="name">ボタン名.</param>
	public void OnExitButton(string name)
	{
		if (!BattleMain.Instance.isPlayerInputEnable()) {
			return;
		}
	}

	/// <summary>
	/// Chosen in OnUpdate from the active fixed line or column rule; None means no guide effect is
	/// shown.
	/// </summary>
	public enum PlayerMoveEffectType {
		None,
		FrontLine,
		MiddleLine,
		BackLine,
		LeftColumn,
		MiddleColumn,
		RightColumn,
	}

	/// <summary>
	/// The order matters: OnUpdate adds 1 to Up or Left to get the reversed arrow, and
	/// effectPlayerMoveSS is indexed by these values.
	/// </summary>
	public enum SS_PlayerMove {
		Up,
		Down,
		Left,
		Right,
	}
}
