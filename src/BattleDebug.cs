/*
 * Runs a debug battle screen where buttons add, remove, switch and restyle enemies, change the
 * battle background and play attack or death animations. OnPushButton routes each button name to a
 * handler. activeEnemy is the shared selection that the handlers edit and that OnUpdate shows as
 * image and color IDs every frame. While an Action coroutine plays, isTempHide hides the panel and
 * drops button input, and Action clears it at its end. Enemy slots live in
 * BattleData.Instance.enemyData, and after a change the code reruns UpdateHorizon, UpdateLine and
 * the sorting update so placement follows the data.
 */
using System.Collections;
using UnityEngine;

public class BattleDebug : ExMonoBehaviour
{
	private enum ActionID
	{
		Attack = 0,
		Magic = 1,
		Dead = 2,
		DeadBoss = 3
	}

	public GameObject objStillID;

	public GameObject objColorID;

	public GameObject objBGID;

	public GameObject objTotalParent;

	public GameObject objWindow;

	public int nBG;

	/// <summary>
	/// The enemy piece whose IDs are shown and edited. It is null when no enemy is selected, for
	/// example after the selected enemy is killed and none living is found.
	/// </summary>
	private EnemyPiece activeEnemy;

	/// <summary>
	/// Set just before an Action coroutine starts and cleared when it ends. While set, OnPushButton
	/// ignores input and UpdateDisp hides the panel whatever isDisp says.
	/// </summary>
	private bool isTempHide;

	public bool isDisp = true;

	/// <summary>
	/// Makes the first OnUpdate add one front-line enemy, so the screen starts with a selection.
	/// </summary>
	private bool isFirstFrame = true;

	protected override void OnAwake()
	{
		base.OnAwake();
		// The background ID comes from the live background when one exists, otherwise from the
		// stage data.
		if (BattleBG.Instance != null)
		{
			nBG = BattleBG.Instance.GetID();
		}
		else
		{
			nBG = GameWorkData.Instance.stage.GetStageBGID();
		}
		objBGID.ChangeText(nBG.ToString());
	}

	protected override void OnStart()
	{
		base.OnStart();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		if (isFirstFrame)
		{
			AddEnemy(EnemyLine.Front);
			isFirstFrame = false;
		}
		// The labels are refreshed every frame so they follow a selection changed by any handler.
		if (activeEnemy != null)
		{
			objStillID.SetActive(true);
			objStillID.ChangeText(activeEnemy.enemyData.enemyData.nImageID.ToString());
			objColorID.SetActive(true);
			objColorID.ChangeText(activeEnemy.enemyData.enemyData.nColorID.ToString());
		}
		else
		{
			objStillID.SetActive(false);
			objColorID.SetActive(false);
		}
		UpdateDisp();
	}

	private void UpdateDisp()
	{
		bool isShow = isDisp;
		if (isTempHide)
		{
			isShow = false;
		}
		objTotalParent.SetActive(isShow);
		objWindow.GetComponent<Renderer>().enabled = isShow;
		objWindow.GetComponent<MouseCollider>().enabled = isShow;
		// While hidden, null is passed instead of the selection.
		BattleMain.Instance.enemySet.Showup((!isShow) ? null : activeEnemy);
	}

