/*
 * Shows the formation conditions for a selected dungeon and colours each unmet one red. The player
 * can also slide between the dungeons held by the parent list. OnStart fills the condition rows
 * from a skill training entry, an assault level or a normal dungeon. Left and right presses go
 * through OnSideSwipe to the parent, which drives motion through SetMoveDestination; OnUpdate then
 * moves objWindowParent toward that target each frame and destroys the window once it settles
 * anywhere but x = 0. Closing the window with Back, or destroying it, also closes the parent list.
 */
using UnityEngine;

public class HellConditionDetail : KTUIWindowBase
{
	public GameObject[] conditionObj;	// 項目
	public GameObject objTitle;		// ウィンドウタイトル

	public ConstDungeonSub	dungeonData { get; set; }		// 選択したダンジョンのマスタ
	public ConstAssaultDungeonLevel assaultData { get; set; }	// 選択したアサルトダンジョンのマスタ
	
	[HideInInspector]
	public int nFormationIndex = -1;		// チェックについて必要な編成Index
	[HideInInspector]
	public PlayerData friendPlayer;
	
	public HellConditionDetailList parent	{ get; set; }
	
	#region 左右スライド
	public enum MoveState
	{
		None,
		Right,
		Left,
	}
	private MoveState	swipeDir;	// スライド方向
	/// <summary>
	/// Target local x for the slide; reaching a nonzero target destroys this window in OnUpdate.
	/// </summary>
	private float		destX;		// 目標座標
	private float		slideLock;		// 押しっぱなし対策
	
	public GameObject	objWindowParent;	// 左右スライド対象
	#endregion
	
	public GameObject	btnLeft;		// 左右スライドボタン
	public GameObject	btnRight;

	public int nSkillDungeon;

	protected override void OnStart()
	{
		base.OnStart();

		// スキル鍛錬
		if (this.nSkillDungeon > 0) {
			// Skill training fills only the first two rows: the required commander and the ban on
			// reserve members.
			ConstSkillUpgradeEvent cData = ConstData.Instance.skillUpgrade[this.nSkillDungeon];
			if (cData != null) {
				string szConditionName = string.Empty;
				string szConditionDetail = string.Empty;
	
				bool isValid = false;
	
				// 必須武将
				ConstPlayerData cPlayer = ConstData.Instance.playerData[cData.nPlayerID];
				szConditionName = "スキル鍛錬の対象武将を編成".Localize();
				szConditionDetail = string.Format("{0}を編成する\n（援軍の武将は対象外）".Localize(), cPlayer.name);
				FormationData curFormation = GameData.Instance.formationData[this.nFormationIndex];
				// Only members from allMemberValidList count, so the row turns red unless the
				// required commander is among them.
				foreach (PlayerData p in curFormation.allMemberValidList()) {
					if (p.id == cData.nPlayerID) {
						isValid = true;
						break;
					}
				}
				
				conditionObj[0].FindFromNameInChild("Title").ChangeText(szConditionName);
				conditionObj[0].FindFromNameInChild("Explain").ChangeText(szConditionDetail);
				if (!isValid) {
					conditionObj[0].FindFromNameInChild("Title").SetObjectColor(Color.red);
					conditionObj[0].FindFromNameInChild("Explain").SetObjectColor(Color.red);
				}
				
				// 援軍非編成
				szConditionName = "予備戦力不可".Localize();
				szConditionDetail = "予備戦力は編成不可".Localize();
				
				conditionObj[1].FindFromNameInChild("Title").ChangeText(szConditionName);
				conditionObj[1].FindFromNameInChild("Explain").ChangeText(szConditionDetail);
				// Any valid reserve member breaks this condition.
				if (curFormation.subMemberValidCount() > 0) {
					conditionObj[1].FindFromNameInChild("Title").SetObjectColor(Color.red);
					conditionObj[1].FindFromNameInChild("Explain").SetObjectColor(Color.red);
				}
			}
		}
		else {
			// Each row gets a condition, or empty text when it is past the end of the condition
			// list or its condition is 0.
			for (int nIdx = 0; nIdx < conditionObj.Length; ++nIdx)
			{
				string szConditionName = string.Empty;
				string szConditionDetail = string.Empty;

				// Starts valid, so empty rows and unchecked conditions are never shown in red.
				bool isValid = true;
				if (GameWorkData.Instance.isAssaultFormation) {
					if (nIdx < this.assaultData.nFormationCondition.Length) {
						// Assault levels store each condition and its three parameters in parallel
						// arrays, so they are packed into a HellCondition to reuse its text and
						// check methods.
						ConstDungeonSub.HellCondition hell = new ConstDungeonSub.HellCondition();
						hell.condition = this.assaultData.nFormationCondition[nIdx];
						hell.param1 = this.assaultData.nFormationConditionA[nIdx];
						hell.param2 = this.assaultData.nFormationConditionB[nIdx];
						hell.param3 = this.assaultData.nFormationConditionC[nIdx];

						if (hell.condition > 0) {
							szConditionName = hell.GetCondisionString();
							szConditionDetail = hell.GetCondisionStringLong();

							if (this.nFormationIndex >= 0) {
								isValid = hell.CheckCondition(this.nFormationIndex, friendPlayer);
							}
						}
					}
				}
				else
				{
					if (nIdx < dungeonData.hellCondition.Length && dungeonData.hellCondition[nIdx].condition > 0) {
						szConditionName = dungeonData.hellCondition[nIdx].GetCondisionString();
						szConditionDetail = dungeonData.hellCondition[nIdx].GetCondisionStringLong();

						if (this.nFormationIndex >= 0) {
							isValid = dungeonData.hellCondition[nIdx].CheckCondition(this.nFormationIndex, friendPlayer);
						}
					}
				}

				conditionObj[nIdx].FindFromNameInChild("Title").ChangeText(szConditionName);
				conditionObj[nIdx].FindFromNameInChild("Explain").ChangeText(szConditionDetail);

				if (!isValid)
				{
					conditionObj[nIdx].FindFromNameInChild("Title").SetObjectColor(Color.red);
					conditionObj[nIdx].FindFromNameInChild("Explain").SetObjectColor(Color.red);
				}
			}
		}
		
		// 左右スライド
		if (btnLeft != null) {
			// Sliding is offered only when the parent list holds more than one dungeon.
			btnLeft.SetActive(this.parent != null && this.parent.dungeonList != null && this.parent.dungeonList.Length > 1);
		}
		
		if (btnRight != null) {
			btnRight.SetActive(this.parent != null && this.parent.dungeonList != null && this.parent.dungeonList.Length > 1);
		}
	}

