/*
 * Plays a sequence of notice screens. Each DispList entry picks an object in objShowList and sets
 * the background color, the fade-in, display and fade-out times, and whether a tap may cut the
 * screen short. OnUpdate drives a three-phase state with isFadeIn and isFadeOut: wait for the
 * fade-in to finish, count display time until it runs out or a tap skips it, then wait for the
 * fade-out. Fade-in completion lets GameController start resource setup, and the last entry's
 * fade-out sets GameController.isEnableStartGame. If no GameController exists at wake, MainScene
 * is loaded additively with both flags cleared.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameNoticeMain : ExMonoBehaviour
{	
	public KTUIFadeOut fade;

	float fWaitTime;
	bool isFadeIn = true;
	bool isFadeOut;


	private class DispList
	{
		public int nIndex;
		public float fFadeInTime;
		public float fDispTime;
		public float fFadeOutTime;
		public Color colorBG;
		public bool isSkip;
		
		public DispList( int _nIndex, float _fFadeIn, float _fDispTime, float _fFadeOut, bool _isSkip, Color _colorBG )
		{
			nIndex = _nIndex;
			fFadeInTime = _fFadeIn;
			fDispTime = _fDispTime;
			fFadeOutTime = _fFadeOut;
			isSkip = _isSkip;
			colorBG = _colorBG;
		}
	}
	
	int nDispIndex;
	public GameObject[] objShowList;
	/// <summary>
	/// Entries play in array order; nIndex indexes objShowList, so objShowList needs at least
	/// nIndex+1 elements (two for the entry here).
	/// </summary>
	private DispList[] dispList = new DispList[]{
		new DispList( 1, 0.5f, 5.0f, 0.5f, true, new Color(1,1,1,1) )
	};
	
	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_BackButton();
		
		// 初回起動の場合は、MainSceneにシーン移動
		if( GameObject.Find( "GameController" ) == null )
		{
			GameController.isReadyLoadResourceManager = false;
			GameController.isEnableStartGame = false;
			SceneManager.LoadScene( "MainScene", LoadSceneMode.Additive );
		}
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		
		ClientSettingData.CreateInstance();
		
		// シーン切り替えで無効にしていた画面タップを有効にする
		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );
		
		// 背景色をセット
		GetComponent<Camera>().backgroundColor = dispList[ nDispIndex ].colorBG;
		
		// オブジェクトが画面に表示されるようにセット
		objShowList[ dispList[ nDispIndex ].nIndex ].SetActive( true );
		
		// フェードイン
		fade.FadeIn( dispList[ nDispIndex ].fFadeInTime );
		
		// ノーマライズ調整
		float aspect = (float)Screen.width / (float)Screen.height;
		float origAspect = 0.5625f;	// 9/16
		if( aspect < origAspect )
		{
			// 9/16以下の比率だったら何かしら調整を入れる
			GameObject objNotice = GameObject.Find( "Notice" );
			if( objNotice != null )
			{
				// Scales down to a whole multiple of 10 percent: aspect 0.5 gives 100*0.5/0.5625 ≈
				// 88.9, /10 = 8.89, truncated to 8, times 10 = 80, so scale 0.8.
				int nRate = (int)((100.0f * aspect / 0.5625f) / 10) * 10;
				float rate = nRate / 100.0f;
				objNotice.transform.localScale = new Vector3( rate, rate, 1.0f );
			}
		}
	}
	
	protected override void OnUpdate()
	{
		// GetKey reports the button while held, so keeping it down skips a skippable entry on the
		// first display frame after its fade-in.
		bool backbutton = false;
		if (Input.GetKey(KeyCode.Mouse0)) {
			//画面がタップされた
			backbutton = true;
		}

		base.OnUpdate();
		
		// フェードインが終わったらリソースのセットアップを開始
		// (NowLoadingが管理しているステートがよろしくないので独自に管理処理をしている)
		if( isFadeIn )
		{
			if( fade.isFinish )
			{
				// This runs after every fade-in, not only the first, so the flag is set again for
				// each entry.
				isFadeIn = false;
				
				// フェードイン終わったからリソースのセットアップ開始
				GameController.isReadyLoadResourceManager = true;
			}
		}
		else
		{
			if( !isFadeOut )
			{
				// Time is counted only after the fade-in has finished, so fDispTime excludes the
				// fade-in.
				fWaitTime += Time.deltaTime;
				if( fWaitTime >= dispList[ nDispIndex ].fDispTime ||
					( backbutton && dispList[ nDispIndex ].isSkip ) )
				{
					// フェードアウトへ
					fade.FadeOut( dispList[ nDispIndex ].fFadeOutTime, KTUIFadeOut.Type.FadeOut );
					isFadeOut = true;
				}
			}
			else
			{
				// フェードアウトが終わったらフェードイン
				if( fade.isFinish )
				{
					// 全部終わったらタイトルへ
					if( nDispIndex >= dispList.Length - 1 )
					{
						GameController.isEnableStartGame = true;
					}
					else
					{
						// オブジェが消えるように
						objShowList[ dispList[ nDispIndex ].nIndex ].SetActive( false );
						
						nDispIndex++;
						
						// 背景色をセット
						GetComponent<Camera>().backgroundColor = dispList[ nDispIndex ].colorBG;
						
						// オブジェが出るように
						objShowList[ dispList[ nDispIndex ].nIndex ].SetActive( true );
						
						// フェードイン開始
						fade.FadeIn( dispList[ nDispIndex ].fFadeInTime );
						isFadeIn = true;
						
						// フェードアウトフラグ、経過時間をクリアしておき
						isFadeOut = false;
						fWaitTime = 0.0f;
					}
				}
			}
		}
	}
}
