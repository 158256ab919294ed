/*
 * A list row that shows one sponsor, taken either from a contract slot or from sponsor data given
 * directly. OnChangeItemData resolves the sponsor, picks which expiry date to show and resizes the
 * row's bounds. It then fills the name, a parameter line and the reward text or icon, and on the
 * level-up scene whether the sponsor is under contract. Renderers in disps are enabled only when a
 * sponsor was found. Rows with no data, or with a slot whose sponsor is gone, fall back to a
 * placeholder name. ListData looks its slot up through GameData on every read, so a row follows
 * later changes to the contract lists.
 */
using UnityEngine;

public class SponsorSelectItem : SelectDlgItemBase<SponsorSelectItem.ListData>
{
	/// <summary>表示・非表示用オブジェクト.</summary>
	public GameObject[] disps;

	// オブジェクトたち
	public GameObject objParent;
	public GameObject objName;
	public GameObject objParam1Title;
	public GameObject objParam1;
	public GameObject objRewardTitle;
	public GameObject objReward;
	public GameObject objReward2;
	public SpriteRenderer spriteReward2;
	public CommonFrame frameScript;
	public SponsorLogoIcon sponsorLogo;
	public GameObject objContractText;
	public GameObject objLimitedParent;
	public GameObject objLimitedDate;
	public GameObject objPurchase;
	public ItemIcon objPurchaseIcon;

	public KTUIBoundObject boundObject;