	public IEnumerator OnPushButton(string name)
	{
		// Input is dropped while an action animation runs, so no handler can change activeEnemy in
		// the middle of it.
		if (isTempHide)
		{
			yield break;
		}
		if (name == "Erase")
		{
			isDisp = !isDisp;
			UpdateDisp();
		}
		else if (name == "Button_BG_Prev")
		{
			nBG--;
			// The background ID is kept in 1..99, the same range the Param_BG input dialog allows.
			if (nBG < 1)
			{
				nBG = 1;
			}
			objBGID.ChangeText(nBG.ToString());
			BattleBG.Instance.SetID(nBG);
		}
		else if (name == "Button_BG_Next")
		{
			nBG++;
			if (nBG > 99)
			{
				nBG = 99;
			}
			objBGID.ChangeText(nBG.ToString());
			BattleBG.Instance.SetID(nBG);
		}
		else if (name == "Param_BG")
		{
			KTUIInputNumDetail.Blocked inputNum = new KTUIInputNumDetail.Blocked();
			yield return StartCoroutine(inputNum.InputNum(1, 99, nBG));
			// isDecide is false on cancel, so nBG and the background stay unchanged.
			if (inputNum.isDecide)
			{
				nBG = inputNum.nNum;
				objBGID.ChangeText(nBG.ToString());
				BattleBG.Instance.SetID(nBG);
			}
		}
		else if (name == "Button_Add_Front")
		{
			AddEnemy(EnemyLine.Front);
		}
		else if (name == "Button_Sub_Front")
		{
			DelEnemy(EnemyLine.Front);
		}
		else if (name == "Button_Add_Middle")
		{
			AddEnemy(EnemyLine.Middle);
		}
		else if (name == "Button_Sub_Middle")
		{
			DelEnemy(EnemyLine.Middle);
		}
		else if (name == "Button_Add_Back")
		{
			AddEnemy(EnemyLine.Back);
		}
		else if (name == "Button_Sub_Back")
		{
			DelEnemy(EnemyLine.Back);
		}
		else if (name == "Button_Enemy_Prev")
		{
			if (activeEnemy != null)
			{
				// OnEnemyStatusSwitch returns the piece to select. The flag is false for previous
				// and true for next.
				activeEnemy = BattleMain.Instance.enemySet.OnEnemyStatusSwitch(activeEnemy, false);
			}
		}
		else if (name == "Button_Enemy_Next")
		{
			if (activeEnemy != null)
			{
				activeEnemy = BattleMain.Instance.enemySet.OnEnemyStatusSwitch(activeEnemy, true);
			}
		}
		else if (name == "Button_EnemyStill_Prev")
		{
			ChangeStill(-1);
		}
		else if (name == "Button_EnemyStill_Next")
		{
			ChangeStill(1);
		}
		else if (name == "Param_Still")
		{
			if (activeEnemy != null && activeEnemy.enemyData != null)
			{
				int nStillID = activeEnemy.enemyData.nStillDataID;
				KTUIInputNumDetail.Blocked inputNum = new KTUIInputNumDetail.Blocked();
				yield return StartCoroutine(inputNum.InputNum(1, 999, nStillID));
				if (inputNum.isDecide)
				{
					ChangeStill(inputNum.nNum, true);
				}
			}
		}
		else if (name == "Button_EnemyColor_Prev")
		{
			ChangeColor(-1);
		}
		else if (name == "Button_EnemyColor_Next")
		{
			ChangeColor(1);
		}
		else if (name == "Button_EnemyAction_Attack")
		{
			// Set before the coroutine starts, so the panel hides on the next UpdateDisp. The
			// coroutine is not awaited, so this handler returns at once.
			isTempHide = true;
			StartCoroutine(Action(ActionID.Attack));
		}
		else if (name == "Button_EnemyAction_Magic")
		{
			isTempHide = true;
			StartCoroutine(Action(ActionID.Magic));
		}
		else if (name == "Button_EnemyAction_Dead")
		{
			isTempHide = true;
			StartCoroutine(Action(ActionID.Dead));
		}
		else if (name == "Button_EnemyAction_DeadBoss")
		{
			isTempHide = true;
			StartCoroutine(Action(ActionID.DeadBoss));
		}
		else if (name == "Cancel")
		{
			KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
			// Asks for a yes/no confirmation and only goes back to the home scene on yes.
			yield return StartCoroutine(yesno.YesNo("デバッグを終了します。\nよろしいですか？".Localize()));
			if (yesno.isYes)
			{
				GameController.Instance.ChangeScene(GameController.GameScene.Home);
			}
		}
	}

