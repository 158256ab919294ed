/*
 * Option screen for story scenes that previews text speed and auto-play with a sample message.
 * OnStart loads the two sliders from ClientSettingData. OnUpdate reveals the message letter by
 * letter and, when auto-play is on, swaps to the other sample once the auto-play time runs out.
 * Finishing a slider drag or destroying the screen writes the slider values back through Save.
 * Save also sends them to the server when settings are stored in the database and rolls them back
 * if that fails.
 */
using UnityEngine;
using System.Collections;

/**
 * ストーリーシーン用オプション画面.
 */
public class ScriptStoryOption : ExMonoBehaviour {
	public KTUISliderNew sliderAutoBar;
	public KTUISliderNew sliderWaitBar;
	public bool          isAutoSave = true;
	private int nMsg = 0;
	private float fTime = 0.0f;
	private int nPrevLength = 0;
	private float fAutoScrollTime;

	private string[] szMsg = new string[] {
		"テキスト表示確認用のメッセージです。\nこちらの表示を確認して、オートプレイや\nテキストスピードを調整してください。",
		"スライドバーを動かすと、オートプレイや\nテキストスピードを変更できます。",
	};

	// 保存完了状況.
	[HideInInspector]
	public bool	saveSuccess	= true;

	protected override void OnAwake()
	{
		base.OnAwake();
	}
		
	protected override void OnStart()
	{
		base.OnStart();

		// Settings run from 0 to 100 and the sliders from 0 to 1, so a stored 40 sets the slider
		// to 0.4.
		sliderAutoBar.value = ClientSettingData.Instance.unAutoSpeed/100.0f;
		sliderWaitBar.value = ClientSettingData.Instance.unWaitSpeed/100.0f;
		// Auto-play wait in seconds: speed 0 gives 5.1 and speed 100 gives 0.1.
		fAutoScrollTime     = 5.0f - ClientSettingData.Instance.unAutoSpeed/20.0f + 0.10f;

		GameObject objFont = this.gameObject.FindFromNameInChild( "Text" );
		objFont.GetComponent<KTUIDrawFont>().dispLength = 0;
		objFont.ChangeText( szMsg[nMsg] );
		nMsg = (nMsg+1)%2;
	}

	protected override void OnDestroyCalled()
	{
		// Runs on GameController, so the save coroutine keeps going after this object is gone.
		if( isAutoSave ) GameController.Instance.StartCoroutine( Save() );

		base.OnDestroyCalled();
	}

	// Update.
	protected override void OnUpdate()
	{
		base.OnUpdate();

		GameObject objFont = this.gameObject.FindFromNameInChild( "Text" );
		int nMaxLength = objFont.GetComponent<KTUIDrawFont>().totalLength;

		if( ClientSettingData.Instance.unWaitSpeed < 100 ) {
			// Wait speed scales the reveal rate: 0 gives 1x and 50 gives 2x, at 20 characters per
			// second of fTime.
			fTime += GameMath.DeltaTime() * ( (float)ClientSettingData.Instance.unWaitSpeed / 50.0f + 1.0f );
		}
		int nDrawLength = (int)( fTime * 20.0f );

		if( nDrawLength >= nMaxLength ) nDrawLength = nMaxLength;
		// A wait speed of 100 or more shows the whole message at once.
		if( ClientSettingData.Instance.unWaitSpeed >= 100 ) nDrawLength = nMaxLength;

		// dispLength is only ever raised, so nPrevLength also marks when the message is fully
		// shown.
		if( nDrawLength > nPrevLength ) {
			objFont.GetComponent<KTUIDrawFont>().dispLength = nDrawLength;
			nPrevLength = nDrawLength;
		}

		if( ClientSettingData.Instance.unAutoSpeed > 0  &&  nPrevLength == nMaxLength ) {
			fAutoScrollTime -= GameMath.DeltaTime();
			if( fAutoScrollTime < 0.0f ) {
				fAutoScrollTime = 5.0f - ClientSettingData.Instance.unAutoSpeed/20.0f + 0.10f;
				objFont.GetComponent<KTUIDrawFont>().dispLength = 0;
				objFont.ChangeText( szMsg[nMsg] );
				nMsg = (nMsg+1)%2;
				fTime					= 0.0f;
				nPrevLength				= 0;
			}
		}
	}


