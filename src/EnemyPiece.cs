/*
 * Drives the on-screen piece for one battle enemy. Each frame, OnUpdate reloads texture and meshes
 * for the enemy's still and color IDs and picks which mesh to show. It also re-applies the tint
 * when it changes, starts the death or resurrection animation, toggles the skill, aura and station
 * effects, and eases the piece toward the slot its line and horizon give in EnemySet's line info.
 * OnStart reads enemyData (isBoss, raceID, color), so enemyData must be assigned before it runs.
 * Assigning enemyData later snaps the position and, once OnStart has run, rebuilds the effects. A
 * tap or long touch opens the status panel through parentScript.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyPiece : AnimationCombineChild
{
	/// <summary>
	/// SetShowMode only acts on Showdown, which dims the sprite and hides the HP bar; Normal and
	/// Showup both keep the enemy's own override color and show the bar.
	/// </summary>
	public enum ShowMode
	{
		Normal,
		Showup,
		Showdown,
	}

	// デバッグ用.
	public int nDebugImageID = 0;
	/// <summary>
	/// These debug values are copied into enemyData on every UpdateEnemyStill call, so they
	/// overwrite whatever enemyData held for them each frame.
	/// </summary>
	public int nDebugColorID = 0;
	public int nDebugHPBarOffset = 0;

	// 影.
	public SpriteRenderer srShadow;
	// デバッグ用データ.
	private int m_nImageIDPrev = 0;
	/// <summary>
	/// Last still and color IDs that were loaded. When either differs, the cached texture and
	/// meshes are cleared so the next lookup reloads them; both start at 0, so the first pair other
	/// than 0,0 triggers a clear.
	/// </summary>
	private int m_nColorIDPrev = 0;

	// テクスチャ描画Zバッファ固定値.
	private const float fSpriteZValue = 100f;

	// データ更新用変数.
	private BattleEnemyData __enemyData;

	////// パネル位置用変数.
	public int nSameLineIndex;		// 同じ列に何体目に配置されているか.

	/// <summary>
	/// Assigning runs UpdateEnemyData, which snaps the position to the new data and rebuilds
	/// effects once InitEffect has run.
	/// </summary>
	public BattleEnemyData enemyData
	{
		set
		{
			this.__enemyData = value;
			this.UpdateEnemyData();
		}
		get
		{
			return this.__enemyData;
		}
	}
	public AnimationDamage	damageScript	{ get; set; }
	public EnemySet			parentScript	{ get; set; }
	public bool				isSummon		{ get; set; }

	// 描画順.
	private int __sortingOrder;
	/// <summary>
	/// Assigning calls UpdateSortingOrder, which reads enemyData.still, so enemyData with a still
	/// must already be set; UpdatePos also adds this value times 0.1 to the Z position.
	/// </summary>
	public int sortingOrder
	{
		set
		{
			this.__sortingOrder = value;
			this.UpdateSortingOrder();
		}
		get
		{
			return this.__sortingOrder;
		}
	}

	// 不正な設定値のままの場合は便宜上、通常立ち絵を使用状態にしておく.
	public float shadowAlpha = 0.5f;
	/// <summary>
	/// None means imageType is used; any other value wins over imageType, but not over
	/// deadImageType while the dead animation is active.
	/// </summary>
	public EnemyImageType imageTypeOverride = EnemyImageType.None;
	public GameObject objEnemyHPBar = null, objEnemyHPBar_Boss = null;
	public EnemyImageType imageType = EnemyImageType.Normal;
	private GameObject objHPBar = null;
	private EnemyHPBar scriptHPBar = null;
	[HideInInspector]
	public bool isUIParts = false;

	/// <summary>
	/// Eased toward enemyData's nLine and fHorizon in UpdatePos and snapped to them by ResetPos.
	/// </summary>
	private float fLinePos;	 // アニメーションの状態から割り出した列.
	private float fHorizonPos;	 // アニメーションの状態から割り出した状態.

	/// <summary>
	/// Set by Dead and, for summons, in OnStart; while true, deadImageType's mesh is shown and Dead
	/// is not triggered again.
	/// </summary>
	private bool isDeadAnime = false;	// 死亡ストップアニメの有効.
	/// <summary>
	/// One slot per EnemyImageType, filled lazily from the loaded resource; slot 0 serves as the
	/// reference mesh for the HP bar and the aura height.
	/// </summary>
	private Mesh[] enemyMesh = new Mesh[ (int)EnemyImageType.Num ];
	public EnemyImageType deadImageType = EnemyImageType.Damaged;
	private Texture2D enemyTexture;
	private Color cRendererColor = Color.white;
	private EnemySpriteRenderer enemyRenderer;

	public GameObject enemyMeshObject;

	// エフェクト用オブジェクト.
	private GameObject		effectEnemySkill = null;
	private EffectShuriken	effectEnemySkillScript = null;
	private GameObject		effectEnemyAura = null;
	private EffectShuriken	effectEnemyAuraScript = null;
	private int				effectEnemyAuraID = 0;
	private GameObject		effectEnemyStation = null;
	private EffectShuriken	effectEnemyStationScript = null;
	private int				effectEnemyStationID = 0;
	/// <summary>
	/// These flags mirror the last Play or Stop issued, so the effects are only told to play or
	/// stop when the wanted state changes.
	/// </summary>
	private bool isEnemyStationEffectOn = false;	// エフェクトが有効かどうか.
	private bool isEnemySkillEffectOn = false;		// エフェクトが有効かどうか.
	private bool isEnemyAuraEffectOn = false;		// エフェクトが有効かどうか.

	private ShowMode m_eShowMode = ShowMode.Normal;
	/// <summary>
	/// Set by InitEffect, so the enemyData setter only rebuilds effects after OnStart has created
	/// everything.
	/// </summary>
	private bool isInitEffect = false;

	///////////////////////////////////////////////////////////////////


	public EnemyPiece()
	{
		isSummon = false;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
	}

//---------------------------
#region init

	protected override void OnStart()
	{
		base.OnStart();

		// The child named EnemyMesh carries the sprite and hosts all effects and animations; when
		// it is absent, the piece itself is used.
		this.enemyMeshObject = this.gameObject.FindFromNameInChild("EnemyMesh");
		if (this.enemyMeshObject == null) {
			this.enemyMeshObject = this.gameObject;
		}
		else{
			this.enemyMeshObject.SetLayerChildAll(this.gameObject.layer);
		}

		CameraBase cameraBase = this.gameObject.GetCameraBase();

		// ダメージ管理スクリプトの取得.
		damageScript = gameObject.GetComponentInChildren<AnimationDamage>();
		if (damageScript != null)
		{
			damageScript.cameraBase = cameraBase;
			// A single damage number anchor, placed slightly above the origin.
			damageScript.damageDispPos = new Vector2[]
			{
				new Vector2(0f, 0.1f),
			};
		}

		// UI copies get no HP bar; otherwise a prefab child named HPBar is reused, or a boss or
		// normal bar is instantiated according to enemyData.isBoss.
		if (this.isUIParts == false)
		{
			// 本来なら、インスペクターでの設定で行いたいが、prefabのリンク仕方的に２度手間になるのでここで処理.
			this.objHPBar = this.gameObject.FindFromNameInChild("HPBar");
			if (this.objHPBar == null)
			{
				if (this.enemyData.isBoss == true)
				{
					this.objHPBar = Instantiate(this.objEnemyHPBar_Boss) as GameObject;
				}
				else
				{
					this.objHPBar = Instantiate(this.objEnemyHPBar) as GameObject;
				}

				// HPBarからrace_icon(1)などを検索し、race_icon_typeIDへリネーム.(UIパーツが見つかると原点位置が違うので切り替え実装)
				GameObject raceIcon = this.objHPBar.FindFromNameInChild("RaceIcon");
				if (raceIcon != null) {
					// The race ID is appended to the icon's name, e.g. race 3 gives RaceIcon_3.
					raceIcon.name = "RaceIcon_" + this.enemyData.raceID.ToString();
				}
			}
		}

		if (this.objHPBar != null)
		{
			// The bar draws at order 100 over the enemy, is parented to the mesh so it follows
			// mesh animations, and stays inactive until OnUpdate finds no AnimationEnemyAppear
			// left.
			this.objHPBar.name = "HPBar";
			this.objHPBar.SetLayerChildAll(this.gameObject.layer);

			SetSortingLayer sortingLayer = this.objHPBar.AddComponent<SetSortingLayer>();
			sortingLayer.OrderInLayer	= 100;
			sortingLayer.isChild		= true;

			// 敵の親の兄弟だったら挙動がおかしかったので敵のMeshの子供に.
			this.objHPBar.transform.parent = this.enemyMeshObject.transform;
			
			this.scriptHPBar			= this.objHPBar.GetComponent<EnemyHPBar>();
			this.scriptHPBar.enemyData	= this.enemyData;

			this.objHPBar.SetActive(false);
		}

		// The tint is applied once here; cRendererColor caches it so OnUpdate only re-applies it
		// when enemyData's override color changes.
		this.enemyRenderer = GetComponentInChildren<EnemySpriteRenderer>();

		// 色合い初期化.
		this.enemyRenderer.OverrideColor(this.enemyData);
		this.cRendererColor = this.enemyData.cSpriteColorOverride;

		// 召喚の場合は死亡状態にしておく.
		if (this.isSummon == true)
		{
			// A summon starts hidden in the dead state; OnUpdate's resurrection branch brings it
			// in once enemyData.isLiving becomes true.
			this.isDeadAnime = true;
			this.gameObject.EnableRendererChildAll(false);
		}

		// スキル発動時エフェクト有効.
		if (this.isUIParts == false)
		{
			if (BattleMain.Instance.effectEnemySkillUse != null)
			{
				// The skill effect is created looping, stopped and kept alive, sitting 0.5 in
				// front of the mesh; EnableSkillUseEffect starts and stops it.
				this.effectEnemySkill = Instantiate(BattleMain.Instance.effectEnemySkillUse) as GameObject;
				this.effectEnemySkill.transform.parent = this.enemyMeshObject.transform;
				this.effectEnemySkill.transform.localPosition = new Vector3(0, 0, -0.5f);
				this.effectEnemySkillScript = this.effectEnemySkill.AddComponent<EffectShuriken> ();
				effectEnemySkillScript.isAutoDelete = false;
				effectEnemySkillScript.SetLoop( true );
				effectEnemySkillScript.Stop();
				this.effectEnemySkill.SetLayerChildAll(this.gameObject.layer);
			}
			else
			{
				this.effectEnemySkill = null;
				this.effectEnemySkillScript = null;
			}
		}

		// 出し所は初期化時に行う.
		this.InitEffect();

		if (this.isUIParts == false)
		{
			// The collider waits on the coroutine because the normal mesh may still be loading.
			StartCoroutine(	generateMouseCollier() );
		}
	}

	/// <summary>
	/// Destroys the station and aura effects and clears their IDs, then lets UpdateStationEffect
	/// build them again from the current still; the skill effect is left as is.
	/// </summary>
	public void InitEffect()
	{
		if ( this.isUIParts == true ) { return; }

		// 敵気絶エフェクト消去.
		if ( this.effectEnemyStation != null )
		{
			Destroy( this.effectEnemyStation );
			this.effectEnemyStation = null;
			this.effectEnemyStationScript = null;
			this.effectEnemyStationID = 0;
		}
		// オーラエフェクト消去.
		if ( this.effectEnemyAura != null )
		{
			Destroy( this.effectEnemyAura );
			this.effectEnemyAura = null;
			this.effectEnemyAuraScript = null;
			this.effectEnemyAuraID = 0;
		}

		this.UpdateStationEffect();

		this.isInitEffect = true;
	}


	/// <summary>
	/// Acts only when the wanted state changes. The scale is 0.6 times the effect scale without the
	/// enemy's own scale; e.g. fEffectScale 1.5 and still fScale 1 give 0.9. The flag is updated
	/// even when no effect exists.
	/// </summary>
	public void EnableSkillUseEffect( bool isEnable )
	{
		if ( this.isUIParts == true ) { return; }

		if ( this.isEnemySkillEffectOn != isEnable )
		{
			// 作られていれば.
			if ( this.effectEnemySkillScript != null )
			{
				if ( isEnable == true )
				{
					float fScale	= 0.6f * GetEffectScale(false);
					this.effectEnemySkill.transform.localScale = new Vector3( fScale, fScale, 1f );
					this.effectEnemySkillScript.Play();
				}else{
					this.effectEnemySkillScript.Stop();
				}
			}
			this.isEnemySkillEffectOn = isEnable;
		}
	}
	/// <summary>
	/// When enabling, the aura is positioned on every call. A still-specific aura uses the still's
	/// offsets and scale times enemyData.fScale, at Z 50. The default aura sits halfway up the
	/// slot-0 mesh plus the HP bar offset in hundredths; e.g. a bounds top of 2 and an offset of 50
	/// give 2.5, so the aura goes to y 1.25 at Z 10.
	/// </summary>
	public void EnableAuraEffect( bool isEnable )
	{
		if ( this.isUIParts == true ) { return; }

		// 位置調整.
		if ( isEnable == true && enemyData != null && enemyMesh[ 0 ] != null && this.effectEnemyAura != null )
		{
			// １体目の姿勢ＩＤを使い続ける.
			float fEnemyOriginalOffsetY = ( enemyMesh[ 0 ].bounds.max.y + enemyData.nHPBarOffset * 0.01f );
			// 特別個別.
			if (
				enemyData.still != null && enemyData.still.stationEffect != null && 
				enemyData.still.nStationEffectType == (int)ConstEnemyStill.StationEffectType.Aura
			) {
				float fScale = enemyData.fScale;
				this.effectEnemyAura.transform.localPosition = new Vector3(
					enemyData.still.fStationEffectOffsetX * fScale,
					enemyData.still.fStationEffectOffsetY * fScale,
					50
				);
				this.effectEnemyAura.transform.localScale = new Vector3(
					enemyData.still.fStationEffectScale * fScale,
					enemyData.still.fStationEffectScale * fScale,
					1
				);
			}else{
				float fScale	= 0.8f * GetEffectScale(false);
				this.effectEnemyAura.transform.localPosition = new Vector3(0, fEnemyOriginalOffsetY*0.5f, 10);
				this.effectEnemyAura.transform.localScale = new Vector3( fScale, fScale, 1f );
			}
		}

		// 作られていれば.
		if ( this.effectEnemyAuraScript != null && this.isEnemyAuraEffectOn != isEnable )
		{
			if ( isEnable == true )
			{
				this.effectEnemyAuraScript.Play();
			}else{
				this.effectEnemyAuraScript.Stop();
			}
			this.isEnemyAuraEffectOn = isEnable;
		}

		// 作られていれば.
		if ( this.effectEnemyStationScript != null )
		{
			bool checkEnableStation = this.enemyData.isLiving;

			if ( this.isEnemyStationEffectOn != checkEnableStation )
			{
				if ( checkEnableStation == true )
				{
					this.effectEnemyStationScript.Play();
				}else{
					this.effectEnemyStationScript.Stop();
				}
				this.isEnemyStationEffectOn = checkEnableStation;
			}
		}
	}

	// 敵気絶エフェクト更新.
	private void UpdateStationEffect()
	{
		if ( this.isUIParts == true ) { return; }

		if ( this.enemyData.still != null )
		{
			{
				// 個別設定が優先.
				int effectID = 0;
				// 特別個別.
				if (
					this.enemyData.still.stationEffect != null && 
					this.enemyData.still.nStationEffectType != (int)ConstEnemyStill.StationEffectType.Aura
				) {
					// An ID of 0 means no station effect; an Aura-type still effect is handled by
					// the aura block below instead.
					effectID = this.enemyData.still.stationEffect.id;
				}

				// 状態違い破棄.
				if ( this.effectEnemyStation != null && effectID != this.effectEnemyStationID )
				{
					Destroy( this.effectEnemyStation );
					this.effectEnemyStation = null;
					this.effectEnemyStationScript = null;
					this.effectEnemyStationID = 0;
				}

				if ( this.effectEnemyStation == null )
				{
					if ( effectID > 0 )
					{
						ResourceManager<GameObject, GameObject>.ResourceReadAsync ret;

						ret = SpriteEffectReader.Instance.Get( effectID );
						if ( ret.isFinish == true && ret.resource != null )
						{
							// The station effect is created without Stop and its flag set to
							// false, so EnableAuraEffect plays it on its next call if the enemy is
							// living.
							this.effectEnemyStation = Instantiate(ret.resource) as GameObject;
							this.effectEnemyStation.transform.parent = this.enemyMeshObject.transform;
							this.effectEnemyStationScript = this.effectEnemyStation.AddComponent<EffectShuriken> ();
							effectEnemyStationScript.isAutoDelete = false;
							effectEnemyStationScript.SetLoop( true );
							this.effectEnemyStation.SetLayerChildAll(this.gameObject.layer);
							this.effectEnemyStationID = effectID;
							this.isEnemyStationEffectOn = false;
						}
					}
				}


				// 位置調整.
				if ( this.effectEnemyStation != null )
				{
					float offsetZ = 0f;
					// Back puts the effect 50 behind the mesh, Front 50 in front, and any other
					// type at the mesh's own depth.
					switch( enemyData.still.nStationEffectType )
					{
						default:	// なしとレイ.
							break;
						case (int)ConstEnemyStill.StationEffectType.Back:		// 背景..
							offsetZ = 50f;
							break;
						case (int)ConstEnemyStill.StationEffectType.Front:		// 敵前面		. 
							offsetZ = -50f;
							break;
					}
					float fScale = enemyData.fScale;
					this.effectEnemyStation.transform.localPosition = new Vector3( enemyData.still.fStationEffectOffsetX * fScale, enemyData.still.fStationEffectOffsetY * fScale, offsetZ );
					this.effectEnemyStation.transform.localScale = new Vector3( enemyData.still.fStationEffectScale * fScale, enemyData.still.fStationEffectScale * fScale, 1f );
				}
			}

			{
				// 個別設定が優先.
				int effectID = 0;
				if ( this.effectEnemyAura != null )
				{
					// オーラで登場エフェクト.
					if (
						this.enemyData.still.stationEffect != null && 
						this.enemyData.still.nStationEffectType == (int)ConstEnemyStill.StationEffectType.Aura
					) {
						// A nonzero ID selects the still's own aura; 0 means the default aura from
						// BattleMain.
						effectID = this.enemyData.still.stationEffect.id;
					}

					// 状態違い破棄.
					if ( effectID != this.effectEnemyAuraID )
					{
						Destroy( this.effectEnemyAura );
						this.effectEnemyAura = null;
						this.effectEnemyAuraScript = null;
						this.effectEnemyAuraID = 0;
					}
				}

				if ( this.effectEnemyAura == null )
				{
					// If the still's own aura has not finished loading, goSetObj becomes null and
					// no aura is made on this call, rather than the default one.
					GameObject goSetObj = BattleMain.Instance.effectEnemyAura;
					// 個別設定がある場合.
					if ( effectID > 0 )
					{
						ResourceManager<GameObject, GameObject>.ResourceReadAsync ret;

						ret = SpriteEffectReader.Instance.Get( effectID );
						if ( ret.isFinish == true && ret.resource != null )
						{
							goSetObj = ret.resource;
						}else{
							goSetObj = null;
						}
					}
					if ( goSetObj != null )
					{
						this.effectEnemyAura = Instantiate(goSetObj) as GameObject;
						this.effectEnemyAura.transform.parent = this.enemyMeshObject.transform;
						// 位置調整はEnable時に行う.
						this.effectEnemyAura.transform.localPosition = new Vector3(0, 0, 10);
						this.effectEnemyAuraScript = this.effectEnemyAura.AddComponent<EffectShuriken> ();
						effectEnemyAuraScript.isAutoDelete = false;
						effectEnemyAuraScript.SetLoop( true );
						effectEnemyAuraScript.Stop();
						this.effectEnemyAura.SetLayerChildAll(this.gameObject.layer);


						// 専用描画レイヤーに追加.
						SetSortingLayer sortingLayer = this.effectEnemyAura.AddComponent<SetSortingLayer>();
						// Order 59 keeps the aura below the HP bar's order of 100.
						sortingLayer.OrderInLayer = 59;
						sortingLayer.isChild = true;

						this.effectEnemyAuraID = effectID;
						this.isEnemyAuraEffectOn = false;
					}
				}
			}
		}
	}

#endregion
//---------------------------

	// HPバー情報の更新.
	public void UpdateInfo()
	{
		// Assumes the HP bar exists, which is not the case for UI copies.
		scriptHPBar.UpdateInfo();
	}

	/// <summary>
	/// Falls back when a slot is empty: Skill uses Attack, and Attack and Damaged use Normal. E.g.
	/// with only Normal loaded, asking for Skill returns the Normal mesh; an empty Normal gives
	/// null.
	/// </summary>
	public Mesh GetMesh(EnemyImageType type)
	{
		Mesh mesh = enemyMesh[(int)type];
		if (mesh != null) return mesh;

		switch (type) {
			case EnemyImageType.Attack:
				return GetMesh(EnemyImageType.Normal);
			case EnemyImageType.Damaged:
				return GetMesh(EnemyImageType.Normal);
			case EnemyImageType.Skill:
				return GetMesh(EnemyImageType.Attack);
			default:
				return null;
		}
	}

	/// <summary>
	/// Triggers the load and reports whether the texture has arrived.
	/// </summary>
	public bool IsEnemyStillReady()
	{
		this.UpdateEnemyStill();
		return this.enemyTexture != null;
	}

	/// <summary>
	/// Fills only empty slots, so loaded assets are kept until the IDs change. A null resource
	/// while loading leaves the slots null, to be retried on the next call.
	/// </summary>
	public void UpdateEnemyStill()
	{
		enemyData.nDebugImageID = nDebugImageID;
		enemyData.nDebugColorID = nDebugColorID;
		enemyData.nDebugHPBarOffset = nDebugHPBarOffset;

		int nImageID = enemyData.nStillID;
		int nColorID = enemyData.nColorID;
		// デバッグ用コードがあるので.
		if (nImageID != m_nImageIDPrev || nColorID != m_nColorIDPrev)
		{
			enemyTexture = null;
			for (int i = 0; i < (int)EnemyImageType.Num; i++)
			{
				enemyMesh[i] = null;
			}
			m_nImageIDPrev = nImageID;
			m_nColorIDPrev = nColorID;
		}

		EnemyResourceData resource = EnemyReader.Instance.Get(nImageID, nColorID).resource;
		if (enemyTexture == null) enemyTexture = resource != null ? resource.texture : null;
		for (int i = 0; i < (int)EnemyImageType.Num; i++)
		{
			if (enemyMesh[i] == null) enemyMesh[i] = resource != null ? resource.mesh[i] : null;
		}

		UpdateSortingOrder();
	}

	/// <summary>
	/// Order per frame: refresh assets, choose the mesh and tint, then handle death or
	/// resurrection, effects, position, HP bar reveal and effect scale; the shadow is handled
	/// afterwards.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (this.enemyData != null)
		{
			UpdateEnemyStill();

			if (this.enemyRenderer != null)
			{
				if (this.scriptHPBar != null)
				{
					// The HP bar is always given the slot-0 mesh, whatever pose is showing.
					this.scriptHPBar.SetMesh(enemyMesh[0]);
				}
				this.enemyRenderer.enemyTexture = this.enemyTexture;
				// Mesh precedence is the dead pose, then the override, then imageType, each
				// resolved through GetMesh's fallbacks.
				if (this.isDeadAnime == true)
				{
					this.enemyRenderer.enemyMesh	= GetMesh(this.deadImageType);
				}else if (this.imageTypeOverride != EnemyImageType.None) {
					this.enemyRenderer.enemyMesh = GetMesh(this.imageTypeOverride);
				} else {
					this.enemyRenderer.enemyMesh	= GetMesh(this.imageType);
				}
				// 色合い更新.
				if ( this.cRendererColor != this.enemyData.cSpriteColorOverride )
				{
					// 色の再設定.
					this.enemyRenderer.OverrideColor( this.enemyData );

					// 必要とあらば更新.
					this.cRendererColor = this.enemyData.cSpriteColorOverride;
				}
			}

			// 生存しているか.
			if ( this.isDeadAnime == false )
			{
				// Death starts only after the damage animation has finished, so the hit plays out
				// first.
				if ( this.damageScript.isActive() == false && this.enemyData.isDead == true )
				{
					Dead();
				}
			}
			else if ( this.enemyData.isLiving == true)
			{
				// A running boss death animation is forced to finish first, and resurrection is
				// retried on a later frame. Otherwise an existing AnimationDead is reversed, or a
				// new one is added and told to Resurrect.
				AnimationBattleBase script = this.enemyMeshObject.GetComponent<AnimationBattleBase>();
				if ( script == null || ( script as AnimationBossDead ) == null )
				{
					// アニメーションが終了している.
					AnimationDead scriptDead = this.enemyMeshObject.GetComponent<AnimationDead>();
					if (this.scriptHPBar != null)
					{
						this.scriptHPBar.SetEnable(true);
					}

					// ストップアニメーション処理.
					if ( scriptDead != null )
					{
						scriptDead.Reverse();
					}else{
						scriptDead = this.enemyMeshObject.AddComponent<AnimationDead>();
						scriptDead.cameraBase	= this.parentScript;
						scriptDead.effectParent	= this.parentScript.objEffectParent;
						scriptDead.Resurrect();
					}

					this.isDeadAnime = false;
					BattleMain.Instance.OnEnemyResurrect();

					// 当たり判定を戻す.
					MouseCollider mouseCollider = this.gameObject.GetComponent<MouseCollider>();
					if ( mouseCollider != null ) { mouseCollider.enabled = true; }
				}else{
					script.ForceFinish();
				}
			}

			// スキルエフェクトは出続けているか.
			this.EnableSkillUseEffect( this.enemyData.IsSkillUse() );
			// 気絶エフェクトとか.
			this.UpdateStationEffect();
			// The aura shows only while the enemy is in the front line.
			this.EnableAuraEffect( this.enemyData.nLine == EnemyLine.Front );

			// アニメーション処理.
			this.UpdatePos();

			// HPバーのアニメーション.
			if ( this.objHPBar != null && this.objHPBar.activeSelf == false )
			{
				// The bar is revealed once no appear animation remains anywhere under the piece.
				if ( this.gameObject.GetComponentInChildren<AnimationEnemyAppear>() == null )
				{
					// 有効化アニメーションが終了していたら表示する.
					this.objHPBar.SetActive( true );
				}
			}

			//----------------------
			//	エフェクトスケール更新.
			//----------------------
			{
				if( this.effectEnemyStation != null )
				{
					float fScale = enemyData.fScale;
					this.effectEnemyStation.transform.localScale = new Vector3( enemyData.still.fStationEffectScale * fScale, enemyData.still.fStationEffectScale * fScale, 1f );
				}
			}
		}


		// 影の処理.
		if ( enemyData != null && enemyMeshObject.GetComponent<Renderer>().enabled )
		{
			// 拡大率がある程度大きいときに隠す.
			// 逆に小さいと本体の画像が影にめり込む可能性が.
			//----------------
			//attackメッシュ使用時に本来の立ち絵のアルファをとってったので計算を変更.
			float scale = enemyData.fScale;
			// Renderer alpha is mapped so that 0.5 or less gives 0, and it is multiplied by how
			// close the mesh's X and Y scales are to fScale. E.g. alpha 0.75 gives 0.5; an X scale
			// at half of fScale gives 0.5; a full Y gives 1; the result of 0.25 times a
			// shadowAlpha of 0.5 is 0.125.
			float alphaModelCol = Mathf.Clamp01( enemyRenderer.color.a*2-1 ) * Mathf.Clamp01( enemyMeshObject.transform.localScale.x / scale ) * Mathf.Clamp01( enemyMeshObject.transform.localScale.y / scale );
			// 影の透過率変更.
			srShadow.color = new Color( 1f, 1f, 1f, alphaModelCol * shadowAlpha );

			// エフェクトのスケールに従う.
			{
				float fEffScale = this.GetEffectScale();
				// The shadow is 0.4 times the effect scale, so it grows with the enemy's size.
				srShadow.transform.localScale = new Vector3( fEffScale*0.4f, fEffScale*0.4f, 1f );
				srShadow.enabled = true;
			}
		}else{
			srShadow.enabled = false;
		}
	}

	/// 死亡アニメーションを行う.
	public AnimationStatus Dead()
	{
		// A boss shows its Normal pose and gets either the standard death or the effect-based
		// death with the still's effect ID at Z 50, registered with the effect manager. Other
		// enemies play the destroy sound and get an AnimationDead. In both cases the HP bar is
		// disabled, BattleMain is told, and the collider is turned off.
		AnimationStatus retAnimation = null;

		if (this.enemyData.isBoss == true) {
			this.deadImageType = EnemyImageType.Normal;
			AnimationBattleBase animaBase = null;
			switch ((ConstEnemyStill.DestroyType)this.enemyData.still.nDestroyType )
			{
				default:
					// 標準型.
					animaBase = this.enemyMeshObject.AddComponent<AnimationBossDead_Normal>();
					break;
				case ConstEnemyStill.DestroyType.Effect:
					// エフェクト(スプライトスタジオ)型.
					animaBase = this.enemyMeshObject.AddComponent<AnimationBossDead_SS>();
					( animaBase as AnimationBossDead_SS ).m_fAbsoluteZ = 50;
					( animaBase as AnimationBossDead_SS ).m_nEffectID = this.enemyData.still.nDestroyTypeParam;
					break;
			}
			if ( animaBase != null )
			{
				BattleMain.Instance.effectManager.arrayBossDeadAnime.Add( animaBase.GetStatus() );
				animaBase.enemyPieceScript = this;

				retAnimation = animaBase.GetStatus();
			}
		}else{
			SoundManager.Instance.PlaySE(SE_ID.Battle_EnemyDestroy);
			AnimationDead animaDead = this.enemyMeshObject.AddComponent<AnimationDead>();
			animaDead.cameraBase = this.parentScript;
			animaDead.fScale = this.GetEffectScale();
			animaDead.effectParent = this.parentScript.objEffectParent;

			retAnimation = animaDead.GetStatus();
		}

		if (this.scriptHPBar != null)
		{
			this.scriptHPBar.SetEnable(false);
		}

		this.isDeadAnime = true;
		BattleMain.Instance.OnEnemyDead();

		// もしかするとNULLのまま呼ばれる可能性があるのか？.
		if ( this.gameObject != null && this.gameObject.GetComponent<MouseCollider>() != null )
		{
			// 当たり判定を無効化.
			this.gameObject.GetComponent<MouseCollider>().enabled = false;
		}

		return retAnimation;
	}

	// エフェクト用スケール取得.
	static public float GetEffectScale(BattleEnemyData data, bool isReflectEnemyScale = true)
	{
		// The result is 1 times the still's fEffectScale, divided by the still's fScale, times
		// enemyData.fScale if asked. E.g. 2 / 4 × 1.5 gives 0.75, or 0.5 without the enemy scale;
		// null data gives 1.
		float scale = 1;
		if ( data != null )
		{
			if ( data.still != null )
			{
				scale *= data.still.fEffectScale;
				scale /= data.still.fScale;
			}
			if ( isReflectEnemyScale == true && data.enemyData != null )
			{
				scale *= data.enemyData.fScale;
			}
		}
		return scale;
	}
	public float GetEffectScale( bool isReflectEnemyScale = true )
	{
		return GetEffectScale( enemyData, isReflectEnemyScale );
	}

	private void UpdatePos()
	{
		// Both positions move toward their targets in steps of 2 times the frame delta, so a
		// change of line eases in over time.
		fLinePos = GameMath.MoveValue(fLinePos, (int)enemyData.nLine, 2.0f * GameMath.DeltaTime());
		fHorizonPos = GameMath.MoveValue(fHorizonPos, enemyData.fHorizon, 2.0f * GameMath.DeltaTime());
		
		// Y方向のスケールを調整するための係数.
		float fAdjustScale = 1f;

		//===========================
		//	敵数から横位置の配置を計算.
		//===========================
		
		// 1.5までは1.
		// 1.5~2.5で1~2.
		// 2.5~で3.
		float flineNum = EnemySet.Instance.fLineNum;
		// The enemy count is clamped to at least 1. E.g. fLineNum 2.3 gives a blend fraction of
		// 0.3.
		if ( flineNum < 1f ) { flineNum = 1f; }
		int nLineIdx = (int)flineNum;
		float flineScope	= flineNum - (float)nLineIdx;
		--nLineIdx;
		if ( nLineIdx < 0 ) { nLineIdx = 0; }
		int nLineIdxNext = nLineIdx + 1;
		if ( nLineIdxNext >= 3 ) { nLineIdxNext = 2; }

		// 列位置から座標系を取得.
		int nLine		= (int)(this.fLinePos);
		float flineBase	= this.fLinePos - (float)nLine;
		if ( nLine >= 3 ) { nLine = 2; }
		int nLineNext = nLine + 1;
		if ( nLineNext >= 3 ) { nLineNext = 2; }
		
		EnemySet_LineInfo tmpLineInfo = EnemySet_LineInfo.Lerp(
			EnemySet.Instance.lineInfo[ nLine ],
			EnemySet.Instance.lineInfo[ nLineNext ],
			flineBase
		);
		EnemySet_LineInfo tmpLineInfoNext = EnemySet_LineInfo.Lerp(
			EnemySet.Instance.lineInfo[ nLine ],
			EnemySet.Instance.lineInfo[ nLineNext ],
			flineBase
		);
		EnemySet_LineInfo lineInfo = EnemySet_LineInfo.Lerp(
			tmpLineInfo,
			tmpLineInfoNext,
			flineScope
		);
		
		// 列毎の判定.
		float fPosX						= ( -0.5f + this.fHorizonPos ) * lineInfo.fWidth + lineInfo.fOffsetX;

		// Y座標.
		base.transform.localPosition	= new Vector3( fPosX, lineInfo.fLineY, lineInfo.fLineZ + this.sortingOrder * 0.1f );
		base.transform.localScale		= new Vector3( lineInfo.fScale*fAdjustScale, lineInfo.fScale*fAdjustScale, 1 );

		//----------------------------
		// 麻痺時は色味を変える.
		//----------------------------
		float chroma = 1f;
		float briteness = 1f;
		// Paralysis lowers chroma to 0.3 and brightness to 0.75, multiplied by the line's values
		// and the renderer's passive factors.
		if ( enemyData.IsParalysis() == true )
		{
			chroma = 0.3f;
			briteness = 0.75f;
		}

		// 彩度変更.
		if (this.enemyRenderer != null)
		{
			this.enemyRenderer.briteness	= lineInfo.fBriteness * briteness * this.enemyRenderer.fPassiveBrightness;
			this.enemyRenderer.chroma		= lineInfo.fChroma * chroma * this.enemyRenderer.fPassiveChroma;
		}

		// 無理やり最終結果は毎浮本値に強制.
		animationCombine.Reset( AnimationCombine.ResetFlag.Position|AnimationCombine.ResetFlag.Scale );
	}

	// Dataが更新された時の更新処理.
	private void UpdateEnemyData()
	{
		// Snapping avoids easing in from the previous data's slot.
		ResetPos();

		// もしすでに初期化されていたら行う.
		if ( this.isInitEffect == true )
		{
			this.InitEffect();
		}
	}
	public void ResetPos()
	{
		// Null data leaves the current position untouched.
		if ( enemyData != null )
		{
			fLinePos = (int)enemyData.nLine;
			fHorizonPos = enemyData.fHorizon;
		}
	}

	/////////////////////////// バトルボタンイベント /////////////////////////////////

	public override MouseProcessType GetMouseProcessType()
	{
		return MouseProcessType.LongTouch;
	}

	private void OnLongTouch(MouseManager_EventParam param)
	{
		OnEnemyStatusOpen();
	}
	private void OnTap(MouseManager_EventParam param)
	{
		OnEnemyStatusOpen();
	}
		
	void OnEnemyStatusOpen()
	{
		// Nothing opens while an arrowed-button lock is active, during a replay (the mouse-down
		// state is still reset first), or when the enemy is dead.
		if (KTUIButton.szOnlyArrowedButton != null) return;

		MouseManager.Instance.ResetMouseDown();
		if (BattleData.Instance != null && BattleData.Instance.isPlayingReplay == true) return;
		if (enemyData.isLiving == false) return;
		
		// Highlights this piece through the parent before opening the panel.
		this.parentScript.Showup(this);
		KTUIRoot.BattleEnemyStatus(enemyData, this);
	}

	/// ボタン押下によって設定変更.
	public void OnEnemyStatusClose()
	{
		this.parentScript.Showup(null);
	}

	/// <summary>
	/// Left asks the parent for the previous piece and right for the next one, then repoints the
	/// existing panel at it and highlights it.
	/// </summary>
	public void OnEnemyStatusLeftButton(BattleEnemyStatus status) {
		EnemyPiece enemy = parentScript.OnEnemyStatusSwitch(this, false);
		status.enemyData = enemy.enemyData;
		status.parent = enemy;
		parentScript.Showup(enemy);
	}

	public void OnEnemyStatusRightButton(BattleEnemyStatus status) {
		EnemyPiece enemy = parentScript.OnEnemyStatusSwitch(this, true);
		status.enemyData = enemy.enemyData;
		status.parent = enemy;
		parentScript.Showup(enemy);
	}

	public void OnEnemyStatusSwipe(BattleEnemyStatus status, bool isRight) {
		// The old panel slides off by one hundredth of the screen width in the swipe direction,
		// and a new panel starts on the opposite side and slides to 0. E.g. when isRight is true,
		// the old one moves to +dist and the new one starts at -dist.
		EnemyPiece enemy = parentScript.OnEnemyStatusSwitch(this, !isRight);
		parentScript.Showup(enemy);
		float dist = CameraMain.Instance.wxScreen * 0.01f;
		status.SetMoveDestination( !isRight ? -dist : dist);
		
		BattleEnemyStatus newStatus = KTUIRoot.BattleEnemyStatus(enemy.enemyData, enemy, true);
		newStatus.Reposition(!isRight ? dist : -dist);
		newStatus.SetMoveDestination(0);
	}
	
	public int GetAliveEnemyCount() {
		// The count comes from parentScript.
		return parentScript.GetLiveEnemyCount();
	}

	////////////////////////////////////////////////////

	IEnumerator	generateMouseCollier()
	{
		// Polls once per frame until the normal mesh exists, then sizes the touch collider to its
		// bounds; if the mesh never loads, it keeps waiting.
		Mesh normalMesh = GetMesh( EnemyImageType.Normal );
		while (normalMesh == null)
		{
			yield return null;
			normalMesh	= GetMesh(EnemyImageType.Normal);
		}

		MouseCollider	boxCollider	= gameObject.AddComponent<MouseCollider>();
		Bounds			rect		= normalMesh.bounds;
		boxCollider.size	= rect.size;
		boxCollider.center	= rect.center;
	}

	public void SetShowMode(ShowMode mode)
	{
		// 次フレームに描画する際の状態を切替.
		this.m_eShowMode = mode;		
		
		// ここではHPバーが表示されるか.
		bool isHeadEnable	= true;

		// 色を切替.
		Color cBaseColor	= this.enemyData.cSpriteColorOverride;
		// Only Showdown changes the color, to a dark translucent grey, and hides the HP bar.
		switch( this.m_eShowMode )
		{
			case ShowMode.Showdown:
				cBaseColor = new Color( 0.2f, 0.2f, 0.2f, 0.4f );
				isHeadEnable = false;
				break;
		}

		if (enemyMeshObject != null && enemyMeshObject.GetComponent<AnimationCombine>() != null) {
			enemyMeshObject.GetComponent<AnimationCombine>().colorOrg = cBaseColor;
		}

		// HPバー表示状態.
		if ( this.scriptHPBar != null )
		{
			this.scriptHPBar.SetEnable( isHeadEnable );
		}
	}
	
	void UpdateSortingOrder()
	{
		int nSortOrder = sortingOrder;
		// A still drawn inside the background is forced to order 1 whatever sortingOrder holds;
		// enemyData.still must be non-null here.
		switch ((ConstEnemyStill.DispType)enemyData.still.nDispType)
		{
			case ConstEnemyStill.DispType.InsideBG:						// 背景より奥.
				nSortOrder = 1;
				break;
		}
		gameObject.SetSortingOrder(nSortOrder);
		if (enemyMeshObject != null)
		{
			enemyMeshObject.SetSortingOrder(nSortOrder);
		}
	}
}
