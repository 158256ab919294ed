/*
 * Shows a list of reward entries in the selection dialog and opens a detail window for whichever
 * entry is picked. One of the Set overloads fills menus from shop pack items, exchange data or
 * ranking rewards, and the base dialog reads it back through GetItemNum and GetItemData.
 * CorrectListSize uses the top text object only to measure text height and stretches the list
 * range by that amount. Selecting an entry is routed to OnDetail, which picks a status window by
 * gift type.
 */
using UnityEngine;
using SelectParam = SelectDlgBase<KTUIGiftSelect_Item, KTUIGiftSelect_Item.ListData>.Result;

public class KTUIDisplayList : SelectDlgBase<KTUIGiftSelect_Item, KTUIGiftSelect_Item.ListData>
{
	/// <summary>
	/// SelectDlgに渡すデータ
	/// </summary>
	protected KTUIGiftSelect_Item.ListData[]	menus;
	/// <summary>
	/// 上側に出すメッセージのTextUIParts
	/// </summary>
	[SerializeField]
	private GameObject	textObjectTop;
	[SerializeField]
	private GameObject	textObjectBottom;

	/// <summary>
	/// Defaults: no callback method names for selection or cancel, no automatic finish, and "OK?"
	/// as the top text that CorrectListSize measures.
	/// </summary>
	public KTUIDisplayList()
	{
        methodSelected      = string.Empty;
        methodCanceled      = string.Empty;
        isAutoFinish        = false;
        text                = "OK?";
	}

    /// <summary>
    /// 上側に表示する文字の取得と設定
    /// </summary>
    public string text
    {
        get;
        set;
    }

    /// <summary>
    /// プレイヤー詳細を見るので、PlayerStatus型のデータを取っておく
    /// </summary>
    public PlayerStatus playerStatus
    {
        get;
        set;
    }

    /// <summary>
    /// リストの大きさを修正する
    /// </summary>
    public void CorrectListSize()
    {
        //テキストパーツを取得する
        KTUIDrawFont textObjectDrawFont = textObjectTop.GetComponent<KTUIDrawFont>();
        if (textObjectDrawFont != null)
        {
            //テキストのサイズを計算する
            textObjectDrawFont.Text = this.text;
            textObjectDrawFont.UpdateMesh(false, false);
            // This is the height added to the list: the text rect's y extent minus
            // m_fStringHeight, times the text object's y scale. For example, 1.2 minus 0.4 at
            // scale 0.5 gives 0.4.
            float textWidth = (textObjectDrawFont.cTextRect.y - textObjectDrawFont.m_fStringHeight) * textObjectDrawFont.transform.localScale.y;

            //テキストの長さだけリストの大きさを伸ばす
            listUI.objectRange.transform.localPosition = listUI.objectRange.transform.localPosition + new Vector3(0, textWidth * 0.5f, 0);
            listUI.objectRange.transform.localScale = listUI.objectRange.transform.localScale + new Vector3(0, textWidth, 0);
            listUI.UpdateRange();

            //この計算の為だけにテキストを使ったので、見えなくする。
            textObjectDrawFont.Text = string.Empty;
            textObjectDrawFont.UpdateMesh(false, false);
        }
    }

    /// <summary>
    /// リストに表示する要素の設定
    /// </summary>
    /// <param name="itemData"></param>
	public void Set(ShopItemPackData itemData){

		// Each Set overload replaces menus with one slot per input entry. A null entry leaves its
		// slot null, which GetItemNum still counts and GetItemData returns as null. Only this
		// overload keys entries by the item's own ID; the others use the array index.
		menus	= new KTUIGiftSelect_Item.ListData[itemData.ItemData.Length];
		for (int i = 0; i < itemData.ItemData.Length; ++i){
			if(itemData.ItemData[i] != null){

				menus[i]		= new KTUIGiftSelect_Item.ListData(string.Empty+itemData.ItemData[i].ID, string.Empty, itemData.ItemData[i].TypeID, itemData.ItemData[i].ItemID, itemData.ItemData[i].Num, SpriteCorrecter.SpriteID.Icon_Credit);
                menus[i].useInitialStats    = true;
			}
		}
	}
	