	private uint	oldAuto;
	private uint	oldWait;
	/** セーブ処理 */
	public IEnumerator	Save()
	{
		// サーバ側の情報を保存.
		if( ClientSettingData.isSaveToDB ) {
			// The old values are kept so that a failed server save can put them back.
			oldAuto = ClientSettingData.Instance.unAutoSpeed;
			oldWait = ClientSettingData.Instance.unWaitSpeed;
		}
		// Slider values are truncated to whole numbers, so 0.555 is stored as 55.
		ClientSettingData.Instance.unAutoSpeed = (uint)(sliderAutoBar.value * 100.0f);
		ClientSettingData.Instance.unWaitSpeed = (uint)(sliderWaitBar.value * 100.0f);
		if( ClientSettingData.isSaveToDB ) {
			ClientSettingData.Instance.isSettingChanged = true;
			AsyncProcess asp = new AsyncProcess(
				new AsyncProcess_Network< NetworkSendData_SetClientSettings, NetworkRecieveData >( new NetworkSendData_SetClientSettings() )
			);

			yield return asp.WaitEnd();
			
			if( asp.isSuccess ) {
				// クライアント設定保存.
				ClientSettingData.Instance.Save();
				saveSuccess	= true;
			} else {
				ClientSettingData.Instance.unAutoSpeed	= oldAuto;
				ClientSettingData.Instance.unWaitSpeed	= oldWait;
				saveSuccess	= false;
			}
		} else {
			// クライアント設定保存.
			ClientSettingData.Instance.Save();
		}

		yield break;
	}

	/** スライダをスライドして値が変更されたら呼ばれる処理.
	 * スライド中にこの処理が通ります。
	 */
	public void OnChangeValue( string name )
	{
		if( name == "Slider_Auto" ) {
			if( sliderAutoBar != null ) {
				ClientSettingData.Instance.isSettingChanged = true;
			}

		} else if( name == "Slider_Wait" ) {
			if( sliderWaitBar != null ) {
				ClientSettingData.Instance.isSettingChanged = true;
			}
		}
	}

	/** スライダをスライドして値が変更されたら呼ばれる処理.
	 * スライドの動作が終了しても呼ばれます。（スライドしてボタンから指を話したとき)
	 */
	public void OnChangeValueEnd( string name )
	{
		StartCoroutine( Save() );
		
		// A finished wait-slider drag resets the timers and restarts the preview with the next
		// sample message.
		if( name == "Slider_Wait" ) {
			
			fAutoScrollTime = 5.0f - ClientSettingData.Instance.unAutoSpeed/20.0f + 0.10f;
			
			GameObject objFont = this.gameObject.FindFromNameInChild( "Text" );
			objFont.GetComponent<KTUIDrawFont>().dispLength = 0;
			objFont.ChangeText( szMsg[nMsg] );
			nMsg = (nMsg+1)%2;
			fTime					= 0.0f;
			nPrevLength				= 0;
			
		}
	}

	public void OnPushButton( string name )
	{
		if( name == "Back" ) {
			// Back clears the references that ScriptObjectMain and the BattleCeremony object hold
			// to this screen before closing and destroying it.
			if( ScriptObjectMain.Instance != null && ScriptObjectMain.Instance.m_objStoryOption != null ) {
				ScriptObjectMain.Instance.m_objStoryOption = null;
			}
			if( HomeMain.Instance != null &&  HomeMain.Instance.objBattleCeremony != null && HomeMain.Instance.objBattleCeremony.GetComponent<BattleCeremony>().m_objStoryOption != null ) {

				HomeMain.Instance.objBattleCeremony.GetComponent<BattleCeremony>().m_objStoryOption = null;

			}
			gameObject.Close( null );
			Destroy( gameObject );
		}
	}
}
