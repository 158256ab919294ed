/*
 * Scene controller for the login bonus screen. OnAwake supplies sample bonus data when none exists
 * and turns on push speedup, which OnDestroyCalled turns off again. OnUpdate slides the daily
 * bonus panel and the sponsor panel across each other. The first decide press shows the sponsor
 * panel when one exists, and the next press leaves the scene. Otherwise the first press leaves at
 * once.
 */
using UnityEngine;
using System.Collections;

public class LoginBonusMain : SceneMainBase
{
		//================================================================================
		// メンバー変数
		//================================================================================
	public KTUIButton					buttonDecide				= null;

	public LoginBonusNew				loginBonus					= null;
	public LoginBonus_Sponsor			sponsorBonus				= null;

	public GameObject					sponsorMoveObj				= null;

	/// <summary>
	/// isExistSponsor is set once in OnStart. isSponsorDisp is the slide target. fScroll is the
	/// slide progress from 0 (daily panel) to 1 (sponsor panel).
	/// </summary>
	private bool						isExistSponsor				= false;
	private bool						isSponsorDisp				= false;
	private float						fScroll						= 0.0f;

		//================================================================================
		// メソッド
		//================================================================================
    protected override void OnAwake()
    {
		// Sample values are written before base.OnAwake and the rest of this method run, so code
		// reading loginBonus later in this scene finds it non-null.
		if( GameWorkData.Instance.loginBonus == null ) {
			// データテスト
			GameWorkData.Instance.loginBonus			= new LoginBonus();
			GameWorkData.Instance.loginBonus.nDays		= 1;
			GameWorkData.Instance.loginBonus.loginBonus	= new LoginBonusOne();
			GameWorkData.Instance.loginBonus.loginBonus.type		= ConstSponsorData.RewardType.Credit;
			GameWorkData.Instance.loginBonus.loginBonus.nParam1		= 30000;
			GameWorkData.Instance.loginBonus.loginBonus.nParam2		= 0;
			GameWorkData.Instance.loginBonus.nPremiumStone1			= 5;
			GameWorkData.Instance.loginBonus.nPremiumStone2			= 5;
			GameWorkData.Instance.loginBonus.nPremiumStone3			= 5;
		}
		
        base.OnAwake();

		GameMath.EnablePushSpeedup(true, 5.0f);

		// The pending login bonus flag is cleared once this scene opens.
		GameWorkData.Instance.isLoginBonus			= false;
		if(NetConf.IsRakutenRewardOpen)// 楽天報酬
		{
			RakutenReward.GetInstance().LogAction("YOUR_RAKUTEN_REWARD_ACTION_CODE");
		}
    }

	protected override void OnStart()
	{
		base.OnStart();

		SoundManager.Instance.PlayBGM(BGM_PACK_ID.Home);

		if( GameWorkData.Instance.loginBonus.HasExpiredService() )
		{
		}

		// This only checks that bonus data exists and that sponsors are enabled, not that any
		// sponsor entry is present.
		if( sponsorBonus.IsBonusExist() ) {
			isExistSponsor			= true;
		}
	}

	protected override void OnDestroyCalled()
	{
		GameMath.EnablePushSpeedup(false, 3.0f);
		
		base.OnDestroyCalled();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// fScroll moves toward 1 while the sponsor panel is wanted and toward 0 otherwise, with a
		// step of Time.deltaTime / 0.35 per frame.
		fScroll						= GameMath.MoveValue( fScroll, isSponsorDisp ? 1.0f : 0.0f, Time.deltaTime / 0.35f );

		float fX					= 1.0f - fScroll;
		// Squaring eases the slide. At fScroll 0, fX is 1: the bonus panel sits at x 0 and the
		// sponsor panel at 6.4. At 0.5, fX is 0.25, giving -4.8 and 1.6. At 1 the panels end at
		// -6.4 and 0.
		fX							= fX * fX;

		loginBonus.transform.localPosition		= new Vector3( fX * 6.4f - 6.4f, 0.0f, 0.0f );
		sponsorMoveObj.transform.localPosition	= new Vector3( fX * ( 6.4f - 0.0f ) + 0.0f, sponsorMoveObj.transform.localPosition.y, sponsorMoveObj.transform.localPosition.z );
	}

	public IEnumerator OnPushButton( string name )
	{
		switch( name ) {
			case "Decide_LoginBonus":
				// When sceneMenuRoot is null this press does nothing, so the sponsor panel never
				// opens.
				if( isExistSponsor ) {
					if(sceneMenuRoot != null)
					{
						sceneMenuRoot.ChangeText("スポンサー報酬".Localize());
						isSponsorDisp = true;
					}
				} else {
					GameController.Instance.SceneReply_LoginBonus_GoNext();
				}
				break;
			case "Decide_Sponsor":
				GameController.Instance.SceneReply_LoginBonus_GoNext();
				break;
			case "BuyButton":
				{
					ShopChargeMain.Blocked shopCharge = new ShopChargeMain.Blocked();
					// The coroutine waits until the charge window's own coroutine finishes.
					yield return StartCoroutine(shopCharge.ChargeWindow());
				}
				break;
		}

		yield break;
	}
}
