/*
 * Runs the gift box screen. It shows counts of gifts, items and owned players against their
 * limits, and claims gifts either all at once or from a selection in the attached
 * GiftListSelectMulti. Both claim paths are coroutines. Each asks for confirmation, then tallies
 * war-god gifts whose current level is 10. It then posts the gift IDs over the network, applies
 * the returned game data, shows result messages and calls RefreshButton so the counters match the
 * new data.
 */
using UnityEngine;

public class MenuGiftBoxMain : SceneMainBase
{
	public GameObject objButtonClaimAll;
	public GameObject objCountTitle;
	public GameObject objCountParam;
	public GameObject objCountMax;
	public GameObject objItemCountParam;
	public GameObject objItemCountMax;
	public GameObject objPlayerCountParam;
	public GameObject objPlayerCountMax;



	/// <summary>
	/// The list's GetSettings() filter decides which gifts the collectable count, Claim All and the
	/// leftover check act on.
	/// </summary>
	public GiftListSelectMulti giftSelect;

	#region 初期化
	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();

		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);

		giftSelect.objectReciever = this.gameObject;

		// Each lookup takes the field by ref and its result is stored back into it, so later
		// lookups in RefreshButton and the claim coroutines reuse the found object.
		objButtonClaimAll = this.gameObject.FindFromNameInChildWithCache("Button_ClaimAll", ref objButtonClaimAll);
		objButtonClaimAll.GetComponent<KTUIButton>().process_text = true;

		objCountTitle = this.gameObject.FindFromNameInChildWithCache("Count_Title", ref objCountTitle);
		objCountTitle.ChangeText(StringExtension.Localize("ギフト"));
		// Counters and the Claim All state are filled in here once and again after every
		// successful claim.
		RefreshButton();
	}
	#endregion

	#region 更新
	/// <summary>
	/// Re-reads every counter from GameData each call and keeps no state of its own besides the
	/// cached UI objects.
	/// </summary>
	public void RefreshButton()
	{
		int gift_count = GameData.Instance.giftData.GetGiftNum(null);

		objCountParam = this.gameObject.FindFromNameInChildWithCache("Count_Param", ref objCountParam);
		objCountParam.ChangeText(gift_count.ToString());

		objCountMax = this.gameObject.FindFromNameInChildWithCache("Count_Max", ref objCountMax);
		int giftMax = 100;
		objCountMax.ChangeText(giftMax.ToString());

		// Uses >= so the gift counter takes the warning colour already at the cap of 100: 100
		// gifts is highlighted, 99 is not. The item and player counters below use > and only
		// highlight once over their limit.
		if (gift_count >= 100) {
			objCountParam.SetObjectColor(GameColor.MinusValue);
			objCountMax.SetObjectColor(GameColor.MinusValue);
		} else {
			objCountParam.SetObjectColor(GameColor.NormalText);
			objCountMax.SetObjectColor(GameColor.NormalText);
		}

		// Claim All is enabled only while at least one gift under the list's current filter is
		// collectable.
		if (GameData.Instance.giftData.GetCollectableGiftNum(giftSelect.GetSettings()) == 0) {
			this.gameObject.FindFromNameInChildWithCache("Button_ClaimAll", ref objButtonClaimAll).GetComponent<KTUIButton>().enable = false;
		} else {
			this.gameObject.FindFromNameInChildWithCache("Button_ClaimAll", ref objButtonClaimAll).GetComponent<KTUIButton>().enable = true;
		}

		int itemMax = 0;
		int itemNow = 0;
		itemNow = GameData.Instance.selfData.GetTotalItemCount();
		itemMax = GameData.Instance.selfData.nItemLimit;

		objItemCountParam = this.gameObject.FindFromNameInChildWithCache("ItemCount_Param", ref objItemCountParam);
		objItemCountParam.ChangeText(itemNow.ToString());
		// Example: 300 items with a limit of 300 stays in normal colour, while 301 switches to the
		// warning colour.
		if (itemNow > itemMax) {
			objItemCountParam.SetObjectColor(GameColor.MinusValue);
		} else {
			objItemCountParam.SetObjectColor(GameColor.NormalText);
		}
		objItemCountMax = this.gameObject.FindFromNameInChildWithCache("ItemCount_Max", ref objItemCountMax);
		objItemCountMax.ChangeText(itemMax.ToString());

		int playerMax = 0;
		int playerNow = 0;
		playerNow = GameData.Instance.playerData.GetHavePlayerNum();
		playerMax = GameData.Instance.selfData.nPlayerLimit;

		objPlayerCountParam = this.gameObject.FindFromNameInChildWithCache("PlayerCount_Param", ref objPlayerCountParam);
		objPlayerCountParam.ChangeText(playerNow.ToString());
		if (playerNow > playerMax) {
			objPlayerCountParam.SetObjectColor(GameColor.MinusValue);
		} else {
			objPlayerCountParam.SetObjectColor(GameColor.NormalText);
		}
		objPlayerCountMax = this.gameObject.FindFromNameInChildWithCache("PlayerCount_Max", ref objPlayerCountMax);
		objPlayerCountMax.ChangeText(playerMax.ToString());
	}

	public void RefreshClaimAllButton()
	{
		if (GameData.Instance.giftData.GetCollectableGiftNum(giftSelect.GetSettings()) == 0) {
			this.gameObject.FindFromNameInChildWithCache("Button_ClaimAll", ref objButtonClaimAll).GetComponent<KTUIButton>().enable = false;
		} else {
			this.gameObject.FindFromNameInChildWithCache("Button_ClaimAll", ref objButtonClaimAll).GetComponent<KTUIButton>().enable = true;
		}
	}
	#endregion

	#region UI

	public void OnPushButton(string name)
	{
		if (name == "Back") {
			// Back returns to the recorded previous scene, or to the main menu when none is
			// recorded.
			if (GameController.Instance.previousScene != GameController.GameScene.None) {
				GameController.Instance.ChangeScene(GameController.Instance.previousScene, false);
			} else {
				GameController.Instance.ChangeScene(GameController.GameScene.Menu, false);
			}
		}

		if (name == "Button_ClaimAll") {
			StartCoroutine(this.SendClaimGiftAll());
		}
	}

	public void OnSelectGift(GiftListSelectMulti.Result result)
	{
		StartCoroutine(this.SendClaimGiftSelected (result.items));
	}
	#endregion

	#region 通信

	/// <summary>
	/// Declining the confirmation ends the coroutine before any tally or request.
	/// </summary>
	private System.Collections.IEnumerator SendClaimGiftAll()
	{
		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		string confirm = string.Empty;

		confirm = StringExtension.Localize("表示されているギフトを\n全て受け取ります。\nよろしいですか？");
		yield return StartCoroutine(yesNo.YesNo(confirm));
		if (!yesNo.isYes) {
			yield break;
		}

		// nMaxWarGod totals the units of affected war gods, and anMaxWarGod keeps the same units
		// per war-god ID, so the array must cover every nGiftDetail value.
		int nMaxWarGod = 0;
		int[] anMaxWarGod = new int[GameDefine.MAX_WARGOD];
		string szMaxWarGod = string.Empty;

		#region ギフトで受け取った神珠レベルがMAXの時の処理
		// The tally runs before the request, so it reads gift and war-god data as they stand
		// before RecieveData applies the reply. The scan stops at the first null entry, so gifts
		// are expected to be packed at the front of the array.
		for (int i=0; i<GameData.Instance.giftData.Length; i++) {
			if (GameData.Instance.giftData [i] == null) {
				break;
			}

			// Wrapping the one gift in a one-element array lets GetGiftNum apply the list's filter
			// to it, so only gifts that Claim All will actually send are counted.
			if (GameData.Instance.giftData [i] != null && GameData.Instance.giftData[i].eGiftType == GiftData.E_GIFT_TYPE.WARGOD && new GiftData[] { GameData.Instance.giftData[i] }.GetGiftNum(giftSelect.GetSettings()) > 0) {
				if(GameData.Instance.warGodData.Get(GameData.Instance.giftData[i].nGiftDetail) != null){
					if(GameData.Instance.warGodData.Get(GameData.Instance.giftData[i].nGiftDetail).nLevel == 10){
						// 神珠レベルが最大なら勾玉に変換
						nMaxWarGod += GameData.Instance.giftData [i].nGiftNum;
						anMaxWarGod[GameData.Instance.giftData[i].nGiftDetail] += GameData.Instance.giftData [i].nGiftNum;
					}
				}
			}
		}

		for (int i=0; i<anMaxWarGod.Length; i++) {
			if (anMaxWarGod [i] > 0) {
				ConstWarGodData cwd = GameData.Instance.warGodData.Get (i).warGod;
				// Example: two gifts for war god 3 with nGiftNum 1 and 2 give anMaxWarGod[3] = 3.
				// Its line then shows 3 * 30 = 90, and nMaxWarGod becomes 3.
				szMaxWarGod += string.Format (StringExtension.Localize("【{0}】→【{1}個】\n"), cwd.name, anMaxWarGod [i] * 30);
			}
		}
		#endregion

		// The request carries the IDs of every gift that matches the list's current filter.
		AsyncProcess proc = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ClaimGift, NetworkReceiveData_ClaimGift>(new NetworkSendData_ClaimGift (GameData.Instance.giftData.GetGiftIDArray (giftSelect.GetSettings ()))));
		yield return proc.WaitEnd();
		if (proc.isSuccess) {
			AsyncProcess_ResultData_Network<NetworkReceiveData_ClaimGift> result = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ClaimGift>;
			// The server's data is applied first, because the list refresh, the button state and
			// the leftover check below all read it.
			GameData.Instance.RecieveData (result.recieveData.gd);

			giftSelect.UpdateList();
			if(GameData.Instance.giftData.GetCollectableGiftNum(giftSelect.GetSettings()) == 0)
			{
				this.gameObject.FindFromNameInChildWithCache("Button_ClaimAll", ref objButtonClaimAll).GetComponent<KTUIButton>().enable = false;
			}
		
			string msg = StringExtension.Localize("ギフトを受け取りました。");
			// Gifts that still match the filter after a successful claim were not taken, and this
			// is reported as hitting a holding limit.
			if(GameData.Instance.giftData.GetGiftNum(giftSelect.GetSettings()) > 0)
			{
				msg = StringExtension.Localize("一部のギフトが、所持最大数を\n超えており、受け取れません。");
			}
			
			yesNo = new KTUIYesNo.Blocked();
			yield return StartCoroutine(yesNo.Message(msg));

			// This notice appears only if the tally found level-10 war-god gifts. Its total is
			// nMaxWarGod * 30, so 3 units give 90.
			if(nMaxWarGod > 0)
			{
				yesNo = new KTUIYesNo.Blocked();
				msg = string.Format(StringExtension.Localize("神珠レベルが最大のため、以下の神珠の代わりに勾玉{0}個を獲得しました。\n\n"), nMaxWarGod * 30);
				msg += szMaxWarGod;
				yield return StartCoroutine(yesNo.Message(msg));
			}

			RefreshButton ();
		}
	}

	/// <summary>
	/// Same flow as SendClaimGiftAll, but for the chosen gifts. Every selected war-god gift is
	/// tallied without the list filter, the request carries exactly their IDs, and success always
	/// shows the plain received message.
	/// </summary>
	private System.Collections.IEnumerator SendClaimGiftSelected(GiftData[] selected)
	{
		KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
		string confirm = StringExtension.Localize("選択したギフトを\n受け取ります。\nよろしいですか？");
		yield return StartCoroutine(yesNo.YesNo(confirm));
		if (!yesNo.isYes) {
			yield break;
		}

		int nMaxWarGod = 0;
		int[] anMaxWarGod = new int[GameDefine.MAX_WARGOD];
		string szMaxWarGod = string.Empty;

		#region ギフトで受け取った神珠レベルがMAXの時の処理
		for (int i=0; i<selected.Length; i++) {
			if (selected[i].eGiftType == GiftData.E_GIFT_TYPE.WARGOD) {
				if(GameData.Instance.warGodData.Get(selected[i].nGiftDetail) != null){
					if(GameData.Instance.warGodData.Get(selected[i].nGiftDetail).nLevel == 10){
						// 神珠レベルが最大なら勾玉に変換
						nMaxWarGod += selected[i].nGiftNum;
						anMaxWarGod[selected[i].nGiftDetail] += selected[i].nGiftNum;
					}
				}
			}
		}

		for (int i=0; i<anMaxWarGod.Length; i++) {
			if (anMaxWarGod [i] > 0) {
				ConstWarGodData cwd = GameData.Instance.warGodData.Get (i).warGod;
				szMaxWarGod += string.Format (StringExtension.Localize("【{0}】→【{1}個】\n"), cwd.name, anMaxWarGod [i] * 30);
			}
		}
		#endregion

		AsyncProcess proc = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ClaimGift, NetworkReceiveData_ClaimGift>(new NetworkSendData_ClaimGift (selected.GetGiftIDArray(null))));
		yield return proc.WaitEnd();
		if (proc.isSuccess) {
			AsyncProcess_ResultData_Network<NetworkReceiveData_ClaimGift> result = proc.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ClaimGift>;
			GameData.Instance.RecieveData (result.recieveData.gd);
			giftSelect.UpdateList();
			if(GameData.Instance.giftData.GetCollectableGiftNum(null) == 0)
			{
				this.gameObject.FindFromNameInChildWithCache("Button_ClaimAll", ref objButtonClaimAll).GetComponent<KTUIButton>().enable = false;
			}

			string msg = StringExtension.Localize("ギフトを受け取りました。");

			yesNo = new KTUIYesNo.Blocked();
			yield return StartCoroutine(yesNo.Message(msg));

			if(nMaxWarGod > 0)
			{
				yesNo = new KTUIYesNo.Blocked();
				msg = string.Format(StringExtension.Localize("神珠レベルが最大のため、以下の神珠の代わりに勾玉{0}個を獲得しました。\n\n"), nMaxWarGod * 30);
				msg += szMaxWarGod;
				yield return StartCoroutine(yesNo.Message(msg));
			}

			RefreshButton ();
		}
	}
	#endregion

	#region ヘルプ
	public override string GetHelpMessage()
	{
		return StringExtension.Localize("運営からのプレゼントが贈られます。\t上限は100件で、超えると古いものから順に削除されます。");
	}
	#endregion
}
