/*
 * Plays the result scene for a player-strengthening operation and picks one of six flows
 * (Training, Succession, ClassChange, Enlighten, Reiso, Promote) from
 * GameWorkData.Instance.trainingWorkData.type. OnStart starts LoadResource, which preloads face
 * resources and then starts PlayAnimation to set up the type's BGM, halo effect and animation
 * component. OnUpdate then moves through a per-type state machine by polling the shared
 * animationStatus, the fTime timer and each result panel's bEnd flag. PlayerResultEffect shows the
 * result banner and plays its sound, a Create*Frame method opens the matching panel, and
 * CreateTapHere marks that a tap is awaited. OnMouseEvent_MouseDown skips animations,
 * fast-forwards the training panel and, after the tap prompt, moves to State_End, where the type's
 * GameController reply is sent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrainingAnimationMain : SceneMainBase
{
	/// <summary>
	/// Carries the animation component for the current type; PlayAnimation, OnUpdate and the skip
	/// handler fetch TrainingAnimation, SuccessionAnimation, ReisoAnimation or PromoteAnimation
	/// from it with GetComponent.
	/// </summary>
	public GameObject objTrainingAnimation;

	/// <summary>
	/// Result banner prefabs chosen by PlayerResultEffect from the result value; Reiso has no
	/// banner of its own and reuses prefabAnimationResultSuccess.
	/// </summary>
	public GameObject prefabAnimationResultFailer;
	public GameObject prefabAnimationResultSuccess;
	public GameObject prefabAnimationResultGreatSuccess;
	public GameObject prefabAnimationResultClassChange;
	public GameObject prefabAnimationResultEnlighten;
	public GameObject prefabAnimationResultHighEnlighten;
	public GameObject prefabAnimationResultPromote;
	public GameObject prefabAnimationResultPromoteBig;
	/// <summary>
	/// Instantiated by CreatePlayerFace, which expects PlayerFace, KTUIButton and MouseCollider
	/// components on it.
	/// </summary>
	public GameObject prefabPlayerFace;

	public Sprite spriteWhite;

	/// <summary>
	/// Despite the name, holds whatever banner PlayerResultEffect created, failure included;
	/// OnUpdate's State_EffectResult waits for it to be non-null, times it, then sets
	/// m_isAutoLoopFinish on it.
	/// </summary>
	public EffectSpriteStudio effectAnimationResultSuccess;

	/// <summary>
	/// Every PlayerFace made by CreatePlayerFace is appended here for WaitDataRead to poll; entries
	/// are never removed.
	/// </summary>
	ArrayList playerFaceArray = new ArrayList();

	/// <summary>
	/// Status of the type's main animation. PlayAnimation clears it and sets it only for Training,
	/// Succession, Reiso and Promote, so for ClassChange and Enlighten it stays null, which makes
	/// OnUpdate fall back to a timer and disables the tap-to-skip branch.
	/// </summary>
	public AnimationStatus animationStatus;
	
	public GameObject PrefabLevelUpEffect;

	public GameObject prefabTrainingPlayerFrame;
	/// <summary>
	/// The success and failure panels for Succession both end up in objSuccessionResultFrame, and
	/// only one is ever built because each creator checks that field for null.
	/// </summary>
	public GameObject prefabSuccessionResultFrame = null;
	public GameObject prefabSuccessionFailureFrame = null;

	public GameObject prefabClassChangeResultFrame = null;
	public GameObject prefabEnlightenResultFrame = null;
	public GameObject prefabTapHere;

	public GameObject prefabHighEnlightResultTitle;
	/// <summary>
	/// PlayAnimation requires a SetSortingLayer component here and sets its order in layer to -1
	/// with isChild enabled.
	/// </summary>
	public GameObject objBG;

	/// <summary>
	/// Eff_UI_Halo instance that PlayerResultEffect creates for any non-failure result, placed at
	/// local z 100.
	/// </summary>
	private GameObject objHaloEffect;

	/// <summary>
	/// Shared by the Training and Reiso flows; both creators build the same prefab, and their null
	/// check allows at most one panel per scene.
	/// </summary>
	private GameObject objTrainingPlayerFrame;
	private GameObject objSuccessionResultFrame;
	private GameObject objClassChangeResultFrame;
	private GameObject objEnlightenResultFrame;
	private GameObject objTapHere;

	/// <summary>
	/// States run in declared order except that State_Loading is overwritten with State_Effect in
	/// the same OnStart call for every known type, and only Training, Reiso and Promote pass
	/// through State_Result.
	/// </summary>
	private enum State_Training
	{
		State_None,
		State_Loading,
		State_Effect,
		State_EffectResult,
		State_Doing,
		State_Result,
		State_ResultWait,
		State_End
	}
	State_Training state;

	/// <summary>
	/// One-shot latch so the level-up banner, sound and eff_p_0060 play only once while the
	/// Training panel reports bLevelUp.
	/// </summary>
	bool bEffectLevelupDone = false;

	/// <summary>
	/// One timer shared by all states; AddTime advances it, and most timed transitions reset it to
	/// zero, though some leave it running (see OnUpdate).
	/// </summary>
	float fTime;

	/// <summary>
	/// When assigned, PlayerResultEffect clones this into the class-change banner's txt_success and
	/// txt_success_1 slots.
	/// </summary>
	public Sprite spriteClassChange;

	public GameObject PrefabGacyaBgColorSilver = null;
	public GameObject PrefabGacyaBgColorGold = null;
	/// <summary>
	/// Promote-only background; PlayAnimation builds it hidden and OnUpdate shows it once
	/// State_EffectResult is reached.
	/// </summary>
	private GameObject objectGacyaBgColorResult = null;

	/// <summary>
	/// Without work data the state stays State_None and no coroutine starts. Otherwise
	/// State_Loading lasts only a moment: after the loader starts, every recognised type moves to
	/// State_Effect in this same call. OnUpdate's Effect state therefore polls before any animation
	/// exists and depends on its null checks on animationStatus or on its timer.
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();
		MouseCollider collider = gameObject.AddComponent<MouseCollider>();
		collider.hitPlane = MouseCollider.HitPlane.DisablePlane;

		if (GameWorkData.Instance != null && GameWorkData.Instance.trainingWorkData != null)
		{
			state = State_Training.State_Loading;
			StartCoroutine(LoadResource());
			MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);

			// Every branch sets the same state; the chain only matters for a type outside these
			// six, which keeps State_Loading and matches no OnUpdate branch.
			if (GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.Training)
			{
				state = State_Training.State_Effect;
			}
			else if (GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.Succession)
			{
				state = State_Training.State_Effect;
			}
			else if (GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.ClassChange)
			{
				state = State_Training.State_Effect;
			}
			else if (GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.Enlighten)
			{
				state = State_Training.State_Effect;
			}
			else if (GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.Reiso)
			{
				state = State_Training.State_Effect;
			}
			else if (GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.Promote)
			{
				state = State_Training.State_Effect;
			}
		}
	}

	/// <summary>
	/// Queues the trained player's face under the key PlayerFace and each non-null food player's
	/// face under PlayerFace plus its index, so foodPlayer = {a, null, c} gives PlayerFace0 and
	/// PlayerFace2. The loaded resources are not read back here; the wait only delays PlayAnimation
	/// until every queued read ends. When all reads are already finished, PlayAnimation starts in
	/// the same frame.
	/// </summary>
	IEnumerator LoadResource()
	{
		GameWorkData.TrainingWorkData workData = GameWorkData.Instance.trainingWorkData;

		ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();

		multiAsync.Add("PlayerFace", FaceReader.Instance.Get(workData.playerTraining.nFaceID));
		if (workData.foodPlayer != null)
		{
			for (int loop = 0; loop < workData.foodPlayer.Length; ++loop)
			{
				if (workData.foodPlayer[loop] != null)
				{
					multiAsync.Add("PlayerFace" + loop, FaceReader.Instance.Get(workData.foodPlayer[loop].nFaceID));
				}
			}
		}

		// The sword-fight sound is preloaded but not included in the wait below.
		SoundManager.Instance.PreLoadSE(SE_ID.SwordFight);


		if (multiAsync.isFinish == false)
		{
			yield return StartCoroutine(multiAsync.WaitForReadEnd());
		}

		StartCoroutine(PlayAnimation());
	}

	/// <summary>
	/// Each branch starts the temporary BGM under the key Training, waits for it to begin, then
	/// starts the eff_p_0067 halo at local z 20 without waiting for it. Training, Succession and
	/// Reiso then configure their animation component, while ClassChange and Enlighten only assign
	/// the target face. The isFinish loops only keep this coroutine alive; OnUpdate reads the same
	/// status to advance, so nothing follows them here.
	/// </summary>
	IEnumerator PlayAnimation()
	{
		GameWorkData.TrainingWorkData workData = GameWorkData.Instance.trainingWorkData;
		SetSortingLayer setSortingLayer = objBG.GetComponent<SetSortingLayer>();
		setSortingLayer.OrderInLayer = -1;
		setSortingLayer.isChild = true;

		// Cleared so that until the animation is built, OnUpdate's Effect state and the skip
		// handler see null and wait.
		animationStatus = null;
		if (workData.type == GameWorkData.TrainingWorkData.Type.Training)
		{
			//修行、BGM
			SoundManager.Instance.PlayTempBGM("Training", BGM_PACK_ID.Training);
			yield return StartCoroutine(SoundManager.Instance.WaitBGMStart(BGM_PACK_ID.Training));

			//HaloEffect
			StartCoroutine(CreateEffect("eff_p_0067", new Vector3(0, 0, 20)));
			TrainingAnimation animation = objTrainingAnimation.GetComponent<TrainingAnimation>();
			animation.targetPlayer = workData.playerTraining;
			animation.foodPlayer = workData.foodPlayer;
			// Only GreatSuccess selects the big version; Success and Failer both pass false.
			animation.isBigSuccess = (workData.result == GameWorkData.TrainingWorkData.Result.GreatSuccess);
			animation.CreateAnimation();
			animationStatus = animation.GetStatus();

			while (animationStatus.isFinish == false)
			{
				yield return null;
			}
		}
		else if (workData.type == GameWorkData.TrainingWorkData.Type.Succession)
		{
			//継承、BGM
			SoundManager.Instance.PlayTempBGM("Training", BGM_PACK_ID.Succession);
			yield return StartCoroutine(SoundManager.Instance.WaitBGMStart(BGM_PACK_ID.Succession));

			//HaloEffect
			StartCoroutine(CreateEffect("eff_p_0067", new Vector3(0, 0, 20)));
			SuccessionAnimation animation = objTrainingAnimation.GetComponent<SuccessionAnimation>();
			animation.targetPlayer = workData.playerTraining;
			animation.foodPlayer = workData.foodPlayer;
			// Any result other than Success, Failer included, counts as not successful here.
			animation.isSuccess = (workData.result == GameWorkData.TrainingWorkData.Result.Success);
			animation.CreateAnimation();
			animationStatus = animation.GetStatus();

			while (animationStatus.isFinish == false)
			{
				yield return null;
			}
		}
		else if (workData.type == GameWorkData.TrainingWorkData.Type.ClassChange)
		{
			//ﾄｸﾞｧｲ、BGM
			SoundManager.Instance.PlayTempBGM("Training", BGM_PACK_ID.Training);
			yield return StartCoroutine(SoundManager.Instance.WaitBGMStart(BGM_PACK_ID.Training));

			// TargetFace is looked up by name each time, so the scene's children must contain it
			// for ClassChange, Enlighten, Reiso and Promote.
			gameObject.FindFromNameInChild("TargetFace").
				GetComponent<PlayerFace>().playerData = workData.playerTraining;

			//HaloEffect
			StartCoroutine(CreateEffect("eff_p_0067", new Vector3(0, 0, 20)));
		}
		else if (workData.type == GameWorkData.TrainingWorkData.Type.Enlighten)
		{
			//modogoki、BGM
			SoundManager.Instance.PlayTempBGM("Training", BGM_PACK_ID.Training);
			yield return StartCoroutine(SoundManager.Instance.WaitBGMStart(BGM_PACK_ID.Training));

			gameObject.FindFromNameInChild("TargetFace").
				GetComponent<PlayerFace>().playerData = workData.playerTraining;

			//HaloEffect
			StartCoroutine(CreateEffect("eff_p_0067", new Vector3(0, 0, 20)));
		}
		else if (workData.type == GameWorkData.TrainingWorkData.Type.Reiso)
		{
			//霊草、BGM
			SoundManager.Instance.PlayTempBGM("Training", BGM_PACK_ID.Training);
			yield return StartCoroutine(SoundManager.Instance.WaitBGMStart(BGM_PACK_ID.Training));

			//HaloEffect
			StartCoroutine(CreateEffect("eff_p_0067", new Vector3(0, 0, 20)));
			gameObject.FindFromNameInChild("TargetFace").
				GetComponent<PlayerFace>().playerData = workData.playerTraining;
			ReisoAnimation animation = objTrainingAnimation.GetComponent<ReisoAnimation>();
			animation.targetPlayer = workData.playerTraining;
			animation.CreateAnimation();
			animationStatus = animation.GetStatus();

			while (animationStatus.isFinish == false)
			{
				yield return null;
			}

		}
		else if (workData.type == GameWorkData.TrainingWorkData.Type.Promote)
		{
			//超成長、BGM
			SoundManager.Instance.PlayTempBGM("Training", BGM_PACK_ID.Training);
			yield return StartCoroutine(SoundManager.Instance.WaitBGMStart(BGM_PACK_ID.Training));

			// Promote shows promoteResultPlayer rather than playerTraining and hides the face
			// until State_EffectResult turns it back on after the promote animation.
			gameObject.FindFromNameInChild("TargetFace").
				GetComponent<PlayerFace>().playerData = workData.promoteResultPlayer;
			gameObject.FindFromNameInChild("TargetFace").SetActive(false);

			// PromoteBig picks the gold background and anything else picks silver. The object is
			// built only once, parented at local z 100, placed on the Default layer at order -5
			// (below the -1 given to objBG), and kept hidden until OnUpdate shows it.
			bool is_promote_big = GameWorkData.Instance.trainingWorkData.result == GameWorkData.TrainingWorkData.Result.PromoteBig;
			if(objectGacyaBgColorResult == null)
			{
				objectGacyaBgColorResult = GameObject.Instantiate ((is_promote_big == false ) ? PrefabGacyaBgColorSilver : PrefabGacyaBgColorGold) as GameObject;
				objectGacyaBgColorResult.transform.parent		= this.transform;
				objectGacyaBgColorResult.transform.localPosition = new Vector3( 0 , 0 , 100 );

				// レイヤー最背面へ
				SetSortingLayer setSortingLayerResult = objectGacyaBgColorResult.AddComponent< SetSortingLayer >();
				setSortingLayerResult.SortingLayer	= "Default";
				setSortingLayerResult.OrderInLayer	= -5;
				objectGacyaBgColorResult.SetActive( false );
			}
			

			// No player fields are set on PromoteAnimation before CreateAnimation, unlike the
			// other animated types.
			PromoteAnimation animation = objTrainingAnimation.GetComponent<PromoteAnimation>();
			animation.CreateAnimation();
			animationStatus = animation.GetStatus();

			while (animationStatus.isFinish == false)
			{
				yield return null;
			}

		}
	}

	/// <summary>
	/// Picks the banner from the result value and creates it before the first yield, so
	/// effectAnimationResultSuccess is already set when StartCoroutine returns to OnUpdate or the
	/// skip handler. For a result outside the listed cases, prefabResult stays null, the coroutine
	/// ends at once, and OnUpdate's State_EffectResult keeps waiting while the field is null.
	/// Otherwise the coroutine ends only when the banner's status reports its end.
	/// </summary>
	IEnumerator PlayerResultEffect()
	{
		GameObject prefabResult = null;
		switch(GameWorkData.Instance.trainingWorkData.result)
		{
		case GameWorkData.TrainingWorkData.Result.Failer:		prefabResult = prefabAnimationResultFailer;	break;
		case GameWorkData.TrainingWorkData.Result.Success:		prefabResult = prefabAnimationResultSuccess;	break;
		case GameWorkData.TrainingWorkData.Result.GreatSuccess:	prefabResult = prefabAnimationResultGreatSuccess;	break;
		case GameWorkData.TrainingWorkData.Result.ClassChange:	prefabResult = prefabAnimationResultClassChange;	break;
		case GameWorkData.TrainingWorkData.Result.Enlighten:	prefabResult = prefabAnimationResultEnlighten;	break;
		case GameWorkData.TrainingWorkData.Result.HighEnlighten:prefabResult = prefabAnimationResultHighEnlighten;	break;
		case GameWorkData.TrainingWorkData.Result.Reiso:		prefabResult = prefabAnimationResultSuccess;	break;
		case GameWorkData.TrainingWorkData.Result.Promote:		prefabResult = prefabAnimationResultPromote;	break;
		case GameWorkData.TrainingWorkData.Result.PromoteBig:	prefabResult = prefabAnimationResultPromoteBig;	break;
		}

		if(prefabResult != null)
		{
			effectAnimationResultSuccess = CreateAnimation(prefabResult,new Vector3(0,3,10));
			effectAnimationResultSuccess.nSortingLayerOffset = 30;

			// Failures get neither the eff_p_0058 burst at z 11 nor the Eff_UI_Halo behind at z
			// 100. For other results, the sound below is delayed until Eff_UI_Halo has loaded.
			if(GameWorkData.Instance.trainingWorkData.result != GameWorkData.TrainingWorkData.Result.Failer)
			{
				StartCoroutine(CreateEffect("eff_p_0058", new Vector3(0,0,11)));
				ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();
				multiAsync.Add("Effect" , SpriteEffectReader.Instance.Get("Eff_UI_Halo"));
			
				if(multiAsync.isFinish == false)
				{
					yield return StartCoroutine(multiAsync.WaitForReadEnd());
				}
			
				GameObject effectResource = multiAsync.GetResource("Effect") as GameObject;
				if(effectResource != null)
				{
					objHaloEffect = GameObject.Instantiate(effectResource) as GameObject;
					objHaloEffect.ToChildObject(gameObject);
					objHaloEffect.transform.localPosition = new Vector3(0,0,100);
				}
			}

			// A successful Succession and every ClassChange, Enlighten, HighEnlighten, Reiso,
			// Promote or PromoteBig result share the great-success sound. A plain Success from
			// another type plays the success sound, GreatSuccess plays the great-success sound,
			// and anything else, Failer included, plays the failure sound.
			if((GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.Succession && GameWorkData.Instance.trainingWorkData.result == GameWorkData.TrainingWorkData.Result.Success) ||
				GameWorkData.Instance.trainingWorkData.result == GameWorkData.TrainingWorkData.Result.ClassChange ||
				GameWorkData.Instance.trainingWorkData.result == GameWorkData.TrainingWorkData.Result.Enlighten ||
				GameWorkData.Instance.trainingWorkData.result == GameWorkData.TrainingWorkData.Result.HighEnlighten ||
				GameWorkData.Instance.trainingWorkData.result == GameWorkData.TrainingWorkData.Result.Reiso ||
				GameWorkData.Instance.trainingWorkData.result == GameWorkData.TrainingWorkData.Result.Promote ||
				GameWorkData.Instance.trainingWorkData.result == GameWorkData.TrainingWorkData.Result.PromoteBig)
			{
				SoundManager.Instance.PlaySE(SE_ID.GreatSuccess);
			}
			else if(GameWorkData.Instance.trainingWorkData.result == GameWorkData.TrainingWorkData.Result.Success)
			{
				SoundManager.Instance.PlaySE(SE_ID.Success);
			}
			else if(GameWorkData.Instance.trainingWorkData.result == GameWorkData.TrainingWorkData.Result.GreatSuccess)
			{
				SoundManager.Instance.PlaySE(SE_ID.GreatSuccess);
			}
			else
			{
				SoundManager.Instance.PlaySE(SE_ID.Failure);
			}

			// The class-change banner gets two copies of spriteClassChange attached to its
			// txt_success and txt_success_1 nodes; when the sprite is unassigned, the banner plays
			// unchanged.
			if(GameWorkData.Instance.trainingWorkData.result == GameWorkData.TrainingWorkData.Result.ClassChange &&
				spriteClassChange != null)
			{
				effectAnimationResultSuccess.Add(
					new EffectSpriteStudio.AddObject("txt_success" , spriteClassChange.CreateGameObject("ClassChange")));
				effectAnimationResultSuccess.Add(
					new EffectSpriteStudio.AddObject("txt_success_1" , spriteClassChange.CreateGameObject("ClassChange")));
			}

			// Ties the coroutine's end to the banner's status; OnUpdate sets m_isAutoLoopFinish on
			// that banner after two seconds in State_EffectResult.
			AnimationStatus statusResult = effectAnimationResultSuccess.GetStatus();
			yield return StartCoroutine(statusResult.WaitEnd());
		}
	}

	/// <summary>
	/// Instantiates the prefab as a child of this object, scales it to 0.01 in x and y, and
	/// attaches a new EffectSpriteStudio that is returned. Callers set nSortingLayerOffset
	/// afterwards; it is used for the result banners and the level-up banner.
	/// </summary>
	EffectSpriteStudio CreateAnimation(GameObject prefab,Vector3 pos)
	{
		GameObject obj = GameObject.Instantiate(prefab) as GameObject;
		obj.ToChildObject(gameObject);
		obj.transform.localPosition = pos;
		obj.transform.localScale = new Vector3(0.01f,0.01f,1);

		//Animation
		EffectSpriteStudio effect = obj.AddComponent<EffectSpriteStudio>();
		return effect;
	}

	/// <summary>
	/// Loads a sprite effect by ID, optionally waits delay seconds after loading, and spawns it as
	/// a child at pos. The instance is not kept in any field, and a missing resource spawns
	/// nothing. No caller in this class passes a delay.
	/// </summary>
	IEnumerator CreateEffect(string effectID,Vector3 pos,float delay = 0.0f)
	{
		ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();
		multiAsync.Add("Effect" , SpriteEffectReader.Instance.Get(effectID));
		
		if(multiAsync.isFinish == false)
		{
			yield return StartCoroutine(multiAsync.WaitForReadEnd());
		}

		if(delay > 0.0f)
		{
			yield return StartCoroutine(GameFuncs.WaitForSeconds(delay));
		}

		GameObject effectResource = multiAsync.GetResource("Effect") as GameObject;
		if(effectResource != null)
		{
			GameObject objHaloTrainingEffect = GameObject.Instantiate(effectResource) as GameObject;
			objHaloTrainingEffect.ToChildObject(gameObject);
			objHaloTrainingEffect.transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Finishes once every PlayerFace in playerFaceArray reports isFinish. Each pass scans from the
	/// start, and at the first unfinished face it yields one frame and rescans. With three faces
	/// where only the second is loading, faces one and two are checked each frame until the second
	/// finishes. An empty list completes without yielding.
	/// </summary>
	IEnumerator WaitDataRead()
	{
		bool isFinish;
		do{
			isFinish = true;
			for(int loop = 0; loop < playerFaceArray.Count; ++loop)
			{
				if((playerFaceArray[loop] as PlayerFace).isFinish() == false)
				{
					isFinish = false;
					yield return null;
					break;
				}
			}
		}while(isFinish == false);
	}

	/// <summary>
	/// Builds an unparented face for playerData, turns off the button's press flash, sets the
	/// collider size to (1, 1), and records the face in playerFaceArray for WaitDataRead; the
	/// caller handles placement.
	/// </summary>
	PlayerFace CreatePlayerFace(PlayerData playerData)
	{
		GameObject objPlayerFace = GameObject.Instantiate(prefabPlayerFace) as GameObject;
		objPlayerFace.transform.localPosition = Vector3.zero;
		PlayerFace playerFace = objPlayerFace.GetComponent<PlayerFace>();
		playerFace.playerData = playerData;
		KTUIButton button = objPlayerFace.GetComponent<KTUIButton>();
		MouseCollider collider = objPlayerFace.GetComponent<MouseCollider>();
		button.isFlashOnPush = false;
		collider.size = Vector2.one;

		playerFaceArray.Add(playerFace);
		return playerFace;
	}

	/// <summary>
	/// Runs the current type's state machine every frame. The common path is Effect, then
	/// EffectResult (banner shown for two seconds), then optionally Result (half-second pause),
	/// then Doing (panel runs until its bEnd flag), then ResultWait (tap prompt, left through
	/// OnMouseEvent_MouseDown), then End. State_End has no exit, so the BGM stop and the
	/// GameController reply run again on every later update while the state stays there.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();

		if(GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.Training)
		{
			switch (state)
			{
				case State_Training.State_Effect:
					// A tap can reach the result first through OnMouseEvent_MouseDown; that moves
					// the state on, so this check does not start a second result effect.
					if(animationStatus != null && animationStatus.isFinish)
					{
						StartCoroutine(PlayerResultEffect());
						state = State_Training.State_EffectResult;
					}
					break;

				case State_Training.State_EffectResult:
					// PlayerResultEffect sets the banner before its first yield, so this is
					// normally true on the next update; fTime is still zero here because
					// Training's Effect state never adds to it.
					if(effectAnimationResultSuccess != null)
					{
						AddTime();
						if(fTime >= 2.0f)
						{
							effectAnimationResultSuccess.m_isAutoLoopFinish = true;
							fTime = 0.0f;
							state = State_Training.State_Result;
						}
					}
					break;

				// Half a second after the banner is released, the level and experience panel
				// opens.
				case State_Training.State_Result:
					AddTime();
					if(fTime > 0.5f)
					{
						CreateTrainingPlayerFrame();
						state = State_Training.State_Doing;
						fTime = 0.0f;
					}
					break;

				case State_Training.State_Doing:
					// Re-parents the panel every frame in Doing, although
					// CreateTrainingPlayerFrame already parented it once.
					objTrainingPlayerFrame.transform.parent = transform;
					TrainingPlayerFrame trainingPlayerFrame = objTrainingPlayerFrame.GetComponent<TrainingPlayerFrame>();
					// bEnd and the level-up check are read in the same frame, so a panel that ends
					// and levels up together still gets the level-up effect before ResultWait
					// stops these checks.
					if(trainingPlayerFrame.bEnd == true)
					{
						CreateTapHere();
						state = State_Training.State_ResultWait;
					}
					if(!bEffectLevelupDone)
					{
						// bLevelUp is only read during Doing; the latch limits the level-up
						// banner, the eff_p_0060 effect at z 1 and the sound to a single play.
						if(trainingPlayerFrame.bLevelUp == true)
						{
							EffectSpriteStudio effectAnimationResultLevelup = CreateAnimation (PrefabLevelUpEffect, new Vector3 (0, 3, 10)); 
							effectAnimationResultLevelup.nSortingLayerOffset = 30;
							bEffectLevelupDone = true;
							StartCoroutine(CreateEffect("eff_p_0060", new Vector3(0,0,1)));

							SoundManager.Instance.PlaySE(SE_ID.LevelUp);
						}
					}
					break;

				case State_Training.State_ResultWait:
					break;

				case State_Training.State_End:
					// Stops the BGM that PlayAnimation started under the key Training before
					// handing control back.
					SoundManager.Instance.StopTempBGM("Training");
					GameController.Instance.SceneReply_TrainingEffectFinish();
					break;
			}
		}
		else if(GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.Succession)
		{
			switch (state)
			{
				case State_Training.State_Effect:
					if(animationStatus != null && animationStatus.isFinish)
					{
						StartCoroutine(PlayerResultEffect());
						state = State_Training.State_EffectResult;
					}
					break;

				case State_Training.State_EffectResult:
					if(effectAnimationResultSuccess != null)
					{
						AddTime();
						if(fTime >= 2.0f)
						{
							effectAnimationResultSuccess.m_isAutoLoopFinish = true;
							// After the two-second banner, Succession skips State_Result and opens
							// either the new-passive panel or, for Failer, the credit and
							// employ-ticket panel. fTime is not reset because no later Succession
							// state reads it.
							if(GameWorkData.Instance.trainingWorkData.result != GameWorkData.TrainingWorkData.Result.Failer)
							{
								CreateSuccessionResultFrame();
								state = State_Training.State_Doing;
							}
							else
							{
								CreateSuccessionFailureFrame();
								state = State_Training.State_Doing;
							}

						}
					}
					break;

				case State_Training.State_Doing:
					// Both panels live in objSuccessionResultFrame, so the component type read
					// here must match the one chosen by result in State_EffectResult.
					if(GameWorkData.Instance.trainingWorkData.result != GameWorkData.TrainingWorkData.Result.Failer)	// 成功
					{
						SuccessionResultFrame successionResultFrame = objSuccessionResultFrame.GetComponent<SuccessionResultFrame>();
						if(successionResultFrame.bEnd == true)
						{
							CreateTapHere();
							state = State_Training.State_ResultWait;
						}
					}
					else
					{
						SuccessionFailureFrame successionFailureFrame = objSuccessionResultFrame.GetComponent<SuccessionFailureFrame>();
						if(successionFailureFrame.bEnd == true)
						{
							CreateTapHere();
							state = State_Training.State_ResultWait;
						}
					}
					break;

				case State_Training.State_ResultWait:
					break;

				case State_Training.State_End:
					SoundManager.Instance.StopTempBGM("Training");
					GameController.Instance.SceneReply_SuccessionEffectFinish();
					break;
			}
		}
		else if(GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.ClassChange)
		{
			switch (state)
			{
				case State_Training.State_Effect:
						// ClassChange has no animation to wait on, so the banner appears two
						// seconds after the first update. That timer starts in State_Effect from
						// OnStart and can run while PlayAnimation is still waiting for the BGM.
						AddTime();
						if(fTime >= 2.0f)
						{
							fTime = 0.0f;
							StartCoroutine(PlayerResultEffect());
							state = State_Training.State_EffectResult;
						}
					break;

				case State_Training.State_EffectResult:
					if(effectAnimationResultSuccess != null)
					{
						// fTime was reset when leaving Effect, so this is a second, separate
						// two-second wait before the class change panel opens.
						AddTime();
						if(fTime >= 2.0f)
						{
							effectAnimationResultSuccess.m_isAutoLoopFinish = true;
							CreateClassChangeResultFrame();
							state = State_Training.State_Doing;
						}
					}
					break;

				case State_Training.State_Doing:
					ClassChangeResultFrame classChangeResultFrame = objClassChangeResultFrame.GetComponent<ClassChangeResultFrame>();
					if(classChangeResultFrame.bEnd == true)
					{
						CreateTapHere();
						state = State_Training.State_ResultWait;
					}
					break;

				case State_Training.State_ResultWait:
					break;

				case State_Training.State_End:
					SoundManager.Instance.StopTempBGM("Training");
					GameController.Instance.SceneReply_ClassChangeEffectFinish();
					break;
			}
		}
		else if(GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.Enlighten)
		{
			switch (state)
			{
				case State_Training.State_Effect:
						// Same two-stage timing as ClassChange: two seconds to the banner, then
						// two more to the panel comparing stats, cost, enlighten value and
						// passives.
						AddTime();
						if(fTime >= 2.0f)
						{
							fTime = 0.0f;
							StartCoroutine(PlayerResultEffect());
							state = State_Training.State_EffectResult;
						}
					break;

				case State_Training.State_EffectResult:
					if(effectAnimationResultSuccess != null)
					{
						AddTime();
						if(fTime >= 2.0f)
						{
							effectAnimationResultSuccess.m_isAutoLoopFinish = true;
							CreateEnlightenResultFrame();
							state = State_Training.State_Doing;
						}
					}
					break;

				case State_Training.State_Doing:
					EnlightenResultFrame enlightenResultFrame = objEnlightenResultFrame.GetComponent<EnlightenResultFrame>();
					if(enlightenResultFrame.bEnd == true)
					{
						CreateTapHere();
						state = State_Training.State_ResultWait;
					}
					break;

				case State_Training.State_ResultWait:
					break;

				case State_Training.State_End:
					SoundManager.Instance.StopTempBGM("Training");
					GameController.Instance.SceneReply_EnlightenEffectFinish();
					break;
			}
		}
		else if(GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.Reiso)
		{
			switch (state)
			{
				case State_Training.State_Effect:
					// Reiso follows the Training sequence, but its panel also carries before and
					// after stats, and it has no level-up effect and no tap-to-fast-forward.
					if(animationStatus != null && animationStatus.isFinish)
					{
						StartCoroutine(PlayerResultEffect());
						state = State_Training.State_EffectResult;
					}
					break;

				case State_Training.State_EffectResult:
					if(effectAnimationResultSuccess != null)
					{
						AddTime();
						if(fTime >= 2.0f)
						{
							effectAnimationResultSuccess.m_isAutoLoopFinish = true;
							fTime = 0.0f;
							state = State_Training.State_Result;
						}
					}
					break;

				case State_Training.State_Result:
					AddTime();
					if(fTime > 0.5f)
					{
						CreateReisoPlayerFrame();
						state = State_Training.State_Doing;
						fTime = 0.0f;
					}
					break;

				case State_Training.State_Doing:
					objTrainingPlayerFrame.transform.parent = transform;
					TrainingPlayerFrame trainingPlayerFrame = objTrainingPlayerFrame.GetComponent<TrainingPlayerFrame>();
					if(trainingPlayerFrame.bEnd == true)
					{
						CreateTapHere();
						state = State_Training.State_ResultWait;
					}
					break;

				case State_Training.State_ResultWait:
					break;

				case State_Training.State_End:
					SoundManager.Instance.StopTempBGM("Training");
					GameController.Instance.SceneReply_SetupCorpsReiso();
					break;
			}
		}
		else if(GameWorkData.Instance.trainingWorkData.type == GameWorkData.TrainingWorkData.Type.Promote)
		{
			switch (state)
			{
				case State_Training.State_Effect:
					// The timer starts only once PlayAnimation has set the PromoteAnimation
					// status. Each threshold check runs on every frame past it, so the fade calls
					// repeat: at fTime 2.0 waves 1 and 2 are both requested, and from 2.7 on all
					// four calls run each frame until passing 3.0 starts the result banner.
					if(animationStatus != null)
					{
						AddTime();
						if( 1.3f < fTime ) {
							PromoteAnimation promoteAnime = objTrainingAnimation.GetComponent<PromoteAnimation>();
							if(promoteAnime != null)
							{
								promoteAnime.FadeoutFaceWave( 1 );
							}
						}
						if( 1.8f < fTime ) {
							PromoteAnimation promoteAnime = objTrainingAnimation.GetComponent<PromoteAnimation>();
							if(promoteAnime != null)
							{
								promoteAnime.FadeoutFaceWave( 2 );
							}
						}
						if( 2.3f < fTime ) {
							PromoteAnimation promoteAnime = objTrainingAnimation.GetComponent<PromoteAnimation>();
							if(promoteAnime != null)
							{
								promoteAnime.FadeoutFaceWave( 3 );
							}
						}
						if( 2.7f < fTime ) {
							PromoteAnimation promoteAnime = objTrainingAnimation.GetComponent<PromoteAnimation>();
							if(promoteAnime != null)
							{
								promoteAnime.FadeoutFace();
							}
						}

						if( 3.0f < fTime )
						{
							fTime = 0.0f;
							StartCoroutine(PlayerResultEffect());
							state = State_Training.State_EffectResult;
						}
					}
					break;

				case State_Training.State_EffectResult:

				// Shows the gold or silver background and the TargetFace hidden in PlayAnimation,
				// on every frame in this state. effectAnimationResultSuccess is used without a
				// null check, which relies on PlayerResultEffect having set it synchronously when
				// Effect ended.
				objectGacyaBgColorResult.SetActive( true );
				gameObject.FindFromNameInChild("TargetFace").SetActive(true);

					// The normal path resets fTime when leaving Effect, but a tap skip keeps what
					// had built up; skipping at fTime 1.0 releases the banner after one more
					// second.
					AddTime();
						if (fTime >= 2.0f) 
						{
							effectAnimationResultSuccess.m_isAutoLoopFinish = true;
							fTime = 0.0f;
							state = State_Training.State_Result;
						}
					break;

				case State_Training.State_Result:
					AddTime();
					if ( fTime > 0.5f )
					{
						state = State_Training.State_Doing;
						fTime = 0.0f;
					}
					break;

				// Promote has no result panel, so the tap prompt appears as soon as the
				// half-second pause ends.
				case State_Training.State_Doing:
					CreateTapHere();
					state = State_Training.State_ResultWait;
					break;

				case State_Training.State_ResultWait:
					break;

				case State_Training.State_End:
					SoundManager.Instance.StopTempBGM("Training");
					GameController.Instance.SceneReply_SetupCorpsPromote(0);
					break;
			}
		}
	}

	/// <summary>
	/// Builds the shared TrainingPlayerFrame once. It passes level, max level and experience before
	/// and after, plus the player, then calls SetParam again with true and the before and after max
	/// HP, attack and speed. Assigning transform.parent keeps the instance's world position, and a
	/// later call leaves an existing panel untouched.
	/// </summary>
	public void CreateReisoPlayerFrame()
	{
		if (objTrainingPlayerFrame == null)
		{
			objTrainingPlayerFrame = GameObject.Instantiate(prefabTrainingPlayerFrame) as GameObject;
			objTrainingPlayerFrame.transform.parent = transform;
			TrainingPlayerFrame playerFrame = objTrainingPlayerFrame.GetComponent<TrainingPlayerFrame>();
			playerFrame.SetParam(GameWorkData.Instance.trainingWorkData.nLevel,
				GameWorkData.Instance.trainingWorkData.nMaxLevel,
				GameWorkData.Instance.trainingWorkData.nExp,
				GameWorkData.Instance.trainingWorkData.nAfterLevel,
				GameWorkData.Instance.trainingWorkData.nAfterMaxLevel,
				GameWorkData.Instance.trainingWorkData.nAfterExp,
				GameWorkData.Instance.trainingWorkData.playerTraining);
			playerFrame.SetParam(true,
				GameWorkData.Instance.trainingWorkData.nBeforeMaxHP,
				GameWorkData.Instance.trainingWorkData.nBeforeAttack,
				GameWorkData.Instance.trainingWorkData.nBeforeSpeed,
				GameWorkData.Instance.trainingWorkData.nAfterMaxHP,
				GameWorkData.Instance.trainingWorkData.nAfterAttack,
				GameWorkData.Instance.trainingWorkData.nAfterSpeed);
			
			objTrainingPlayerFrame.Open();

		}
	}

	/// <summary>
	/// Same as CreateReisoPlayerFrame but without the stat comparison; the Training flow calls it
	/// from State_Result.
	/// </summary>
	public void CreateTrainingPlayerFrame()
	{
		if (objTrainingPlayerFrame == null)
		{
			objTrainingPlayerFrame = GameObject.Instantiate(prefabTrainingPlayerFrame) as GameObject;
			objTrainingPlayerFrame.transform.parent = transform;
			TrainingPlayerFrame playerFrame = objTrainingPlayerFrame.GetComponent<TrainingPlayerFrame>();
			playerFrame.SetParam(GameWorkData.Instance.trainingWorkData.nLevel,
				GameWorkData.Instance.trainingWorkData.nMaxLevel,
				GameWorkData.Instance.trainingWorkData.nExp,
				GameWorkData.Instance.trainingWorkData.nAfterLevel,
				GameWorkData.Instance.trainingWorkData.nAfterMaxLevel,
				GameWorkData.Instance.trainingWorkData.nAfterExp,
				GameWorkData.Instance.trainingWorkData.playerTraining);
			
			objTrainingPlayerFrame.Open();

		}
	}

	/// <summary>
	/// Gives the success panel the player, the passive slot index and the new passive ID from the
	/// work data before opening it.
	/// </summary>
	public void CreateSuccessionResultFrame()
	{
		if (objSuccessionResultFrame == null)
		{
			objSuccessionResultFrame = GameObject.Instantiate(prefabSuccessionResultFrame) as GameObject;
			objSuccessionResultFrame.transform.parent = transform;
			SuccessionResultFrame resultFrame = objSuccessionResultFrame.GetComponent<SuccessionResultFrame>();
			resultFrame.playerData = GameWorkData.Instance.trainingWorkData.playerTraining;
			resultFrame.nPassiveIndex = GameWorkData.Instance.trainingWorkData.nPassiveIndex;
			resultFrame.nNewPassiveId = GameWorkData.Instance.trainingWorkData.nNewPassive;
			
			objSuccessionResultFrame.Open();
			
		}
	}

	/// <summary>
	/// Builds the failure panel into the same field as the success panel, so whichever creator runs
	/// first is the only one that takes effect; the panel shows credit and employ-ticket counts
	/// before and after.
	/// </summary>
	public void CreateSuccessionFailureFrame()
	{
		if (objSuccessionResultFrame == null)
		{
			objSuccessionResultFrame = GameObject.Instantiate(prefabSuccessionFailureFrame) as GameObject;
			objSuccessionResultFrame.transform.parent = transform;
			SuccessionFailureFrame failureFrame = objSuccessionResultFrame.GetComponent<SuccessionFailureFrame>();
			failureFrame.nBeforeCredit = GameWorkData.Instance.trainingWorkData.nBeforeCredit;
			failureFrame.nAfterCredit = GameWorkData.Instance.trainingWorkData.nAfterCredit;
			failureFrame.nBeforeEmployTicket = GameWorkData.Instance.trainingWorkData.nBeforeEmployTicket;
			failureFrame.nAfterEmployTicket = GameWorkData.Instance.trainingWorkData.nAfterEmployTicket;
			
			objSuccessionResultFrame.Open();
			
		}
	}

	/// <summary>
	/// Fills the class change panel with before and after job, job rank, max HP, attack and speed,
	/// then opens it.
	/// </summary>
	public void CreateClassChangeResultFrame()
	{
		if (objClassChangeResultFrame == null)
		{
			objClassChangeResultFrame = GameObject.Instantiate(prefabClassChangeResultFrame) as GameObject;
			objClassChangeResultFrame.transform.parent = transform;
			ClassChangeResultFrame resultFrame = objClassChangeResultFrame.GetComponent<ClassChangeResultFrame>();
			resultFrame.playerData = GameWorkData.Instance.trainingWorkData.playerTraining;
			resultFrame.nBeforeJob = GameWorkData.Instance.trainingWorkData.nBeforeJob;
			resultFrame.nBeforeJobRank = GameWorkData.Instance.trainingWorkData.nBeforeJobRank;
			resultFrame.nBeforeMaxHP = GameWorkData.Instance.trainingWorkData.nBeforeMaxHP;
			resultFrame.nBeforeAttack = GameWorkData.Instance.trainingWorkData.nBeforeAttack;
			resultFrame.nBeforeSpeed = GameWorkData.Instance.trainingWorkData.nBeforeSpeed;
			resultFrame.nAfterJob = GameWorkData.Instance.trainingWorkData.nAfterJob;
			resultFrame.nAfterJobRank = GameWorkData.Instance.trainingWorkData.nAfterJobRank;
			resultFrame.nAfterMaxHP = GameWorkData.Instance.trainingWorkData.nAfterMaxHP;
			resultFrame.nAfterAttack = GameWorkData.Instance.trainingWorkData.nAfterAttack;
			resultFrame.nAfterSpeed = GameWorkData.Instance.trainingWorkData.nAfterSpeed;
			
			objClassChangeResultFrame.Open();
			
		}
	}
	/// <summary>
	/// The work data names the enlighten and passive values nEnlightenBefore and nPassiveBefore,
	/// while the panel uses nBeforeEnlighten and nBeforePassive; each before value maps to before
	/// and each after value to after.
	/// </summary>
	public void CreateEnlightenResultFrame()
	{
		if (objEnlightenResultFrame == null)
		{
			objEnlightenResultFrame = GameObject.Instantiate(prefabEnlightenResultFrame) as GameObject;
			objEnlightenResultFrame.transform.parent = transform;
			EnlightenResultFrame resultFrame = objEnlightenResultFrame.GetComponent<EnlightenResultFrame>();
			resultFrame.playerData = GameWorkData.Instance.trainingWorkData.playerTraining;
			resultFrame.nBeforeMaxHP = GameWorkData.Instance.trainingWorkData.nBeforeMaxHP;
			resultFrame.nBeforeAttack = GameWorkData.Instance.trainingWorkData.nBeforeAttack;
			resultFrame.nBeforeSpeed = GameWorkData.Instance.trainingWorkData.nBeforeSpeed;
			resultFrame.nBeforeCost = GameWorkData.Instance.trainingWorkData.nBeforeCost;
			resultFrame.nBeforeEnlighten = GameWorkData.Instance.trainingWorkData.nEnlightenBefore;
			resultFrame.nBeforePassive = GameWorkData.Instance.trainingWorkData.nPassiveBefore;
			resultFrame.nBeforePassive2 = GameWorkData.Instance.trainingWorkData.nPassiveBefore2;
			resultFrame.nAfterMaxHP = GameWorkData.Instance.trainingWorkData.nAfterMaxHP;
			resultFrame.nAfterAttack = GameWorkData.Instance.trainingWorkData.nAfterAttack;
			resultFrame.nAfterSpeed = GameWorkData.Instance.trainingWorkData.nAfterSpeed;
			resultFrame.nAfterCost = GameWorkData.Instance.trainingWorkData.nAfterCost;
			resultFrame.nAfterEnlighten = GameWorkData.Instance.trainingWorkData.nEnlightenAfter;
			resultFrame.nAfterPassive = GameWorkData.Instance.trainingWorkData.nPassiveAfter;
			resultFrame.nAfterPassive2 = GameWorkData.Instance.trainingWorkData.nPassiveAfter2;
			
			objEnlightenResultFrame.Open();
			
		}
	}

	/// <summary>
	/// Has no guard against repeats, but every state machine calls it only on its single transition
	/// into ResultWait, and OnMouseEvent_MouseDown destroys the stored instance. It is placed at
	/// local (0, -4.25, 1), scaled to 0.01 like CreateAnimation's banners, and given an
	/// EffectSpriteStudio.
	/// </summary>
	public void CreateTapHere()
	{
		objTapHere = GameObject.Instantiate(prefabTapHere) as GameObject;
		objTapHere.transform.parent = transform;
		objTapHere.transform.localScale = new Vector3(.01f,.01f,1);
		objTapHere.transform.localPosition = new Vector3(0,-4.25f,1);
		objTapHere.AddComponent<EffectSpriteStudio>();
	}

	/// <summary>
	/// Adds GameMath.DeltaTime() to the shared fTime; every timed state calls this once per update.
	/// </summary>
	public void AddTime()
	{
		fTime += GameMath.DeltaTime();
	}

	/// <summary>
	/// In Effect, a tap skips the main animation and starts the result banner, but only once
	/// animationStatus exists, so ClassChange and Enlighten (which never set it) and any type still
	/// waiting for its BGM cannot skip. In Doing, only Training can fast-forward its panel. In
	/// ResultWait, the tap prompt is removed, and State_End lets OnUpdate send the reply. Taps in
	/// any other state do nothing.
	/// </summary>
	public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
	{
		switch (state)
		{
			case State_Training.State_Effect:
				if(animationStatus != null)
				{
					GameWorkData.TrainingWorkData workData = GameWorkData.Instance.trainingWorkData;
					if(workData.type == GameWorkData.TrainingWorkData.Type.Training)
					{
						//スキップ
						TrainingAnimation animation = objTrainingAnimation.GetComponent<TrainingAnimation>();
						animation.EndAnimation();
						StartCoroutine(PlayerResultEffect());
						state = State_Training.State_EffectResult;
					}
					else if(workData.type == GameWorkData.TrainingWorkData.Type.Reiso)
					{
						//スキップ
						ReisoAnimation animation = objTrainingAnimation.GetComponent<ReisoAnimation>();
						animation.EndAnimation();
						StartCoroutine(PlayerResultEffect());
						state = State_Training.State_EffectResult;

					}
					else if(workData.type == GameWorkData.TrainingWorkData.Type.Promote)
					{
						//スキップ
						PromoteAnimation animation = objTrainingAnimation.GetComponent<PromoteAnimation>();
						animation.EndAnimation();
						StartCoroutine(PlayerResultEffect());
						state = State_Training.State_EffectResult;

					}
					else
					{
						//スキップ
						SuccessionAnimation animation = objTrainingAnimation.GetComponent<SuccessionAnimation>();
						animation.EndAnimation();
						StartCoroutine(PlayerResultEffect());
						state = State_Training.State_EffectResult;
					}
				}
				break;

			case State_Training.State_Doing:
				{
					GameWorkData.TrainingWorkData workData = GameWorkData.Instance.trainingWorkData;
					if(workData.type == GameWorkData.TrainingWorkData.Type.Training)
					{
						TrainingPlayerFrame trainingPlayerFrame = objTrainingPlayerFrame.GetComponent<TrainingPlayerFrame>();
						trainingPlayerFrame.SkipToEnd();
					}

				}
				break;

			case State_Training.State_ResultWait:
				// After the prompt is destroyed and State_End is entered, OnUpdate sends the reply
				// on its next run.
				Destroy(objTapHere);
				state = State_Training.State_End;
				break;
		}
	}
}