	public void Set(NetworkRecieveData_GetExchangeData.ExchangeData[] itemData){
		
		menus	= new KTUIGiftSelect_Item.ListData[itemData.Length];
		for (int i = 0; i < itemData.Length; ++i){
			if(itemData[i] != null){
				
				menus[i]		= new KTUIGiftSelect_Item.ListData(string.Empty+i, string.Empty, itemData[i].nType, itemData[i].nID, itemData[i].nNum, SpriteCorrecter.SpriteID.Icon_Credit);
                menus[i].useInitialStats    = true;
			}
		}
	}
	
	public void Set(RankingRewardData[] itemData){
		
		menus	= new KTUIGiftSelect_Item.ListData[itemData.Length];
		for (int i = 0; i < itemData.Length; ++i){
			if(itemData[i] != null){
				
				menus[i]		= new KTUIGiftSelect_Item.ListData(string.Empty+i, string.Empty, itemData[i].nTypeID, itemData[i].nItemID, itemData[i].nNum, SpriteCorrecter.SpriteID.Icon_Credit);
                menus[i].useInitialStats    = true;
			}
		}
	}

	/// <summary>
    /// リストの中の要素の総数
	/// </summary>
	/// <returns></returns>
	protected override int    GetItemNum              ()
	{
		if(menus == null){
			return 0;
		}
		return menus.Length;
	}
	
	/// <summary>
    /// indexの位置にいる要素を作成し返す。
	/// </summary>
	/// <param name="nID"></param>
	/// <returns></returns>
	protected override KTUIGiftSelect_Item.ListData GetItemData     ( int nID )
	{
		if(menus != null && nID >= 0 && nID < menus.Length){
			return menus[nID];
		}
		return null;
	}
	
	/// <summary>
	/// アイテムが選択された時に呼ぶ関数
	/// </summary>
	/// <param name="result"></param>
	/// <returns></returns>
	protected override bool OnSelected ( SelectParam result )
	{
		// A selection is turned straight into a detail view, and false is handed back to the base.
		OnDetail (result.item );
		return(false);
	}

    /// <summary>
    /// リストの中の要素を押したときに呼ばれる関数
    /// </summary>
    /// <param name="item"></param>
    protected override void OnDetail(KTUIGiftSelect_Item.ListData item)
    {
        // item.type is read as a gift type, and item.detail indexes the matching constant table;
        // types not listed here do nothing.
        switch( (GiftData.E_GIFT_TYPE)item.type )
        {
            case    GiftData.E_GIFT_TYPE.PLAYER:
                // Only a player entry keeps the opened window in playerStatus and notifies
                // objectReciever, if it is set, with the CoutionWindowNumOver message.
                playerStatus    = KTUIRoot.PlayerStatus( ConstData.Instance.playerData[ item.detail ],false,true,0, null, true );
                if ( objectReciever != null )
                {
                    objectReciever.SendMessage ( "CoutionWindowNumOver", SendMessageOptions.DontRequireReceiver );
                }
                break;
            case    GiftData.E_GIFT_TYPE.WEAPON:
                KTUIRoot.ItemStatusConstData( ConstData.Instance.weaponData[ item.detail ], null );
            break;
            case    GiftData.E_GIFT_TYPE.SENGOKU:
                KTUIRoot.ItemStatusConstData( ConstData.Instance.sengokuEquipData[ item.detail ], null );
            break;
            case    GiftData.E_GIFT_TYPE.CONSUMABLE:
                KTUIRoot.ItemStatusConstData( ConstData.Instance.consumablesData[ item.detail ], null, false );
            break;
            case GiftData.E_GIFT_TYPE.WARGOD:
                // The war god window is opened explicitly on the object that is returned.
                KTUIRoot.WarGodStatus( ConstData.Instance.warGodData[item.detail], false, null, false ).gameObject.Open( );
                break;
        }
    }
}
