/*
 * Shows the new player pack window. On start a coroutine asks the server for banner data, and the
 * first banner's image appears once its asynchronous read has finished, either right after the
 * response or through polling in OnUpdate. Half a second after start the title animation is
 * spawned once and the login bonus sound plays. Closing the window hands control to the scene
 * controller's ShowLoginBonus when a controller was assigned, and otherwise returns to the menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewPlayerPack : KTUIWindowBase {
	
	//[インスペクタ]
	public GameObject						objSceneController		= null;
	
	
	public AudioClip					seLoginBonus			= null;			//!< インスペSE

	// ローカルデータ
	private NewPlayerBonusBannerData[]	aBannerData						= null;
	/// <summary>
	/// bGetBannerSuccess is set only after a successful banner response. bIsBannerRead is set once
	/// the sprite has been applied, and that ends the per-frame polling.
	/// </summary>
	private bool						bGetBannerSuccess				= false;
	private bool						bIsBannerRead					= false;
	
	[SerializeField] public SpriteRenderer objBanner					= null;
	
    public GameObject                   prefabTitleAnimation    = null;
    public GameObject                   objTitleParent          = null;
    private bool                        isSSAnimeStart          = false;
    private EffectSpriteStudio          ssLoginAnimation        = null;
    private float                       fTimeTotal              = 0.0f;
    private const float                 fAnimeStart             = 0.5f;
	
	protected override void OnAwake ()
	{
		base.OnAwake ();
	}
	
	// スタート.
	protected override void OnStart () {
		base.OnStart ();
		
		bIsBannerRead = false;
		StartCoroutine(GetNewPlayerBonusBanner());
	}
	// フレーム更新.
	protected override void OnUpdate () {
		base.OnUpdate ();
		
		// panelダイアログが上がってくるタイミングでバナー読み込み完了していたら読み込み試行.
		if( !bIsBannerRead )
		{
			if( bGetBannerSuccess
				&& aBannerData != null && aBannerData.Length > 0 )
			{
				// Only the first entry's banner is used. Get is called again every frame until its
				// read reports finished, so a slow load is picked up on a later frame.
				ResourceManager<Texture2D,Sprite>.ResourceReadAsync a =NewPlayerBonusBannerReader.Instance.Get(aBannerData[0].BannerID);
				if(a.isFinish){
					this.objBanner.sprite = a.resource;
					this.objBanner.gameObject.SetActive(true);
					this.bIsBannerRead = true;
				}
			}
		}
        // fTimeTotal advances only until it reaches fAnimeStart. The spawn block then runs on the
        // first frame at or after 0.5 seconds, and isSSAnimeStart limits it to one instantiation.
        if(fTimeTotal<fAnimeStart) {
            fTimeTotal+=GameMath.DeltaTime();
        }else{
            if(!isSSAnimeStart) {
                // アニメーション開始
                GameObject obj   = GameObject.Instantiate(prefabTitleAnimation)as GameObject;
                obj.transform.parent = objTitleParent.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = new Vector3(0.01f,0.01f,1f);
                ssLoginAnimation     = obj.AddComponent<EffectSpriteStudio>();
                ssLoginAnimation.isAutoDelete   = false;
                ssLoginAnimation.nSortingLayerOffset = 10;
                isSSAnimeStart       = true;
                if(fTimeTotal>100f) {
                    ssLoginAnimation.Play(EffectSpriteStudio.AnimationType.Loop);
                }
				SoundManager.Instance.PlaySE(seLoginBonus,1,false,0);
			}
        }
		
	}
	
	public void OnPushButton( string name ){
		if( name == "Close" )
		{
			// NewUserLoginBonusMain sets this field when it creates the window. SendMessage calls
			// its ShowLoginBonus, which destroys this window and shows the bonus list.
			if( objSceneController )
			{
				objSceneController.SendMessage("ShowLoginBonus");
			}else{
				GameController.Instance.SceneReply_GoMenu();
			}
		}
	}
	
	public IEnumerator GetNewPlayerBonusBanner()
	{
		AsyncProcess	asyncProcessNewPlayerBonusBanner = new AsyncProcess( new AsyncProcess_Network<NetworkSendData_NewPlayerBonusBanner, NetworkReceiveData_NewPlayerBonusBanner>( new NetworkSendData_NewPlayerBonusBanner() ) );
		yield return asyncProcessNewPlayerBonusBanner.WaitEnd();
		
		if( asyncProcessNewPlayerBonusBanner.isSuccess ) {
			AsyncProcess_ResultData_Network<NetworkReceiveData_NewPlayerBonusBanner> resultNewPlayerBonusBanner = asyncProcessNewPlayerBonusBanner.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_NewPlayerBonusBanner>;
			
			// bb holds the banner list. An empty or null array leaves the banner hidden, because
			// both display paths need at least one entry.
			this.aBannerData = resultNewPlayerBonusBanner.recieveData.bb;
			bGetBannerSuccess = true;
			
			// Tries to show the image at once. If the read is still running, OnUpdate keeps
			// retrying because bIsBannerRead is still false.
			UpdateBannerImage();
		}else{
			bGetBannerSuccess = false;
		}
	}
	
	/// <summary>
	/// アイコン読み込み.
	/// </summary>
	protected void UpdateBannerImage(){
		// Returns before any read is requested if the request failed or no banner came back.
		if( !bGetBannerSuccess || aBannerData == null || aBannerData.Length <= 0 ){
			return;
		}
		
		if( this.objBanner != null)
		{
			ResourceManager<Texture2D,Sprite>.ResourceReadAsync a =NewPlayerBonusBannerReader.Instance.Get(aBannerData[0].BannerID);
			if(a.isFinish){
				this.objBanner.sprite = a.resource;
				this.objBanner.gameObject.SetActive(true);
				this.bIsBannerRead = true;
			}
		}
	}
}
