/*
 * A debug scene for editing the current user's energy and employ tickets, playing test effects and
 * replaying stored battles. The edit-box buttons start coroutines that clamp the typed value, send
 * the user data to the server, load the returned game data and set isRefresh so the next OnUpdate
 * redraws the two counters. OnUpdate also accumulates time and, every ten seconds, starts a dummy
 * server request and sends OnReplayWatch. That handler picks a random local replay, reads it
 * through ReadReplayData, checks its version with IsEnableReplay, and either plays it or shows the
 * error.
 */
using UnityEngine;
using System.Collections;

public class DebugSolravia : CameraBase
{
	public GameObject inputBox1;
	public GameObject inputBox2;

	/// <summary>
	/// Set by the network coroutines and cleared by OnUpdate, so the counters are redrawn once in
	/// the update after a response.
	/// </summary>
	bool isRefresh;

	GameObject objectEffect;
	public GameObject PrefabEffect;

	GameObject objectEffect2;
	public GameObject PrefabEffect2;

	float m_fTime;

	protected override void OnAwake() 
	{
		base.OnAwake();
		Hook_HelpMessage();
	}

	void RefreshParam()
	{
		gameObject.FindFromNameInChild("Text1").ChangeText( string.Format( "{0}", GameData.Instance.selfData.nEnergy ) );
		gameObject.FindFromNameInChild("Text2").ChangeText( string.Format( "{0}", GameData.Instance.selfData.nEmployTicket ) );
	}


