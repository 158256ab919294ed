/*
 * Sets up a battle and its report as scenes for tests, built from blank parts instead of loaded
 * assets. Start has to run first: it seeds the reply server with a level-1 user and the battle
 * tables, creates the singletons the scenes read, and registers Battle and Result with EngineHost
 * under the scene names. It also lists the asset bundles those scenes ask for. When GameController
 * loads either scene, its builder creates a GameObject tree and fills the components' fields with
 * children, prefabs and placeholders. The helpers Text, Button, Cam, Piece and Frame build the
 * parts that repeat. Animations uses reflection to fill whatever prefab fields are still empty.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using static Start.Host;

// The battle's scenes as GameController loads them by name (GetSceneName): "BattleMain", the battle (BattleController
// and BattleMain with the board, the enemies, the background, the effects and the screen's parts), and "BattleResult1",
// the report (BattleReport_Main); the parts the start's main scene adds to TestUI's (the resource readers and the
// sprite corrector) and the bundles the readers fetch for TestBattle's battle. Art is blank; animations are SpriteStudio
// roots whose clips end at once.
public static class BattleScenes
{
	// TestBattle's tables (evaluated, with no points: a clear ranks E) with what the scenes read besides: the levels of the
	// user and the players, the player's own skill (the attack) that auto-play plans with, the music of a win and a loss.
	static Dictionary<string, ConstBaseData[]> Tables(int enemyHP)
	{
		// The tables built for enemyHP go through Evaluated with eight zeros. The lines below then
		// replace or add whole tables by key in the returned dictionary, so a key that is already
		// there is overwritten.
		Dictionary<string, ConstBaseData[]> rows = TestBattle.Evaluated(TestBattle.Tables(enemyHP), new int[8]);
		((ConstPlayerData)rows["PlayerData"][0]).nBasicSkillID = 1;
		// The user and player level tables each have a single row, id 1, that needs 100
		// experience.
		rows["SelfData"] = new ConstBaseData[] { new ConstSelfLevelData { id = 1, uExp = 100 } };
		rows["PlayerLevel"] = new ConstBaseData[] { new ConstPlayerLevel { id = 1, unExp = 100 } };
		// A win and a loss both point at file bgm02, which is the one music bundle Start
		// registers.
		rows["BGMResource"] = new ConstBaseData[] {
			new ConstBGMResource { id = (int)BGM_PACK_ID.Win, filename = "bgm02" }, new ConstBGMResource { id = (int)BGM_PACK_ID.GameOver, filename = "bgm02" } };
		return rows;
	}

	// Game data of a user of level 1 with 5 stones, the tables (an enemy of this HP), the readers, the sprite corrector,
	// the replay slots (none saved) and the scenes; the bundles the battle reads.
	public static ReplyServer Start(int enemyHP = 40)
	{
		// The user's fields go inside the outer braces, so the game data is a single JSON object
		// holding the self data with level 1 and 5 stones.
		ReplyServer server = Replies.Start("{" + Replies.Self("\"lv\":1,\"st\":5") + "}", Tables(enemyHP));
		CachedData.InitInstance();
		ClientUserData.CreateInstance();
		BattleReplayData.InitTempReplay(null);
		MainSceneResources();
		Sprites();
		// The chained assignment stores the new object in GameController's field and in the local.
		// DontDestroyOnLoad keeps it alive across scene loads, so the field still points at a live
		// object after BattleMain loads.
		GameObject fullScreen = GameController.Instance.objectFullScreenEffectParent = new GameObject("FullScreenEffect");
		UnityEngine.Object.DontDestroyOnLoad(fullScreen);
		CameraMain.Instance.objDummy = EngineHost.Prefab("Dummy");
		// Only the builder method is passed here; EngineHost calls it when a scene of that name is
		// loaded.
		EngineHost.RegisterScene("BattleMain", Battle);
		EngineHost.RegisterScene("BattleResult1", Result);
		// Each effect name becomes a bundle path holding a prefab of the same name. For example,
		// "pt_common" gives bundle "effect/pt/pt_common" containing "pt_common.prefab".
		foreach (string effect in new[] { "pt_common", "eff_p_0000", "eff_ui_high_levelmode", "eff_ui_demonicon", "eff_p_0069", "eff_p_0106", "eff_ui_formationline", "eff_ui_formationback" })
			server.Bundle("effect/pt/" + effect, effect + ".prefab");
		// The background bundle holds one texture and four mesh assets numbered 0 to 3; the enemy
		// bundle below follows the same pattern.
		server.Bundle("battlebg/battlebg_000", "stl_btl_background_000.bmp", "bgmesh_000_0.asset", "bgmesh_000_1.asset", "bgmesh_000_2.asset", "bgmesh_000_3.asset");
		server.Bundle("sound/bgm/bgm02", "bgm02_intro.ogg", "bgm02_loop.ogg");
		server.Bundle("face/stl_general_s_0000", "stl_general_s_0000.png");
		server.Bundle("face/stl_general_m_0000", "stl_general_m_0000.png");
		server.Bundle("enemy/enemy_0001_a", "stl_enemy_0001_a.bmp", "enemymesh_0001_a_00.asset", "enemymesh_0001_a_01.asset", "enemymesh_0001_a_02.asset", "enemymesh_0001_a_03.asset");
		return server;
	}

	/// <summary>
	/// Makes a child through Start.Host's Mesh and adds a KTUIDrawFontSetting for the text it
	/// draws.
	/// </summary>
	static GameObject Text(GameObject parent, string name)
	{
		GameObject go = Mesh(Child(parent, name));
		go.AddComponent<KTUIDrawFontSetting>();
		return go;
	}

	/// <summary>
	/// Returns the button component, so callers that need the object use .gameObject.
	/// </summary>
	static KTUIButton Button(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<KTUIButton>();
	}

	/// <summary>
	/// A child object that carries its own Camera.
	/// </summary>
	static GameObject Cam(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<Camera>();
		return go;
	}

	// Each prefab field of c's own class left unset as an animation (an array of them as 3), each art field as a blank.
	static void Animations(Component c)
	{
		// DeclaredOnly leaves fields inherited from base classes alone. Fields that already hold a
		// value are skipped, so arrays set beforehand, such as the overlay's six damage
		// animations, keep their length instead of becoming 3. Blank then runs on the same
		// component.
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			if (f.GetValue(c) != null) continue;
			else if (f.FieldType == typeof(GameObject)) f.SetValue(c, Anime(f.Name));
			else if (f.FieldType == typeof(GameObject[])) f.SetValue(c, new[] { Anime(f.Name), Anime(f.Name), Anime(f.Name) });
		Blank(c);
	}

	/// <summary>
	/// The prefab is named after the field it fills and has a child "Root" carrying the
	/// SpriteStudio parts root.
	/// </summary>
	static GameObject Anime(string name) { return EngineHost.Prefab(name, go => Child(go, "Root").AddComponent<Script_SpriteStudio_PartsRoot>()); }

	static void Battle()
	{
		GameObject root = new GameObject("BattleMain");
		root.AddComponent<Camera>();
		// BattleController gets an empty parentList, not a null one.
		root.AddComponent<BattleController>().parentList = new GameObject[0];
		BattleMain main = root.AddComponent<BattleMain>();

		// The enemies.
		GameObject enemies = Cam(root, "Enemy");
		EnemySet enemySet = main.enemySet = enemies.AddComponent<EnemySet>();
		enemySet.objEnemyPrefab = EngineHost.Prefab("Enemy", go =>
		{
			EnemyPiece piece = go.AddComponent<EnemyPiece>();
			GameObject mesh = Mesh(Child(go, "EnemyMesh"));
			mesh.AddComponent<EnemySpriteRenderer>();
			mesh.AddComponent<AnimationDamage>();
			piece.srShadow = Child(go, "Shadow").AddComponent<SpriteRenderer>();
			// The normal and boss HP bars use the same prefab.
			piece.objEnemyHPBar = piece.objEnemyHPBar_Boss = EngineHost.Prefab("EnemyHPBar", bar =>
			{
				EnemyHPBar hp = bar.AddComponent<EnemyHPBar>();
				hp.objHPBarParent = Child(bar, "Parent");
				hp.hpBar = Mesh(Child(hp.objHPBarParent, "Bar")).AddComponent<KTUIBar>();
				hp.objSpecialEffect = Child(bar, "SpecialEffect");
				hp.specialEffectRoot = hp.objSpecialEffect.AddComponent<BattleSpecialEffectDisp_Root>();
			});
		});
		enemySet.objParent = Child(enemies, "Parent");
		enemySet.objTelopCenter = Child(enemies, "TelopCenter");
		enemySet.objEffectCenter = Child(enemies, "EffectCenter");
		enemySet.fadeMesh = Mesh(Child(enemies, "Fade")).AddComponent<KTUIFadeMesh>();
		// Three line infos, matching the three lineCameraY entries given to the background.
		enemySet.lineInfo = new[] { new EnemySet_LineInfo(), new EnemySet_LineInfo(), new EnemySet_LineInfo() };
		enemySet.textureAttention = EngineHost.Placeholder<Texture2D>("Attention");
		enemySet.prefabLockonAnime = EngineHost.Prefab("Lockon", go => Animation(go));
		enemySet.prefabLockonAnimeRipple0 = EngineHost.Prefab("Ripple0");
		enemySet.prefabLockonAnimeRipple1 = EngineHost.Prefab("Ripple1");
		enemySet.prefabLockonAnimeRipple2 = EngineHost.Prefab("Ripple2");

		// The background.
		GameObject bg = Child(root, "Background");
		BattleBG background = main.scriptBG = bg.AddComponent<BattleBG>();
		background.parentObj = Child(bg, "Parent");
		// Each of the four layers gets a mesh object. Its MeshFilter goes in the mesh field, and
		// an EffectSwingTexture2 added to the same object goes in the matching render field.
		background.meshSky = Mesh(Child(background.parentObj, "Sky")).GetComponent<MeshFilter>();
		background.meshBGFar = Mesh(Child(background.parentObj, "Far")).GetComponent<MeshFilter>();
		background.meshBGNear = Mesh(Child(background.parentObj, "Near")).GetComponent<MeshFilter>();
		background.meshNormalBG = Mesh(Child(background.parentObj, "Normal")).GetComponent<MeshFilter>();
		background.renderSky = background.meshSky.gameObject.AddComponent<EffectSwingTexture2>();
		background.renderBGFar = background.meshBGFar.gameObject.AddComponent<EffectSwingTexture2>();
		background.renderBGNear = background.meshBGNear.gameObject.AddComponent<EffectSwingTexture2>();
		background.renderNormalBG = background.meshNormalBG.gameObject.AddComponent<EffectSwingTexture2>();
		background.lineCameraY = new float[3];

		// The board: a piece per cell, with its frame's parts.
		GameObject board = Cam(root, "Player");
		PlayerSet playerSet = main.playerSet = board.AddComponent<PlayerSet>();
		PlayerOverlayIcon overlay = main.playerOverlayIcon = board.AddComponent<PlayerOverlayIcon>();
		overlay.objIconParent = Child(board, "Icons");
		overlay.ssOverlayDamage = new GameObject[6];
		// These six are set before Animations runs, so it skips the array and they are not
		// replaced.
		for (int i = 0; i < overlay.ssOverlayDamage.Length; i++) overlay.ssOverlayDamage[i] = Anime("OverlayDamage" + i);
		Animations(overlay);
		playerSet.objPlayerParent = Child(board, "Players");
		// Nine cells named "Player" + x + y. With y as the outer loop they are made in the order
		// Player00, Player10, Player20, Player01 and so on; x=2, y=1 gives "Player21".
		for (int y = 0; y < 3; y++)
			for (int x = 0; x < 3; x++)
				Piece(Child(playerSet.objPlayerParent, "Player" + x + y));
		playerSet.spriteFrame = Blanks<Sprite>(3);
		// The frame prefab uses Piece as its builder, so the copy has the same parts as each cell.
		playerSet.objPlayerFrame = EngineHost.Prefab("PlayerFrame", Piece);
		Animations(playerSet);

		// The effects.
		GameObject effects = Cam(root, "Effect");
		BattleEffectManager effectManager = main.effectManager = effects.AddComponent<BattleEffectManager>();
		effectManager.objectEffectCenter = Child(effects, "EffectCenter");
		effectManager.objSkillEffectCenter = Child(effects, "SkillEffectCenter");
		// objBaseSprite and objBaseText are assigned after Animations, so these assignments win
		// over anything it filled in.
		Animations(effectManager);
		effectManager.objBaseSprite = EngineHost.Prefab("Sprite", go => go.AddComponent<SpriteRenderer>());
		effectManager.objBaseText = EngineHost.Prefab("Text", go => Mesh(go).AddComponent<KTUIDrawFontSetting>());
		// Seven number sets, each with ten blank sprites.
		effectManager.spriteNumbers = new EffectManager_Number[7];
		for (int i = 0; i < effectManager.spriteNumbers.Length; i++)
			effectManager.spriteNumbers[i] = new EffectManager_Number { numbers = Blanks<Sprite>(10) };
		// Both fields share one array of two blanks.
		effectManager.spriteRaceAttack = effectManager.spriteRaceDeffence = Blanks<Sprite>(2);

		// The screen's parts.
		GameObject ui = Cam(root, "UI");
		main.objectGUIRoot = ui;
		main.turnRemain = Child(ui, "Turn").AddComponent<Info_Turn>();
		main.turnRemain.objectNow = Text(main.turnRemain.gameObject, "Now");
		main.turnRemain.objectMax = Text(main.turnRemain.gameObject, "Max");
		main.playerRemain = Child(ui, "SubMember").AddComponent<Info_SubMember>();
		// The sub-member display reports to the board's PlayerSet.
		main.playerRemain.objReciever = playerSet;
		main.playerRemain.objectMember = new GameObject[0];
		GameObject limit = Child(ui, "LimitTime");
		Mesh(Child(limit, "SpriteBar")).AddComponent<KTUIBar>();
		main.limitTime = limit.AddComponent<BattleLimitTime>();
		main.buttonExec = Button(ui, "Decide");
		main.buttonPause = Button(ui, "Pause");
		main.objDisableColl = Child(ui, "DisableColl");
		main.objEnemyDamageLine = Child(ui, "EnemyDamageLine");
		main.objPlayingReplay = Child(ui, "PlayingReplay");
		main.objBattleNumTitle = Text(ui, "BattleNumTitle");
		main.objBattleNum = Text(ui, "BattleNum");
		main.objMoveNum = Text(ui, "MoveNum");
		main.objMoveNum.AddComponent<AnimationColorBlink>();
		main.objectDropParts = Child(ui, "DropParts");
		main.objectGetCardNum = Text(main.objectDropParts, "CardNum");
		main.objectGetItemNum = Text(main.objectDropParts, "ItemNum");
		main.objectGetShizukuNum = Text(main.objectDropParts, "ShizukuNum");
		// AutoOn and AutoOff are children of the Auto button, not of the UI root.
		main.btnAuto = Button(ui, "Auto").gameObject;
		main.btnAutoOn = Button(main.btnAuto, "AutoOn").gameObject;
		main.btnAutoOff = Button(main.btnAuto, "AutoOff").gameObject;
		main.objEraseAtWeaponUse = new GameObject[0];
		main.spriteBattleCounter = Blanks<Sprite>(10);
		main.spriteRaceIcon = Blanks<Sprite>(2);
		main.spriteBattleCounterSlash = EngineHost.Placeholder<Sprite>("Slash");
		// The round counter's telop (its clips, the loop held for its time) with the parts its figures go on.
		main.objectBattleCounter = EngineHost.Prefab("objectBattleCounter", go =>
		{
			// The round counter's figure parts are added under the "Root" child of the object that
			// Start.Host's Animation returns.
			GameObject parts = Animation(go).transform.Find("Root").gameObject;
			foreach (string part in new[] { "dummy_figure_molecule", "dummy_figure_slush", "dummy_figure_denominator" })
				Child(parts, part);
		});
		// Each name must be a public field of BattleMain. Otherwise GetField returns null and
		// SetValue throws a NullReferenceException.
		foreach (string telop in new[] { "objectFloorCounter", "objectRemainCounter", "objectBossAppearance", "objectBossAppearance2",
			"objectBossDestroy", "objectTurnStart", "objectBattleStart", "objectClearAnime", "objectWinAnime", "objectReachAnime", "objectNiohClearAnime",
			"objectLoseAnime", "objectRetreatAnime", "objectNiohRetreatAnime", "objectExpeditionClearAnime" })
			typeof(BattleMain).GetField(telop).SetValue(main, Anime(telop));
	}

	// A piece of the board (a cell, or the copy a move wraps round): its frame's parts and the dummy it is named by.
	static void Piece(GameObject cell)
	{
		// Every part except the dummy hangs under "Frame"; "Dummy" sits directly on the cell.
		GameObject frame = Child(cell, "Frame");
		frame.AddComponent<AnimationDamage>();
		KTUISpriteBar hp = Child(frame, "HPBar").AddComponent<KTUISpriteBar>();
		hp.bar = Child(hp.gameObject, "Bar");
		GameObject face = Child(frame, "Face");
		face.AddComponent<SpriteRenderer>();
		face.AddComponent<FaceIcon>();
		Child(frame, "JobIcon").AddComponent<SpriteRenderer>();
		Child(frame, "Weapon").AddComponent<SpriteRenderer>();
		Child(frame, "Frame_Normal").AddComponent<SpriteRenderer>();
		Child(frame, "ActionType").AddComponent<PlayerPieceActionType>();
		Child(frame, "SpecialEffect").AddComponent<BattleSpecialEffectDisp_Root>();
		Child(cell, "Dummy");
	}

	static void Result()
	{
		GameObject root = new GameObject("BattleResult1");
		root.AddComponent<Camera>();
		BattleResult1Main main = root.AddComponent<BattleResult1Main>();
		// The result scene is set to use no back overlay and an empty title.
		main.useBackOverlay = false;
		main.sceneTitle = string.Empty;
		GameObject go = Child(root, "BattleReport");
		BattleReport_Main report = go.AddComponent<BattleReport_Main>();
		GameObject evaluation = Child(go, "Evaluation");
		Child(evaluation, "Evaluation_Marker").AddComponent<SpriteRenderer>();
		Child(evaluation, "Evaluation_Bonus");
		Text(evaluation, "Evaluation_Param");
		GameObject user = Child(go, "UserExp");
		foreach (string text in new[] { "UserLevel_Param", "UserExp_Param", "UserExp_Param2" })
			Text(user, text);
		Mesh(Child(user, "UserExpBar")).AddComponent<KTUIBar>();
		GameObject players = Child(go, "PlayerExp");
		// Eight frames and experience bars, suffixed 1 to 8, are created with false as Child's
		// third argument.
		for (int i = 1; i <= 8; i++)
		{
			Frame(Child(players, "PlayerFrame_SN" + i, false));
			Mesh(Child(players, "PlayerExpBar" + i, false)).AddComponent<KTUIBar>();
		}
		Text(players, "PlayerExp_Param");
		Child(players, "PremiumExp", false);
		GameObject drop = Child(go, "Drop");
		Text(drop, "DropPlayerNum");
		Text(drop, "DropItemNum");
		// Both drop lists are list boxes built by TestParts.
		report.playerDropListUI = TestParts.ListBox(Child(drop, "Players"));
		report.itemDropListUI = TestParts.ListBox(Child(drop, "Items"));
		// The drop button exists but is deactivated.
		Button(drop, "Button_Drop").gameObject.SetActive(false);
		GameObject credit = Child(go, "Credit");
		Text(credit, "RewardCredit_Param");
		Child(credit, "PremiumCredit", false);
		Button(go, "Button_Shortcut");
		Button(go, "Button_Detail");
		Button(go, "Cancel");
		report.objSellSwitch = Child(go, "SellSwitchParts", false);
		report.switchSell = Child(report.objSellSwitch, "SellSwitch").AddComponent<KTUISwitchButton>();
		// The sell switch sends its messages to the report's own object, the one carrying
		// BattleReport_Main.
		report.switchSell.messageReciever = go;
		report.objSellParts = Child(go, "SellParts", false);
		Text(report.objSellParts, "Param_Credit");
		Text(report.objSellParts, "Param_EmployTicket");
		// The drop list item is assigned before the yes/no prefab is made, because the yes/no
		// builder reads report.playerDropListItem as its player button.
		report.playerDropListItem = EngineHost.Prefab("PlayerDrop", p => { Frame(p); p.AddComponent<KTUIButton>(); });
		report.prefabBattleRewardSelectYesNo = EngineHost.Prefab("BattleRewardSelectYesNo", p =>
		{
			BattleRewardSelectYesNo yesNo = p.AddComponent<BattleRewardSelectYesNo>();
			yesNo.UIList = TestParts.ListBox(p);
			yesNo.objUIListButtonPlayer = report.playerDropListItem;
			yesNo.objDecide = Button(p, "Decide").gameObject;
			yesNo.objCancel = Button(p, "Cancel").gameObject;
		});
		// The same reflection pattern as the battle's telops: each name must be a public field of
		// BattleReport_Main.
		foreach (string prefab in new[] { "PrefabEffect", "PrefabUserLevelupEffect", "PrefabPlayerLevelupEffect" })
			typeof(BattleReport_Main).GetField(prefab).SetValue(report, Anime(prefab));
		// All three sound fields share one placeholder clip.
		report.SE_Open = report.SE_Credit = report.SE_BattleBonus = EngineHost.Placeholder<AudioClip>("SE");
	}

	// A unit's face frame (PlayerFrameSN) with the parts its data and selection draw.
	static void Frame(GameObject go)
	{
		// The face gets both a SpriteRenderer and a FaceIcon, and the FaceIcon is kept in
		// scriptFace. The four DecRank children are created but stored in no field.
		PlayerFrameSN frame = go.AddComponent<PlayerFrameSN>();
		frame.objFace = Child(go, "Face");
		frame.objFace.AddComponent<SpriteRenderer>();
		frame.scriptFace = frame.objFace.AddComponent<FaceIcon>();
		frame.objJobIcon = Child(go, "JobIcon");
		frame.objJobIcon.AddComponent<SpriteRenderer>();
		frame.objRock = Child(go, "Rock");
		for (int i = 1; i <= 4; i++) Child(go, "DecRank" + i);
		frame.objSelected = Child(go, "Selected");
		frame.objSelected.AddComponent<SpriteRenderer>();
		frame.objSelectedText = Text(go, "SelectedText");
		frame.objDisabler = Child(go, "Disabler");
		frame.objDisabler.AddComponent<SpriteRenderer>();
		frame.objDisableText = Text(go, "DisableText");
	}
}