	public void OnPushButton(string name)
	{
		if (name == "Back") {
			if (this.parent != null) {
				this.parent.CloseList();
			}
			this.gameObject.Close();
		}
		
		// 左右スライド
		else if (btnLeft != null && name == btnLeft.name) {
			OnSideSwipe(true);
		}
		else if (btnRight != null && name == btnRight.name) {
			OnSideSwipe(false);
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		// Counts down in seconds; OnSideSwipe ignores input until it reaches zero.
		if (slideLock > 0f) {
			slideLock -= GameMath.DeltaTime();
		}
		
		// 左右スライド
		if (swipeDir != MoveState.None) {
			float nextX = 0f;
			switch(swipeDir)
			{
			case MoveState.Right:
				// Moves 50 units per second and snaps to destX on overshoot, which also ends the
				// slide.
				nextX = this.objWindowParent.transform.localPosition.x + GameMath.DeltaTime() * 50;
				if (nextX >= destX) {
					nextX = destX;
					swipeDir = MoveState.None;
				}
				this.objWindowParent.transform.localPosition = new Vector3(nextX, this.objWindowParent.transform.localPosition.y, this.objWindowParent.transform.localPosition.z);
				break;
			case MoveState.Left:
				nextX = this.objWindowParent.transform.localPosition.x - GameMath.DeltaTime() * 50;
				if (nextX <= destX) {
					nextX = destX;
					swipeDir = MoveState.None;
				}
				this.objWindowParent.transform.localPosition = new Vector3(nextX, this.objWindowParent.transform.localPosition.y, this.objWindowParent.transform.localPosition.z);
				break;
			}

			// A window resting at a nonzero x is removed; only one whose target is 0 stays.
			if (swipeDir == MoveState.None && destX != 0f) {
				DestroyImmediate(this.gameObject);
			}
		}
	}
	
	public void OnSideSwipe(bool isRight)
	{
		// Ignored while a slide is running, so a second press cannot start another slide before
		// the first window settles.
		if (slideLock <= 0f && this.parent != null && this.parent.dungeonList != null && this.parent.dungeonList.Length > 1 && swipeDir == MoveState.None) {
			this.parent.OnSlideEnd(isRight);
			SoundManager.Instance.PlaySE(SE_ID.Global_Flick);
		}
	}
	
	public void Reposition(float x)
	{
		// Jumps without animation, unlike SetMoveDestination.
		this.objWindowParent.transform.localPosition = new Vector3(x, this.objWindowParent.transform.localPosition.y, this.objWindowParent.transform.localPosition.z);
	}
	
	public void SetMoveDestination(float x)
	{
		destX = x;
		
		float nowX = this.objWindowParent.transform.localPosition.x;
		// Equal positions mean no motion, so OnUpdate neither moves nor destroys the window.
		if (nowX > destX) {	// 左に移動
			swipeDir = MoveState.Left;
		}
		else if (nowX < destX) {
			swipeDir = MoveState.Right;
		}
		else {
			swipeDir = MoveState.None;
		}
	}
	
	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();
		
		// 左右スライド等
		if (this.parent != null) {
			// Closes the parent list on destruction as well as on Back.
			this.parent.CloseList();
		}
	}
}
