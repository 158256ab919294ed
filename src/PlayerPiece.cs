/*
 * Unity view component for one player slot in battle. It binds named child objects at init, then
 * redraws the frame, skill-position highlight, weapon gauge, weapon effects and the
 * weapon-prohibited overlay from battlePlayerData every frame through UpdateInside. Edge flags
 * make one-shot sounds and effects fire only when a weapon state turns on, and
 * OnBattlePlayerDataChange resets them along with the death animation state. Touch handlers return
 * early during replay, several are blocked while a single-button dialog is active, and the rest
 * forward to the parent PlayerSet with this piece's posID.
 */
using UnityEngine;

public class PlayerPiece : PlayerPieceBase
{
	//-----------------------------------------------------------
	//	メンバー.
	//-----------------------------------------------------------
	/** 状態異常効果。 */
	public BattleSpecialEffectDisp_Root specialEffectRoot;
	/// <summary>
	/// Sprite renderers for the normal frame and the skill-position highlight frame. Both are bound
	/// in InitChildObject by child name and may stay null.
	/// </summary>
	private SpriteRenderer renderFrame;
	private SpriteRenderer renderFrameSkill;
	/// <summary>
	/// Percentage label and max marker for the weapon wait. objWeaponWaitMax must also be bound
	/// whenever objWeaponWait is, since UpdateInside toggles both together.
	/// </summary>
	private GameObject objWeaponWait;
	private GameObject objWeaponWaitMax;
	private BattleSpecialEffectDisp_Anime renderWeaponStop;			//!< ３ターン使用禁止.
	protected PlayerPieceActionType scriptActionType;
	/// <summary>
	/// Set once the death animation has started, or when it should be skipped, so OnUpdate adds the
	/// AnimationDead components only once.
	/// </summary>
	private bool isDeadAnime = false;
	//	ボスダメージ管理用.
	private AnimationDamage damageScript = null;
	/// <summary>
	/// Previous-state flags. The gauge-max and weapon-use effects and sounds fire only on a
	/// false-to-true change, and OnBattlePlayerDataChange sets both flags true so a data swap does
	/// not trigger them.
	/// </summary>
	private bool isWeaponEnablePrev = true;
	private bool isWeaponUsePrev = true;
	//	武器ゲージ演出用.
	private EffectSpriteStudio animeWeaponUse;
	private EffectShuriken animeWeaponMax;
	/// <summary>
	/// Last percentage written to the wait label. -1 means nothing has been written yet, so the
	/// first visible value always sets the text.
	/// </summary>
	private int nWeaponWaitPrev = -1;
	public bool isSkillPos;
	/// <summary>
	/// Skill-position highlight alpha in 0..1, faded in OnUpdate. fDeadTime accumulates seconds
	/// spent dead before the death animation starts.
	/// </summary>
	private float fSkillPosRate = 0.0f;
	private float fDeadTime = 0.0f;
	//-----------------------------------------------------------
	//	プロパティ.
	//-----------------------------------------------------------
	/** フレームオブジェクト. */
	public GameObject objRenderFrame{
		// Null when no Frame_Normal child supplied a renderer.
		get { return ((null==this.renderFrame)? null: this.renderFrame.gameObject); }
	}
	//-----------------------------------------------------------
	//	関数.
	//-----------------------------------------------------------
	protected override void OnAwake()
	{
		base.OnAwake();

		//	コスト表示は削除.
		Destroy( objCost );
		// Unity defers Destroy, so the field is cleared at once to stop later code from using the
		// object being destroyed.
		objCost = null;

		//	状態異常オブジェクト.
		if (this.rendererWeapon != null) {
		}
		
		//	武器オブジェクト.
		if (null != objWeapon) {
			// The weapon-prohibited overlay is looked up by name under the weapon object; without
			// it, the prohibited frame is never shown.
			GameObject objWweaponStop = objWeapon.FindFromNameInChild ("WeaponStop");
			if (null != objWweaponStop) {
				this.renderWeaponStop = objWweaponStop.GetComponent<BattleSpecialEffectDisp_Anime>();
			}
		}
	}
	protected override void InitChildObject(GameObject obj)
	{
		// Each recognised child name binds one field; any other child is passed to the base class.
		if      (obj.name == "Frame_Normal"){
			this.renderFrame = obj.GetComponent<Renderer>() as SpriteRenderer;
		}else if(obj.name == "Frame_Skill"){
			this.renderFrameSkill = obj.GetComponent<Renderer>() as SpriteRenderer;
		}else if(obj.name == "ActionType"){
			this.scriptActionType = obj.GetComponent<PlayerPieceActionType>();
		}else if(obj.name == "WeaponWait"){
			this.objWeaponWait = obj;
		}else if(obj.name == "WeaponWaitMax"){
			this.objWeaponWaitMax = obj;
		}else if(obj.name == "SpecialEffect"){
			this.specialEffectRoot = obj.GetComponent<BattleSpecialEffectDisp_Root>();
		}else{
			base.InitChildObject( obj );
		}
	}
	public void DestroyPlayerAction()
	{
		// Requires scriptActionType to be set. Afterwards, UpdatePlayerActionType and
		// ShowActionType do nothing because they check for null.
		Destroy(this.scriptActionType.gameObject);
		this.scriptActionType = null;
	}
	protected override void OnStart()
	{
		base.OnStart();
		// The damage animation is taken from objFrame and given the parent camera plus a single
		// display offset for HP damage.
		damageScript = objFrame.GetComponent<AnimationDamage>();
		if(null != damageScript){
			damageScript.cameraBase = this.parentScript;
			damageScript.damageDispPos = new Vector2[]{ new Vector2( 0, -0.4f ) };	//	HPダメージ用座標.
		}
		
		// Draws once at start so the piece is correct before the first OnUpdate.
		UpdateInside();
		UpdateIcon();
	}

