/*
 * Backs the promotion-check panel: it holds the target player frame and a row of material ("food")
 * player slots and shows the promotion experience the chosen materials would add. ParamUpdate
 * fills the slots. RefreshExp counts the filled slots, refreshes the top parts, updates the count
 * label and the decide button. OnUpdate recomputes the experience bar on every frame, which also
 * stores the total that the Decide button sends. Button presses are forwarded by SendMessage to
 * objReceiver; long presses open status views.
 */
using UnityEngine;

public class SetupCorpsPromoteCheckState : ExMonoBehaviour
{
	public PlayerFrameSN playerScript = null;
	public PlayerFrameSN[] foodPlayers = null;
	public GameObject objParamPlayerNum = null;
	public GameObject[] foodPlayersDummy = null;
	public GameObject objDecide = null;
	public GameObject objReceiver = null;
	/// <summary>
	/// Name of the receiver method that gets the ResultTraining when Decide is pressed; other
	/// messages use fixed names.
	/// </summary>
	public string methodSelect = "OnSelectCheck";
	private int m_nFoodNum = 0;

	/// <summary>
	/// Written on every frame by RefreshPromoteExpBar, so Decide always sends the total for the
	/// slots filled at that moment.
	/// </summary>
	private int m_nExpAll = 0;	// 今回入る経験値全て

	// 育成デモパーツ
	public GameObject prefabPromoteMaterialPlayerFace = null;
	public GameObject[] objPromoteMaterialPlayerFace = null;
	public GameObject objPromotePlayerNumBlock = null;
	public GameObject objPromoteExpValueNow = null;
	public GameObject objPromoteExpValuePredict = null;
	public GameObject objPromoteExpValuePredictBlock = null;
	public GameObject objPromoteExpGaugeBlock = null;
	public GameObject objPromoteExpGaugeBarOrig = null;
	public GameObject objPromoteExpGaugeBarDiff = null;

	protected override void OnAwake()
	{
		base.OnAwake();
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		this.RefreshPromoteTopParts();
	}
	protected override void OnUpdate()
	{
		base.OnUpdate();
		this.RefreshPromoteExpBar();
	}

