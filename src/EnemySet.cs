/*
 * Builds and drives the battle's enemy display on a camera. On start it clears the enemy arrays,
 * then creates one prefab instance per valid BattleData enemy record. Each object and its
 * EnemyPiece script go into parallel arrays indexed by the data index. With appearance animation
 * on, every enemy gets an AnimationEnemyAppear that shares one paused AnimationTime, with
 * staggered start offsets; isAppearAnimation and WaitAppearAnimation poll their statuses. Each
 * frame fLineNum eases toward the number of existing enemy lines and the attention post effect is
 * processed; that effect also supplies the camera's target texture and renders its output. The
 * remaining methods query, select, dim and fade the enemies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySet : CameraBase
{
	public GameObject			objEnemyPrefab;			//!< パレットごとの敵画像プレハブが入ったプレハブ
	public GameObject 			objEffectParent;		//!< エフェクトの親オブジェクト

	public GameObject 			objParent;				//!< 敵グループの親
	/// <summary>
	/// Smoothed count of existing enemy lines: OnUpdate eases it toward GetExistLines, while Reset
	/// and FinishAppearAnimation set it directly.
	/// </summary>
	public float 				fLineNum;				//!< 各列の個数.

	public GameObject			objTelopCenter;			//!< テロップ表示位置：中央
	
	//---------------------------------------
	//	変数宣言
	//---------------------------------------
	
	private GameObject 			objEnemyParent;			//!< 敵グループの親
	private AnimationShake		scriptShake;

	/// <summary>
	/// Slot i holds the object for BattleData.Instance.enemyData[i]; Clear allocates 30 slots, so
	/// data indexes must stay below 30.
	/// </summary>
	private GameObject[]		objEnemy;				//!< 敵のオブジェクトへの参照
	/// <summary>
	/// Parallel to objEnemy; a null slot means no enemy was built for that data index.
	/// </summary>
	private EnemyPiece[] 		enemyScript;  			//!< エネミースクリプトへの参照

	/// <summary>
	/// One timeline shared by every appearance animation, created paused in Reset; null after Clear
	/// or when isDispAppearAnimation is off.
	/// </summary>
	public  AnimationTime		enemyAppearAnimationTime = null;
	/// <summary>
	/// Ordered by valid-enemy count (enemySlot order), not by data index; isAppearAnimation sets it
	/// to null once every entry has finished.
	/// </summary>
	private AnimationStatus[]	enemyAppearAnimationStatus;

	public EnemySet_LineInfo[]	lineInfo;

	public Texture2D			textureAttention;
	public RenderTexture		renderTextureCustom;
	protected PostEffect_Attention	postEffect;
	public KTUIFadeMesh			fadeMesh;
	public float				postEffectPower;

	public GameObject			objEffectCenter;
	public GameObject			prefabLockonAnime;
	public GameObject			prefabLockonAnimeRipple0;
	public GameObject			prefabLockonAnimeRipple1;
	public GameObject			prefabLockonAnimeRipple2;
	private EffectSpriteStudio	animeLockon;

	public bool					isDispAppearAnimation = true;

	public static EnemySet Instance { get; private set; }

	public bool resetRequest { get; set; }

	/// <summary>
	/// Instance refers to the most recently constructed EnemySet.
	/// </summary>
	public EnemySet()
	{
		EnemySet.Instance = this;
		this.resetRequest = false;
	}

	//========================================
	//	Awake
	//========================================
	protected override void OnAwake()
	{
		// Builds the attention post effect bound to this camera. It then spawns the lock-on
		// animation under objEffectCenter at 1/100 scale, adds three ripple parts and starts it
		// looping.
		base.OnAwake();

		postEffect = new PostEffect_Attention();
		postEffect.m_cDebugTexture = renderTextureCustom;
		postEffect.Init(textureAttention, this);
		postEffect.m_camWindowedEffect = this;

		var instance = Instantiate(prefabLockonAnime) as GameObject;
		instance.ToChildObject(objEffectCenter);
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = new Vector3(0.01f, 0.01f, 1f);

		animeLockon = instance.AddComponent<EffectSpriteStudio>();
		animeLockon.nSortingLayerOffset = 109;
		animeLockon.isEndLoop = true;
		animeLockon.Add(new EffectSpriteStudio.AddObject("ui_parts_ripple0", Instantiate(prefabLockonAnimeRipple0) as GameObject, EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
		animeLockon.Add(new EffectSpriteStudio.AddObject("ui_parts_ripple1", Instantiate(prefabLockonAnimeRipple1) as GameObject, EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
		animeLockon.Add(new EffectSpriteStudio.AddObject("ui_parts_ripple2", Instantiate(prefabLockonAnimeRipple2) as GameObject, EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None));
		animeLockon.Play(EffectSpriteStudio.AnimationType.Loop);
	}

	//========================================
	//	Start
	//========================================
	protected override void OnStart()
	{
		// The fade mesh stays hidden until Fadeout enables it.
		this.fadeMesh.GetComponent<Renderer>().enabled = false;

		objEnemyParent = objParent;
		objEnemyParent.AddComponent<BattleEnemyZoom>();
		scriptShake = objEnemyParent.AddComponent<AnimationShake>();

		// A child named "BG" is moved under the enemy parent, so it follows that parent's
		// transform, which carries the zoom and shake components added above.
		GameObject work = GameObjectExtension.FindFromNameInChild(this.gameObject, "BG", 1);

		if(work != null){
			work.transform.parent = objEnemyParent.transform;
		}
		base.OnStart();

		// Any objScreen left after the base start is destroyed and cleared before the enemies are
		// built.
		if(objScreen != null){
			GameObject.Destroy(objScreen);
			objScreen = null;
		}

		Init();
	}

	protected override void OnDestroyCalled()
	{
		// The post effect is released before the base teardown runs.
		this.postEffect.Release();
		base.OnDestroyCalled();
	}

	//========================================
	//	初期化
	//========================================
	public void Init()
	{
		// Clear destroys earlier enemy objects and reallocates the arrays; Reset then rebuilds
		// them from BattleData, so the order matters.
		Clear();
		Reset();
	}

	/// <summary>
	/// Starting lock-on plays the animation's End type and LockonEnd plays its Start type; both do
	/// nothing until OnAwake has created animeLockon.
	/// </summary>
	public void LockonStart()
	{
		if (animeLockon != null)
		{
			animeLockon.Play(EffectSpriteStudio.AnimationType.End);
		}
	}
	public void LockonEnd()
	{
		if (animeLockon != null)
		{
			animeLockon.Play(EffectSpriteStudio.AnimationType.Start);
		}
	}

	//========================================
	//	更新
	//========================================
	protected override void OnUpdate()
	{
		base.OnUpdate();

		int		nExistLine;		//存在している敵列の数.

		nExistLine = BattleData.Instance.enemyData.GetExistLines();

		// The step passed is DeltaTime()/0.5, so it scales with frame time.
		this.fLineNum = GameMath.MoveValue(this.fLineNum, (float)nExistLine, GameMath.DeltaTime() / 0.5f);

		this.postEffect.Process();
	}

	//========================================
	//	登場演出終了時の値更新
	//========================================
	public void FinishAppearAnimation()
	{
		// Refreshes line data, returns each piece to its resting position, then sets fLineNum
		// directly so no easing follows the appearance.
		BattleData.Instance.enemyData.UpdateLine();

		if(enemyScript != null){
			for(int i = 0; i < enemyScript.Length; ++i){
				if(enemyScript[i] != null){
					enemyScript[i].ResetPos();
				}
			}
		}

		this.fLineNum = BattleData.Instance.enemyData.GetExistLines();
	}

	//========================================
	//	演出強制終了
	//========================================
	public void FinishEffect()
	{
		// Needs Clear to have run first, because enemyScript must be allocated; it stops the
		// damage number display on every piece that has one.
		for( var i=0; i<enemyScript.Length; i++ ) {
			if( enemyScript[i] != null && enemyScript[i].damageScript != null ) {
				enemyScript[i].damageScript.NumberDispFinish();
			}
		}
	}

	//========================================
	//	エネミーのサイズを返す
	//========================================
	public Vector2 GetEnemySize(GameObject enemyObj, bool isScaled = true )
	{
		// Reads the mesh bounds of the first EnemySpriteRenderer found in the children. When
		// scaled, each axis is multiplied by lossyScale: bounds 2×3 at scale 0.5 give (1, 1.5).
		// Returns zero if the object or renderer is missing.
		if(enemyObj != null){
			EnemySpriteRenderer enemyMesh = enemyObj.GetComponentInChildren< EnemySpriteRenderer >();

			if(enemyMesh != null){
				if( isScaled ) {
					return new Vector2(enemyMesh.enemyMesh.bounds.size.x * enemyMesh.transform.lossyScale.x,
						enemyMesh.enemyMesh.bounds.size.y * enemyMesh.transform.lossyScale.y);
				} else {
					return new Vector2(enemyMesh.enemyMesh.bounds.size.x, enemyMesh.enemyMesh.bounds.size.y);
				}
			}
		}

		return Vector2.zero;
	}

	//========================================
	//	エネミーの表示位置を返す
	//========================================
	public Vector3 GetEnemyPos(int nEnemy, float fXOfs = 0.5f, float fYOfs = 0.5f, bool isGlobal = true )
	{
		// Throws for an index outside 0–29; an empty slot yields Vector3.zero through the null
		// check below.
		return GetEnemyPos(objEnemy[nEnemy], fXOfs, fYOfs, isGlobal);
	}
	/// <summary>
	/// fXOfs and fYOfs are fractions of the enemy's size measured from its pivot. With isGlobal
	/// false, only the offset is returned.
	/// </summary>
	public Vector3 GetEnemyPos(GameObject enemyObj, float fXOfs = 0.5f, float fYOfs = 0.5f, bool isGlobal = true )
	{
		if(enemyObj != null){
			Vector3 ret = Vector3.zero;

			if(isGlobal) {
				ret = enemyObj.transform.position;
			}

			EnemySpriteRenderer enemyMesh = enemyObj.GetComponentInChildren< EnemySpriteRenderer >();

			if( enemyMesh != null && enemyMesh.enemyMesh != null ) {
				float	fSize;

				// Width is twice the nearer horizontal extent, so it stays symmetric about the
				// pivot. Example: min.x -1, max.x 1.5, max.y 4, scale 1, fXOfs 1, fYOfs 0.5 gives
				// width 2 and an offset of (+1, +2).
				fSize = Mathf.Min( Mathf.Abs(enemyMesh.enemyMesh.bounds.min.x), Mathf.Abs(enemyMesh.enemyMesh.bounds.max.x) ) * 2f;

				ret += new Vector3(fSize * (fXOfs - 0.5f) * enemyMesh.transform.lossyScale.x,
				                   enemyMesh.enemyMesh.bounds.max.y * fYOfs * enemyMesh.transform.lossyScale.y, 0);
			}

			return ret;
		}

		return Vector3.zero;
	}

	public GameObject GetEnemyObject(int nEnemy)
	{
		return objEnemy[nEnemy];
	}

	//========================================
	//	ソート順の更新.
	//========================================
	public void UpdateEnemySortingOrder()
	{
		for( int i = 0; i<objEnemy.Length; i++ )
		{
			if( objEnemy[i] != null && enemyScript[i] != null ) {
				BattleEnemyData data = enemyScript[i].enemyData;
				if(data!=null) {
					// Recomputes each order from the line and horizontal index, for example after
					// enemies change lines.
					enemyScript[i].sortingOrder = GetSortingOrder(data.nLineOrg, data.nHorizon);
				}
			}
		}
	}

	//========================================
	//	エネミー追加
	//========================================
	public EnemyPiece AddEnemy(int nEnemyDataIndex )
	{
		// Instantiates at the origin under the enemy parent and writes to the slot equal to the
		// data index. The prefab root must carry an EnemyPiece.
		BattleEnemyData enemyData = BattleData.Instance.enemyData[nEnemyDataIndex];

		//　実体化
		objEnemy[nEnemyDataIndex] = Object.Instantiate( objEnemyPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
		objEnemy[nEnemyDataIndex].transform.parent = objEnemyParent.transform;

		// スクリプト取得
		enemyScript[nEnemyDataIndex] = objEnemy[nEnemyDataIndex].GetComponent<EnemyPiece>();
		enemyScript[nEnemyDataIndex].enemyData = enemyData;
		enemyScript[nEnemyDataIndex].parentScript = this;

		enemyScript[nEnemyDataIndex].sortingOrder = GetSortingOrder(enemyData.nLineOrg, enemyData.nHorizon);

		return enemyScript[nEnemyDataIndex];
	}

	//========================================
	//	初期化
	//========================================
	private void Reset()
	{
		if(BattleData.Instance.enemyData == null){
			// エネミーデータが存在しない
			return;
		}

		int i;
		int[] nLineEnemyNum = new int[3];
		int[] nLineEnemyNumSum = new int[3];
		nLineEnemyNum.Fill(0);
		int allEnemies = 0;
		int allBosses = 0;
		int allTrashes = 0;
		// Compacts the data indexes of valid enemies; only the first allEnemies entries are
		// filled.
		int[] enemySlot = new int[BattleData.Instance.enemyData.Length];
		for( i=0; i<BattleData.Instance.enemyData.Length; i++ ) {
			if( BattleData.Instance.enemyData[i] != null && BattleData.Instance.enemyData[i].isValid() ) {
				AddEnemy(i);
				// nLineOrg is used as an array index, so its value must be 0, 1 or 2.
				nLineEnemyNum[(int)BattleData.Instance.enemyData[i].nLineOrg]++;
				enemySlot[allEnemies] = i;
				allEnemies++;
				if(BattleData.Instance.enemyData[i].isBoss) {
					allBosses++;
				} else {
					allTrashes++;
				}
			}
		}
		// Prefix sums give each line's starting position: counts [2,3,1] become [0,2,5], so
		// positions run in one sequence across lines.
		nLineEnemyNumSum[0] = 0;
		for( i=1; i<3; i++ ) {
			nLineEnemyNumSum[i] = nLineEnemyNumSum[i-1] + nLineEnemyNum[i-1];
		}
		float appear_pitch = 0.2f;
		// The pitch is 0.2 s per non-boss, reduced so all non-bosses fit within 1 s: eight of them
		// give 0.125.
		if(appear_pitch * allTrashes > 1f) appear_pitch = 1f / allTrashes;

		if( allEnemies > 0 ) {
			// Without the animation, the background is told at once that enemies exist.
			if( isDispAppearAnimation ) {
				enemyAppearAnimationStatus = new AnimationStatus[allEnemies];
				enemyAppearAnimationTime = new AnimationTime();
				enemyAppearAnimationTime.isPause = true;
			} else {
				BattleBG.Instance.isEnemyExist = true;
				BattleBG.Instance.InitEnemyExistRate();
			}

			int cntBoss = 0;
			float appear_end = 0f;

			AnimationEnemyAppear[]		appears = null;

			if(isDispAppearAnimation) {
				appears = new AnimationEnemyAppear[allEnemies];
				//	登場アニメーション
				for( i=0; i<allEnemies; i++ ) {
					int s = enemySlot[i];
					appears[i] = objEnemy[s].FindFromNameInChild("EnemyMesh", int.MaxValue).AddComponent<AnimationEnemyAppear>();
					appears[i].enemyData = enemyScript[s].enemyData;
					appears[i].enemyPiece = enemyScript[s];
					enemyScript[s].enemyData.isAppear = false;
					appears[i].animationTime = enemyAppearAnimationTime;
					if(allBosses == 0) {
						// Without bosses, offset = pitch × (horizon + line start) + 0.51. For
						// example, pitch 0.2, line start 2 and horizon 1 give 1.11.
						appears[i].fTimeOffset = appear_pitch * (enemyScript[s].enemyData.nHorizon + nLineEnemyNumSum[(int)enemyScript[s].enemyData.nLineOrg]) + 0.5f + 0.01f;
					} else {
						if(enemyScript[s].enemyData.isBoss) {
							// Bosses start 1 s apart from 0.01, and appear_end records when the
							// last boss animation finishes.
							appears[i].fTimeOffset = (cntBoss) * 1f + 0.01f;
							float tmp = appears[i].fTimeOffset + appears[i].GetAnimationTime();
							if(appear_end < tmp) {
								appear_end = tmp;
							}
							cntBoss++;
						}
					}

					enemyAppearAnimationStatus[i] = appears[i].GetStatus();

					EnemyHPBar	hpBar;

					hpBar = objEnemy[s].GetComponentInChildren< EnemyHPBar >();

					if( hpBar != null ) {
						// Sets the HP bar's name erase time to 7.
						hpBar.SetNameEraseTime(7f);
					}
				}
				if(allBosses > 0) {
					for( i=0; i<allEnemies; i++ ) {
						if( enemyScript[enemySlot[i]].enemyData.isBoss == false) {
							// With bosses present, every non-boss starts together 0.01 s after the
							// last boss finishes, replacing any earlier offset.
							appears[i].fTimeOffset = appear_end + 0.01f;
						}
					}
				}
			}
		}

		if(isDispAppearAnimation){
			// Line data is updated here only when appearance animations were set up.
			BattleData.Instance.enemyData.UpdateLine();
		}

		this.resetRequest = false;
		this.fLineNum = BattleData.Instance.enemyData.GetExistLines();
	}

	//========================================
	//	@brief	演出中かどうか調べる.
	//========================================
	public bool isAppearAnimation()
	{
		// Null means either no animation was set up or every one has already finished.
		if(enemyAppearAnimationStatus == null){
			return false;
		}
		
		for(int i = 0; i<enemyAppearAnimationStatus.Length; ++i)
		{
			if(enemyAppearAnimationStatus[i].isFinish == false){
				return true;
			}
		}
		
		// Once every status has finished, the array is dropped so later calls return false at
		// once.
		enemyAppearAnimationStatus = null;
		return false;
	}

	//========================================
	//	登場アニメーションの終了待ち
	//========================================
	public IEnumerator WaitAppearAnimation()
	{
		//各アニメーションの終了待ち
		while( isAppearAnimation() ) {
			// Polls once per frame until every appearance animation has finished.
			yield return null;
		}
	}

	//========================================
	//	シェイク開始
	//========================================
	public void Shake( float fPower, float fDumper )
	{
		if(scriptShake != null) {
			scriptShake.Shake(fPower, fDumper);
		}
	}

	//========================================
	//	エネミーのクリア
	//========================================
	private void Clear()
	{
		if(objEnemy != null){
			for(int i = 0; i < objEnemy.Length; ++i){
				if(objEnemy[i] != null){
					GameObject.Destroy(objEnemy[i]);
				}
			}
		}
		// Fixed capacity of 30 enemy slots, shared by every index-based method.
		objEnemy = new GameObject[30];
		enemyScript = new EnemyPiece[30];

		enemyAppearAnimationStatus = null;
		enemyAppearAnimationTime = null;
	}

	//========================================
	//	レイヤー番号の計算
	//========================================
	private int GetSortingOrder(EnemyLine line, int nIndex)
	{
		// Front, middle and back lines start at 60, 40 and 20 plus the horizontal index, so Middle
		// with index 3 gives 43. Any other line value gets 80.
		switch(line){
		case EnemyLine.Front:	// 前衛
			return 60 + nIndex;
		case EnemyLine.Middle:	// 中衛
			return 40 + nIndex;
		case EnemyLine.Back:	// 後衛
			return 20 + nIndex;
		}

		return 80;
	}

	/// <summary>
	/// With isFade true the black mesh alpha rises from 0 to 1; with false it falls from 1 to 0 and
	/// the renderer is hidden afterwards. A zero duration skips the loop and changes no colour.
	/// </summary>
	public IEnumerator Fadeout(float fTimeTotal, bool isFade)
	{
		this.fadeMesh.GetComponent<Renderer>().enabled = true;
		// メッシュの色変更
		float fTime = 0f;
		while( fTime < fTimeTotal ) {
			fTime += GameMath.DeltaTime();
			float fRate = fTime / fTimeTotal;
			if( fRate > 1f ) fRate = 1f;

			this.fadeMesh.color = new Color(0,0,0,isFade ? fRate : 1f - fRate);

			yield return null;
		}

		if(isFade == false) {
			this.fadeMesh.GetComponent<Renderer>().enabled = false;
		}
	}

	// ポストエフェクト
	protected override RenderTexture SetupTargetTexture(RenderTexture targetTexture)
	{
		// The camera renders into the texture the post effect provides, and that same texture is
		// returned.
		this.GetComponent<Camera>().targetTexture = this.postEffect.SetupTargetTexture(targetTexture);
		return this.GetComponent<Camera>().targetTexture;
	}

	protected override RenderTexture PostEffect(RenderTexture srcTexture)
	{
		// The power is copied in before every render, so changes to postEffectPower apply on the
		// next frame.
		this.postEffect.fEffectPower = postEffectPower;
		return this.postEffect.Render(srcTexture);
	}

	public EnemyPiece FindActor(ActorID actorID)
	{
		// Returns the first piece with a matching actorID, or null.
		for( var i=0; i<enemyScript.Length; i++ ) {
			if( enemyScript[i] != null && enemyScript[i].enemyData != null && enemyScript[i].enemyData.actorID == actorID) {
				return enemyScript[i];
			}
		}
		return null;
	}

	//==============================================
	//	ステータスボタン左右の敵移動
	//==============================================
	public EnemyPiece OnEnemyStatusSwitch( EnemyPiece enemyPiece, bool isRight )
	{
		// 調べる
		var index = enemyScript.Find(enemyPiece);
		if(index < 0) {
			return null;
		}

		// 方向を決める
		do {
			index += isRight ? 1 : -1;
			if(index >= (int)enemyScript.Length) {
				index = 0;
			}
			if(index < 0) {
				index = (int)enemyScript.Length - 1;
			}
		} while(enemyScript[index] == null || enemyScript[index].enemyData.isDead);

		return enemyScript[index];
	}

	public int GetLiveEnemyCount()
	{
		var count = 0;

		for( var i=0; i<enemyScript.Length; i++ ) {
			// Counts only pieces whose data reports isLiving.
			if( enemyScript[i]!=null && enemyScript[i].enemyData.isLiving ) {
				count++;
			}
		}

		return count;
	}

	//========================================
	//	選択されているエネミー以外シェーダを暗くする
	//========================================
	public void Showup(EnemyPiece showup)
	{
		// A null selection returns every piece to Normal. Otherwise the selected piece is set to
		// Showup and every other piece to Showdown.
		if(showup == null){
			for(int i = 0; i < enemyScript.Length; ++i){
				if(enemyScript[i] != null){
					enemyScript[i].SetShowMode(EnemyPiece.ShowMode.Normal);
				}
			}
			return;
		}

		for(int i = 0; i < enemyScript.Length; ++i){
			if(enemyScript[i] != null){
				if(enemyScript[i] == showup){
					enemyScript[i].SetShowMode(EnemyPiece.ShowMode.Showup);
				}else{
					enemyScript[i].SetShowMode(EnemyPiece.ShowMode.Showdown);
				}
			}
		}
	}

	/// <summary>
	/// Returns the internal array itself, so changes a caller makes are seen here too.
	/// </summary>
	public EnemyPiece[] GetEnemyScript()
	{
		return enemyScript;
	}
}
