/*
 * Builds the charge shop's list of purchasable items and the yes/no purchase dialogs. MakeShopList
 * gathers billing entries, and FinishAdd sorts them and creates one list button per entry. Each
 * button is named by its sorted index, so OnPushButton can map a press back into addItemList and
 * send Buy to parent. ShopChargeYesNo fills in default title, warning and explain texts. In paged
 * mode it splits the explain text into pages that the two dialog buttons step through.
 * ShopChargeInfoYesNo picks the explain text from consumable data before the base start runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using static Sony.NP.Commerce;


internal class ShopChargeInfoYesNo : ShopChargeYesNo
{
	public GameObject listObj;

	/// <summary>
	/// UpdateExplain has to run before base.OnStart, which shows strExplain and builds pages from
	/// it. GenerateMsgs only replaces a null text, so the text chosen here is kept.
	/// </summary>
	protected override void OnStart()
	{
		UpdateExplain();

		base.OnStart();
	}
	
	protected void UpdateExplain()
	{
		//------------------explain------------
		if(strExplain == null || strExplain.Length == 0)
		{
			// This only runs when no explain text was supplied. The consumable is looked up by the
			// item's nConsumablesID, and any effect other than the two exchange kinds gets an
			// empty text.
			ConstConsumablesData baseData = ConstData.Instance.consumablesData[itemData.nConsumablesID];

			//説明文を指定
			if(baseData.eUseEffect == ConstConsumablesUseData.UseEffect.ItemExchange)
			{
				strExplain = "購入したアイテムは「調達」の\n「アイテム一覧」から使用でき、\n使用すると以下のアイテムの\nいずれかを交換できます。\n"; 
			}
			else if(baseData.eUseEffect == ConstConsumablesUseData.UseEffect.TicketExchange)
			{
				strExplain = "購入したアイテムは「調達」の\n「アイテム一覧」から使用でき、\n使用すると以下の武将の\nいずれかをスカウトできます。\n"; 
			}
			else
			{
				strExplain = string.Empty;
			}
		}

		// The text is shown only when the explain object is assigned; strExplain is still set
		// either way.
		if(objExplain != null)
		{
			objExplain.ChangeText(strExplain);
		}
	}


	/// <summary>
	/// If both recieveObject and listObj are set, this flags the list's player status so it reports
	/// the over-count warning to recieveObject, notifies the receiver directly, and then closes
	/// this dialog. If either is missing, nothing happens.
	/// </summary>
	public void CoutionWindowNumOver()
	{
		if(recieveObject != null && listObj != null)
		{
			KTUIDisplayList baseData = listObj.GetComponent<KTUIDisplayList>();
			if(baseData.playerStatus != null)
			{
				baseData.playerStatus.messageReciever = recieveObject;
				baseData.playerStatus.bCoutionWindowNumOver = true;
			}
			
			recieveObject.SendMessage("CoutionWindowNumOver", SendMessageOptions.DontRequireReceiver );
			
			Exit();
		}
	}
}

internal class ShopChargeYesNo : KTUIYesNo 
{
	public GameObject objTitle;
	public GameObject objExplain;
	public GameObject objWarning;

	public ConstBillingItemData itemData { get; set; }
	public string strTitle { get; set; }
	public string strExplain { get; set; }
	public string strWarning { get; set; }
	public bool isPage { get; set; }

	/// <summary>
	/// Splits a message into pages of up to nine wrapped lines, measured with the normal font at a
	/// width of 750. count is the character offset consumed so far, and page is the index being
	/// shown.
	/// </summary>
	private class Page
	{
		public Page(string message)
		{
			page = 0;
			count = 0;

			_GeneratePageMessages(message);
		}

		public string GetPageMessage()
		{
			return listLlines[page];
		}

		public int GetMaxPage()
		{
			return listLlines.Count;
		}

		public void Previous()
		{
			if (0 < page) page--;
		}

		public void Next()
		{
			// Stepping is clamped to the range 0 to GetMaxPage() - 1, so pressing past either end
			// leaves the page unchanged.
			if (page < GetMaxPage() - 1) page++;
		}

		private void _GeneratePageMessages(string message)
		{
			// The do-while always makes at least one page, so an empty message gives a single
			// empty page and GetPageMessage never indexes an empty list.
			do
			{
				listLlines.Add(_GeneratePageLines(message, 9));
			} while (count < message.Length);
		}

		private string _GeneratePageLines(string message, int max_line)
		{
			int lineCount = 0;
			string str = string.Empty;

			var fontDataSet = FontReader.Instance.Get(FontType.Normal);
			for (; count < message.Length && lineCount < max_line; ++lineCount)
			{
				// tmp is the number of characters that fit on one line starting at count. A
				// newline is added when the accumulated text does not already end with one.
				int tmp = fontDataSet.GetLineStringLength(message, count, Mathf.RoundToInt(750f), true);
				str += message.Substring(count, tmp);
				if (false == str.EndsWith("\n")) str += "\n";

				count += tmp;
				// A zero-length fit still skips one character, so the loop always advances and
				// cannot spin forever.
				if (tmp == 0) ++count;
			}

			return str;
		}

		public int page { get; private set; }
		private int count { get; set; }

		List<string> listLlines = new List<string>();

		public const int text_line_vita_size = 5;
	}
	
	Page m_page;
	const string strDecide = "Decide";
	const string strCancel = "Cancel";
	const string strWindow = "Window";
	const string strPrevious = "Decide";
	const string strNext = "Cancel";

	protected override void OnStart() 
	{
		base.OnStart();

		GenerateMsgs();
		
		objTitle.ChangeText(strTitle);
		objExplain.ChangeText(strExplain);
		objWarning.ChangeText(strWarning);

		// In paged mode the two buttons become page navigation; otherwise they are labelled as buy
		// and cancel.
		if (isPage)
		{
			InitPageView(strExplain);
		}
		else
		{
			_ChangeButtonText("購入", "中止");
		}
	}

	/// <summary>
	/// This runs after OnStart's ChangeText calls and overwrites the title with the detail title
	/// and the explain text with the first page.
	/// </summary>
	private void InitPageView(string originalMessage)
	{
		_ChangeButtonText("前へ", "次へ");
		_ChangeDecideButtonColor();
		_ChangeExplainFontSetting();
		_SetPageTitleText();

		m_page = new Page(originalMessage);
		_SetPageExplainText(m_page);
		_SetButtonView(m_page);
	}
	
	protected void GenerateMsgs()
	{
		// Without itemData no defaults are applied, so null texts stay null.
		if (null == itemData) {
			return;
		}
		
		if (null == strTitle)
		{
			// The price uses group separators; for example, nPrice 1200 is shown as 1,200 under a
			// culture that groups with commas.
			strTitle = string.Format("{0}を\n{1:n0}円で購入しますか？".Localize(), itemData.strNameNew, itemData.nPrice);
		}

		if (null == strWarning)
		{
			strWarning = string.Empty;
		}

		if (null == strExplain)
		{
			strExplain = string.Empty;
		}
	}

	public override void OnPushButton(string name) 
	{
		// In paged mode Decide goes back a page and Cancel goes forward, and each press refreshes
		// the text and the button states. A press on the window itself is forwarded as a Decide
		// press.
		if (isPage && strDecide == name)
		{
			m_page.Previous();
			_SetPageExplainText(m_page);
			_SetButtonView(m_page);
		}
		else if (isPage && strCancel == name)
		{
			m_page.Next();
			_SetPageExplainText(m_page);
			_SetButtonView(m_page);
		}
		else if (isPage && strWindow == name)
		{
			base.OnPushButton(strDecide);
		}
		else
		{
			base.OnPushButton(name);
		}
	}

	private SpriteRenderer _GetSpriteRender(string name)
	{
		// Returns the first child SpriteRenderer whose object name matches, or null if none does.
		var renderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
		foreach (var renderer in renderers)
		{
			if (name == renderer.name)
			{
				return renderer;
			}
		}
		return null;
	}


	private void _SetPageExplainText(Page page)
	{
		objExplain.ChangeText(page.GetPageMessage());
	}

	private void _SetButtonView(Page page)
	{
		// With a single page both buttons are hidden. Otherwise Previous is enabled only after
		// page 0 and Next only before the last page; for example, with 3 pages on page 2, Next is
		// disabled.
		if (1 >= page.GetMaxPage())
		{
			_HideButton(strDecide);
			_HideButton(strCancel);
		}
		else
		{
			_EnableButton(strDecide, (0 < page.page));
			_EnableButton(strCancel, (page.page < (page.GetMaxPage() - 1)));
		}
	}

	private void _SetPageTitleText()
	{
		objTitle.ChangeText(string.Format("「{0}」の詳細".Localize(), itemData.strNameNew));
	}

	private void _ChangeExplainFontSetting()
	{
		// 表示位置調整
		objExplain.transform.localPosition = new Vector3(+0f, +0.3f, +0f);
		
		// 表示フォント設定調整
		KTUIDrawFont drawFont = objExplain.GetComponent<KTUIDrawFont>();
		// The anchor is centred and the text left-aligned inside a fixed rect, so the wrapped page
		// lines keep their position.
		drawFont.eAnchor = TextAnchor.MiddleCenter;
		drawFont.eAlignment = TextAlignment.Left;
		drawFont.IsUseRect = true;
		drawFont.cTextRect = new Vector2(5f, 3f);
	}

	private void _ChangeButtonText(string decideText, string cancelText)
	{
		// ボタン上の文字テキスト
		gameObject.FindFromNameInChild(strDecide).FindTextObject().ChangeText(decideText.Localize());
		gameObject.FindFromNameInChild(strCancel).FindTextObject().ChangeText(cancelText.Localize());
	}

	private void _ChangeDecideButtonColor()
	{
		// Both steps give Decide the sprite and text frame colour of Cancel, so the two navigation
		// buttons look alike.
		_CopyCancelButtonColorToDecideButton();
		_CopyCancelTextFrameColorToDecideText();
	}

	private void _CopyCancelButtonColorToDecideButton()
	{
		// Each copy step stops silently if either the Decide or the Cancel part cannot be found.
		KTUIButton ktuiButton = _GetKtuiButton(strDecide);
		if (null == ktuiButton)
		{
			return;
		}
		
		SpriteRenderer renderer = _GetSpriteRender(strCancel);
		if (null == renderer) 
		{
			return;
		}
		
		ktuiButton.SetButtonSprite(renderer.sprite, false);
	}
	
	private void _CopyCancelTextFrameColorToDecideText()
	{
		KTUIDrawFontSetting decide = gameObject.FindFromNameInChild(strDecide).FindTextObject().GetComponent<KTUIDrawFontSetting>();
		if (null == decide)
		{
			return;
		}

		KTUIDrawFontSetting cancel = gameObject.FindFromNameInChild(strCancel).FindTextObject().GetComponent<KTUIDrawFontSetting>();
		if (null == cancel)
		{
			return;
		}
		
		decide.cTextFrameColor = cancel.cTextFrameColor;	
	}

	private void _HideButton(string name)
	{
		GameObject button = gameObject.FindFromNameInChild(name);
		if (null == button)
		{
			return;
		}
		
		button.SetActive(false);
	}

	private void _EnableButton(string name, bool enable=true)
	{
		KTUIButton ktuiButton = _GetKtuiButton(name);
		if (null == ktuiButton)
		{
			return;
		}

		ktuiButton.enable = enable;
	}

	private KTUIButton _GetKtuiButton(string name)
	{
		GameObject decide = gameObject.FindFromNameInChild(name);
		if (null == decide)
		{
			return null;
		}
		
		return decide.GetComponent<KTUIButton>();
	}
}

public class ChargeSelectMain : ExMonoBehaviour
{
	public KTUIList UI_List;

	public GameObject objButton;
	public GameObject objPremiumButton;
	public GameObject parent;
	public GameObject objListText;

	/// <summary>
	/// CompareTo returns other minus this on nSortID, so Sort puts higher sort IDs first. For
	/// example, this = 3 and other = 5 gives 2, which places this after other.
	/// </summary>
	protected class AddStoneItem : System.IComparable
	{
		public ConstBillingItemData itemData;

		public AddStoneItem(ConstBillingItemData itemData)
		{
			this.itemData = itemData;
		}

		public int CompareTo(object obj)
		{
			AddStoneItem other = obj as AddStoneItem;

			if (other != null)
			{
				return (other.itemData.nSortID - this.itemData.nSortID);
			}

			return 1; //nullとの比較は1を返す
		}
	}
	
	/// <summary>
	/// Holds AddStoneItem entries. FinishAdd sorts it in place, and the button names carry indexes
	/// into this sorted order.
	/// </summary>
	protected System.Collections.ArrayList addItemList = new System.Collections.ArrayList();

	const int nStoneIcon = 92;

	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_HelpMessage();
	}

	public void FinishAdd(int nDisableID = 0)
	{
		addItemList.Sort();
		int	nCount = addItemList.Count;
		for(int n=0; n<nCount; n++)
		{
			AddStoneItem data = addItemList[n] as AddStoneItem;

			// A nonzero nDisableID hides the first-press-limited item with that id; the item stays
			// in addItemList.
			if( nDisableID != 0 && data.itemData.isFirstPressLimited == true && data.itemData.id == nDisableID )
			{
				continue;
			}
			
			GameObject item = GameObject.Instantiate(objPremiumButton) as GameObject;
			ShopSelectStoneItem ui = item.GetComponentInChildren<ShopSelectStoneItem>();

			ui.itemData = data.itemData;
			// n is the sorted index, not a count of the buttons created. Skipped entries therefore
			// leave gaps in the names, and OnPushButton's index still matches addItemList.
			item.name = "Stone_"+n;
			item.GetComponent<KTUIListButton>().messageReciever=this.gameObject;

			// 残り予算を超える場合は無効
			if (data.itemData.nPrice > GameData.Instance.shopData.RemainingAllowance()) {
				item.GetComponent<KTUIListButton>().enable = false;
			}

			UI_List.AddListItem(item);
		}

		//NOAH
		if(NoahHandler201X.noahActive && NoahUnity.Noah.Instance.GetOfferFlag())
		{
			// The extra button carries an item built here with icon 92 and zero prices. Pressing
			// it opens the offer wall rather than buying.
			GameObject item = GameObject.Instantiate(objButton) as GameObject;
			ShopSelectStoneItem ui = item.GetComponentInChildren<ShopSelectStoneItem>();
			
			ui.itemData = new ConstBillingItemData();
			ui.itemData.nIcon = nStoneIcon;
			ui.itemData.strName = "条件達成で貴石Get！".Localize();
			ui.itemData.strNameNew = "条件達成で貴石Get！".Localize();
			ui.itemData.nGooglePrice = ui.itemData.nApplePrice = 0;
			item.name = "NoahButton";
			item.GetComponent<KTUIListButton>().messageReciever=this.gameObject;
			
			UI_List.AddListItem(item);
		}
	}
	
	public void RefreshEmptyText()
	{
		// The empty-list text is shown only when addItemList has no entries; the number of buttons
		// FinishAdd actually created is not checked.
		if(objListText != null) objListText.SetActive(false);
		Debug.Log("AAAAAAAAAAAAAA");
		if(objListText != null)
		{
			Debug.Log("BBBBBBBBBBBBB");
			if(addItemList.Count == 0)
			{
				Debug.Log("CCCCCCCCCCCCC");
				objListText.SetActive(true);
			}
			else
			{
				Debug.Log("DDDDDDDDDDDDDDD");
				objListText.SetActive(false);
			}
		}
	}

	public void MakeShopList(int nDisableID = 0)
	{
		// The list is reset first, so a closed term leaves it empty and FinishAdd never runs.
		addItemList = new ArrayList();

		if( NetConf.IsCloseTerm == true )
		{
			return;
		}
		
		int	nBillingItemID;
		ConstBillingItemData billData;
		
		{
			int	nCount = GameData.Instance.shopData.arBilling.Length;
			for(int n=0; n<nCount; n++)
			{
				nBillingItemID = GameData.Instance.shopData.arBilling[n];
				// Entries that are null or have a non-positive id are left out.
				billData = ConstData.Instance.billingData[nBillingItemID];
				
				if(billData != null)
				{
					if(billData.id > 0)
					{
						addItemList.Add(new AddStoneItem(billData));
					}
				}
			}
		}

		FinishAdd(nDisableID);
				
		return;
	}

	//リストに付随するオブジェクトかオブジェクト自身を削除する
	//　外部ヒエラルキーから呼ばれる
	public void ClearList()
	{
		UI_List.DeleteAllItems();
		
		addItemList = new ArrayList();
	}

	//リストのリフレッシュ
	//　外部ヒエラルキーから呼ばれる
	public void RefreshList()
	{
		UI_List.RefreshAllItems();

		RefreshEmptyText();
	}
	
	public void OnPushButton(string name)
	{
		//ボタンの名前からインデックスを求める
		if( name != "NoahButton" )
		{
			// The index is read from the name FinishAdd gave the button, Stone_ followed by the
			// sorted position.
			int n = name.SplitNameInt( 1 );
			AddStoneItem data = addItemList[n] as AddStoneItem;
			parent.SendMessage("Buy", data.itemData);
		}
		else
		{
			//既存のオファーウォールを開く場合
			if(NoahHandler201X.noahActive)
			{
				//オファーウォールを開く（単体のオファーウォールを起動する場合）
				NoahUnity.Noah.Instance.Offer(NetConf.UserID, NoahUnity.Noah.Orientation.PORTLAIT);
			}
		}
	}
	
	//ヘルプ
	public override string GetHelpMessage()
	{
		return "貴石やアイテムの購入が行えます。\t未成年の方は、必ず保護者の方に許可をもらってから購入してください。".Localize();
	}

	/// <summary>
	/// Returns the position of the product id in the store's product list, or -1 when it is absent
	/// or the list is null. On platforms other than PSP2 the array searched is empty, so the result
	/// is -1.
	/// </summary>
	static int _IsExistMenuPSN(string strProductID)
	{
		int index = -1;
		if (Application.platform == RuntimePlatform.PSP2) {
			CommerceProductInfo[] products = SonyNpCommerceInGameStore.products;
			if(products == null)
			{
				return index;
			}
			index = Array.FindIndex(
				products,
				delegate(CommerceProductInfo p) {
					return (strProductID == p.productId);
				}
			);
		} else {
			string[] products = new string[0];
			index = Array.FindIndex(
				products,
				delegate(string productId) {
					return (strProductID == productId);
				}
			);
		}
		if (index == -1) {
			Debug.Log("index is " + index + " by " + strProductID);
		}
		return index;
	}
	
	/// <summary>
	/// Price strings have a four-character currency prefix that is removed before parsing. For
	/// example, index 3 off PSP2 gives "JPY 3,000", which becomes "3,000" and parses to 3000
	/// because thousands separators are allowed.
	/// </summary>
	static int _GetSonyPrice(int index)
	{
		string str;
		if (Application.platform == RuntimePlatform.PSP2) {
			str =  SonyNpCommerceInGameStore.products[index].price;
		} else {
			str = new string[] {
				"JPY 120", "JPY 480", "JPY 960", "JPY 3,000", "JPY 5,000", "JPY 9,000"
			}[index];
		}
		
		//文字列からプライス
		str = str.Remove(0, 4);
		
		// カンマが入るケースもあるのでNumberStyles.AllowThousandsを使ってみる
		return Int32.Parse(str, System.Globalization.NumberStyles.AllowThousands);
	}

}