	/// <summary>
	/// Fills the first empty slot with a level-1 enemy built from GetEnemyID(4, 0). If every slot
	/// is taken and isRetry is true, it clears the slots of dead enemies, reinitializes the enemy
	/// set and tries once more with isRetry false. After that retry it reselects the earlier enemy
	/// by actor ID. If the slots are still full, nothing is added.
	/// </summary>
	private void AddEnemy(EnemyLine line, bool isRetry = true)
	{
		for (int i = 0; i < BattleData.Instance.enemyData.Length; i++)
		{
			if (BattleData.Instance.enemyData[i] == null)
			{
				BattleEnemyData battleEnemyData = new BattleEnemyData();
				ConstEnemyData enemyID = GetEnemyID(4, 0);
				battleEnemyData.Set(enemyID.id, 1, line, 100, 1, i);
				BattleData.Instance.enemyData[i] = battleEnemyData;
				BattleData.Instance.enemyData.UpdateHorizon();
				BattleData.Instance.enemyData.UpdateLine();
				EnemyPiece enemyPiece = BattleMain.Instance.enemySet.AddEnemy(i);
				BattleMain.Instance.enemySet.UpdateEnemySortingOrder();
				BattleBG.Instance.isClear = false;
				BattleBG.Instance.isEnemyExist = true;
				// The new enemy becomes the selection only when nothing is selected.
				if (activeEnemy == null)
				{
					activeEnemy = enemyPiece;
				}
				return;
			}
		}
		if (isRetry)
		{
			for (int j = 0; j < BattleData.Instance.enemyData.Length; j++)
			{
				if (BattleData.Instance.enemyData[j] != null && BattleData.Instance.enemyData[j].isDead)
				{
					BattleData.Instance.enemyData[j] = null;
				}
			}
			BattleMain.Instance.enemySet.Init();
			// The selection is remembered by actor ID and then cleared. The nested call can then
			// select the new enemy if the old one is no longer found.
			ActorID actorID = ActorID.InvalidActor;
			if (activeEnemy != null)
			{
				actorID = activeEnemy.enemyData.actorID;
			}
			activeEnemy = null;
			AddEnemy(line, false);
			if (actorID != ActorID.InvalidActor)
			{
				EnemyPiece enemyPiece2 = BattleMain.Instance.enemySet.FindActor(actorID);
				if (enemyPiece2 != null)
				{
					activeEnemy = enemyPiece2;
				}
			}
		}
	}

	/// <summary>
	/// Kills the first living enemy in the given line by setting its HP to 0, without freeing its
	/// slot. The slot is freed only by AddEnemy's retry. If that enemy was selected,
	/// ResetActiveEnemy picks another one.
	/// </summary>
	private void DelEnemy(EnemyLine line)
	{
		for (int i = 0; i < BattleData.Instance.enemyData.Length; i++)
		{
			if (BattleData.Instance.enemyData[i] != null && BattleData.Instance.enemyData[i].isLiving && BattleData.Instance.enemyData[i].nLine == line)
			{
				if (activeEnemy != null && activeEnemy.enemyData == BattleData.Instance.enemyData[i])
				{
					activeEnemy = null;
				}
				BattleData.Instance.enemyData[i].nHP = 0;
				BattleData.Instance.enemyData.UpdateHorizon();
				BattleData.Instance.enemyData.UpdateLine();
				BattleMain.Instance.enemySet.UpdateEnemySortingOrder();
				ResetActiveEnemy();
				break;
			}
		}
	}

	/// <summary>
	/// Moves the still ID by nValue, or sets it to nValue when isDirect is true, and clamps it to
	/// 1..enemyStill.Length-1. The color stays the same. For example, with a table length of 50, a
	/// direct value of 999 becomes 49.
	/// </summary>
	private void ChangeStill(int nValue, bool isDirect = false)
	{
		if (activeEnemy != null && activeEnemy.enemyData != null)
		{
			int nStillID = activeEnemy.enemyData.nStillDataID;
			if (isDirect)
			{
				nStillID = nValue;
			}
			else
			{
				nStillID += nValue;
			}
			int nColorID = activeEnemy.enemyData.nColorID;
			if (nStillID < 1)
			{
				nStillID = 1;
			}
			else if (nStillID >= ConstData.Instance.enemyStill.Length)
			{
				nStillID = ConstData.Instance.enemyStill.Length - 1;
			}
			ConstEnemyData enemyID = GetEnemyID(nStillID, nColorID);
			// The current level, line, horizon, actor ID and boss flag are passed back in, so only
			// the enemy's static data changes.
			activeEnemy.enemyData.Set(enemyID.id, activeEnemy.enemyData.nLevel, activeEnemy.enemyData.nLineOrg, activeEnemy.enemyData.nHorizon, activeEnemy.enemyData.nHorizonTotal, activeEnemy.enemyData.actorID.nActorID, activeEnemy.enemyData.isBoss);
			// Effects are rebuilt after the new still data is applied.
			activeEnemy.InitEffect();
			activeEnemy.EnableSkillUseEffect(false);
		}
	}

