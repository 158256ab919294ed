/*
 * Shows status icons for one battle actor. Each frame Update rebuilds a bitmask of active effects
 * with GetFlag, then UpdateIcon creates, rebuilds, hides and positions one child animation per set
 * bit. When more icons are active than there are display slots, a shared synchro timer makes
 * Update hide the shown slots and call ShowNext, which advances to the next active effects in
 * index order. Awake must run before Update because it allocates the slots, and subclasses choose
 * which bits get icons by overriding GetIconObject and GetIconObjectAll.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleSpecialEffectDisp_Root : MonoBehaviour
{
	public BattleActorData actor
	{
		get;
		set;
	}

	/// <summary>
	/// Sizes the display slots. isSingleDisp forces one slot; otherwise a maxMultiDispNumber of 0
	/// means one slot per icon index, which is 29 for the array as declared. Every slot starts at
	/// -1, which marks it empty.
	/// </summary>
	protected virtual void Awake()
	{
		ValueExtension.Clear(animeScript);

		if (isSingleDisp == true) {
			maxMultiDispNumber = 1;
		}

		if (maxMultiDispNumber == 0) {
			maxMultiDispNumber = animeScript.Length;
		}

		anDispNow = new int[maxMultiDispNumber];
		for (int i = 0; i < maxMultiDispNumber; i++) {
			anDispNow[i] = -1;
		}
	}
	
	private void Update()
	{
		dispFlag = GetFlag();
		UpdateIcon();

		// Rotation runs only when the active icons outnumber the slots. For example, with one slot
		// and three active effects, each timer turn hides the shown icon and shows the next one.
		if (nDispIcon > anDispNow.Length) {
			animeTime = BattleMain.Instance.battleSynchroTime.Get(fAnimeTime * GameMath.GetGameSpeed(), animeTime);
			if (animeTime.IsTurn()) {
				foreach (int nIconID in anDispNow) {
					if (nIconID >= 0 && nIconID < animeScript.Length) {
						if (animeScript[nIconID] != null) {
							animeScript[nIconID].Show(false);
						}
					}
				}
				ShowNext();
			}
		}
	}

	/// <summary>
	/// Builds the mask from the actor's effect flags, adds bit 0 while the actor has charge, and
	/// then drops every bit in 0..28 whose icon lookup is null. For example, charge 50 with flag
	/// bits 3 and 7 set, where only bit 3 has an icon, gives 9. A missing or dead actor gives 0,
	/// which hides everything.
	/// </summary>
	private uint GetFlag()
	{
		if (actor == null) {
			return 0;
		}

		if (actor.isDead) {
			return 0;
		}

		uint effectFlag = actor.GetExistSpecialEffectFlag();

		if (actor.GetCharge() > 0) {
			effectFlag |= (1<<0);
		}

		for (int nEffect = 0; nEffect < CHECK_EFFECT_MAX; nEffect++) {
			if ((effectFlag & (1<<nEffect)) != 0) {
				Object loader = (bUseAllIcon == false) ? GetIconObject(nEffect) : GetIconObjectAll(nEffect);
				if (loader == null) {
					effectFlag &= ~(uint)(1<<nEffect);
				}
			}
		}

		return effectFlag;
	}

	/// <summary>
	/// Recomputes the icons at once and then calls Reset on every created animation. The chosen
	/// icon table stays in bUseAllIcon, so later Update frames keep using it.
	/// </summary>
	public void UpdateActor(bool bExpandedIcons = false)
	{
		bUseAllIcon = bExpandedIcons;
		dispFlag = GetFlag();
		UpdateIcon();

		for (int nEffect = 0; nEffect < CHECK_EFFECT_MAX; nEffect++) {
			if (animeScript[nEffect] != null) {
				animeScript[nEffect].Reset();
			}
		}
	}

	/// <summary>
	/// Searches upward from the highest index now shown and fills the slots with active effects
	/// that have an animation; unused slots become -1. For example, with one slot and active
	/// effects 0, 3 and 5, showing 3 moves on to 5, and showing 5 finds nothing after it and wraps
	/// to 0. This method only turns icons on, so the callers hide the previous ones.
	/// </summary>
	private void ShowNext()
	{
		int now = anDispNow.Max();
		int n = 0;
		for (int i = now + 1; i < animeScript.Length && n < anDispNow.Length; i++) {
			if (HasEffect(i) == true) {
				if (animeScript[i] != null) {
					anDispNow[n++] = i;
					animeScript[i].Show(true);
				}
			}
		}

		for (int i = n; i < anDispNow.Length; i++) {
			anDispNow[i] = -1;
		}

		// n is still 0 here, because any filled slot would make the maximum non-negative, so the
		// wrap-around fills the slots from the start.
		if (anDispNow.Max() == -1) {
			for ( int i = 0; i < animeScript.Length && n < anDispNow.Length; i++) {
				if (HasEffect(i) == true) {
					if( animeScript[i] != null) {
						anDispNow[n++] = i;
						animeScript[i].Show(true);
					}
				}
			}
		}
	}

	private void UpdateIcon()
	{
		nDispIcon = 0;
		for (int nEffect = 0; nEffect < CHECK_EFFECT_MAX; nEffect++) {
			if (HasEffect(nEffect) == false) {
				if (animeScript[nEffect] != null) {
					animeScript[nEffect].Show(false);
				}
			} else {
				if (animeScript[nEffect] == null) {
					GameObject obj = GameObjectExtension.CreateChildObject(gameObject, "Icon" + nEffect);
					animeScript[nEffect] = obj.AddComponent<BattleSpecialEffectDisp_Anime>();
					animeScript[nEffect].nSortingOrder = nSortingOrder;
					animeScript[nEffect].SetLocalPosition(localPositionTurn);
					animeScript[nEffect].fPlaySpeed = GetPlaySpeed(nEffect);

					CreateChildIcon(obj, nEffect);
				} else if (animeScript[nEffect].fPlaySpeed != GetPlaySpeed(nEffect)) {
					GameObject objAnim = animeScript[nEffect].gameObject;
					List<GameObject> delList = new List<GameObject>();
					foreach (Transform child in objAnim.transform) {
						delList.Add(child.gameObject);
					}

					foreach (GameObject objDel in delList) {
						Destroy(objDel);
					}

					animeScript[nEffect].fPlaySpeed = GetPlaySpeed(nEffect);
					CreateChildIcon(objAnim, nEffect);
				}

				// Bit 0 is the charge icon and has no remaining-turn count.
				if (nEffect > 0) {
					animeScript[nEffect].SetTurn(
						actor.GetSpecialEffectRemainTurn((BattleActorData.SpecialEffect)nEffect)
					);
				}

				// With one slot, visibility is left to the rotation. With several slots, icons are
				// spread by their running count: for example, 3 slots at 0.4 spacing put the
				// second active icon at 0.4 and the fourth back at 0.
				if (maxMultiDispNumber == 1) {
					animeScript[nEffect].fXOffset = 0;
				} else {
					animeScript[nEffect].fXOffset = (nDispIcon % maxMultiDispNumber) * fIconDistance;
					if (bUseAllIcon == true) {
						animeScript[nEffect].Show((new List<int>(anDispNow)).Contains(nEffect));
					} else {
						animeScript[nEffect].Show(true);	
					}
				}

				nDispIcon++;
			}
		}

		// Picks new icons if any slot points at an effect that has gone or has no animation, or if
		// every slot is empty.
		bool disp = false;
		foreach (int nIconID in anDispNow) {
			if (nIconID >= 0) {
				if (animeScript[nIconID] == null || (dispFlag & (1<<nIconID)) == 0) {
					disp = true;						
				}
			}
		}

		if (anDispNow.Max() == -1 || disp == true) {
			ShowNext();
		}		
	}
	
	/// <summary>
	/// エフェクトの種類ごとのアイコンを返却する。
	/// </summary>
	/// <returns>The icon object.</returns>
	/// <param name="nIconID">N icon I.</param>
	protected virtual Object GetIconObject(int nIconID)
	{
		// Each listed effect indexes spriteSpecialEffect by its own value. Any other value returns
		// null, so GetFlag drops that bit and it is never shown.
		switch (nIconID) {
		case 0:
			return BattleMain.Instance.playerSet.paramUpPrefab;

		case (int)BattleActorData.SpecialEffect.DoubleActionNext:
		case (int)BattleActorData.SpecialEffect.DoubleActionNow:
		case (int)BattleActorData.SpecialEffect.DoubleLand:
		case (int)BattleActorData.SpecialEffect.NoCharge:
		case (int)BattleActorData.SpecialEffect.Gattonbashi:
		case (int)BattleActorData.SpecialEffect.Regust:
			return BattleMain.Instance.spriteSpecialEffect[nIconID];

		case (int)BattleActorData.SpecialEffect.RedsBlaze:
		case (int)BattleActorData.SpecialEffect.RedsSong:
		case (int)BattleActorData.SpecialEffect.RedsConcert:
		case (int)BattleActorData.SpecialEffect.RedsWing:
		case (int)BattleActorData.SpecialEffect.RedsWingMax:
		case (int)BattleActorData.SpecialEffect.Recharge:
			return BattleMain.Instance.spriteSpecialEffect[nIconID];

		default:
			return null;
		}
	}

	/// <summary>
	/// エフェクトの種類ごとのアイコンを返却する。
	/// ・全体表示の場合はこちらを使用。
	/// </summary>
	/// <returns>The icon object all.</returns>
	/// <param name="nIconID">N icon I.</param>
	protected virtual Object GetIconObjectAll(int nIconID) {
		// Uses the same mapping as GetIconObject, with Dokumanpei and DoubleAction added.
		switch (nIconID) {
		case 0:
			return BattleMain.Instance.playerSet.paramUpPrefab;

		case (int)BattleActorData.SpecialEffect.DoubleActionNext:
		case (int)BattleActorData.SpecialEffect.DoubleActionNow:
		case (int)BattleActorData.SpecialEffect.DoubleLand:
		case (int)BattleActorData.SpecialEffect.Dokumanpei:
		case (int)BattleActorData.SpecialEffect.NoCharge:
		case (int)BattleActorData.SpecialEffect.DoubleAction:
		case (int)BattleActorData.SpecialEffect.Gattonbashi:
		case (int)BattleActorData.SpecialEffect.Regust:
			return BattleMain.Instance.spriteSpecialEffect[nIconID];

		case (int)BattleActorData.SpecialEffect.RedsBlaze:
		case (int)BattleActorData.SpecialEffect.RedsSong:
		case (int)BattleActorData.SpecialEffect.RedsConcert:
		case (int)BattleActorData.SpecialEffect.RedsWing:
		case (int)BattleActorData.SpecialEffect.RedsWingMax:
		case (int)BattleActorData.SpecialEffect.Recharge:
			return BattleMain.Instance.spriteSpecialEffect[nIconID];

		default:
			return null;
		}
	}

	protected bool HasEffect(int nEffect)
	{
		// Reads the mask cached by the last GetFlag call, not the actor's live state.
		return ((dispFlag & (1<<nEffect)) != 0);
	}

	protected virtual float GetPlaySpeed(int nIconID)
	{
		// Charge 50 gives a speed of 0.5.
		switch (nIconID)
		{
		default:
			return 1f;

		case 0:
			return actor.GetCharge() / 100f;
		}
	}

	private void CreateChildIcon(GameObject objParent, int nIconID)
	{
		// A Sprite becomes a sprite child and a GameObject is instantiated as a SpriteStudio
		// prefab. Any other type, or null, adds nothing.
		Object loader = (bUseAllIcon == false) ? GetIconObject(nIconID) : GetIconObjectAll(nIconID);

		if (loader != null) {
			if (loader is Sprite) {
				CreateSpriteIcon(objParent, loader as Sprite);
			} else if (loader is GameObject) {
				CreateSSIcon(objParent, loader as GameObject, GetPlaySpeed(nIconID));
			}
		}
	}

	private void CreateSpriteIcon(GameObject objParent, Sprite sprite)
	{
		GameObject obj = OtherExtension.CreateGameObject(sprite, string.Empty);
		obj.ToChildObject(objParent);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.GetComponent<Renderer>().sortingOrder = nSortingOrder;
	}

	private void CreateSSIcon(GameObject objParent, GameObject prefabSS, float fPlaySpeed)
	{
		GameObject obj = (GameObject)Instantiate(prefabSS);
		EffectSpriteStudio eff = obj.AddComponent<EffectSpriteStudio>();
		eff.nLoopCount = 0;
		eff.isAutoDelete = false;
		eff.nSortingLayerOffset = nSortingOrder + 2;
		eff.playSpeed = fPlaySpeed;

		obj.ToChildObject(objParent);
		obj.transform.localPosition = new Vector3(0f, 0f, 1f);
		obj.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
	}

	/// <summary>
	/// Affects only animations created afterwards, because UpdateIcon copies this position into
	/// each animation when it creates it.
	/// </summary>
	public void SetLocalPosition(Vector3 pos)
	{
		localPositionTurn = pos;
	}

	private const int CHECK_EFFECT_MAX = 29;

	/// <summary>
	/// Set to 1 in Awake whenever isSingleDisp is true.
	/// </summary>
	public int maxMultiDispNumber;

	public bool isSingleDisp = true;
	public float fAnimeTime = 0.6f;
	public float fIconDistance = 0.4f;
	public int nSortingOrder = 20;

	private KTUISynchroTime animeTime;

	private BattleSpecialEffectDisp_Anime[] animeScript = new BattleSpecialEffectDisp_Anime[CHECK_EFFECT_MAX];
	private uint dispFlag;

	private int nDispIcon;
	private int[] anDispNow;
	private bool bUseAllIcon;

	private Vector3 localPositionTurn = new Vector3(0.2f, 0.1f, 0f);}
