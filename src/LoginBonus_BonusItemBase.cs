/*
 * Shared base for bonus slots. Set stores the slot index and runs the overridable Init, which puts
 * the slot into a dimmed, inactive state with the stone animation frozen. Activate switches the
 * slot on once: it spawns the effect, plays the sound, removes the dim cover and starts the
 * animation. Update copies isActive onto the stone animation every frame, so it stays frozen until
 * activation.
 */
using UnityEngine;

public class LoginBonus_BonusItemBase : MonoBehaviour
{
	public ItemIcon						itemIcon				= null;
	public KTUISpriteAnime_Stone		stoneAnime				= null;
	public KTUIDrawFont					objNum					= null;

	public GameObject					objDisable				= null;
	public GameObject					objEffectParent			= null;

	protected int						nIndex					= 0;
	/// <summary>
	/// isEnable decides whether LoginBonusNew counts and activates the slot, and subclasses set it
	/// in Init. isActive records that Activate has already run.
	/// </summary>
	protected bool						isEnable				= false;
	protected bool						isActive				= false;

	//================================================================================
	// メソッド
	//================================================================================
	public void Set( int _nIndex )
	{
		nIndex				= _nIndex;

		Init();
	}

	//================================================================================
	// アクセサ
	//================================================================================
	public bool IsEnable()
	{
		return isEnable;
	}

	protected virtual void Init()
	{
		isActive			= false;

		objDisable.SetActive( true );

		stoneAnime.isEnableAnime	= false;
	}

	void Update()
	{
		stoneAnime.isEnableAnime	= isActive;
	}

	public void Activate( GameObject prefabEffect, AudioClip se )
	{
		// The guard turns repeat calls into no-ops, because LoginBonusNew calls Activate on each
		// frame after a slot's turn.
		if( isActive == false ) {
			GameObject effect		= Instantiate( prefabEffect ) as GameObject;
			effect.ToChildObject( objEffectParent );
			effect.transform.localPosition	= Vector3.zero;
			effect.transform.localScale		= Vector3.one;
			effect.AddComponent<EffectShuriken>();

			isActive				= true;
	
			objDisable.SetActive( false );

			stoneAnime.isEnableAnime	= true;
			
			SoundManager.Instance.PlaySE( se );
		}
	}
}