	/// <summary>
	/// Steps the color within 0..8. These nine values match GetEnemyID's stride of 9. Unlike
	/// ChangeStill, this does not reinitialize effects.
	/// </summary>
	private void ChangeColor(int nDir)
	{
		if (activeEnemy != null && activeEnemy.enemyData != null)
		{
			int nStillID = activeEnemy.enemyData.nStillDataID;
			int nColorID = activeEnemy.enemyData.nColorID + nDir;
			if (nColorID < 0)
			{
				nColorID = 0;
			}
			else if (nColorID > 8)
			{
				nColorID = 8;
			}
			ConstEnemyData enemyID = GetEnemyID(nStillID, nColorID);
			activeEnemy.enemyData.Set(enemyID.id, activeEnemy.enemyData.nLevel, activeEnemy.enemyData.nLineOrg, activeEnemy.enemyData.nHorizon, activeEnemy.enemyData.nHorizonTotal, activeEnemy.enemyData.actorID.nActorID, activeEnemy.enemyData.isBoss);
		}
	}

	private ConstEnemyData GetEnemyID(int nStillID, int nColorID)
	{
		// The stride of 9 gives each still and color pair its own key. For example, still 4 with
		// color 0 gives 3*9+0+1=28, still 1 with color 8 gives 9, and still 2 with color 0 gives
		// 10.
		int nKey = (nStillID - 1) * 9 + nColorID + 1;
		// A dummy entry with ID key+10000000 is created and cached when the key is missing or
		// holds null. Later calls reuse it.
		if (!GameWorkData.Instance.debugEnemyStaticData.ContainsKey(nKey))
		{
			GameWorkData.Instance.debugEnemyStaticData.Add(nKey, ConstEnemyData.CreateDummy(nKey + 10000000, nStillID, nColorID));
		}
		else if (GameWorkData.Instance.debugEnemyStaticData[nKey] == null)
		{
			GameWorkData.Instance.debugEnemyStaticData[nKey] = ConstEnemyData.CreateDummy(nKey + 10000000, nStillID, nColorID);
		}
		return GameWorkData.Instance.debugEnemyStaticData[nKey];
	}

	/// <summary>
	/// Does something only when nothing is selected. It then selects the piece of the first living
	/// slot, which can still be null if no slot is living or FindActor finds nothing.
	/// </summary>
	private void ResetActiveEnemy()
	{
		if (!(activeEnemy == null))
		{
			return;
		}
		for (int i = 0; i < BattleData.Instance.enemyData.Length; i++)
		{
			if (BattleData.Instance.enemyData[i] != null && BattleData.Instance.enemyData[i].isLiving)
			{
				activeEnemy = BattleMain.Instance.enemySet.FindActor(BattleData.Instance.enemyData[i].actorID);
				break;
			}
		}
	}

	private IEnumerator Action(ActionID action)
	{
		if (activeEnemy != null && activeEnemy.enemyData != null)
		{
			// A 0.5 second pause before and after the animation.
			yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
			switch (action)
			{
			case ActionID.Attack:
			case ActionID.Magic:
			{
				BattleEnemyAnimation enemyAnimation = activeEnemy.GetComponentInChildren<BattleEnemyAnimation>();
				if (enemyAnimation != null)
				{
					enemyAnimation.DebugSetMagic(action == ActionID.Magic);
					enemyAnimation.StartAttack(null);
					enemyAnimation.EndAttack();
					// Polls every frame until animationType returns to 0.
					while (enemyAnimation.animationType != 0)
					{
						yield return null;
					}
				}
				break;
			}
			case ActionID.Dead:
			case ActionID.DeadBoss:
				// The boss flag is written before Dead() is called. This flag is the only thing
				// that differs between Dead and DeadBoss here.
				activeEnemy.enemyData.isBoss = action == ActionID.DeadBoss;
				activeEnemy.enemyData.nHP = 0;
				{
					AnimationStatus status = activeEnemy.Dead();
					if (status != null)
					{
						yield return StartCoroutine(status.WaitEnd());
					}
				}
				activeEnemy = null;
				ResetActiveEnemy();
				break;
			}
			yield return StartCoroutine(GameFuncs.WaitForSeconds(0.5f));
			// Positions are recomputed after both attacks and deaths.
			BattleData.Instance.enemyData.UpdateHorizon();
			BattleData.Instance.enemyData.UpdateLine();
		}
		// Cleared even when no enemy was selected, so input is never left blocked.
		isTempHide = false;
	}
}
