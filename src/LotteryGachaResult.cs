/*
 * Runs the result screen for a lottery gacha draw, reading the received rewards from the shared
 * result data in GameWorkData. OnUpdate steps a timed state machine that opens the base window,
 * spawns one reward frame per result entry, then starts DoOpenResultRewards, which reveals the
 * frames one at a time through OpenResultRewards. Revealing a new or high-rarity reward opens a
 * status window and sets bWait, which pauses both the timer and the reveal loop until a
 * status-exit message clears it. Once every reward is revealed the back button appears and tapping
 * a frame reopens its details; leaving picks a return scene from the result's custom flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LotteryGachaResult : SceneMainBase
{
    /// <summary>
    /// Phases run in declaration order from State_Start to State_End; State_None is only the
    /// field's default value before OnStart sets State_Start.
    /// </summary>
    enum State
	{
		State_None,

        State_Start,
        State_OpenWindow,
        State_RewardActive,
        State_OpenRewardStart,
        State_OpenReward,
        
        State_End,
	}

    public GameObject BaseWindow;
    public GameObject objBackButton;
    public GameObject objBackButtonParent;
	public GameObject PrefabGacyaStar3Effect;
	public GameObject PrefabGacyaStar4Effect;
	public GameObject PrefabLotteryGachaReward;

    /// <summary>
    /// Frame anchors and spawned frames, both indexed by result position; each must hold at least
    /// as many entries as the result has rewards, or ResultPlayersActive indexes out of range.
    /// </summary>
    public GameObject[] posReward = new GameObject[10];
    public GameObject[] objReward = new GameObject[10];

    State state;
    /// <summary>
    /// Shared pacing clock: it accumulates GameMath.DeltaTime while a phase waits, is reset at each
    /// transition and after each reveal, and is read by DoOpenResultRewards to space out reveals.
    /// </summary>
    float fTime = 0.0f;
    /// <summary>
    /// Index of the next reward to reveal, advanced only by DoOpenResultRewards; OnUpdate ends the
    /// sequence when it reaches nRewardNum.
    /// </summary>
    int nOpenRewardIndex = 0;
    int nRewardNum = 0;
	/// <summary>
	/// Set by DoChangeScene so that OnChangeScene keeps the result data when the player leaves
	/// through Back or Cancel.
	/// </summary>
	bool bBack = false;

    /// <summary>
    /// True while a status window opened during a reveal is up; it freezes fTime in OnUpdate and
    /// holds the reveal loop, and only OnPlayerStatusExit or OnItemStatusExit clear it.
    /// </summary>
    bool bWait = false;
    
    const int MAX_REWARD = 10;
	public AudioClip seRare3;
	public AudioClip seRare4;
	public AudioClip seOpen;

    protected override void OnAwake()
    {
        base.OnAwake();
        Hook_HelpMessage();
        Hook_ChangeScene();

        // Enabled here with 5f and switched off in OnDestroyCalled, so the setting lasts for the
        // lifetime of this screen.
        GameMath.EnablePushSpeedup(true, 5f, false);
    }
    protected override void OnDestroyCalled()
    {
        GameMath.EnablePushSpeedup(false, 3f, false);

        base.OnDestroyCalled();
    }
    protected override void OnStart()
    {
        base.OnStart();
        // Re-enables key input under the SwitchScene reason so the result screen accepts taps.
        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
        this.state = State.State_Start;

        LotteryGachaResultData data = GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData;
        // The reward count is the length of the received array; every later loop over frames runs
        // up to this count.
        nRewardNum = data.ReceiveLotteryGachaData.Length;

		// A custom result swaps the title to a localized alternate caption; the same flag picks
		// the return scene in DoChangeScene.
		if(data.custom){
			ChangeTitle("霊素精製結果".Localize());
		}

    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

		switch (this.state)
        {
        // Timing example: after about 0.1 the window phase begins, 0.2 later the base window
        // opens, and 0.3 after that the reward frames are spawned, with fTime reset at each step.
        case State.State_Start:
            AddTime();
            if (this.fTime > 0.1f)
            {
                this.state = State.State_OpenWindow;
                this.fTime = 0.0f;
            }
            break;
        case State.State_OpenWindow:
            AddTime();
            if (this.fTime > 0.2f)
            {
                OpenResultBaseWindow();
                this.state = State.State_RewardActive;
                this.fTime = 0.0f;
            }
            break;
        case State.State_RewardActive:
            AddTime();
            if (this.fTime > 0.3f)
            {
                ResultPlayersActive();
                this.state = State.State_OpenRewardStart;
                this.fTime = 0.0f;
            }
            break;
        // Lasts a single update: it launches the reveal coroutine and moves on at once, so the
        // coroutine is started only once.
        case State.State_OpenRewardStart:
            StartCoroutine(DoOpenResultRewards());
            this.state = State.State_OpenReward;
            break;
        case State.State_OpenReward:
            // While a status window is up, neither the clock nor the end check advances.
            if (bWait)
            {
                break;
            }

            AddTime();
            // Reached once the coroutine has pushed the index past the last reward; with zero
            // rewards this happens on the first tick of this phase.
            if (nOpenRewardIndex >= nRewardNum)
            {
                this.state = State.State_End;
                // 決定ボタン有効
                objBackButtonParent.Open();
                objBackButton.SetActive(true);
            }
            break;
        case State.State_End:
            break;
        }
    }
    /// <summary>
    /// For each entry it waits until OnUpdate has run fTime up to 0.4 and no status window is open,
    /// then runs OpenResultRewards to completion before advancing nOpenRewardIndex and restarting
    /// the clock. Because fTime only grows while bWait is false, a window opened by one reveal
    /// delays the next reveal by at least 0.4 after it closes. An early exit inside
    /// OpenResultRewards still counts as a reveal.
    /// </summary>
    public IEnumerator DoOpenResultRewards()
    {
        for (int i = 0; i < nRewardNum; i++)
        {
        	while (fTime < 0.4f)
        	{
				yield return null;
			}
			   
			while (bWait)
			{
				yield return null;
			}

            // 報酬を開封する
            yield return StartCoroutine(OpenResultRewards());
            nOpenRewardIndex++;
            fTime = 0.0f;
        }
    }

    /// <summary>
    /// Receives button messages, including those each reward frame forwards under its own object
    /// name. Back and Cancel leave in any state, while frame names are honoured only after all
    /// rewards are revealed.
    /// </summary>
    public void OnPushButton(string name)
    {
        if (name == "Back" || name == "Cancel")
        {
            DoChangeScene();
        }
        else if (name.Length >= 12 && name.Substring(0, 12) == "RewardFrame_")
        {
            if (state != State.State_End)
            {
                return;
            }

            // 獲得報酬のフレームが押された
            PushRewardButtonFunc(name);
        }
    }
    /// <summary>
    /// A long press on a reward frame opens the same details as a tap; other long presses are
    /// ignored.
    /// </summary>
    public void OnPushButtonLong(string name)
    {
        if (name.Length >= 12 && name.Substring(0, 12) == "RewardFrame_")
        {
            if (state != State.State_End)
            {
                return;
            }

            // 獲得報酬のフレームが押された
            PushRewardButtonFunc(name);
        }
    }
    /// <summary>
    /// Maps a frame name to its spawned frame, then uses that frame's nObjID to index the result
    /// array and opens the status window that matches the reward type. A frame whose nObjID is
    /// still -1 is ignored, and resource rewards open nothing.
    /// </summary>
    public void PushRewardButtonFunc(string name)
    {
        CReceiveData_LotteryGachaData[] arRewardData = GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.ReceiveLotteryGachaData;
        if (arRewardData == null)
        {
            return;
        }

        GameObject playerObj = GetPlayerObjectFromName(name);
        if (playerObj == null)
        {
            return;
        }

        LotteryGachaRewardDetail itemDetail = playerObj.GetComponent<LotteryGachaRewardDetail>();
        if (itemDetail == null || itemDetail.nObjID < 0)
        {
            return;
        }

		GiftData.E_GIFT_TYPE type = (GiftData.E_GIFT_TYPE)arRewardData[itemDetail.nObjID].type;
		switch (type)
		{
		case GiftData.E_GIFT_TYPE.RESOURCE: // 報酬がゲーム内通貨
			break;
		case GiftData.E_GIFT_TYPE.WEAPON: // 報酬が特殊武器
			// Only the first ID in arid is looked up; missing data ends the call with no window.
			EquipItemData equipData = GameData.Instance.equipItemData.GetItemFromUniqueID(arRewardData[itemDetail.nObjID].arid[0]);
			if (equipData == null) return;
			// The third argument is true when the entry carries one ID or fewer; the player case
			// passes the opposite comparison.
			KTUIRoot.ItemStatus(equipData, this.gameObject, (arRewardData[itemDetail.nObjID].arid.Length <= 1), true);
			break;
		case GiftData.E_GIFT_TYPE.SENGOKU: // 報酬が戦国アイテム専用の武器
			EquipItemData senData = GameData.Instance.equipItemData.GetItemFromUniqueID(arRewardData[itemDetail.nObjID].arid[0]);
			if (senData == null) return;
			KTUIRoot.ItemStatus(senData, this.gameObject, (arRewardData[itemDetail.nObjID].arid.Length <= 1), true);
			break;
		case GiftData.E_GIFT_TYPE.PLAYER: // 報酬が戦国アイテム
			PlayerData playerData = GameData.Instance.playerData.GetPlayerFromUniqueID(arRewardData[itemDetail.nObjID].arid[0]);
			if (playerData == null) return;
			KTUIRoot.PlayerStatus(playerData, false, (arRewardData[itemDetail.nObjID].arid.Length > 1), 0, this.gameObject, true, true);
			break;
		case GiftData.E_GIFT_TYPE.CONSUMABLE: // 報酬が消耗品
			ConsumableData consumableData = GameData.Instance.consumableData.GetConsumableItem(arRewardData[itemDetail.nObjID].dtl);
			if (consumableData == null || consumableData.consumable == null) return;
			KTUIRoot.ItemStatusConstData(consumableData.consumable, this.gameObject, false);
			break;
        case GiftData.E_GIFT_TYPE.WARGOD: // 戦神
			WarGodData data = GameData.Instance.warGodData.Get(arRewardData[itemDetail.nObjID].dtl);
			if (data == null || data.warGod == null)
            {
                return;
            }
            KTUIRoot.WarGodStatus(data, false, null, false, false);
			break;
		}
    }

    /// <summary>
    /// Frame names are "RewardFrame_" plus a two-digit index, so "RewardFrame_07" parses characters
    /// 12 and 13 as 7 and returns objReward[7]. Other names return null; a prefixed name shorter
    /// than 14 characters throws in Substring, and a non-numeric suffix throws in int.Parse.
    /// </summary>
    protected GameObject GetPlayerObjectFromName(string name)
    {
        if (name.Length >= 12 && name.Substring(0, 12) == "RewardFrame_")
        {
            return objReward[int.Parse(name.Substring(12, 2))];
        }
        return null;
    }

    /// <summary>
    /// Advances the shared clock that the phases and the reveal loop compare against their
    /// thresholds.
    /// </summary>
    public void AddTime()
    {
        fTime += GameMath.DeltaTime();
    }

    public void OpenResultBaseWindow()
    {
        BaseWindow.Open();
    }

    /// <summary>
    /// Spawns one frame per reward at the matching anchor and names it with a two-digit index for
    /// GetPlayerObjectFromName. It wires the frame's detail component back to this object with
    /// nObjID set to the index, so later taps map to the right result entry.
    /// </summary>
    public void ResultPlayersActive()
    {
        for (int i = 0; i < nRewardNum; i++)
        {
			objReward[i] = Instantiate(PrefabLotteryGachaReward) as GameObject;
            objReward[i].CloneTransform(posReward[i]);
			objReward[i].name = "RewardFrame_" + i.ToString("D2");
			objReward[i].SetActive(true);

            LotteryGachaRewardDetail itemDetail = objReward[i].GetComponent<LotteryGachaRewardDetail>();
            if (itemDetail != null){
                itemDetail.nObjID = i;
                itemDetail.objMessageReciever = this.gameObject;
            }
        }
    }
    /// <summary>
    /// Reveals the frame at nOpenRewardIndex: it shows the count as "X" plus num, shows the gift
    /// marker when gi is set, then fills and shows the sub-frame for the reward type. New entries
    /// (ne) open a status window and set bWait, and each branch plays the open effect before
    /// opening the frame. Missing data ends the coroutine early and leaves the frame partly filled.
    /// </summary>
    public IEnumerator OpenResultRewards()
    {
        CReceiveData_LotteryGachaData[] arLotteryGachaData = GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.ReceiveLotteryGachaData;
        if (arLotteryGachaData == null)
        {
            yield break;
        }

        LotteryGachaRewardDetail scriptItemDetail = objReward[nOpenRewardIndex].GetComponent<LotteryGachaRewardDetail>();
        if (scriptItemDetail == null)
        {
            yield break;
        }
        
        // 個数を表示する
        scriptItemDetail.objTextNum.SetActive(true);
        scriptItemDetail.objTextNum.ChangeText("X" + arLotteryGachaData[nOpenRewardIndex].num.ToString());
        // GIFTを表示する
        if (arLotteryGachaData[nOpenRewardIndex].gi)
        {
            scriptItemDetail.objTextGift.SetActive(true);
        }
        GiftData.E_GIFT_TYPE type = (GiftData.E_GIFT_TYPE)arLotteryGachaData[nOpenRewardIndex].type;
        switch (type)
        {
        case GiftData.E_GIFT_TYPE.RESOURCE: // 報酬がゲーム内通貨
            // Resource rewards reuse the consumable frame and pick a fixed icon ID per resource
            // kind; a kind not listed keeps the prefab's icon.
            ConsumableFrame_SS scriptOther = scriptItemDetail.objOther.GetComponent<ConsumableFrame_SS>();
            scriptItemDetail.objOther.SetActive(true);
            switch ((GiftData.E_RESOURCE_TYPE)arLotteryGachaData[nOpenRewardIndex].dtl)
            {
            case GiftData.E_RESOURCE_TYPE.CREDIT: // 黄金铜贝
                scriptOther.scriptItem.iconID = 91;
                break;
            case GiftData.E_RESOURCE_TYPE.STONE: // 虹晶石
                scriptOther.scriptItem.iconID = 92;
                break;
            case GiftData.E_RESOURCE_TYPE.FRIEND_POINT: // 友情点
                scriptOther.scriptItem.iconID = 96;
                break;
            case GiftData.E_RESOURCE_TYPE.SEARCH_TICKET: // 徴兵券
                scriptOther.scriptItem.iconID = 95;
                break;
            case GiftData.E_RESOURCE_TYPE.EMPLOY_TICKET: // 採用券
                scriptOther.scriptItem.iconID = 93;
                break;
            case GiftData.E_RESOURCE_TYPE.COOP_POINT: // 協力点数
                scriptOther.scriptItem.iconID = 224;
                break;
            case GiftData.E_RESOURCE_TYPE.FORCE_POINT: // 軍力点数
                scriptOther.scriptItem.iconID = 312;
                break;
            }
            yield return null;
			yield return StartCoroutine(CreateEffect("eff_p_0123", scriptItemDetail.objOther.transform.position));

            scriptItemDetail.objOther.Open(SE_ID.None);

            break;
		case GiftData.E_GIFT_TYPE.WEAPON: // 報酬が特殊武器
            scriptItemDetail.objEquipment.SetActive(true);
            EquipItemFrame_SS scriptEquipment = scriptItemDetail.objEquipment.GetComponent<EquipItemFrame_SS>();
            if (arLotteryGachaData[nOpenRewardIndex].arid == null || arLotteryGachaData[nOpenRewardIndex].arid.Length <= 0)
            {
                yield break;
            }
            EquipItemData equipItem = GameData.Instance.equipItemData.GetItemFromUniqueID(arLotteryGachaData[nOpenRewardIndex].arid[0]);
            if (equipItem == null)
            {
                yield break;
            }
            scriptEquipment.bRockIconVisible = true;
            scriptEquipment.equipItemData = equipItem;
            // Only newly obtained weapons open the status window; the window indexes by nObjID,
            // which equals nOpenRewardIndex for frames spawned by ResultPlayersActive.
            if (arLotteryGachaData[nOpenRewardIndex].ne)
            {
                scriptEquipment.SetNew(true);
				KTUIRoot.ItemStatus(equipItem, this.gameObject, (arLotteryGachaData[scriptItemDetail.nObjID].arid.Length <= 1), true);
				bWait = true;
            }
			yield return null;
			yield return StartCoroutine(CreateEffect("eff_p_0123", scriptItemDetail.objEquipment.transform.position));

            scriptItemDetail.objOther.Open(SE_ID.None);
            break;

		case GiftData.E_GIFT_TYPE.SENGOKU: // 報酬が戦国アイテム専用の武器

			scriptItemDetail.objEquipment.SetActive(true);
			scriptEquipment = scriptItemDetail.objEquipment.GetComponent<EquipItemFrame_SS>();
			if (arLotteryGachaData[nOpenRewardIndex].arid == null || arLotteryGachaData[nOpenRewardIndex].arid.Length <= 0)
			{
				yield break;
			}
			equipItem = GameData.Instance.equipItemData.GetItemFromUniqueID(arLotteryGachaData[nOpenRewardIndex].arid[0]);
			if (equipItem == null)
			{
				yield break;
			}
			scriptEquipment.bRockIconVisible = true;
			scriptEquipment.equipItemData = equipItem;
			if (arLotteryGachaData[nOpenRewardIndex].ne)
			{
				scriptEquipment.SetNew(true);
			}
			if (arLotteryGachaData[nOpenRewardIndex].ne)
			{
				KTUIRoot.ItemStatus(equipItem, this.gameObject, (arLotteryGachaData[scriptItemDetail.nObjID].arid.Length <= 1), true);
				bWait = true;
			}
			yield return null;
			yield return StartCoroutine(CreateEffect("eff_p_0123", scriptItemDetail.objEquipment.transform.position));

			scriptItemDetail.objOther.Open(SE_ID.None);
			break;

        case GiftData.E_GIFT_TYPE.PLAYER: // 報酬が戦国アイテム
            scriptItemDetail.objPlayer.SetActive(true);
            PlayerFrameSN scriptPlayer = scriptItemDetail.objPlayer.GetComponent<PlayerFrameSN>();
            if (arLotteryGachaData[nOpenRewardIndex].arid == null || arLotteryGachaData[nOpenRewardIndex].arid.Length <= 0)
            {
                yield break;
            }
            PlayerData playerData = GameData.Instance.playerData.GetPlayerFromUniqueID(arLotteryGachaData[nOpenRewardIndex].arid[0]);
            if (playerData == null)
            {
                yield break;
            }
            scriptPlayer.SetBaseAddRockParts(true);
            scriptPlayer.playerData = playerData;
            scriptPlayer.scriptFace.faceID = playerData.nFaceID;
            if (arLotteryGachaData[nOpenRewardIndex].ne)
            {
                scriptPlayer.objNew.SetActive(true);
            }
            // Players open the status window when new or when rarity is above 3, so a repeated
            // rarity-4 player still gets the window and effect, while a rarity-3 player gets them
            // only when new.
            if (arLotteryGachaData[nOpenRewardIndex].ne || playerData.nRare > 3)
            {
                PlayerStatus status = KTUIRoot.PlayerStatus(playerData, false, (arLotteryGachaData[scriptItemDetail.nObjID].arid.Length > 1), 0, this.gameObject, true, true);
                bWait = true;

                // 武将画面が表示されている && レア度　= ★３
                if(status != null && playerData.nRare == 3) {

			    	// The effect is placed while parented to this object and then moved under the
			    	// status window; Unity's parent setter keeps the world pose, so the local
			    	// values set here fix where it appears.
			    	GameObject effectObject = Instantiate(PrefabGacyaStar3Effect) as GameObject;
					effectObject.transform.parent = transform;

					effectObject.transform.localPosition = new Vector3(0f, 0f, 1f);
					effectObject.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
					effectObject.transform.parent = status.transform;

					EffectSpriteStudio effect = effectObject.AddComponent<EffectSpriteStudio>();
					effect.nLoopCount = 1;
					effect.nSortingLayerOffset = 100;

					SetSortingLayer sortLayer = effectObject.AddComponent<SetSortingLayer>();
					sortLayer.OrderInLayer = 100;

			        SoundManager.Instance.PlaySE(seRare3, 1.0f);

			    // 武将画面が表示されている && レア度　= ★４
                } else if(status != null && playerData.nRare == 4) {
			    	// Same as the rarity-3 branch except for its own prefab and sound, and
			    	// EnableClickEnd lets a click end the effect.
			    	GameObject effectObject = Instantiate(PrefabGacyaStar4Effect) as GameObject;
					effectObject.transform.parent = transform;

					effectObject.transform.localPosition = new Vector3(0f, 0f, 1f);
					effectObject.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
					effectObject.transform.parent = status.transform;

					EffectSpriteStudio effect = effectObject.AddComponent<EffectSpriteStudio>();
					effect.nLoopCount = 1;
					effect.nSortingLayerOffset = 100;
					effect.EnableClickEnd();

					SetSortingLayer sortLayer = effectObject.AddComponent<SetSortingLayer>();
					sortLayer.OrderInLayer = 100;

			        SoundManager.Instance.PlaySE(seRare4, 1.0f);
                }
            }
			yield return null;
			yield return StartCoroutine(CreateEffect("eff_p_0123", scriptItemDetail.objPlayer.transform.position));

            scriptItemDetail.objOther.Open(SE_ID.None);
            break;
        case GiftData.E_GIFT_TYPE.CONSUMABLE: // 報酬が消耗品
            // The icon comes from the consumable table entry for dtl; the status window opens only
            // for new entries whose table data and consumable record both exist.
            scriptItemDetail.objOther.SetActive(true);
            scriptOther = scriptItemDetail.objOther.GetComponent<ConsumableFrame_SS>();

            ConsumableData conData = GameData.Instance.consumableData.GetConsumableItem(arLotteryGachaData[nOpenRewardIndex].dtl);
            if (conData != null)
            {
                scriptOther.scriptItem.iconID = conData.iconID;
            }

            if (arLotteryGachaData[nOpenRewardIndex].ne && conData != null && conData.consumable != null)
            {
                scriptOther.SetNew(true);
                KTUIRoot.ItemStatusConstData(conData.consumable, this.gameObject, false);
                bWait = true;
			}
			yield return null;
			yield return StartCoroutine(CreateEffect("eff_p_0123", scriptItemDetail.objOther.transform.position));

            scriptItemDetail.objOther.Open(SE_ID.None);
            break;
        case GiftData.E_GIFT_TYPE.WARGOD: // 戦神
            scriptItemDetail.objWarGod.SetActive(true);
            WarGodFrame scriptWargod = scriptItemDetail.objWarGod.GetComponent<WarGodFrame>();
            // A dtl of zero or less stops the reveal before any war god lookup.
            if (arLotteryGachaData[nOpenRewardIndex].dtl <= 0)
            {
                yield break;
            }
            WarGodData wargodData = GameData.Instance.warGodData.Get(arLotteryGachaData[nOpenRewardIndex].dtl);
            if (wargodData == null)
            {
                yield break;
            }
            scriptWargod.isConst = true;
            scriptWargod.itemData = wargodData.warGod;

            if (arLotteryGachaData[nOpenRewardIndex].ne)
            {
                scriptWargod.objNew.SetActive(true);
                // A new war god loads an animation resource first; the processing indicator is
                // shown only if none is already active, and is hidden once loading finishes and
                // before the status window opens.
                ResourceManager<GameObject, GameObject>.ResourceReadAsync readCache = SpriteEffect2Reader.Instance.Get("ss_ui_common_get_mars_Control");
                while (!readCache.IsFinish())
                {
			        if (!KTUIRoot.isProcessingActive())
                    {
                        KTUIRoot.ShowProcessing(true, readCache);
                    }
                    yield return null;
                }
                KTUIRoot.HideProcessing(readCache);
                WarGodStatus status = KTUIRoot.WarGodStatus(wargodData, false, null, false, false);
                bWait = true;
                // Unlike the player effects, this animation stays parented to this object rather
                // than the status window, and it reuses the rarity-3 sound.
                if(status != null) {
                    GameObject SSAnimObj = GameObject.Instantiate(readCache.resource) as GameObject;
                    SSAnimObj.transform.parent = this.transform;
                    SSAnimObj.transform.localPosition = new Vector3(0f,0f,1f);
                    SSAnimObj.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
					EffectSpriteStudio effect = SSAnimObj.AddComponent<EffectSpriteStudio>();
					effect.nLoopCount = 1;
					effect.nSortingLayerOffset = 100;

					SetSortingLayer sortLayer = SSAnimObj.AddComponent<SetSortingLayer>();
					sortLayer.OrderInLayer = 100;

			        SoundManager.Instance.PlaySE(seRare3, 1.0f);
                }
            }
			yield return null;
			yield return StartCoroutine(CreateEffect("eff_p_0123", scriptItemDetail.objPlayer.transform.position));

            scriptItemDetail.objOther.Open(SE_ID.None);
            break;
        }
    }
    /// <summary>
    /// Refreshes every player frame that already holds data through UpdateItem; frames not yet
    /// revealed have no player data and are skipped.
    /// </summary>
    public void OnPlayerProtectSet()
    {
        for (int i = 0; i < nRewardNum; i++)
        {
            LotteryGachaRewardDetail itemDetail = objReward[i].GetComponent<LotteryGachaRewardDetail>();
            if (itemDetail != null)
            {
                PlayerFrameSN scriptUnitFrame = itemDetail.objPlayer.GetComponent<PlayerFrameSN>();
                if (scriptUnitFrame != null && scriptUnitFrame.playerData != null)
                {
                    scriptUnitFrame.UpdateItem();
                }
            }
        }
    }
    /// <summary>
    /// Same refresh for equipment frames, skipping those with no item data.
    /// </summary>
    public void OnItemProtectSet()
    {
        for (int i = 0; i < nRewardNum; i++)
        {
            LotteryGachaRewardDetail itemDetail = objReward[i].GetComponent<LotteryGachaRewardDetail>();
            if (itemDetail != null)
            {
                EquipItemFrame_SS itemFrame = itemDetail.objEquipment.GetComponent<EquipItemFrame_SS>();
                if (itemFrame != null && itemFrame.equipItemData != null)
                {
                    itemFrame.UpdateItem();
                }
            }
        }
    }

    /// <summary>
    /// Either exit message clears bWait, letting the clock in OnUpdate and the reveal loop
    /// continue.
    /// </summary>
    public void OnPlayerStatusExit()
    {
        bWait = false;
    }
    public void OnItemStatusExit()
    {
        bWait = false;
    }
    
	/// <summary>
	/// Clears the shared result data unless the change came from DoChangeScene, so leaving by Back
	/// or Cancel keeps it.
	/// </summary>
	public override ChangeSceneResult OnChangeScene()
	{
		if(!bBack)
		{
		    GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.Clear();
		}
		return ChangeSceneResult.OK;
	}

	/// <summary>
	/// Marks the exit as a Back so the result data survives, then asks the controller for the reply
	/// scene chosen by the custom flag.
	/// </summary>
	public void	DoChangeScene()
	{
		bBack = true;
		if(GameWorkData.Instance.dataLotteryGacha.LotteryGachaResultData.custom)
		{
			GameController.Instance.SceneReply_SetupCorpsReiso();
		}
		else
		{
        	GameController.Instance.SceneReply_GoLotteryGacha();
		}
	}

	/// <summary>
	/// Loads the effect through SpriteEffectReader, waiting only if the read is not already done,
	/// then spawns it under this object at pos with scale 0.01 and plays seOpen. If the resource is
	/// missing, nothing is spawned or played.
	/// </summary>
	private IEnumerator CreateEffect(string effectID, Vector3 pos)
	{
		ResourceReadAsyncMulti multiAsync = new ResourceReadAsyncMulti();

		multiAsync.Add("Effect", SpriteEffectReader.Instance.Get(effectID));
		if (multiAsync.isFinish == false)
		{
			yield return StartCoroutine(multiAsync.WaitForReadEnd());
		}

		GameObject effectResource = multiAsync.GetResource("Effect") as GameObject;
		if (effectResource != null)
		{
			GameObject effectObject = Instantiate(effectResource) as GameObject;

			effectObject.ToChildObject(this.gameObject);
			effectObject.transform.localPosition = pos;
			effectObject.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);

            SoundManager.Instance.PlaySE(seOpen, 1.0f);
		}
	}

    /// <summary>
    /// This screen shows no help text.
    /// </summary>
    public override string GetHelpMessage()
    {
		return string.Empty;
    }

}