	/** スキル発動位置使用くんを初期化 */
	public void ResetSkillPosRate() {
		// Snaps the highlight straight to fully shown or hidden, instead of the 0.3 second fade
		// that OnUpdate applies.
		if( isSkillPos ){
			this.fSkillPosRate = 1.0f;
			if(null != this.renderFrameSkill){
				this.renderFrameSkill.color  = new Color(
					this.renderFrameSkill.color.r,
					this.renderFrameSkill.color.g,
					this.renderFrameSkill.color.b, fSkillPosRate);
				this.renderFrameSkill.enabled = true;
			}
		}else{
			this.fSkillPosRate = 0.0f;
			if(null != this.renderFrameSkill){
				this.renderFrameSkill.enabled = false;
			}
		}
	}

	private void UpdateInside()
	{
		if(null != this.renderFrame){
			// The frame is Empty unless the player exists and is living, and a friend's frame
			// replaces the normal one. PlayerSet.spriteFrame is indexed by this enum value.
			PlayerSet.FrameSprite nFrameIndex = PlayerSet.FrameSprite.Empty;
			if(null != this.battlePlayerData && this.battlePlayerData.isLiving){
				nFrameIndex = PlayerSet.FrameSprite.Normal;
				if(this.battlePlayerData.isFriend){
					nFrameIndex = PlayerSet.FrameSprite.Friend;
				}
			}

			if( null != PlayerSet.Instance ){
				this.renderFrame.sprite = PlayerSet.Instance.spriteFrame[(int)nFrameIndex];
			}
		}
		if(null != this.renderFrameSkill){
			// Below 0.001 alpha the highlight is disabled outright rather than drawn almost
			// transparent.
			if( this.fSkillPosRate > 0.001f ){
				this.renderFrameSkill.color  = new Color(
					this.renderFrameSkill.color.r,
					this.renderFrameSkill.color.g,
					this.renderFrameSkill.color.b, fSkillPosRate);
				this.renderFrameSkill.enabled = true;
			}else{
				this.renderFrameSkill.enabled = false;
			}
		}
		// Weapon-dependent visuals run only when a weapon renderer exists. In the usable branch
		// the push animation is enabled; otherwise it is disabled.
		if(null != rendererWeapon){
			//	武器枠.
			if(null != battlePlayerData && true == battlePlayerData.isLiving && true == battlePlayerData.isWeaponEnabled){
				//	有効.
				KTUIPushAnime pushAnime = objWeapon.GetComponent<KTUIPushAnime>();
				if(null != pushAnime) {
					pushAnime.enabled = true;
				}
				// The looping gauge-max effect is created once, parented to the weapon at local z
				// 1 and not auto-deleted. Later frames only reactivate it.
				if (null == this.animeWeaponMax) {
					if (null != BattleMain.Instance.effectWeaponMax) {
						GameObject obj = (GameObject)GameObject.Instantiate(BattleMain.Instance.effectWeaponMax);
						this.animeWeaponMax = obj.AddComponent<EffectShuriken>();
						this.animeWeaponMax.isAutoDelete = false;
						obj.transform.parent = this.rendererWeapon.transform;
						obj.SetLayerChildAll(this.rendererWeapon.gameObject, -1);
						obj.transform.localPosition = new Vector3( 0, 0, 1 );
					}
				} else {
					this.animeWeaponMax.gameObject.SetActive(true);
				}
				//	エフェクトを武器位置から再生.
				if (false == isWeaponEnablePrev && null != BattleMain.Instance.effectToWeaponGageMax) {
					// Fires once when the weapon turns usable: it plays the gauge-max sound and a
					// self-deleting effect placed on the weapon.
					SoundManager.Instance.PlaySE(SE_ID.Battle_WeaponGaugeMax);
					GameObject objEffect = (GameObject)GameObject.Instantiate(BattleMain.Instance.effectToWeaponGageMax);
					objEffect.transform.parent = this.rendererWeapon.transform;
					objEffect.transform.localPosition = Vector3.zero;	//	武器に合わせるだけなので座標初期化.
					EffectShuriken eff = objEffect.AddComponent<EffectShuriken>();
					eff.isAutoDelete = true;
					objEffect.SetLayerChildAll(this.rendererWeapon.gameObject, 0);

					isWeaponEnablePrev = true;
				}
			} else {
				// Clearing the flag here arms the one-shot effect for the next time the weapon
				// becomes usable.
				isWeaponEnablePrev = false;
				
				KTUIPushAnime pushAnime = objWeapon.GetComponent<KTUIPushAnime>();
				if(null != pushAnime) {
					pushAnime.enabled = false;
				}
				
				if (null != this.animeWeaponMax) {
					this.animeWeaponMax.gameObject.SetActive(false);
				}
			}
			// Same edge pattern for weapon use: the sound and burst effect play once per change to
			// in-use, while the looping use animation follows the state every frame.
			if (this.isUseWeapon()) {
				//	エフェクトを武器位置から再生.
				if (false == isWeaponUsePrev && null != BattleMain.Instance.effectWeaponUse) {
					SoundManager.Instance.PlaySE(SE_ID.Battle_WeaponUse);
					GameObject obj = (GameObject)GameObject.Instantiate(BattleMain.Instance.effectWeaponUse);
					obj.transform.parent = this.rendererWeapon.transform;
					obj.transform.localPosition = Vector3.zero;	//	武器に合わせるだけなので座標初期化.
					obj.transform.localScale = Vector3.one;
					EffectShuriken effc = obj.AddComponent<EffectShuriken>();
					effc.isAutoDelete = true;
					obj.SetLayerChildAll(this.rendererWeapon.gameObject, 1);

					isWeaponUsePrev = true;
				}
				this.SetActiveAnimeWeaponUse(true);
			} else {
				isWeaponUsePrev = false;

				this.SetActiveAnimeWeaponUse(false);
			}
			
			//	状態異常武器禁止枠.
			if (null != this.renderWeaponStop) {
				// Shows the prohibited overlay, with its remaining turns, only for a living player
				// who has a weapon and the WeaponCantUse effect.
				if (null != battlePlayerData
				 && true == battlePlayerData.isLiving
				 && null != battlePlayerData.weapon
				 && battlePlayerData.isExistSpecialEffect(BattleActorData.SpecialEffect.WeaponCantUse)
				) {
					this.renderWeaponStop.Show(true);
					this.renderWeaponStop.SetTurn( battlePlayerData.GetSpecialEffectRemainTurn(BattleActorData.SpecialEffect.WeaponCantUse) );
				}else{
					this.renderWeaponStop.Show(false);
				}
			}
		}
		
		if (null != this.objWeaponWait) {
			//	武器(待機ターン): 待機値や時間止め中で無ければ待機値に応じて表示.
			int nWait = -1;
			// nWait stays -1, hiding both objects, unless a living player has a weapon whose wait
			// is above zero. At 100 or more only the max marker shows. For example, 45 shows the
			// label 45, and the text is rewritten only when the value differs from
			// nWeaponWaitPrev.
			if (null != battlePlayerData
			&&  true == battlePlayerData.isLiving
			&&  null != battlePlayerData.weapon
			&&  0 < battlePlayerData.weapon.GetWait()
			) {
				nWait = battlePlayerData.nWeaponWaitPercent;
			}
			if (0 <= nWait) {
				if (100 <= nWait) {
					objWeaponWait.SetActive(false);
					objWeaponWaitMax.SetActive(true);
				} else {
					objWeaponWait.SetActive(true);
					if (this.nWeaponWaitPrev != nWait) {
						objWeaponWait.ChangeText( nWait.ToString() );
						this.nWeaponWaitPrev = nWait;
					}
					objWeaponWaitMax.SetActive(false);
				}
			} else {
				objWeaponWait.SetActive(false);
				objWeaponWaitMax.SetActive(false);
			}
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		//	スキル発動位置使用くん
		if( isSkillPos ){
			// Fades over 0.3 seconds each way. At 60 fps, deltaTime of about 0.0167 adds about
			// 0.056 per frame, so the alpha reaches 1 after about 18 frames.
			fSkillPosRate += Time.deltaTime / 0.3f;
			if( fSkillPosRate > 1.0f ){
				fSkillPosRate = 1.0f;
			}
		}else{
			fSkillPosRate -= Time.deltaTime / 0.3f;
			if( fSkillPosRate < 0.0f ){
				fSkillPosRate = 0.0f;
			}
		}

		UpdateInside();
		//	死亡判定.
		if (null != battlePlayerData
			&& false == this.isDeadAnime
		) {
			// The death animation starts when the damage animation is absent or finished, and
			// either the player dies this turn or has waited over 0.1 seconds while dead.
			// Otherwise the wait accumulates; being alive resets it.
			if (true == battlePlayerData.isDead) {
				if ( (null == damageScript || false == damageScript.isActive())
				&&( true == battlePlayerData.willDieThisTurn || this.fDeadTime > 0.1f )
				) {
					//	演出開始.
					AnimationDead anime;
					// The face, job icon and HP bar each get an AnimationDead with the parent
					// camera, and isDeadAnime then blocks a second start.
					anime = objFace.AddComponent<AnimationDead>();
					anime.cameraBase = this.parentScript;
					anime = objJobIconBase.AddComponent<AnimationDead>();
					anime.cameraBase = this.parentScript;
					anime = objBarHP.AddComponent<AnimationDead>();
					anime.cameraBase = this.parentScript;
					SoundManager.Instance.PlaySE(SE_ID.Battle_EnemyDestroy);
					this.isDeadAnime = true;
				} else {
					//	前回死亡ディレイ
					this.fDeadTime += Time.deltaTime;
				}
			} else {
				//	前回死亡ディレイはリセット
				this.fDeadTime = 0f;
			}
		}
	}

	/// <summary>
	/// True only for a living player whose isWeaponEnabledCopy is set. With the debug auto weapon
	/// option, use follows isSkillPos instead of the player's isUseWeapon.
	/// </summary>
	protected bool isUseWeapon()
	{
		if (null != battlePlayerData
			&& battlePlayerData.isLiving
			&& battlePlayerData.isWeaponEnabledCopy
		) {
			if (DebugData.Instance.isAutoWeaponUse) {
				return this.isSkillPos;
			}
			return battlePlayerData.isUseWeapon;
		}
		return false;
	}

	/** ペットアイコン.武器使用中は専用アイコン.

	pet icon. Use a special icon during use weapon.
	*/
	protected override Sprite GetWeaponIcon()
	{
		// While the weapon is in use, the dedicated icon replaces the base one.
		if (this.isUseWeapon()) {
			return SpriteCorrecter.GetBattleWeaponIcon( true, true );
		}
		return base.GetWeaponIcon();
	}

	protected override void OnBattlePlayerDataChange()
	{
		// specialEffectRoot must have been bound from the SpecialEffect child before the data
		// changes.
		this.specialEffectRoot.actor = this.battlePlayerData;
		this.specialEffectRoot.UpdateActor(false);

		//	倒れたモーションが残っていた場合(もっといい対応ある?)
		AnimationDead[] anims = base.gameObject.GetComponentsInChildren<AnimationDead>();
		// Death animations left over from the previous data are forced to finish first.
		if (null != anims) {
			for (int i=0; i<anims.Length; i++) {
				anims[i].ForceFinish();
			}
		}
		
		//	パーティ変更するなど、完全に検索しなおすケースの場合なので、
		//	死亡アニメ再生はしない.
		if (null != battlePlayerData) {
			// Already-dead or missing data counts as already animated, so no death animation plays
			// for the new data.
			this.isDeadAnime = battlePlayerData.isDead;
		} else {
			this.isDeadAnime = true;
		}

		// Both flags are set true so the first UpdateInside after a swap does not fire one-shot
		// effects for a weapon that was already usable or in use.
		this.isWeaponEnablePrev = true;
		this.isWeaponUsePrev = true;

		this.UpdateInside();
		this.UpdateIcon();

		// The push animation state is reset for the new data.
		KTUIPushAnime pushAnime = this.objWeapon.GetComponent<KTUIPushAnime>();
		if(null != pushAnime) {
			pushAnime.Reset();
		}
	}

	public void UpdatePlayerActionType(PlayerPosID pos)
	{
		if (null != this.scriptActionType) {
			if (null != battlePlayerData && battlePlayerData.isLiving) {
				// The skill for this position is mapped, by its type on pos.line, to an action
				// icon. An unmapped type, a missing skill or a non-living player clears the
				// sprite.
				ConstPlayerSkill skill = battlePlayerData.GetSkill(pos);
				if (null != skill) {
					SpriteCorrecter.ActionType at = SpriteCorrecter.ActionType.None;

					switch( skill.GetSkillType(pos.line) )
					{
					case PlayerSkillType.Attack:	at = SpriteCorrecter.ActionType.Attack;		break;
					case PlayerSkillType.Heal:		at = SpriteCorrecter.ActionType.Heal;		break;
					case PlayerSkillType.Support:	at = SpriteCorrecter.ActionType.Support;	break;
					case PlayerSkillType.Charge:	at = SpriteCorrecter.ActionType.Charge;	break;
					}

					if ( at != SpriteCorrecter.ActionType.None ){
						this.scriptActionType.SetActionSprite( SpriteCorrecter.GetActionIcon( at, this.isRedDisp() ) );
					} else {
						this.scriptActionType.SetActionSprite( null );
					}
				} else {
					this.scriptActionType.SetActionSprite( null );
				}
			}else{
				this.scriptActionType.SetActionSprite( null );
			}
		}
	}
	public void ShowActionType(bool isShow)
	{
		if (null != this.scriptActionType) {
			this.scriptActionType.Show( isShow );
		}
	}

	public void FaceChangeEffect()
	{
		objFace.AddComponent<AnimationShow>();
	}

	//========================================= 選択カーソル機能

	//-----------------------------------------------------------
	//	操作タップ処理.

	/** マウスポインタ有効範囲指定. */
	public override MouseProcessType GetMouseProcessType()
	{
		// Checks run in order. No PlayerSet parent, or a piece that may not move, gets no input. A
		// single-button dialog allows only normal taps, and only when that button's name starts
		// with sysWaitWeapon. A line-fix rule drops flicks.
		if (null == this.parentScript || ! (this.parentScript is PlayerSet)) {
			return MouseProcessType.None;
		}
		if (false == (this.parentScript as PlayerSet).IsEnableMovePiece(this.posID)) {
			return MouseProcessType.None;
		}
		//	武器ダイアログ稼動中ならボタンタップのみ有効.
		if (null != KTUIButton.szOnlyArrowedButton) {
			if (KTUIButton.szOnlyArrowedButton.SplitName(0, '_') == "sysWaitWeapon") {
				//	武器待機解除ボタン.
				return MouseProcessType.Normal;
			}
			return MouseProcessType.None;
		}
		//	カーソル移動.
		if (GameWorkData.Instance.specialRule.isLineFix) {
			//	フリック禁止.
			return MouseProcessType.Normal | MouseProcessType.LongTouch;
		}
		//	全部有効.
		return MouseProcessType.Normal | MouseProcessType.LongTouch | MouseProcessType.Flick;
	}
	/** 男の指ボタンを押下した時． */
	public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
	{
		// Replay playback ignores touch. Otherwise the press goes to PlayerSet, and a press
		// animation is added to the frame only when player data exists and the player is not dead.
		if (BattleData.Instance.isPlayingReplay) {
			return;
		}
		(this.parentScript as PlayerSet).OnPlayerMouseDown(this.posID);
		
		//　倒れていれば押し込みアニメを再生しない
		if ((null != this.battlePlayerData) && (!battlePlayerData.isDead)) {
			//　PushAnimeを設定
			this.renderFrame.gameObject.AddPushAnime(1, 1.0f, KTUIButtonAnime.Type.Both, 1.0f);
		}
	}
	/** 男の指ボタンを離した時． */
	public override void OnMouseEvent_MouseUp(bool isThis, MouseManager_EventParam p)
	{
		if (BattleData.Instance.isPlayingReplay) {
			return;
		}
		(this.parentScript as PlayerSet).OnPlayerMouseUp(this.posID);
	}
	/** タップ時． */
	void OnTap(MouseManager_EventParam param)
	{
		if (BattleData.Instance.isPlayingReplay) {
			return;
		}
		if (DebugData.Instance.isAutoWeaponUse) {
			//	プレイヤー指定オートの場合は、武器操作を動作させない.
			return;
		}

		//	武器ダイアログ稼動中ならボタンタップのみ有効.
		if (null != KTUIButton.szOnlyArrowedButton) {
			if (KTUIButton.szOnlyArrowedButton.SplitName(0, '_') == "sysWaitWeapon") {
				//	武器待機解除ボタン.
				int order = KTUIButton.szOnlyArrowedButton.SplitNameInt(1, '_');
				if (null != this.battlePlayerData
				&&  this.battlePlayerData.isLiving
				&&  this.battlePlayerData.IsWeaponEnable() 
				&&  this.battlePlayerData.playerData.id == order
				) {
					this.battlePlayerData.isUseWeapon = ! this.battlePlayerData.isUseWeapon;
				}
			}
			return;
		}

		if (null != this.battlePlayerData && this.battlePlayerData.isLiving
		&& this.battlePlayerData.IsWeaponEnable()) {
			// Outside the dialog, a tap toggles weapon use for a living player with a usable
			// weapon.
			this.battlePlayerData.isUseWeapon = ! this.battlePlayerData.isUseWeapon;
		}
	}
	/** フリック時． */
	void OnFlick(MouseManager_EventParam param)
	{
		if (BattleData.Instance.isPlayingReplay) {
			return;
		}
		//	武器ダイアログ稼動中なら処理禁止.
		if (null != KTUIButton.szOnlyArrowedButton) {
			return;
		}
		(this.parentScript as PlayerSet).OnPlayerSlideEnd(this.posID, true, param.device.GetAngleID(4));
	}
	/** スライド中． */
	void OnSliding(MouseManager_EventParam param)
	{
		if (BattleData.Instance.isPlayingReplay) {
			return;
		}
		//	武器ダイアログ稼動中なら処理禁止.
		if (null != KTUIButton.szOnlyArrowedButton) {
			return;
		}
		(this.parentScript as PlayerSet).OnPlayerSliding(this.posID, param.posGlobal);
	}
	/** スライド終了時． */
	void OnSlideEnd(MouseManager_EventParam param)
	{
		if (BattleData.Instance.isPlayingReplay) {
			return;
		}
		//	武器ダイアログ稼動中なら処理禁止.
		if (null != KTUIButton.szOnlyArrowedButton) {
			return;
		}
		// When there is no movement, the slide ends with the move flag false and direction 0.
		if (param.isMove) {
			(this.parentScript as PlayerSet).OnPlayerSlideEnd(this.posID, true, param.device.GetAngleID(4));
		} else {
			(this.parentScript as PlayerSet).OnPlayerSlideEnd(this.posID, false, 0);
		}
	}
	/** スライド開始時． */
	void OnSlideStart(MouseManager_EventParam param)
	{
		if (BattleData.Instance.isPlayingReplay) {
			return;
		}
		//	武器ダイアログ稼動中なら処理禁止.
		if (null != KTUIButton.szOnlyArrowedButton) {
			return;
		}
		(this.parentScript as PlayerSet).OnPlayerSlideStart(this.posID);
	}
	/** 男の指ボタンを長押しした時． */
	void OnLongTouch(MouseManager_EventParam param)
	{
		if (BattleData.Instance.isPlayingReplay) {
			return;
		}
		//	武器ダイアログ稼動中なら処理禁止.
		if (null != KTUIButton.szOnlyArrowedButton) {
			return;
		}
		// Mouse-down state is reset before the long press is forwarded with this object's name.
		MouseManager.Instance.ResetMouseDown();
		(this.parentScript as PlayerSet).OnPushButtonLong( this.name );
	}

	/// <summary>
	/// Calls to this method are removed unless DEBUG_NAVIGATION is defined.
	/// </summary>
	[System.Diagnostics.Conditional ("DEBUG_NAVIGATION")]
	void _DebugFlick() {
		//	コマンドパネルが有効でなければ処理禁止.
		if (!BattleMain.Instance.isPlayerInputEnable()) {
			return;
		}

		if (null == this.parentScript) {
			return;
		}

		//	どの位置かは、配置位置より算出.
		int nLine, nColumn;
		// The column and line come from posID, then are replaced by the current position from
		// playerMoveData.
		if ( false == this.posID.Get( out nColumn, out nLine) ) {
			return;
		}
		BattleData.Instance.playerMoveData.GetPos(out nColumn, out nLine, nColumn, nLine);

		// Under a line-fix rule only pieces on that line move: playerLineFixDir 1 sends direction
		// 1, -1 sends 3, and anything else does nothing. The column-fix branch maps 1 to 0 and -1
		// to 2.
		if (GameWorkData.Instance.specialRule.playerLineFix != PlayerLine.Invalid) {
			//	システム.本ラインからしか動かない(左下下_移動).
			if (nLine != (int)GameWorkData.Instance.specialRule.playerLineFix) {
				return;
			}
			int nDir = 0;	//	スライドで選択した向き(TouchDirection)
			int nDirL = 1;	//↑
			int nDirR= 3;	//↓
			
			if (GameWorkData.Instance.specialRule.playerLineFixDir == 1) {
				//	左.
				nDir = nDirL;
			} else if (GameWorkData.Instance.specialRule.playerLineFixDir == -1) {
				//	右.
				nDir = nDirR;
			} else {
				return;
			}
			(this.parentScript as PlayerSet).OnPlayerSlideEnd(this.posID, true, nDir);
		} else if (GameWorkData.Instance.specialRule.playerColumnFix != PlayerColumn.Invalid) {
			//	システム.本列からしか動かない(左下下_移動).
			if (nColumn != (int)GameWorkData.Instance.specialRule.playerColumnFix) {
				return;
			}
			int nDir = 0;	//	スライドで選択した向き(TouchDirection)
			int nDirU = 0;	//↓
			int nDirL= 2;	//↑
			
			if (GameWorkData.Instance.specialRule.playerColumnFixDir == 1) {
				//	上.
				nDir = nDirU;
			} else if (GameWorkData.Instance.specialRule.playerColumnFixDir == -1) {
				//	下.
				nDir = nDirL;
			} else {
				return;
			}
			(this.parentScript as PlayerSet).OnPlayerSlideEnd(this.posID, true, nDir);
		}else{
			GameObject gamObjB = ScriptObjectMain.Instance.GetObjectFromName("KetteiIcon");
			if ( null != gamObjB ){
			}
		}
	}

	// ------------------------------------------------------
	// アニメーション変更処理
	// ------------------------------------------------------

	private void SetActiveAnimeWeaponUse(bool bActive)
	{
		// With no weapon renderer there is no use animation to show or hide.
		if (null == this.rendererWeapon) {
			//	武器非選択にも影響あるのであれば、
			//	別途切り替え処理が必要.
			return;
		}
		//	アニメーションするスシューリンの生成.
		if (bActive && null == this.animeWeaponUse && null != this.battlePlayerData) {
			// The use animation is created once, on first activation with player data, as a
			// SpriteStudio effect with nLoopCount 0 that is not auto-deleted. Later calls only
			// toggle its active state.
			GameObject obj = (GameObject)GameObject.Instantiate(BattleMain.Instance.playerSet.weaponUseAnimationPrefab);
			this.animeWeaponUse = obj.AddComponent<EffectSpriteStudio>();
			this.animeWeaponUse.nLoopCount = 0;
			this.animeWeaponUse.isAutoDelete = false;
			obj.transform.parent = this.rendererWeapon.transform;
			obj.SetLayerChildAll(this.rendererWeapon.gameObject, 1);
			obj.transform.localPosition = new Vector3( 0, 0, -1 );
			obj.transform.localScale = new Vector3( 0.01f, 0.01f, 1 );	//rootは1%スケールになっている
		}
		if (null != this.animeWeaponUse) {
			this.animeWeaponUse.gameObject.SetActive(bActive);
		}
	}

}