	/// <summary>スポンサー能力拡張かどうか.</summary>
	public bool isLevelup
	{
		// True while the scene being set up is SetupSponsorLevelup. It switches the parameter line
		// to the level and turns on the contract check.
		get { return (GameController.Instance.sceneWithNext == GameController.GameScene.SetupSponsorLevelup); }
	}


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	protected override void OnChangeItemData()
	{
		int loop;
		bool isDispPattern = false;
		if (itemData != null) {

			// A slot's sponsor takes precedence; sponsorData is used only for rows without a slot.
			SponsorSettingOne setup = itemData.setupData;
			SponsorDataOne sponsor;

			if (setup != null) {
				sponsor = setup.sponsorData;
			} else {
				sponsor = itemData.sponsorData;
			}

			string limitDate = itemData.limitedDate;
			// Date precedence, from lowest to highest: the slot's limited date, the purchase date,
			// and, outside the setup list, the sponsor's own end date.
			if (itemData.purchaseDate != null) {
				// データ購入中アイテム日付
				objPurchase.SetActive(true);
				objPurchaseIcon.iconID = 180;
				limitDate = itemData.purchaseDate;
			}
			if (!itemData.isSetupList && sponsor != null && sponsor.szEndDate != null) {
				// 設定している最中のスポンサーで有限枠の場合はその有効日を
				limitDate = sponsor.szEndDate;
			}
			if (limitDate != null) {
				// 秒が出ないように
				int n = limitDate.LastIndexOf(':');
				if (n >= 0) {
					limitDate = limitDate.Substring(0, n);
				}

				// 有効日あり
				objParent.transform.localPosition = new Vector3(objParent.transform.localPosition.x, -0.15f, objParent.transform.localPosition.z);

				objLimitedDate.ChangeText(string.Format("{0}まで".Localize(), limitDate));
				objLimitedParent.SetActive(true);
				// Rows with a date are 1.18 tall with the content lowered to -0.15. Rows without a
				// date are 0.88 tall with the content at 0.
				boundObject.bound = new Rect(0, 0, boundObject.bound.width, 1.18f);

			} else {
				// 有効日なし
				objParent.transform.localPosition = new Vector3(objParent.transform.localPosition.x, 0.0f, objParent.transform.localPosition.z);
				objLimitedParent.SetActive(false);
				boundObject.bound = new Rect(0, 0, boundObject.bound.width, 0.88f);

			}

			// データあり
			if (sponsor != null && sponsor.sponsor != null) {
				objName.ChangeText(sponsor.sponsor.name);

				// 情報
				if (isLevelup) {
					// The parameter line shows, in order of preference: the level on the level-up
					// scene, the remaining contract days for a slot (hidden at zero or below), the
					// minimum contract days when the sponsor has one, or nothing.
					objParam1Title.SetActive (true);
					objParam1.SetActive (true);
					objParam1Title.ChangeText ("Lv".Localize ());
					objParam1.ChangeText (sponsor.nLevel.ToString ());
				} else if (setup != null) {
					if (setup.nContactDays <= 0) {
						// 契約日数なし
						objParam1Title.SetActive (false);
						objParam1.SetActive (false);
					} else {
						objParam1Title.SetActive (true);
						objParam1.SetActive (true);
						objParam1Title.ChangeText ("契約残".Localize ());
						objParam1.ChangeText (string.Format ("{0}日".Localize (), setup.nContactDays));
					}
				} else if (sponsor.sponsor.nMinContractDays > 0) {
					// 最低契約
					objParam1Title.SetActive (true);
					objParam1.SetActive (true);
					
					objParam1Title.ChangeText ("最低契約".Localize ());
					objParam1.ChangeText (string.Format ("{0}日".Localize (), sponsor.sponsor.nMinContractDays));

				} else {
					// なし
					objParam1Title.SetActive (false);
					objParam1.SetActive (false);
				}

				// 報酬
				sponsorLogo.resourceID = sponsor.sponsor.nIconID;
				object reward;
				// GetRewardString returns the display text and outputs a reward object. A sprite
				// is derived from the text only when that object is null, and ConvSprite can
				// rewrite the text through ref.
				string rewardString = sponsor.sponsor.GetRewardString(out reward, sponsor.nBonusValue);

				Sprite rewardSprite = null;
				if (reward == null) {
					rewardSprite = ConstSponsorData.ConvSprite(ref rewardString);
				}

				// リソースアイコンがセットアップされていたら取り外す
				ResourceIcon[] resourceIcons = spriteReward2.gameObject.GetComponents<ResourceIcon>();
				if (resourceIcons != null && resourceIcons.Length > 0) {
					for (loop = 0; loop < resourceIcons.Length; loop++) {
						DestroyImmediate(resourceIcons[loop]);
					}
				}

				// There are three layouts: text plus sprite for consumables, text plus sprite for
				// rewards that produced a sprite, and otherwise plain text in objReward. Only the
				// second layout resets the sprite's scale.
				if (reward != null && reward is ConstConsumablesData)
				{
					// コンシューマブル場合はリソースとして扱う
					objReward2.SetActive (true);
					spriteReward2.gameObject.SetActive(true);
					objReward2.ChangeText (rewardString);

					spriteReward2.sprite = rewardSprite;

					objReward.SetActive (false);
					
				} else if (rewardSprite != null) {
					
					objReward2.SetActive (true);
					spriteReward2.gameObject.SetActive(true);
					objReward2.ChangeText (rewardString);
					
					
					spriteReward2.sprite = rewardSprite;
					spriteReward2.transform.localScale                              = Vector3.one;
					
					objReward.SetActive (false);
				} else {
					
					objReward.SetActive (true);
					objReward.ChangeText (rewardString);
					
					objReward2.SetActive (false);
					spriteReward2.gameObject.SetActive(false);
				}

				// ステータスアップチェック
				if (isLevelup) {
					bool isActive = false;
					// A linear scan of the active sponsors by sponsor id. objContractText is
					// touched only on the level-up scene and is shown only when a match is found.
					foreach(SponsorSettingOne one in GameData.Instance.sponsorData.GetActiveSponsorList()) {
						if (one.sponsorData != null && one.sponsorData.sponsor != null &&
						    sponsor.sponsor.id == one.sponsorData.sponsor.id) {
							isActive = true;
							break;
						}
					}
					if (isActive) {
						objContractText.SetActive(true);
					} else {
						objContractText.SetActive(false);
					}
				}
				isDispPattern = true;
			}
		}

		if (disps != null) {
			for(loop = 0; loop < disps.Length; loop++) {
				// Entries without a Renderer are skipped. isDispPattern stays false when there is
				// no item data or no sponsor could be resolved.
				if (disps[loop].GetComponent<Renderer>() != null) {
					disps[loop].GetComponent<Renderer>().enabled = isDispPattern;
				}
			}
		}

		if (itemData == null) {
			// 表示なしパターン
			if (emptyString != null) {
				objName.ChangeText(emptyString);
				objName.GetComponent<Renderer>().enabled = true;
				objRewardTitle.GetComponent<Renderer>().enabled = false;
				frameScript.baseWindow.GetComponent<Renderer>().enabled = false;
			}
		} else if (!isLevelup && itemData.setupData != null && itemData.setupData.sponsor == null) {
			// スポンサー破棄時
			objName.ChangeText("--- NO DATA ---".Localize());
			objName.GetComponent<Renderer>().enabled = true;
			objRewardTitle.GetComponent<Renderer>().enabled = false;
			frameScript.baseWindow.GetComponent<Renderer>().enabled = false;
		}
	}

