/*
 * Acts as the scene controller for the new user login bonus screen. On awake it either spawns the
 * new player pack window, linking itself so that the window's Close calls ShowLoginBonus, or shows
 * the bonus list directly. The Back button clears the bonus day. When a regular login bonus is
 * pending, it fetches that bonus, preloads the sponsor logos and moves to the login bonus scene;
 * otherwise it goes to the home scene. Push speed-up is enabled on awake and turned off on
 * destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//------------------------------------
//  NewUserLoginBonusMain.cs
//	新規ユーザー向けログインボーナス表示
//------------------------------------

public class NewUserLoginBonusMain : SceneMainBase {
	//! 参照 ウェブ画面インスタンス
	public	GameObject						prefObjNewPlayerPackInfo	= null;		
	public  GameObject						objNewPlayerPackInfo		= null;			
	public	NewUserLoginBonusList			newLoginBonus				= null;			//!< 新規ログインボーナス

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void OnAwake() {
		base.OnAwake();

		// The flag is cleared after one showing, so the pack appears only once. The bonus list
		// stays inactive until ShowLoginBonus runs.
		if( GameWorkData.Instance.specialRule.isShowNewAgentPack ){
			objNewPlayerPackInfo = GameObject.Instantiate(prefObjNewPlayerPackInfo) as GameObject;
			objNewPlayerPackInfo.transform.localPosition = new Vector3( 0,0,10 );
			NewPlayerPack packScript = objNewPlayerPackInfo.GetComponent<NewPlayerPack>();
			if( packScript )
			{
				packScript.objSceneController = this.gameObject;
			}
			// この表示フラグは良くないので、ブラウザが開かれたら消す様にした
			GameWorkData.Instance.specialRule.isShowNewAgentPack = false;
		}else{
			newLoginBonus.gameObject.SetActive(true);
		}
		
		GameMath.EnablePushSpeedup(true,5);
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void OnStart() {
		base.OnStart();
		
		SoundManager.Instance.PlayBGM(BGM_PACK_ID.Home);
	}

	/// <summary>
	/// Raises the destroy called event.
	/// </summary>
	protected override void OnDestroyCalled() {
		GameMath.EnablePushSpeedup(false,3);
		base.OnDestroyCalled();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void OnUpdate() {
		base.OnUpdate();
	}
	
	/// <summary>
	/// Raises the push button event.
	/// </summary>
	/// <param name="name">Name.</param>
	public IEnumerator OnPushButton(string name) {
		if (name == "Back") {
			// Cleared before any network call, so it is reset on the success, failure and home
			// paths alike.
			GameWorkData.Instance.newUserLoginBonusDay=0;
			// ------------------------------------------------------------------------------------------
			// ログインボーナス通信（エントランスでも取ってるが百戦録を飛ばしたときの為にここで再取得）
			// ------------------------------------------------------------------------------------------
			if( GameWorkData.Instance.isLoginBonus ) {
				AsyncProcess				asyncProcessLoginBonus			= new AsyncProcess(new AsyncProcess_Network<NetworkSendData_GetLoginBonus, NetworkReceiveData_GetLoginBonus>(new NetworkSendData_GetLoginBonus()));
				// ログインボーナス通信終了待ち
				yield return asyncProcessLoginBonus.WaitEnd();
				if(asyncProcessLoginBonus.isSuccess){
					AsyncProcess_ResultData_Network<NetworkReceiveData_GetLoginBonus>	dataLoginBonus	= asyncProcessLoginBonus.GetResult( 0 ) as AsyncProcess_ResultData_Network<NetworkReceiveData_GetLoginBonus>;
					GameWorkData.Instance.loginBonus				= new LoginBonus();
					GameWorkData.Instance.loginBonus.RecieveData		( dataLoginBonus.recieveData.lb );
					GameWorkData.Instance.loginBonusAfterGameData 		= dataLoginBonus.recieveData.gd;
					// スポンサーロゴ読み込み待ち
					if(GameWorkData.Instance.loginBonus.loginBonusSponsor!=null){
						for(int i = 0; i<GameWorkData.Instance.loginBonus.loginBonusSponsorID.Length;i++){
							// Only IDs from 1 to sponsorData.Length - 1 are looked up. Zero,
							// negative and out-of-range IDs are skipped instead of indexing past
							// the table.
							if(GameWorkData.Instance.loginBonus.loginBonusSponsorID[i]>0&&GameWorkData.Instance.loginBonus.loginBonusSponsorID[i]<ConstData.Instance.sponsorData.Length){
								ConstSponsorData	sponsorData		= ConstData.Instance.sponsorData[GameWorkData.Instance.loginBonus.loginBonusSponsorID[i]];
								if(sponsorData != null){
									// The small logo (isLarge false) is requested. Each unfinished
									// read is awaited in turn, so every logo is loaded before the
									// LoginBonus scene opens.
									ResourceManager<Texture2D, Sprite>.ResourceReadAsync readAsync = SponsorLogoReader.Instance.Get(sponsorData.nIconID,false);
									if(!readAsync.isFinish){
										yield return StartCoroutine( ResourceManager<Texture2D, Sprite>.WaitForReadEnd( readAsync ) );
									}
								}
							}
						}
					}
				}
				
				// On failure the logo step is skipped and the error code goes to the title-screen
				// error handler.
				if(asyncProcessLoginBonus.isSuccess){
					GameController.Instance.ChangeScene(GameController.GameScene.LoginBonus);
				}else{
					GameController.Instance.SceneReply_Error_GotoTitle(asyncProcessLoginBonus.m_nErrorCode,true);
				}
			}else{
				GameController.Instance.ChangeScene(GameController.GameScene.Home);
			}
		}
		yield return null;
	}
	public void ShowLoginBonus()
	{
		// 阻止壁を削除し継続表示
		if( objNewPlayerPackInfo )
		{
			// Destroying the pack window also removes its banner and title animation. The list is
			// shown whether or not a pack window existed.
			GameObject.Destroy(objNewPlayerPackInfo);
		}
		newLoginBonus.gameObject.SetActive(true);
	}
}