	public void OnPushButton(string name)
	{
		if (name == "Decide")
		{
			SetupCorpsPromoteMain.ResultTraining result = new SetupCorpsPromoteMain.ResultTraining();
			result.nAddExpAll = this.m_nExpAll;
			objReceiver.SendMessage(methodSelect, result, SendMessageOptions.DontRequireReceiver);
		}
		else if (name == "PowerUpPlayer")
		{
			objReceiver.SendMessage("OnCheckPowerUpPlayer", SendMessageOptions.DontRequireReceiver);
		}
		else if (name == "Food" || name.SplitName(0, '_') == "FoodPlayer" || name.SplitName(0, '_') == "FoodPlayerDummy")
		{
			if (playerScript != null && playerScript.playerData != null)
			{
				objReceiver.SendMessage("OnCheckFood", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Assumes foodPlayers and foodPlayersDummy are at least as long as Food. A filled slot shows
	/// its frame with selection and disable overlays off and hides its dummy; an empty slot hides
	/// the frame and shows the dummy.
	/// </summary>
	public void ParamUpdate(PlayerData[] Food)
	{
		int i = 0;
		// Food系入力
		for (i = 0; i < Food.Length; i ++)
		{
			if (Food[i] != null)
			{
				this.foodPlayers[i].objSelected.SetActive(false);
				this.foodPlayers[i].objSelectedText.SetActive(false);
				this.foodPlayers[i].objDisabler.SetActive(false);
				this.foodPlayers[i].objDisableText.SetActive(false);
				
				this.foodPlayers[i].gameObject.SetActive(true);
				this.foodPlayers[i].SetBaseParts(true);
				this.foodPlayers[i].playerData = Food[i];
				
				this.foodPlayersDummy[i].SetActive(false);
			}
			else
			{
				this.foodPlayers[i].gameObject.SetActive(false);
				this.foodPlayers[i].SetBaseParts(false);
				this.foodPlayers[i].playerData = null;
				
				this.foodPlayersDummy[i].SetActive(true);
			}
		}
		
	}

	/// <summary>
	/// 経験値表示のリフレッシュ
	/// </summary>
	public void RefreshExp()
	{
		PlayerData[] Food = new PlayerData[this.foodPlayers.Length];

		int i = 0;
		// m_nFoodNum counts the non-null slots, and the loop also packs their players to the front
		// of the local array.
		m_nFoodNum = 0;
		for (i = 0; i < this.foodPlayers.Length; ++i)
		{
			if (this.foodPlayers[i].playerData != null)
			{
				Food[m_nFoodNum] = this.foodPlayers[i].playerData;
				m_nFoodNum++;
			}
		}


		this.RefreshPromoteTopParts();

		// Shows the filled-slot count against a fixed 10, e.g. "3/10".
		this.gameObject.FindFromNameInChildWithCache("Param_PlayerNum", ref this.objParamPlayerNum).ChangeText(string.Format("{0}/{1}",m_nFoodNum,10) );

		// 特訓ボタン押下可否設定
		RefreshDecideButtonEnable();
	}

	/// <summary>
	/// Reads the promotion entry selected in GameWorkData. Face slot i shows material entry i + 1,
	/// and entries with a zero player id or zero experience are skipped.
	/// </summary>
	public void RefreshPromoteTopParts()
	{
		// どれを育成するのかを取得
		int nNumberPickedUp = GameWorkData.Instance.nPlayerPromoteSelectID;
		ConstPlayerPromote constPlayerPromote = ConstData.Instance.playerPromote[nNumberPickedUp];
		if( null == (ConstBaseData)constPlayerPromote )
		{
			// エラー終了
			GameController.Instance.SceneReply_Error_GotoTitle(3, true);
		}

		// やられやくの表示
		for(int i=0; i<this.objPromoteMaterialPlayerFace.Length; ++i)
		{
            int nPlayerId = constPlayerPromote.GetMaterialPlayerID(i + 1);
            int nDispExp = constPlayerPromote.GetMaterialPlayerExp(i + 1);

            if (nPlayerId == 0 || nDispExp == 0)
            {
                // 設定がない場合は処理しない
                continue;
            }

            // 顔
            GameObject objFace = objPromoteMaterialPlayerFace[i].FindFromNameInChild("Face");
            // Any previous clone is destroyed first, so repeated refreshes do not stack faces.
            GameObject objClone = objFace.FindFromNameInChild("PlayerFaceClone");
            if (objClone != null)
            {
                GameObject.Destroy(objClone);
            }
            GameObject objInst = (GameObject)GameObject.Instantiate(prefabPromoteMaterialPlayerFace);
            objInst.name = "PlayerFaceClone";
            objInst.ToChildObject(objFace);
            objInst.transform.localPosition = Vector3.zero;
            objInst.transform.localScale = Vector3.one;

            // A PlayerData holding only the id is enough for the face and the displayed name.
            PlayerData playerDataFood = new PlayerData();
            playerDataFood.id = nPlayerId;
            objInst.GetComponent<PlayerFace>().playerData = playerDataFood;
            // 司令官名
            objPromoteMaterialPlayerFace[i].FindFromNameInChild("Name").ChangeText(playerDataFood.name);
		}
		
		// 人数表示ブロックの位置設定
		objPromotePlayerNumBlock.gameObject.transform.localPosition = new Vector3(1.6f, 0.5f, 0.0f);

		// 経験値バーの表示設定
		RefreshPromoteExpBar ();
	}

	/// <summary>
	/// Runs on every frame from OnUpdate and from RefreshPromoteTopParts.
	/// </summary>
	protected void RefreshPromoteExpBar()
	{
		// どれを育成するのかを取得
		int nNumberPickedUp = GameWorkData.Instance.nPlayerPromoteSelectID;
		ConstPlayerPromote constPlayerPromote = ConstData.Instance.playerPromote[nNumberPickedUp];
		if( null == (ConstBaseData)constPlayerPromote )
		{
			// エラー終了
			GameController.Instance.SceneReply_Error_GotoTitle(3, true);
		}

		// Current promotion experience for the selected entry.
		int nExpNowPoint = GameWorkData.Instance.aPlayerPromoteList[nNumberPickedUp];
		
		// メインとサブの加算分を取る
		int nExpAll = 0;
		
		for (int i = 0; i < this.foodPlayers.Length; i ++)
		{
			if (this.foodPlayers[i].playerData == null) { continue; }
			
			int nId = this.foodPlayers[i].playerData.id;
			// Sums the experience each filled slot is worth to this promotion entry, looked up by
			// the slot player's id.
			nExpAll += constPlayerPromote.GetMaterialPlayerExp_FromPlayerID( nId );
		}

		m_nExpAll = nExpAll;

		int nExpMax = PlayerPromoteFunc.PROMOTE_EXP_MAX;
		// The predicted value is capped at PROMOTE_EXP_MAX and is 0 when nothing is selected; with
		// 0, the predict block hides because current < 0 is false.
		int nExpDispPoint = (nExpAll != 0) ? Mathf.Min(nExpMax, (nExpNowPoint + nExpAll)) : 0;
		
		// Values are shown divided by 100: a current value of 3000 plus an added 2500 shows "30%"
		// and "55%", unless the cap cuts the prediction.
		float fExpDispNow = ((float)nExpNowPoint / 100.0f);
		float fExpDispPredict = ((float)nExpDispPoint / 100.0f);
		
		// 表示してる奴は４桁表示なのでそれにあわせる
		objPromoteExpValueNow.gameObject.ChangeText(string.Format(StringExtension.Localize("{0}%"), fExpDispNow));
		objPromoteExpValuePredict.gameObject.ChangeText(string.Format(StringExtension.Localize("{0}%"), fExpDispPredict));
		objPromoteExpValuePredictBlock.gameObject.SetActive((nExpNowPoint < nExpDispPoint));
		
		// ゲージを作る
		KTUIBar uiBar = objPromoteExpGaugeBlock.FindFromNameInChildWithCache("ExpAddBar", ref objPromoteExpGaugeBarDiff).GetComponent<KTUIBar>();
		// The add bar shows the predicted fill and the original bar shows the current fill; both
		// are rates of PROMOTE_EXP_MAX clamped to 1.
		float fGauge = (float)nExpDispPoint / (float)nExpMax;
		// もし、１００を超えていたら、１００％で設定しておく。
		fGauge = (fGauge > 1.0f ) ? 1.0f : fGauge;
		uiBar.rate = fGauge;
		// 今のやつ
		uiBar = objPromoteExpGaugeBlock.FindFromNameInChildWithCache("ExpBar", ref objPromoteExpGaugeBarOrig).GetComponent<KTUIBar>();
		fGauge = (float)nExpNowPoint / (float)nExpMax;
		// もし、１００を超えていたら、１００％で設定しておく。
		fGauge = (fGauge > 1.0f ) ? 1.0f : fGauge;
		uiBar.rate = fGauge;
	}

	public void OnPushButtonLong(string name)
	{
		if (name == "PowerUpPlayer")
		{
			if (playerScript.playerData != null)
			{
				KTUIRoot.PlayerStatus( playerScript.playerData,false,true );
			}
		}
		else if (name.SplitName(0, '_') == "FoodPlayer")
		{
			// The slot index comes from the second underscore part, so "FoodPlayer_2" opens slot
			// 2. The status list holds every filled slot, with this one as the target.
			PlayerFrameSN food = this.foodPlayers[name.SplitNameInt(1, '_')];
			if (food.playerData != null)
			{
				PlayerData playerTarget = food.playerData;
				
				System.Collections.Generic.List<PlayerData> list = new System.Collections.Generic.List<PlayerData> ();
				for (int i = 0; i < this.foodPlayers.Length; ++i)
				{
					if (this.foodPlayers[i].playerData != null)
					{
						list.Add(this.foodPlayers[i].playerData);
					}
				}
				
				KTUIRoot.PlayerStatusList(list.ToArray(), playerTarget);
			}
		}
	}

	// 決定ボタンの押下可否設定
	private void RefreshDecideButtonEnable()
	{
		bool bEnable = true;

		// Decide is enabled only when at least one material slot is filled and a target player is
		// set.
		if (m_nFoodNum <= 0)
		{
			// 特訓に使用するキャラクター数
			bEnable = false;
		}
		else if (playerScript.playerData == null)
		{
			// 育成対象のキャラクター
			bEnable = false;
		}


		if (!bEnable)
		{
			// 決定ボタンを使用不可
			this.gameObject.FindFromNameInChildWithCache("Decide", ref this.objDecide).GetComponent<KTUIButton>().disable = true;
		}
		else
		{
			// 決定ボタンを使用可能
			this.gameObject.FindFromNameInChildWithCache("Decide", ref this.objDecide).GetComponent<KTUIButton>().disable = false;
		}
	}
}
