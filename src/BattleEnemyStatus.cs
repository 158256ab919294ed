/*
 * Shows one enemy's details in a battle popup: name, picture, race, stats, HP bar and
 * passive-skill names, all filled by Refresh from enemyData when the window starts. The owning
 * EnemyPiece (parent) is told when the window closes, and it handles left and right paging. Paging
 * comes from the arrow buttons or from swipes that a SideSwiperAttachment on the InfoWindow child
 * sends back as OnSideSwipe and OnTap. Reposition jumps WindowParent to an x, while
 * SetMoveDestination makes OnUpdate slide it there and destroy the window once it stops at any
 * nonzero x.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*- Class Definition -------------------------------------------- */
public class BattleEnemyStatus : KTUIWindowBase
{

	//----- params -----

	private static int nExistCount;

	/// <summary>
	/// Enemy id whose Lv, HP, attack and speed Refresh shows as question marks instead of real
	/// values.
	/// </summary>
	private const int nTutorialBossId = 4;

	//----- field -----

	// 敵情報詳細(Passiveのみ)
	public GameObject detailEnemyPassive;
	// デバッグメニュー設定用
	public GameObject objDebugButtons;

	//----- property -----

	// 敵データ
	public BattleEnemyData enemyData;

	// 敵情報ウインドウの表示用オブジェ
	public GameObject objInfoWindow;

	// この敵情報の親
	EnemyPiece m_parent;
	public EnemyPiece parent
	{
		get { return m_parent; }
		set { m_parent = value; }
	}

	public static bool isExist
	{
		get { return BattleEnemyStatus.nExistCount > 0; }
	}

	public enum MoveState
	{
		None,			// 停止
		Right,		// 右移動
		Left,		// 左移動
	}

	// 敵情報詳細ウィンドウ
	protected GameObject objDetail;
	// 表示/非表示用オブジェ
	public bool noAnime;
	public GameObject objWindowParent;


	// スワイプ制御
	MoveState swipeDir = MoveState.None;
	/// <summary>
	/// Target x for the slide; 0 is the resting position, and any other value makes OnUpdate
	/// destroy the window after it arrives.
	/// </summary>
	float destX = 0;
	/// <summary>
	/// Seconds left during which OnSideSwipe is ignored; OnPushButtonImmediate sets it and OnUpdate
	/// counts it down by GameMath.DeltaTime every frame.
	/// </summary>
	float slideLock = 0.0f;

	// 各オブジェクト
	public GameObject objRubi;			// ふりがな
	public GameObject objName;			// 名前
	public GameObject objFace;			// 敵イラスト
	public GameObject objFaceBound;		// 敵イラスト描画範囲
	public GameObject objRace;			// 種族
	public GameObject objRaceIcon;		// 種族アイコン
	public GameObject objParamLv;		// Lv
	public GameObject objParamHp;		// 現在HP
	public GameObject objParamHpMax;	//最大HP
	public GameObject objParamAttack;	// 攻撃力
	public GameObject objParamSpeed;	// 速度
	public GameObject objHpBar;			// HPバー

	public GameObject objPassive;		// 所持パッシブ
	public GameObject objRacePassive;	// 種族パッシブ

	public GameObject objButtonPassiveDetail; // 所持パッシブ説明ボタン
	public GameObject objParamPassive1; // 所持パッシブ名1列目
	public GameObject objParamPassive2; // 所持パッシブ名2列目

	public GameObject objButtonRaceDetail; // 種族パッシブ説明ボタン
	public GameObject objParamRacePassive1; // 種族パッシブ名1列目
	public GameObject objParamRacePassive2; // 種族パッシブ名2列目

	public GameObject objButtonLeft; // 左スワイプボタン
	public GameObject objButtonRight; // 右スワイプボタン

	//----- method -----

	/*--------------------------------------------------------------------*/
	protected override void OnAwake()
	{
		base.OnAwake();

		// Paired with the decrement in OnDestroyCalled, so isExist is true only while some
		// instance has woken and not yet been destroyed.
		BattleEnemyStatus.nExistCount++;
	}

