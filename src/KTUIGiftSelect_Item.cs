/*
 * Renders one entry of a gift selection list from a ListData. The price text and disable state are
 * drawn here, the name and icons through GiftButton.UpdateInfo, and then the disable reason,
 * notice and extra info lines. Text fields may carry a leading "disable:" marker: on the id it
 * clears isEnable, and on price or addInfo it is stripped and the rest is drawn in a highlight
 * colour.
 */
using UnityEngine;

public class KTUIGiftSelect_Item : SelectDlgItemBase<KTUIGiftSelect_Item.ListData>
{
	public class ListData
	{
		public string id;
		public string price;
		public int type;
		public int detail;
		public int num;
		public bool isEnable;
		public bool useInitialStats = false;
		public string disableReason = string.Empty;
		public string addInfo = string.Empty;
		public string notice = string.Empty;

		public SpriteCorrecter.SpriteID priceIcon;

		public ListData(string _id, string _price, int _type, int _detail, int _num, SpriteCorrecter.SpriteID _priceIcon = SpriteCorrecter.SpriteID.Icon_Credit)
		{
			// An id such as "disable:12" becomes "12" with isEnable false, and "x:12" also becomes
			// "12" but stays enabled. With no colon, or a colon at index 0 as in ":12", the id is
			// kept whole.
			int listIndex = _id.IndexOf(':');
			isEnable = true;
			if( listIndex > 0 ){
				string header = _id.Substring(0, listIndex);
				id = _id.Substring(listIndex + 1);
				if( header == "disable" ){
					isEnable = false;
				}
			}else{
				id = _id;
			}
			price = _price;
			type = _type;
			detail = _detail;
			num = _num;
			priceIcon = _priceIcon;
		}

		/// <summary>
		/// This constructor leaves notice empty and priceIcon at the enum default of 0, so
		/// OnChangeItemData hides the price icon for such entries unless priceIcon is set
		/// afterwards.
		/// </summary>
		public ListData(KTUIRoot.ExecScriptData_ItemList.ItemData item)
		{
			id = item.id.ToString();
			price = item.priceText;
			type = item.giftType;
			detail = item.giftDetail;
			num = item.giftNum;
			isEnable = item.isEnable;
			useInitialStats = false;	//デフォルト値を設定
			disableReason = item.disableReason;
			addInfo = item.addInfo;
		}
	}

	//オブジェクト参照
	public GameObject objPlateParent;
	public GameObject objCaption;	//注釈用
	public GameObject objAddInfo;	//枠済み文字用
	public GameObject objNotice;	//枠付き注釈用
	public GameObject objPrice;
	public GameObject objName;
	public GameObject objPriceIcon;
	public PlayerFrameSN playerIcon;
	public ItemIcon itemIcon;
	public GameObject objItemNum;
	public CommonFrame commonFrame;
	public WarGodFrame wargodIcon;

	protected override void OnChangeItemData()
	{
		//価格処理
		if( itemData.price != string.Empty ){
			// The prefix is stripped only when text follows it: "disable:500" shows 500 in the
			// highlight colour, while a bare "disable:" is shown as it is.
			if( itemData.price.Length > 8 && itemData.price.Substring(0, 8) == "disable:" ){
				objPrice.ChangeText(itemData.price.Substring(8));
				objPrice.SetObjectColor(new Color(0.9960784f, 0.3529412f, 0.07450981f));
			}else{
				objPrice.ChangeText(itemData.price);
			}
		}else{
			// An empty price hides both the price text and the frame base.
			objPrice.SetActive(false);
			commonFrame.HideBase();
		}

		playerIcon.bUseInitialStats = itemData.useInitialStats;

		//アイテム情報更新
		GiftButton.UpdateInfo((GiftData.E_GIFT_TYPE)itemData.type, itemData.detail, itemData.num, objName, playerIcon, itemIcon, wargodIcon, objItemNum);

		//色替え
		objName.SetObjectColor(itemData.isEnable ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1));

		//文字フォーマット
		bool bViewNotice = false;
		// A disable reason is drawn here only when objDisableText is null, and it takes priority
		// over notice. Unlike notice, it is not recoloured.
		if( itemData.disableReason != null && itemData.disableReason != string.Empty && objDisableText == null ){
			objNotice.SetActive(true);
			objNotice.ChangeText(itemData.disableReason);
			bViewNotice = true;
		}
		// The notice appears only if no disable reason was shown, and it is greyed when the entry
		// is disabled.
		if( !bViewNotice && itemData.notice != null && itemData.notice != string.Empty ){
			objNotice.SetActive(true);
			objNotice.ChangeText(itemData.notice);
			objNotice.SetObjectColor(itemData.isEnable ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1));
		}
		if( itemData.addInfo != null && itemData.addInfo != string.Empty ){
			objAddInfo.SetActive(true);
			if( itemData.addInfo.Length > 8 && itemData.addInfo.Substring(0, 8) == "disable:" ){
				objAddInfo.ChangeText(itemData.addInfo.Substring(8));
				objAddInfo.SetObjectColor(new Color(0.9960784f, 0.3529412f, 0.07450981f));
			}else{
				objAddInfo.ChangeText(itemData.addInfo);
			}
			// Any addInfo text also sets the name's text rectangle to 2.0 by 0.4.
			objName.GetComponent<KTUIDrawFont>().cTextRect = new Vector2( 2.0f, 0.4f );
		}

		//プライスアイコン
		if( objPriceIcon != null ){
			SpriteRenderer tSpr = objPriceIcon.GetComponent<SpriteRenderer>();
			// Values of 0 or below hide the icon and clear its sprite.
			if( itemData.priceIcon > 0 ){
				tSpr.sprite = SpriteCorrecter.GetSprite(itemData.priceIcon);
				objPriceIcon.SetActive(true);
			}else{
				objPriceIcon.SetActive(false);
				tSpr.sprite = null;
			}
		}
	}

	/// <summary>
	/// Shows the caption text and replaces the bound rectangle of the KTUIBoundObject on this
	/// object.
	/// </summary>
	private void ShowCaption(string caption)
	{
		objCaption.SetActive(true);
		objCaption.ChangeText(caption);
		GetComponent<KTUIBoundObject>().bound = new Rect(0.0f, 0.175f, 5.2f, 1.25f);
	}
}