	/// <summary>更新チェック.</summary>
	/// <param name="data">新しいデータ.</param>
	/// <returns></returns>
	public override bool isNeedUpdate(object data)
	{
		// For a SponsorSettingOne, the row updates only when the data is this row's own slot
		// setting, compared by reference; any other data goes to the base check.
		if (data != null && data is SponsorSettingOne) {
			if ((data as SponsorSettingOne) == itemData.setupData) {
				return true;
			}
			return false;
		}

		return base.isNeedUpdate(data);
	}

	public void OnPushButton(string name)
	{
		// Short and long presses on the icon show the same message.
		if (name == "Icon") {
			KTUIRoot.Message("拡張したスポンサー枠です。".Localize(), null, null, SE_ID.Default);
		}
	}

	public void OnPushButtonLong(string name)
	{
		if (name == "Icon") {
			KTUIRoot.Message("拡張したスポンサー枠です。".Localize(), null, null, SE_ID.Default);
		}
	}

	/// <summary>リストデータ.</summary>
	public class ListData
	{
		/// <summary>公開スポンサーかどうか.</summary>
		private bool isNormal;

		/// <summary>一覧の区画の場合はtrue.</summary>
		public bool isSetupList;

		/// <summary>スポンサー画面でセットアップした設定情報を参照する番号.</summary>
		private int index = -1;

		/// <summary>スポンサー能力拡張での.</summary>
		public string purchaseDate {get; set; }

		/// <summary>
		/// Slot constructor: normal selects normalContacts, otherwise limitedContacts and its dates
		/// are used; sponsorData stays null.
		/// </summary>
		public ListData(bool normal, int nIndex)
		{
			isNormal = normal;
			index = nIndex;
		}
		/// <summary>
		/// Direct constructor: index stays -1, so setupData and limitedDate return null and sponsor
		/// returns d.
		/// </summary>
		public ListData(SponsorDataOne d)
		{
			this.sponsorData = d;
		}
		/// <summary>SetupSponsorSelectで設定データからセットアップ.</summary>
		public SponsorSettingOne setupData
		{
			get
            {
				// The slot is read from GameData on every access, not cached.
				if (index >= 0) {
					if (isNormal) {
						return GameData.Instance.sponsorData.normalContacts[index];
					} else {
						return GameData.Instance.sponsorData.limitedContacts[index];
					}
				}
				return null;
			}
		}

		/// <summary>スポンサーの有効期限(通常は無限).</summary>
		public string limitedDate
		{
			get
			{
				// Only limited slots have an expiry. Normal slots and direct rows return null.
				if(index >= 0 && isNormal == false) {
					return GameData.Instance.sponsorData.limitedContactsDate[index];
				}
				return null;
			}
		}

		/// <summary>設定情報の一覧ではなく別の場所から取得するためのセットアップ.</summary>
		public SponsorDataOne sponsorData;

		/// <summary>表示用スポンサーデータ.</summary>
		public SponsorDataOne sponsor
		{
			get
			{
				if (setupData != null) {
					return setupData.sponsorData;
				}
				return sponsorData;
			}
		}
	}

}
