/*
 * Plays the result sequence after equipment is strengthened in the shop. StartAnimation fills in
 * the before and after stat texts, hides the icon and the parameter groups, spawns a background
 * and starts the DoAnimation coroutine. DoAnimation holds three layered sprite animations on a
 * shared ready-sync until the reinforce BGM starts, then attaches copies of the item frame and
 * waits for the main animation to end. OnUpdate then moves the icon, reveals the parameter groups
 * one at a time and shows a tap prompt. Taps skip ahead through the same states, and End tears
 * everything down and sends OnAnimationEnd to objParent.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ShopStrentheningResultAnimation : AnimationBase
{
	//-----------------------------------.
	// エディタ設定項目.
	//-----------------------------------.
	public GameObject objAnimation_top2;
	public GameObject objAnimation_top;
	public GameObject objAnimation;
	public GameObject prefabTapHere;
	public GameObject objAnimationBG;
	public GameObject objEffectCamera;
	public GameObject objItemFrame;
	public GameObject objWeaponFrame;
	public Sprite objDummyIcon;
	public GameObject icon;
	public GameObject objParam;
	public GameObject objInfoWindow;

	/// <summary>
	/// Phases run in declaration order. OnUpdate handles only MOVE_ICON and DISPLAY_PARAM; START
	/// and ANIMATION are advanced by the DoAnimation coroutine, and END only waits for a tap.
	/// </summary>
	public enum STATE
	{
		START,
		ANIMATION,
		MOVE_ICON,
		DISPLAY_PARAM,
		END

	}

	protected STATE eState;
	private EffectSpriteStudio scriptTop2;
	private EffectSpriteStudio scriptTop;
	private EffectSpriteStudio scriptMain;
	private EffectSpriteStudio scriptBG;

	private GameObject animationTop2;
	private GameObject animationTop;
	private GameObject animationMain;
	private GameObject animationBG;
	private GameObject objUpEffect;
	private GameObject objTapHere;

	/// <summary>
	/// Child names under objParam, revealed in this order during DISPLAY_PARAM; each name must be
	/// found under objParam, because every lookup result is used directly.
	/// </summary>
	protected string[] arParamDisplaySequence = new string[]{
		"InfoWindow",// 0
		"BaseParam",
		"Arrows",
		"Improve"
	};
	/// <summary>
	/// Index of the next group to reveal. StartAnimation resets it to 0, and reaching the array
	/// length (4) triggers the tap prompt.
	/// </summary>
	int nParamDisplayIndex = 0;
	GameObject objHaloEffect;
	public GameObject objParent{ get; set; }
	public EquipItemData itemTarget{ get; set; }
	public int nCustomize{ get; set; }

	/// <summary>
	/// Multiplies each per-level growth value of a SengokuEquip when the "after" stats are
	/// computed.
	/// </summary>
	public int nLevel = 1;

	/// <summary>
	/// Start and end are equal by default, so MOVE_ICON only waits out fTimeMove and snaps the icon
	/// unless these fields are changed.
	/// </summary>
	protected Vector3 vIconStart = new Vector3(0.0f, 0.17f, 10.0f);
	protected Vector3 vIconEnd = new Vector3(0.0f, 0.17f, 10.0f);
	protected float fIconStartScale = 1.0f;
	protected float fIconEndScale = 1.0f;
	/// <summary>
	/// Durations are compared with the time UpdateBase returns, so they use the same units.
	/// </summary>
	protected float fTimeMove = 0.1f;
	protected float fTimeDisplayGap = 0.5f;

	/// <summary>
	/// Comparison rows for weapons; rows that receive no stat are set with UpgradeType.None.
	/// </summary>
	public ShopTargetWeaponParam[] objWeaponParam;
	/// <summary>
	/// Resting local y of objParam, captured on the first weapon run and treated as unset while 0.
	/// Offsets are applied to it rather than to the current y, so repeated runs do not accumulate.
	/// </summary>
	private float fParamTopY;

	protected override void OnStart()
	{
		base.OnStart();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// Time since animationTime was last reset; every state change resets it, so each phase
		// counts from zero.
		float time = UpdateBase();

		switch(eState)
		{
		// アイコンを指定位置に移動させる.
		case STATE.MOVE_ICON:
			{
				// Past the duration, snap to the exact end values so the last interpolated frame
				// cannot stop short of the target.
				if(time > this.fTimeMove)
				{
					this.eState = STATE.DISPLAY_PARAM;
					animationTime.Reset();

					this.icon.transform.localPosition = this.vIconEnd;
					this.icon.transform.localScale = new Vector3(this.fIconEndScale, this.fIconEndScale, 1.0f);
				}
				else if(this.vIconStart != this.vIconEnd || this.fIconStartScale != this.fIconEndScale)
				{
					// Fraction of the move done. With fTimeMove 0.1 and time 0.05 it is 0.5, so
					// position and scale are halfway.
					float timePercent = time / this.fTimeMove;
					Vector3 pos = Vector3.Lerp(this.vIconStart, this.vIconEnd, timePercent);
					float scale = Mathf.Lerp(this.fIconStartScale, this.fIconEndScale, timePercent);
					this.icon.transform.localPosition = pos;
					this.icon.transform.localScale = new Vector3(scale, scale, 1.0f);
				}
			}
			break;

		// 武器のパラメータを表示する.
		case STATE.DISPLAY_PARAM:
			{
				// All four groups are shown, so spawn the tap prompt once; switching to END keeps
				// this branch from running again.
				if(nParamDisplayIndex >= arParamDisplaySequence.Length)
				{
					objTapHere = (GameObject)Instantiate(prefabTapHere);
					EffectSpriteStudio ss_AnimationTap = objTapHere.AddComponent<EffectSpriteStudio>();
					{
						ss_AnimationTap.nLoopCount = 0;
						ss_AnimationTap.nSortingLayerOffset = 500;
					}
					// Parented to the effect camera at scale 0.01, like every sprite animation
					// spawned here.
					objTapHere.transform.parent = objEffectCamera.transform;
					objTapHere.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
					objTapHere.transform.localPosition = new Vector3(0.0f, -4.25f, 1.0f);
					eState=STATE.END;
				}
				else if(time > this.fTimeDisplayGap)
				{
					// Reveals one group each time fTimeDisplayGap passes and then resets the
					// timer. With a gap of 0.5, the four groups appear about 0.5 apart, and the
					// first appears 0.5 after DISPLAY_PARAM starts.
					objParam.FindFromNameInChild(this.arParamDisplaySequence[nParamDisplayIndex]).SetActive(true);
					nParamDisplayIndex++;

					animationTime.Reset();
				}
			}
			break;
		}
	}

	/// <summary>
	/// itemTarget must be set first. The icon and all groups are activated before they are filled
	/// because Unity's GetComponentInChildren and GetComponentsInChildren skip inactive objects by
	/// default; they are hidden again at the end.
	/// </summary>
	public void StartAnimation()
	{ 
		eState = STATE.START;

		this.icon.SetActive(true);
		this.objParam.SetActive(true);
		foreach(string s in this.arParamDisplaySequence)
		{
			this.objParam.FindFromNameInChild(s).SetActive(true);
		}

		this.icon.GetComponentInChildren<ItemIcon>().iconID = this.itemTarget.iconID;
		this.icon.GetComponentInChildren<ItemIcon>().UpdateImmediate();

		this.icon.transform.localPosition = this.vIconStart;
		this.icon.transform.localScale = new Vector3(this.fIconStartScale, this.fIconStartScale, 1.0f);

		// Each "before" text is the current stat and each "after" text is stat + growth × nLevel.
		// A "+" is added only to positive values, so negatives keep their own sign and zero shows
		// plain. Example: attack 10, growth 3, level 2 gives "+10" and "+16", coloured PlusValue
		// because growth is above 0.
		EquipItemData.SengokuEquip objEquip = this.itemTarget as EquipItemData.SengokuEquip;
		if(objEquip != null)
		{
			string s_text = objEquip.GetAttack() <= 0 ? string.Empty : "+";
			this.objParam.FindFromNameInChild("Param_Atk").ChangeText(s_text + objEquip.GetAttack());
			s_text = (objEquip.GetAttack() + objEquip.sengokuEquip.nAttackGrowth * this.nLevel) <= 0 ? string.Empty : "+";
			this.objParam.FindFromNameInChild("Param_After_Atk").ChangeText(s_text + (objEquip.GetAttack() + objEquip.sengokuEquip.nAttackGrowth * this.nLevel));
			if(objEquip.sengokuEquip.nAttackGrowth > 0)
			{
				this.objParam.FindFromNameInChild("Param_After_Atk").SetObjectColor(GameColor.PlusValue);
			}
			else if(objEquip.sengokuEquip.nAttackGrowth < 0)
			{
				this.objParam.FindFromNameInChild("Param_After_Atk").SetObjectColor(GameColor.MinusValue);
			}
			else
			{
				this.objParam.FindFromNameInChild("Param_After_Atk").SetObjectColor(GameColor.NormalText);
			}
			s_text = objEquip.GetHP() <= 0 ? string.Empty : "+";
			this.objParam.FindFromNameInChild("Param_HP").ChangeText(s_text + objEquip.GetHP());
			s_text = (objEquip.GetHP() + objEquip.sengokuEquip.nHPGrowth * this.nLevel) <= 0 ? string.Empty : "+";
			this.objParam.FindFromNameInChild("Param_After_HP").ChangeText(s_text + (objEquip.GetHP() + objEquip.sengokuEquip.nHPGrowth * this.nLevel));
			if(objEquip.sengokuEquip.nHPGrowth > 0)
			{
				this.objParam.FindFromNameInChild("Param_After_HP").SetObjectColor(GameColor.PlusValue);
			}
			else if(objEquip.sengokuEquip.nHPGrowth < 0)
			{
				this.objParam.FindFromNameInChild("Param_After_HP").SetObjectColor(GameColor.MinusValue);
			}
			else
			{
				this.objParam.FindFromNameInChild("Param_After_HP").SetObjectColor(GameColor.NormalText);
			}
			s_text = (objEquip.GetSpeed()) <= 0 ? string.Empty : "+";
			this.objParam.FindFromNameInChild("Param_Spd").ChangeText(s_text + objEquip.GetSpeed());
			s_text = (objEquip.GetSpeed() + objEquip.sengokuEquip.nSpeedGrowth * nLevel) <= 0 ? string.Empty : "+";
			this.objParam.FindFromNameInChild("Param_After_Spd").ChangeText(s_text + (objEquip.GetSpeed() + objEquip.sengokuEquip.nSpeedGrowth * nLevel));
			if(objEquip.sengokuEquip.nSpeedGrowth > 0)
			{
				this.objParam.FindFromNameInChild("Param_After_Spd").SetObjectColor(GameColor.PlusValue);
			}
			else if(objEquip.sengokuEquip.nSpeedGrowth < 0)
			{
				this.objParam.FindFromNameInChild("Param_After_Spd").SetObjectColor(GameColor.MinusValue);
			}
			else
			{
				this.objParam.FindFromNameInChild("Param_After_Spd").SetObjectColor(GameColor.NormalText);
			}
		}
		else
		{
			// Weapons are compared against a copy that has the change applied, and each row shows
			// one differing stat.
			EquipItemData.Weapon objWeapon = this.itemTarget as EquipItemData.Weapon;
			if(objWeapon != null)
			{
				// Captured once so later runs position objParam from its original y.
				if(this.objParam != null && this.fParamTopY == 0.0f)
				{
					this.fParamTopY = this.objParam.transform.localPosition.y;
				}

				EquipItemData.Weapon objAfterWeapon = new EquipItemData.Weapon(objWeapon);
				// With a customization id, the first two rows take their upgrade types from
				// anUpgradeID[0] and anUpgradeID[1] of that entry, and every other row is None.
				if(this.nCustomize > 0)
				{
					objAfterWeapon.AddCustomization(nCustomize);

					for(int i = 0; i < this.objWeaponParam.Length; i++)
					{
						if(i < 2) this.objWeaponParam[i].Set(objWeapon, objAfterWeapon, (ConstWeaponCustomizeData.UpgradeType)ConstData.Instance.weaponCustomizeData[nCustomize].anUpgradeID[i]);
						else this.objWeaponParam[i].Set(objWeapon, objAfterWeapon, ConstWeaponCustomizeData.UpgradeType.None);
					}

					// Counts the positive upgrade ids to size the info window at 0.6 high per
					// entry and at y = -0.24 × (count − 1). Two entries give height 1.2 and y
					// -0.24.
					int nCheckID = Array.FindAll(ConstData.Instance.weaponCustomizeData[nCustomize].anUpgradeID, x=>x > 0).Length;
					if(this.objInfoWindow != null)
					{
						this.objInfoWindow.transform.localPosition = new Vector3(this.objInfoWindow.transform.localPosition.x, -0.24f * (nCheckID - 1), this.objInfoWindow.transform.localPosition.z);
						KTUIDrawWindow objInfoWindowDraw = this.objInfoWindow.GetComponent<KTUIDrawWindow>();
						if(objInfoWindowDraw != null)
						{
							objInfoWindowDraw.size = new Vector2(objInfoWindowDraw.size.x, 0.6f * nCheckID);
						}
					}

					// With fewer than 4 entries, the parameter block sits 0.5 below its captured
					// top.
					float fDispCheckPosY = (nCheckID) < 4 ? -0.5f : 0.0f;
					this.objParam.transform.localPosition = new Vector3(this.objParam.transform.localPosition.x, this.fParamTopY + fDispCheckPosY, this.objParam.transform.localPosition.z);
				}
				else
				{
					// Without a customization id, the "after" weapon has every customization
					// removed. Rows are filled only for stats that differ, in the fixed order
					// attack, wait, critical, speed, special effect, and never beyond the row
					// count; i ends as the number of rows used.
					objAfterWeapon.RemoveAllCustomization();

					int i = 0;
					if(objWeapon.GetAttack() != objAfterWeapon.GetAttack() && this.objWeaponParam.Length > i) this.objWeaponParam[i++].Set(objWeapon, objAfterWeapon, ConstWeaponCustomizeData.UpgradeType.AttackFlat);
					if(objWeapon.GetWait() != objAfterWeapon.GetWait() && this.objWeaponParam.Length > i) this.objWeaponParam[i++].Set(objWeapon, objAfterWeapon, ConstWeaponCustomizeData.UpgradeType.WaitFlat);
					if(objWeapon.GetCritical() != objAfterWeapon.GetCritical() && this.objWeaponParam.Length > i) this.objWeaponParam[i++].Set(objWeapon, objAfterWeapon, ConstWeaponCustomizeData.UpgradeType.Critical);
					if(objWeapon.GetSpeed() != objAfterWeapon.GetSpeed() && this.objWeaponParam.Length > i) this.objWeaponParam[i++].Set(objWeapon, objAfterWeapon, ConstWeaponCustomizeData.UpgradeType.Speed);
					if(objWeapon.nWeaponSpecialEffectID != objAfterWeapon.nWeaponSpecialEffectID && this.objWeaponParam.Length > i)
					{
						this.objWeaponParam[i++].Set(objWeapon, objAfterWeapon, ConstWeaponCustomizeData.UpgradeType.SpecialEffect);
					}

					// Clears the rows that have no differing stat.
					for(int j = i; j < this.objWeaponParam.Length; j++)
					{
						this.objWeaponParam[j].Set(objWeapon, objAfterWeapon, ConstWeaponCustomizeData.UpgradeType.None);
					}

					// Same layout rule as the customization path, using i. With i = 0, the block
					// moves down 0.5, the info window sits at y 0.24 and its height is 0.
					float fDispCheckPosY = (i) < 4 ? -0.5f : 0.0f;
					this.objParam.transform.localPosition = new Vector3(this.objParam.transform.localPosition.x, this.fParamTopY + fDispCheckPosY, this.objParam.transform.localPosition.z);
					if(this.objInfoWindow != null)
					{
						this.objInfoWindow.transform.localPosition = new Vector3(this.objInfoWindow.transform.localPosition.x, -0.24f * (i - 1), this.objInfoWindow.transform.localPosition.z);
						KTUIDrawWindow objInfoWindowDraw = this.objInfoWindow.GetComponent<KTUIDrawWindow>();
						if(objInfoWindowDraw != null)
						{
							objInfoWindowDraw.size = new Vector2(objInfoWindowDraw.size.x, 0.6f * i);
						}
					}
				}
			}
		}

		// Rebuilds the text meshes while the groups are still active, so the new texts are applied
		// before the groups are hidden.
		foreach(KTUIDrawFont textFont in this.objParam.GetComponentsInChildren<KTUIDrawFont>())
		{
			textFont.CheckUpdateMesh();
		}

		// Everything is hidden again; the icon returns when the animation ends or is skipped, and
		// the groups return through DISPLAY_PARAM or a tap.
		nParamDisplayIndex = 0;
		this.icon.SetActive(false);
		foreach(string s in this.arParamDisplaySequence)
		{
			this.objParam.FindFromNameInChild(s).SetActive(false);
		}

		// The background is spawned synchronously here, so it appears before the coroutine starts.
		// Its sorting offset of 0 is the lowest used in this class.
		animationBG = (GameObject)Instantiate(objAnimationBG);
		animationBG.transform.parent = objEffectCamera.transform;
		animationBG.transform.localPosition = new Vector3(0.0f, 0.0f, 10.0f);
		animationBG.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
		scriptBG = animationBG.AddComponent<EffectSpriteStudio>();
		{
			scriptBG.nLoopCount = 0;
			scriptBG.nSortingLayerOffset = 0;
		}

		StartCoroutine(DoAnimation());
	}

	/// <summary>
	/// The three animations share one paused ReadySync. Their sorting offsets are 20 for top2, 10
	/// for top and 1 for main.
	/// </summary>
	protected IEnumerator DoAnimation()
	{
		EffectSpriteStudio.ReadySync ssReadySync = new EffectSpriteStudio.ReadySync();
		ssReadySync.Pause(true);
		animationTop2 = (GameObject)Instantiate(objAnimation_top2);
		animationTop2.transform.parent = objEffectCamera.transform;
		animationTop2.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
		animationTop2.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
		scriptTop2 = animationTop2.AddComponent<EffectSpriteStudio>();
		{
			scriptTop2.nSortingLayerOffset = 20;
			scriptTop2.SetReadySync(ssReadySync);
		}

		animationTop = (GameObject)Instantiate(objAnimation_top);
		animationTop.transform.parent = objEffectCamera.transform;
		animationTop.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
		animationTop.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
		scriptTop = animationTop.AddComponent<EffectSpriteStudio>();
		{
			scriptTop.m_isAutoLoopFinish = true;
			scriptTop.nSortingLayerOffset = 10;
			scriptTop.SetReadySync(ssReadySync);
		}

		animationMain = (GameObject)Instantiate(objAnimation);
		animationMain.transform.parent = objEffectCamera.transform;
		animationMain.transform.localPosition = new Vector3(0.0f, 0.0f, 10.0f);
		animationMain.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
		scriptMain = animationMain.AddComponent<EffectSpriteStudio>();
		{
			// 1回で終了ではなく、ループ再生が終了したら終わるように.
			scriptMain.m_isAutoLoopFinish = true;
			scriptMain.nSortingLayerOffset = 1;
			scriptMain.SetReadySync(ssReadySync);
		}

		// 今のとこ演出を止めるより同期を止める。
		yield return ssReadySync.Wait();
		SoundManager.Instance.PlayTempBGM("reinforce_bgm", BGM_PACK_ID.Reinforce);
		yield return StartCoroutine(SoundManager.Instance.WaitBGMStart(BGM_PACK_ID.Reinforce, 5.0f));
		ssReadySync.Pause(false);

		// A temporary frame carrying the item icon. One copy is attached to main as
		// "base_equipment" and a white-material copy to top as "base_equipment_white", after which
		// the template is destroyed.
		GameObject objWeaponParent = (GameObject)Instantiate(this.objWeaponFrame);
		objWeaponParent.GetComponent<SetSortingLayer>().OrderInLayer = 200;
		objWeaponParent.GetComponentInChildren<ItemIcon>().iconID = this.itemTarget.iconID; 

		EffectSpriteStudio.AddObject ad_base_card = new EffectSpriteStudio.AddObject("base_equipment",  (GameObject)Instantiate(objWeaponParent));
		ad_base_card.nLayerOrderOffset = 2;

		GameObject objWeaponTop = (GameObject)Instantiate(objWeaponParent);
		objWeaponTop.FindFromNameInChild("Icon").GetComponent<Renderer>().sharedMaterial = SpriteCorrecter.GetMaterial(SpriteCorrecter.MaterialID.SpriteWhite);
		EffectSpriteStudio.AddObject ad_base_card_face = new EffectSpriteStudio.AddObject("base_equipment_white", objWeaponTop);
		ad_base_card_face.nLayerOrderOffset = 2;

		scriptMain.Add(ad_base_card);
		scriptTop.Add(ad_base_card_face);

		Destroy(objWeaponParent);

		// Both effects load together, and the wait is skipped if they are already loaded. If
		// either resource is missing, its effect is skipped.
		ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();
		multiAsync.Add("Effect", SpriteEffectReader.Instance.Get("eff_p_0061"));
		multiAsync.Add("EffectHalo", SpriteEffectReader.Instance.Get("eff_ui_halo2"), 1.0f);
		if(!multiAsync.isFinish)
		{
			yield return StartCoroutine(multiAsync.WaitForReadEnd());
		}
		GameObject effectResource = multiAsync.GetResource("Effect") as GameObject;
		GameObject effectResourceHalo = multiAsync.GetResource("EffectHalo") as GameObject;
		if(effectResource != null)
		{
			objUpEffect = (GameObject)Instantiate(effectResource);
			objUpEffect.ToChildObject(this.gameObject);
			objUpEffect.transform.localPosition = new Vector3(0.0f, 0.0f, 100.0f);
		}

		// The state stays START until here, and OnMouseEvent_MouseDown has no START case, so taps
		// during loading are ignored.
		eState = STATE.ANIMATION;
		AnimationStatus status = scriptMain.GetStatus();
		// Polls every frame until main is destroyed by a tap, finishes, starts looping or reaches
		// frame 157; the halo is then spawned exactly once.
		while(true)
		{
			if(animationMain == null
				|| status.isFinish
				|| scriptMain.isLooping
				|| scriptMain.GetFrame() >= 157
				)
			{
				if(effectResourceHalo != null)
				{
					objHaloEffect = (GameObject)Instantiate(effectResourceHalo);
					objHaloEffect.ToChildObject(this.gameObject);
					objHaloEffect.transform.localPosition = new Vector3(0.0f, 0.0f, 100.0f);
					objHaloEffect.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
					EffectShuriken scriptHalo = objHaloEffect.AddComponent<EffectShuriken>();
					scriptHalo.playSpeed = 3.0f;
				}
				break;
			}
			yield return null;
		}
		yield return StartCoroutine(status.WaitEnd());

		// Runs only if no tap has changed the state. A skip has already moved to DISPLAY_PARAM,
		// and this step would otherwise restart the icon move.
		if(eState == STATE.ANIMATION)
		{
			Destroy(this.objUpEffect);

			this.icon.SetActive(true);

			animationTime.Reset();
			eState = STATE.MOVE_ICON;
		}
	}

	public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
	{
		switch(eState)
		{
		// Skips the rest of the effect: top2 switches to looping, the icon is placed at its end
		// pose, main is destroyed, and the state jumps to DISPLAY_PARAM, bypassing MOVE_ICON.
		case STATE.ANIMATION:
			scriptTop2.Play(EffectSpriteStudio.AnimationType.Loop);
			Destroy(this.objUpEffect);
			SoundManager.Instance.SkipBGMToLoop();
			this.icon.SetActive(true);
			this.icon.transform.localScale = new Vector3(this.fIconEndScale, this.fIconEndScale, this.fIconEndScale);
			this.icon.transform.localPosition = this.vIconEnd;

			EndAnimation();
			eState = STATE.DISPLAY_PARAM;
			break;

		// Shows every group at once and moves straight to END, so the tap prompt from OnUpdate is
		// not spawned on this path.
		case STATE.DISPLAY_PARAM:
			foreach(string s in this.arParamDisplaySequence)
			{
				this.objParam.FindFromNameInChild(s).SetActive(true);
			}

			EndAnimation();
			eState = STATE.END;
			break;

		case STATE.END:
			EndAnimation();
			End();
			break;
		}
	}

	/// <summary>
	/// Runs on every handled tap, so it can run more than once; the null check destroys main only
	/// once. Nulling animationMain also ends the polling loop in DoAnimation.
	/// </summary>
	private void EndAnimation()
	{
		scriptMain.CallBackPlayEnd(gameObject);
		scriptTop.CallBackPlayEnd(gameObject);

		animationTime.Reset();
		animationTime.UpdateTimeValid();

		if(animationMain != null)
		{
			Destroy(animationMain);
			animationMain = null;
		}
	}


	/// <summary>
	/// Stops the temporary BGM, destroys the spawned objects, hides this object and notifies
	/// objParent, which must be set, through SendMessage. The background is destroyed last.
	/// </summary>
	public void End()
	{
		SoundManager.Instance.StopTempBGM("reinforce_bgm", true);
		Destroy(animationTop);
		Destroy(objTapHere);
		Destroy(animationTop2);

		if(objHaloEffect != null)
		{
			Destroy(objHaloEffect);
			objHaloEffect = null;
		}

		gameObject.SetActive(false);
		objParent.SendMessage("OnAnimationEnd");

		if(animationBG != null)
		{
			Destroy(animationBG);
			animationBG = null;
			scriptBG = null;
		}
	}
}