	protected override void OnStart()
	{
		base.OnStart();
		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );
		RefreshParam();
		// Shows the application's data path; Button_Test5 and Button_Test6 later fade this label
		// in or hide it.
		gameObject.FindFromNameInChild("Text_Dir").ChangeText(Application.dataPath);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		if( isRefresh )
		{
			isRefresh = false;
			RefreshParam();
		}
		// Once the frame times sum to 10.0 s or more, both timed actions fire once and the timer
		// restarts from 0, dropping any overshoot.
		m_fTime += GameMath.DeltaTime();
		if( m_fTime >= 10.0f )
		{
			StartCoroutine("DebugDummy");
			SendMessage("OnReplayWatch", null, SendMessageOptions.DontRequireReceiver);
			m_fTime = 0;
		}
	}

	/// <summary>
	/// Runs as a coroutine, so Button_Test3 holds this call until the effect's animation ends.
	/// </summary>
	public IEnumerator OnPushButton( string name )
	{
		switch ( name )
		{
		case "Button_Test1":
			StartCoroutine("DebugGetEnergy");
			break;
		case "Button_Test2":
			StartCoroutine("DebugGetEmployTicket");
			break;

		case "Button_Test3":
			objectEffect = GameObject.Instantiate(PrefabEffect) as GameObject;
			objectEffect.transform.parent = transform;
			objectEffect.transform.localPosition = new Vector3( 0, 0, 1 );
			objectEffect.transform.localScale = new Vector3( 0.01f, 0.01f, 1 );

			// Clicking ends the effect, and its sorting layer is offset by 100.
			EffectSpriteStudio hAnim = objectEffect.AddComponent<EffectSpriteStudio>();
			hAnim.EnableClickEnd();
			hAnim.isWaitShuriken = false;
			hAnim.nSortingLayerOffset = 100;

			AnimationStatus status = hAnim.GetStatus();
			yield return StartCoroutine( status.WaitEnd() );
			break;

		case "Button_Test4":
			objectEffect2 = GameObject.Instantiate(PrefabEffect2) as GameObject;
			objectEffect2.transform.parent = transform;
			objectEffect2.transform.localPosition = new Vector3( 0, 0, 1 );
			objectEffect2.transform.localScale = new Vector3( 0.01f, 0.01f, 1 );

			objectEffect2.SetLayerChildAll( this.gameObject, 0 );

			break;

		case "Button_Test5":
			GameObject objText = gameObject.FindFromNameInChild("Text_Dir");
			// Starts fully transparent before Open3 opens it.
			objText.SetObjectAlpha(0);
			objText.SetActive(true);
			objText.Open3();
			break;

		case "Button_Test6":
			GameObject objText2 = gameObject.FindFromNameInChild("Text_Dir");
			objText2.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Carries the read bytes out of the coroutine, since an iterator method cannot take out
	/// parameters; data stays null when the read fails.
	/// </summary>
	public class ReadResult
	{
		public byte[] data = null;
	}
	// リプレイデータの取得
	IEnumerator ReadReplayData(ulong id, ReadResult result)
	{
		KTUIRoot.ShowProcessing( true );
		{
			AsyncProcess asyncProcess = new AsyncProcess( new AsyncProcess_ReadData( new AsyncProcess_BaseClass.DataType.Replay( id ) ) );
			yield return asyncProcess.WaitEnd();
			AsyncProcess_ResultData_ReadData readData = asyncProcess.GetResult( 0 ) as AsyncProcess_ResultData_ReadData;
			// The processing overlay is hidden before branching, on success and failure alike.
			KTUIRoot.HideProcessing( );
			if( asyncProcess.isSuccess )
			{
				result.data = readData.data;
			}
			else
			{
				KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
				yield return StartCoroutine(yesno.Message("リプレイデータの読み込みに失敗しました。".Localize(), null, false, 0));
			}
		}
	}

	/// <summary>
	/// 渡されたリプレイデータが再生可能か判定する
	/// </summary>
	/// <param name="data">リプレイデータバイナリ</param>
	/// <param name="errorMsg">エラーメッセージ</param>
	/// <returns>true:再生OK false:再生不可</returns>
	public static bool IsEnableReplay(byte[] data, out string errorMsg)
	{
		// リプレイデータの最低限のチェックは入れる
		errorMsg = string.Empty;

		// Accepted versions are 9000 to 10500 inclusive. For example, 9500 passes, 8999 gets the
		// too-old message and 10501 the too-new one.
		int version = BattleReplayData.GetVersion(data);
		if (version < 9000)
		{
			// 9000以下はさすがにもう無理①
			errorMsg = "現在のバージョンでは、\nこのリプレイは再生できなくなりました。".Localize();
			return false;
		}

		if (version > 10500)
		{
			// 10500以上はこのバージョンより新しいバージョン
			errorMsg = "現在のバージョンより\n新しいバージョンで作成されたリプレイです。\nアプリケーションを更新することで、\n再生できる可能性があります。".Localize();
			return false;
		}

		return true;
	}

	// リプレイデータ取得テスト
	public IEnumerator OnReplayWatch()
	{
		// ランダムにインデックスを選択
		int nRand = GameMath.rand(BattleReplayData.localReplay.m_cDatas.Length);
		Debug.Log("nRand:" + nRand);
		BattleReplayManager.Header header = BattleReplayData.localReplay.m_cDatas[nRand];

		ReadResult result = new ReadResult();
		// The header's uID is converted with TempIndex2ID for the read; the stage name from the
		// same header is stored only if the replay passes the version check.
		yield return StartCoroutine(ReadReplayData(AsyncProcess_BaseClass.DataType.Replay.TempIndex2ID(header.uID), result));
		if (result.data != null)
		{
			string errorMsg;
			if (!IsEnableReplay(result.data, out errorMsg))
			{
				KTUIYesNo.Blocked yesno = new KTUIYesNo.Blocked();
				yield return StartCoroutine(yesno.Message(errorMsg, null, false, 0));
			}
			else
			{
				BattleData.Instance.replayStageName = header.dungeonName;
				GameController.Instance.PlayReplay(result.data);
			}
		}
	}

	private IEnumerator DebugDummy()
	{
		AsyncProcess ap = new AsyncProcess(new AsyncProcess_Network<
			NetworkSendData_SetDebugData_Dummy,
			NetworkRecieveData_SetDebugData>(new NetworkSendData_SetDebugData_Dummy()));
		yield return ap.WaitEnd();
		if (ap.isSuccess)
		{
			// 成功.
			AsyncProcess_ResultData_Network<NetworkRecieveData_SetDebugData> ard = ap.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetDebugData>;
			// Replaces the local game data with what the server returned.
			GameData.Instance.RecieveData(ard.recieveData.gd);
		}
		else
		{
			// エラー発生.タイトルへ.
			GameController.Instance.SceneReply_Error_GotoTitle(ap.m_nErrorCode, true);
		}

	}

	private IEnumerator DispEffect()
	{
		objectEffect = GameObject.Instantiate(PrefabEffect) as GameObject;
		objectEffect.transform.parent = transform;
		objectEffect.transform.localPosition = new Vector3(0, 0, 1);
		objectEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1);

		EffectSpriteStudio hAnim = objectEffect.AddComponent<EffectSpriteStudio>();
		hAnim.EnableClickEnd();
		hAnim.isWaitShuriken = false;
		hAnim.nSortingLayerOffset = 100;

		AnimationStatus status = hAnim.GetStatus();
		yield return StartCoroutine(status.WaitEnd());
	}

	private IEnumerator DebugGetEnergy()
	{
		string strInput = inputBox1.GetComponent<KTUIEditBox>().text;
		if (strInput != string.Empty)
		{
			int nEnargy = int.Parse(strInput);
			// Negative values are ignored and values above 200 are capped, so 350 is sent as 200.
			if (nEnargy >= 0)
			{
				SelfData selfData = GameData.Instance.selfData;
				if (nEnargy > 200)
				{
					nEnargy = 200;
				}
				// The shared selfData is changed before sending, and the whole object is sent, not
				// just this field.
				selfData.nEnergy = nEnargy;

				AsyncProcess ap = new AsyncProcess(new AsyncProcess_Network<
					NetworkSendData_SetDebugData_SetUserData,
					NetworkRecieveData_SetDebugData>(new NetworkSendData_SetDebugData_SetUserData(selfData)));
				yield return ap.WaitEnd();
				if (ap.isSuccess)
				{
					// 成功.
					AsyncProcess_ResultData_Network<NetworkRecieveData_SetDebugData> ard = ap.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetDebugData>;
					GameData.Instance.RecieveData(ard.recieveData.gd);
				}
				else
				{
					// エラー発生.タイトルへ.
					GameController.Instance.SceneReply_Error_GotoTitle(ap.m_nErrorCode, true);
				}
				// Set on success and failure alike, so the counters always redraw after the
				// request.
				isRefresh = true;
			}
		}
	}

	private IEnumerator DebugGetEmployTicket()
	{
		string strInput = inputBox2.GetComponent<KTUIEditBox>().text;
		if (strInput != string.Empty)
		{
			int nEmployTicket = int.Parse(strInput);
			if (nEmployTicket >= 0)
			{
				SelfData selfData = GameData.Instance.selfData;
				// Same flow as DebugGetEnergy with a cap of 99999, so 150000 is sent as 99999.
				if (nEmployTicket > 99999)
				{
					nEmployTicket = 99999;
				}
				selfData.nEmployTicket = nEmployTicket;
				AsyncProcess ap = new AsyncProcess(new AsyncProcess_Network<
					NetworkSendData_SetDebugData_SetUserData,
					NetworkRecieveData_SetDebugData>(new NetworkSendData_SetDebugData_SetUserData(selfData)));
				yield return ap.WaitEnd();
				if (ap.isSuccess)
				{
					// 成功.
					AsyncProcess_ResultData_Network<NetworkRecieveData_SetDebugData> ard = ap.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetDebugData>;
					GameData.Instance.RecieveData(ard.recieveData.gd);
				}
				else
				{
					// エラー発生.タイトルへ.
					GameController.Instance.SceneReply_Error_GotoTitle(ap.m_nErrorCode, true);
				}
				isRefresh = true;
			}
		}
	}

	public override string GetHelpMessage()
	{
		// Shows the screen size, for example "height:1080 x width:1920".
		return string.Format("height:{0} x width:{1}", Screen.height, Screen.width);
	}

};