	/*--------------------------------------------------------------------*/
	protected override void OnDestroyCalled()
	{
		BattleEnemyStatus.nExistCount--;

		base.OnDestroyCalled();
	}

	/*--------------------------------------------------------------------*/
	protected override void OnStart()
	{
		base.OnStart();

		gameObject.SetLayerChildAll(gameObject, 0); // デフォルトレイヤーにする

		if ( DebugData.Instance.isDebugBattleMenu == true )
		{ // デバッグ用ボタン表示
			objDebugButtons.SetActive(true);
		}

		// 表示更新
		Refresh();

		// 情報表示子ウィンドウ取得
		gameObject.FindFromNameInChildWithCache("InfoWindow", ref objInfoWindow);

		// InfoWindow子オブジェクトにスワイプ検知用の処理を追加
		SideSwiperAttachment scriptSwipe = objInfoWindow.AddComponent<SideSwiperAttachment>();
		// The swipe component added to InfoWindow sends taps and horizontal flicks back to this
		// window through parentScript.
		scriptSwipe.parentScript = this;

		if ( noAnime == false ) { // アニメーションで画面表示
			// With noAnime set, WindowParent is neither looked up nor opened here; Reposition,
			// SetMoveDestination and OnExit look it up for themselves.
			gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent);
			objWindowParent.Open(SE_ID.Default);
		}
	}

	/*--------------------------------------------------------------------*/
	protected void Refresh()
	{
		// Without enemyData every field keeps its authored content, and only the paging arrows
		// below are updated.
		if (this.enemyData != null)
		{
			// 各表示更新
			gameObject.FindFromNameInChildWithCache("Rubi", ref objRubi);
			objRubi.ChangeText(enemyData.enemyData.rubi);
			gameObject.FindFromNameInChildWithCache("Name", ref objName);
			objName.ChangeText(enemyData.enemyData.name);

			// Still data indexed by nStillDataID supplies the race used further down.
			ConstEnemyStill stillParam = ConstData.Instance.enemyStill[enemyData.nStillDataID];

			gameObject.FindFromNameInChildWithCache("Face", ref objFace);
			EnemySpriteRenderer inst = objFace.GetComponent<EnemySpriteRenderer>();
			// Texture and first mesh come from the enemy resource for this still and color pair;
			// OverrideColor then receives the whole enemy record.
			EnemyResourceData erd = EnemyReader.Instance.Get(this.enemyData.nStillID, this.enemyData.nColorID).resource;
			inst.enemyTexture = erd.texture;
			inst.enemyMesh = erd.mesh[0];
			inst.OverrideColor(enemyData);
			// 描画エリア調整
			gameObject.FindFromNameInChildWithCache("FaceBound", ref objFaceBound);
			KTUIBoundObject bound = objFaceBound.GetComponent<KTUIBoundObject>();
			objFace.transform.localPosition = bound.transform.localPosition;
			objFace.transform.localScale = Vector3.one;
			Bounds mb = inst.enemyMesh.bounds;
			// Fits the mesh into the FaceBound rectangle, and the larger of the width and height
			// ratios decides the shrink. Example: a 4 by 2 mesh in a 2 by 2 bound gives rateX 2,
			// rateY 1 and rate 2, so the scale is 0.5 and the mesh becomes 2 by 1.
			float rateX = mb.size.x / bound.bound.width;
			float rateY = mb.size.y / bound.bound.height;
			float rate = Mathf.Max(rateX, rateY);
			// Meshes that already fit keep scale 1. In both branches the mesh center, scaled like
			// the mesh, is subtracted, so the drawing is centered on the bound's position rather
			// than on its own origin.
			if ( rate > 1.0f )
			{
				objFace.transform.localScale = new Vector3(1.0f / rate, 1.0f / rate, 1.0f);
				objFace.transform.localPosition = objFace.transform.localPosition - mb.center / rate;
			}
			else
			{
				objFace.transform.localPosition = objFace.transform.localPosition - mb.center;
			}

			// 敵種族情報
			ConstEnemyRace race = stillParam.race;
			gameObject.FindFromNameInChildWithCache("Race", ref objRace);
			objRace.ChangeText(race.name);
			gameObject.FindFromNameInChildWithCache("RaceIcon", ref objRaceIcon);
			// The icon sprite is picked by raceID from BattleMain's icon array, not from the race
			// read off the still data.
			objRaceIcon.GetComponent<SpriteRenderer>().sprite = BattleMain.Instance.spriteRaceIcon[enemyData.raceID];

			gameObject.FindFromNameInChildWithCache("Param_Lv", ref objParamLv);
			gameObject.FindFromNameInChildWithCache("Param_Hp", ref objParamHp);
			gameObject.FindFromNameInChildWithCache("Param_HpMax", ref objParamHpMax);
			gameObject.FindFromNameInChildWithCache("Param_Attack", ref objParamAttack);
			gameObject.FindFromNameInChildWithCache("Param_Speed", ref objParamSpeed);
			// For the enemy matching nTutorialBossId the five stats become question-mark strings,
			// but the HP bar below still uses the real HP.
			if (enemyData.id != nTutorialBossId) {
				objParamLv.ChangeText(enemyData.GetLevel().ToString());
				objParamHp.ChangeText(enemyData.GetHP().ToString());
				objParamHpMax.ChangeText(enemyData.GetMaxHP().ToString());
				objParamAttack.ChangeText(enemyData.GetAttack().ToString());
				objParamSpeed.ChangeText(enemyData.GetBattleSpeed().ToString());
			} else {
				objParamLv.ChangeText("??");
				objParamHp.ChangeText("??????");
				objParamHpMax.ChangeText("??????");
				objParamAttack.ChangeText("???");
				objParamSpeed.ChangeText("???");
			}

			gameObject.FindFromNameInChildWithCache("HpBar", ref objHpBar);
			KTUIBar inst_frontBar = objHpBar.GetComponent<KTUIBar>();
			// Bar fill is current HP over maximum HP; for example, 30 of 120 gives 0.25.
			float rateHp = ((float)enemyData.GetHP() / (float)enemyData.GetMaxHP());
			inst_frontBar.rate = rateHp;

			gameObject.FindFromNameInChildWithCache("Passive", ref objPassive);
			gameObject.FindFromNameInChildWithCache("RacePassive", ref objRacePassive);
			gameObject.FindFromNameInChildWithCache("Button_PassiveDetail", ref objButtonPassiveDetail);
			gameObject.FindFromNameInChildWithCache("Button_RaceDetail", ref objButtonRaceDetail);
			objPassive.FindFromNameInChildWithCache("Param_Passive1", ref objParamPassive1);
			objPassive.FindFromNameInChildWithCache("Param_Passive2", ref objParamPassive2);
			objRacePassive.FindFromNameInChildWithCache("Param_Passive1", ref objParamRacePassive1);
			objRacePassive.FindFromNameInChildWithCache("Param_Passive2", ref objParamRacePassive2);

			int i;
			// Entry 0 of the passive table is used as the label for an empty list.
			ConstPassiveSkill emptyPassiveSkill = ConstData.Instance.passiveSkill[0];

			string passiveNames = "";
			//id/passiveID 追加1004
			bool isDungeonPassiveChange = enemyData.nDungeonPassiveID == 0 ? true : false;
			//"頭脳特化"等
			Queue<int> specialEffectPassiveQueue = new Queue<int>();
			// Only positive special-effect passive ids are queued, so they can be dealt out into
			// empty slots in order across both columns.
			if (enemyData.isExistSpecialEffect(BattleActorData.SpecialEffect.AddPassive))
			{
				foreach (var id in enemyData.GetSpecialEffectParam2All(BattleActorData.SpecialEffect.AddPassive))
				{
					if (id > 0) specialEffectPassiveQueue.Enqueue(id);
				}
			}
			//パッシブ一つもないならすっから
			if(enemyData.enemyData.passive(0) == null && isDungeonPassiveChange && specialEffectPassiveQueue.Count == 0){ 
				// With no own passive in slot 0, no dungeon passive and no special-effect passive,
				// the column shows the empty label plus four line breaks and the detail button is
				// hidden.
				passiveNames = emptyPassiveSkill.name + "\n\n\n\n";
				objButtonPassiveDetail.SetActive(false);
			} else {
				objButtonPassiveDetail.SetActive(true);
				// Column 1 covers slots 0-3, one line each. An empty slot first takes the dungeon
				// passive, because a false isDungeonPassiveChange means it still has to be placed,
				// and then the next queued id. Example: slots 0 and 1 filled, nDungeonPassiveID 12
				// and queue 30, 31 give name, name, passive 12, passive 30, and passive 31 lands
				// in slot 4.
				for (i = 0; i < 4; i++)
				{
					if (enemyData.enemyData.passive(i) != null)
					{
						passiveNames += enemyData.enemyData.passive(i).name;
					}
					else 
					{
						//改造本能を追加
						if(!isDungeonPassiveChange)
						{
							passiveNames += ConstData.Instance.passiveSkill[enemyData.nDungeonPassiveID].name;
							isDungeonPassiveChange = true;
						}
						else if (specialEffectPassiveQueue.Count > 0)
						{
							passiveNames += ConstData.Instance.passiveSkill[specialEffectPassiveQueue.Dequeue()].name;
						}
					}
					// A newline is added even when a slot stays blank, so each line keeps its slot
					// position.
					passiveNames += "\n";
				}
			}

			objParamPassive1.ChangeText(passiveNames);

			passiveNames = string.Empty;
			// Column 2 repeats the same filling for slots 4-7 and goes on with whatever dungeon or
			// queued passives column 1 did not use.
			for (i = 4; i < 8; i++)
			{
				if (enemyData.enemyData.passive(i) != null)
				{
					passiveNames += enemyData.enemyData.passive(i).name;
				}
				else 
				{
					//改造本能を追加
					if(!isDungeonPassiveChange)
					{
						passiveNames += ConstData.Instance.passiveSkill[enemyData.nDungeonPassiveID].name;
						isDungeonPassiveChange = true;
					}
					else if (specialEffectPassiveQueue.Count > 0)
					{
						passiveNames += ConstData.Instance.passiveSkill[specialEffectPassiveQueue.Dequeue()].name;
					}
				}
				passiveNames += "\n";
			}
			// When all eight slots were filled, the dungeon passive had no empty slot, so it is
			// appended after the eighth line.
			if(!isDungeonPassiveChange)
			{
				passiveNames += ConstData.Instance.passiveSkill[enemyData.nDungeonPassiveID].name;
				isDungeonPassiveChange = true;
			}
			objParamPassive2.ChangeText(passiveNames);

			passiveNames = string.Empty;
			// Race passives are listed with nothing inserted; only slot 0 decides whether the
			// empty label is shown and the race detail button is hidden.
			if (race.passive(0) == null) {
				passiveNames = emptyPassiveSkill.name + "\n\n\n\n";
				objButtonRaceDetail.SetActive(false);
			} else {
				objButtonRaceDetail.SetActive(true);
				for (i = 0; i < 4; i++) {
					if (race.passive(i) != null) {
						passiveNames += race.passive(i).name;
					}
					passiveNames += "\n";
				}
			}

			objParamRacePassive1.ChangeText(passiveNames);

			passiveNames = string.Empty;
			for (i = 4; i < 8; i++)
			{
				if (race.passive(i) != null)
				{
					passiveNames += race.passive(i).name;
				}
				passiveNames += "\n";
			}
			objParamRacePassive2.ChangeText(passiveNames);
		}

		gameObject.FindFromNameInChildWithCache("Button_Left", ref objButtonLeft);
		gameObject.FindFromNameInChildWithCache("Button_Right", ref objButtonRight);

		// The paging arrows appear only when the parent reports more than one living enemy; this
		// runs whether or not enemyData is set.
		if (parent.GetAliveEnemyCount() <= 1) {
			objButtonLeft.SetActive(false);
			objButtonRight.SetActive(false);
		} else {
			objButtonLeft.SetActive(true);
			objButtonRight.SetActive(true);
		}
	}

	/*--------------------------------------------------------------------*/
	protected IEnumerator OnPushButton(string name)
	{
		if ( isExit == true )
		{ // 終了後は禁止
			yield break;
		}

		if ( name == "Back" )
		{ // 戻る
			Exit();
		}

		// Button_Left passes isRight true and Button_Right passes false. With one living enemy or
		// none, both are ignored, matching the hidden arrows.
		if ( name == "Button_Left" ) {
			const bool isRight = true;
			if ( parent.GetAliveEnemyCount() > 1 ) {
				parent.OnEnemyStatusSwipe(this, isRight);
			}
		}

		if ( name == "Button_Right" ) {
			const bool isRight = false;
			if ( parent.GetAliveEnemyCount() > 1 ) {
				parent.OnEnemyStatusSwipe(this, isRight);
			}
		}

		//""詳細 
		if ( name == "Button_PassiveDetail" )
		{
			// Only one detail window is kept: any open one is closed and dropped before a new one
			// is made from the detailEnemyPassive prefab.
			if ( objDetail != null )
			{
				objDetail.Close();
				objDetail = null; // 一旦削除
			}
			objDetail = (GameObject)Instantiate(detailEnemyPassive);
			DetailEnemyPassive script = objDetail.GetComponent<DetailEnemyPassive>();
			script.enemyData = this.enemyData.enemyData;
			//dungeonPassive
			script.nDungeonPassiveID = this.enemyData.nDungeonPassiveID;
			//特殊効果
			List<int> specialEffectPassives = new List<int>();
			// Collects positive special-effect passive ids the same way Refresh does, so the
			// detail list matches the names shown in this window.
			if (enemyData.isExistSpecialEffect(BattleActorData.SpecialEffect.AddPassive))
			{
				foreach (var id in enemyData.GetSpecialEffectParam2All(BattleActorData.SpecialEffect.AddPassive))
				{
					if (id > 0) specialEffectPassives.Add(id);
				}
			}
			script.anSpecialEffectPassives = specialEffectPassives.ToArray();
			// messageReciever lets the detail window send OnDetail_Close back to this object when
			// it exits.
			script.messageReciever = this.gameObject;
		}

		if ( name == "Button_RaceDetail" )
		{
			if ( objDetail != null )
			{
				objDetail.Close();
				objDetail = null; // 一旦削除
			}
			objDetail = (GameObject)Instantiate(detailEnemyPassive);
			DetailEnemyPassive script = objDetail.GetComponent<DetailEnemyPassive>();
			script.enemyData = this.enemyData.enemyData;
			// The race branch of DetailEnemyPassive reads only enemyData, so no dungeon or
			// special-effect ids are passed.
			script.isRaceInfo = true;
			script.messageReciever = this.gameObject;
		}


		if ( name == "DebugHP" ) {
			KTUIInputNumDetail.Blocked inputNum = new KTUIInputNumDetail.Blocked();
			// Waits for a number between 0 and the maximum HP, starting at the current HP; nothing
			// changes unless the input is confirmed.
			yield return StartCoroutine(inputNum.InputNum(0, enemyData.GetMaxHP(), enemyData.GetHP()));

			if ( inputNum.isDecide == true ) {
				// Marks that debug editing was used before the HP is overwritten and the window is
				// closed.
				GameWorkData.Instance.isBattleDebugUse = true;
				enemyData.SetHP(inputNum.nNum);
				Exit();
			}
		}

		if ( name == "DebugABD" ) {
			if (BattleMain.Instance != null) {
				BattleMain.Instance.DebugSetSpecialEffect(enemyData);
			}
			Exit();
		}

		yield break;
	}

	public void OnPushButtonImmediate(string name) {
		// Swipe後1フレームを経由して次のSwipeされるとThrowExceptionErrorが起きる
		slideLock = 0.7f; // 連続操作防止のため、ボタンを押した際は少しの間Swipeを禁止する
	}

	public void OnSideSwipe(bool isRight) {
		// Swipes are dropped while the lock from a recent button press is running or when there is
		// nothing to page to; otherwise the parent pages and the flick sound plays.
		if (slideLock > 0.0f || parent.GetAliveEnemyCount() <= 1) {
			return;
		}
		parent.OnEnemyStatusSwipe(this, isRight);
		SoundManager.Instance.PlaySE(SE_ID.Global_Flick);
	}

	public void OnTap() {
		Exit();
	}

	/*--------------------------------------------------------------------*/
	protected override void OnExit()
	{
		// The parent is notified before WindowParent is closed through CloseDirect.
		parent.OnEnemyStatusClose();

		gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent);
		gameObject.CloseDirect( objWindowParent );
	}

	// 位置を直接変更
	public void Reposition(float x)
	{
		gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent);
		// Changes only the x of WindowParent and keeps y and z. It leaves swipeDir alone, so a
		// slide already under way goes on toward destX from the new x.
		objWindowParent.transform.localPosition = new Vector3(x, objWindowParent.transform.localPosition.y, objWindowParent.transform.localPosition.z);
	}

	// 指定位置まで移動開始
	public void SetMoveDestination(float x)
	{
		destX = x;

		gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent);

		float currentX = objWindowParent.transform.localPosition.x;

		// Direction depends on where WindowParent is now. Equal positions leave it idle, so a
		// window already at destX is neither moved nor destroyed.
		if ( currentX > destX )
		{
			swipeDir = MoveState.Left;
		}
		else if ( currentX < destX )
		{
			swipeDir = MoveState.Right;
		}
		else
		{
			swipeDir = MoveState.None;
		}
	}

	/*--------------------------------------------------------------------*/
	protected override void OnUpdate()
	{
		base.OnUpdate();
		if (slideLock > 0.0f) {
			slideLock -= GameMath.DeltaTime();
		}

        // 指定移動制御
		if ( swipeDir != MoveState.None )
		{
			gameObject.FindFromNameInChildWithCache("WindowParent", ref objWindowParent);

			// Slide speed in units per second. Example: from x 10 to destX 0 at 60 frames per
			// second, it moves about 0.83 per frame and arrives in 12 frames, with the last step
			// clamped to destX.
			const float fMoveSpeed = 50.0f;

			float x = 0.0f;
            switch ( swipeDir )
            {
            case MoveState.Right:
                x = objWindowParent.transform.localPosition.x + GameMath.DeltaTime() * fMoveSpeed;
                if ( x >= destX )
                {
                    x = destX;
                    swipeDir = MoveState.None;
                }
                objWindowParent.transform.localPosition = new Vector3( x, objWindowParent.transform.localPosition.y, objWindowParent.transform.localPosition.z );
                break;
            case MoveState.Left:
                x = objWindowParent.transform.localPosition.x - GameMath.DeltaTime() * fMoveSpeed;
                if ( x <= destX )
                {
                    x = destX;
                    swipeDir = MoveState.None;
                }
                objWindowParent.transform.localPosition = new Vector3( x, objWindowParent.transform.localPosition.y, objWindowParent.transform.localPosition.z );
                break;
            }

			// A destX of 0 is the resting spot; a window that finishes sliding to any other x is
			// destroyed at once.
			if ( swipeDir == MoveState.None && this.destX != 0.0f )
			{ // 画面外へ移動し終わったら破棄
				DestroyImmediate( gameObject ); 
			}
		}

	}
}
