/*
 * A list dialog for choosing a gift, built on SelectDlgBase, which calls it back for the item
 * count, item data, enabled state, selection, cancel and detail requests. A choice or a cancel is
 * wrapped in a SelectedItem and delivered two ways. It goes by SendMessage to recieveObject's
 * decideMethod or cancelMethod, and it is written into the Blocked object set as resultReciever.
 * Blocked.ListSelect opens the dialog through KTUIRoot.GiftSelect and yields until that object's
 * isSelect is set, so a coroutine can wait for the answer. Set must supply the entries, or the
 * list stays empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KTUIGiftSelect : SelectDlgBase< KTUIGiftSelect_Item, KTUIGiftSelect_Item.ListData >
{
	
	// 表示するメッセージのプロパティ.
	public string text { get; set; }
	
	// 決定、キャンセルを受け取るオブジェクトのプロパティ.
	public GameObject recieveObject { get; set; }
	
	// 決定されたときに呼び出すメソッドのプロパティ.
	public string decideMethod { get; set; }
	
	// キャンセルされたときに呼び出すメソッドのプロパティ.
	public string cancelMethod { get; set; }
	
	// 表示音のプロパティ.
	public SE_ID se_Open { get; set; }
	
    // 親に返すもの
	public Blocked resultReciever { get; set; }
	
	// リストデータ.
	private KTUIGiftSelect_Item.ListData[] menus;
	
	[SerializeField]
	private GameObject textObject;
	
	/// <summary>
	/// Set on the first select or cancel, so the SendMessage callback is sent at most once.
	/// </summary>
	private bool isSendMessage;
	
	public KTUIGiftSelect()
	{
		resultReciever = null;
		recieveObject = null;
		decideMethod = null;
		cancelMethod = null;
		text = "OK?";
		methodSelected = "OnSelectListSelect";
		methodCanceled = "OnCancelListSelect";
		se_Open = SE_ID.Default;
	}
	
    //---------------------------------------------------
    // 受領ふくろう呼び出しよう.
    public class SelectedItem
    {
        public string szSelectedID;
        public SelectedItem( string _szSelectedID )
        {
            szSelectedID = _szSelectedID;
        }

		public int nSelectedID
		{
			get
			{
				// "Cancel" maps to -1. Any other ID is parsed as an integer, and an ID that fails
				// to parse gives 0. For example, "12" gives 12 and "abc" gives 0.
				if( szSelectedID == "Cancel" ) return -1;
				
				int	ret = 0;
				try
				{
					ret = int.Parse( szSelectedID );
				}
				catch( System.Exception ){}
				return ret;
			}
		}
		
		public bool isDecide
		{
			get { return szSelectedID != "Cancel"; }
		}
    }
    public class Blocked
    {
        public SelectedItem selectedItem;
        /// <summary>
        /// Marked volatile so the waiting loop in ListSelect reads the value that the dialog's
        /// callbacks write.
        /// </summary>
        public volatile bool isSelect;

        public Blocked()
        {
            selectedItem = null;
            isSelect = false;
        }

        public IEnumerator ListSelect( string message, GameObject parent, params  KTUIGiftSelect_Item.ListData[] items )
        {
            // Reset here so a reused Blocked waits for a new answer instead of returning at once.
            isSelect = false;

            KTUIGiftSelect listSelect = KTUIRoot.GiftSelect( message, null, null, null, SE_ID.Default, items );

			if( parent != null ) listSelect.gameObject.ToChildObjectNCTrans( parent );
			
			// Registering this object lets OnSelected or OnCanceled end the wait below.
			listSelect.resultReciever = this;
			
			// Yields one frame at a time until OnSelected or OnCanceled sets isSelect.
			while( isSelect == false )
			{
                yield return null;
            }
            yield break;
        }
    }
	
	protected override void OnAwake()
	{
		base.OnAwake();
        Hook_BackButton();
		gameObject.SetLayerChildAll( gameObject, 0 );
	}
	
	public void CorrectListSize()
	{
		KTUIDrawFont	scTextObject = textObject.GetComponent<KTUIDrawFont>();
		if( scTextObject != null )
		{
			scTextObject.Text = this.text;
			scTextObject.UpdateMesh(false,false);
			
			// The prompt is set for a moment and laid out to measure it. The gap between the text
			// box height and the string height, in parent units, is added to the list range.
			// Example: box 100, string 40 and y scale 0.01 grow the range by 0.6 and move its
			// centre up by 0.3.
			float	listWY = (scTextObject.cTextRect.y - scTextObject.m_fStringHeight) * textObject.transform.localScale.y;
			
			listUI.objectRange.transform.localPosition	+= new Vector3( 0.0f, listWY * 0.5f, 0.0f );
			listUI.objectRange.transform.localScale		+= new Vector3( 0.0f, listWY,        0.0f );
			
			listUI.UpdateRange();
			
			// The measuring text is cleared again. OnStart puts the visible prompt on the text
			// object.
			scTextObject.Text = string.Empty;
			scTextObject.UpdateMesh(false,false);
		}
	}
	
    protected override void OnStart()
    {
        base.OnStart();
        gameObject.Open( se_Open );
		textObject.ChangeText( this.text );
		
		textObject.SetActive(true);
    }

    public void Set( params KTUIGiftSelect_Item.ListData[] _menus )
    {
        menus = _menus;
        // Null entries stay in place without the flag, and GetItemData returns them as they are.
        for( int i = 0; i < menus.Length; i++ )
        {
            if( menus[i] != null )
                menus[i].useInitialStats = true;    // ちょっと汚い？覚えてないとどこで設定したのかわからなくなるかも！.
        }
    }

    protected override int GetItemNum()
    {
        if( menus == null )
            return 0;

        return menus.Length;
    }

    /// <summary>
    /// A missing list or an out-of-range index gives null instead of throwing.
    /// </summary>
    protected override KTUIGiftSelect_Item.ListData GetItemData( int nID )
    {
        if( menus != null && nID >= 0 && nID < menus.Length )
            return menus[nID];
        else return null;
    }

    protected override void OnCanceled()
    {
        SelectedItem selectedItem = new SelectedItem( "Cancel" );
        // cancelMethod receives the ID "Cancel", so nSelectedID is -1 and isDecide is false.
        if( recieveObject != null && cancelMethod != null && !isSendMessage )
        {
            recieveObject.SendMessage( cancelMethod, selectedItem, SendMessageOptions.DontRequireReceiver );
        }
		
		if( resultReciever != null )
		{
			resultReciever.selectedItem = selectedItem;
			resultReciever.isSelect = true;
		}
		
		isSendMessage = true;
        Exit();
    }

    protected override bool OnSelected( Result result )
    {
        SelectedItem selectedItem = new SelectedItem( result.item.id );
        if( recieveObject != null && decideMethod != null && !isSendMessage)
        {
            recieveObject.SendMessage( decideMethod, selectedItem, SendMessageOptions.DontRequireReceiver );
        }
		
		if( resultReciever != null )
		{
			resultReciever.selectedItem = selectedItem;
			resultReciever.isSelect = true;
		}
		
		isSendMessage = true;
        Exit();
        return true;
    }

    protected override void OnDetail( KTUIGiftSelect_Item.ListData item )
    {
		// item.type picks the status view and item.detail indexes the matching ConstData table.
		// Types not listed here open nothing.
		switch( (GiftData.E_GIFT_TYPE)item.type )
		{
			case GiftData.E_GIFT_TYPE.PLAYER:
			{
				KTUIRoot.PlayerStatus( ConstData.Instance.playerData[ item.detail ], false, true, 0, null, true );
				break;
			}
			
			case GiftData.E_GIFT_TYPE.WEAPON:
			{
				KTUIRoot.ItemStatusConstData( ConstData.Instance.weaponData[ item.detail ], null );
				break;
			}
			
			case GiftData.E_GIFT_TYPE.SENGOKU:
			{
				KTUIRoot.ItemStatusConstData( ConstData.Instance.sengokuEquipData[ item.detail ], null );
				break;
			}
			
			case GiftData.E_GIFT_TYPE.CONSUMABLE:
			{
				KTUIRoot.ItemStatusConstData( ConstData.Instance.consumablesData[ item.detail ], null, false );
				break;
			}
			
			case GiftData.E_GIFT_TYPE.WARGOD:
			{
				KTUIRoot.WarGodStatus( ConstData.Instance.warGodData[ item.detail ], false, null, false ).gameObject.Open();
				break;
			}
		}
    }

    public override IEnumerator OnPushBackButton()
    {
        // The back button acts as a cancel and also plays the dialog sound.
        OnCanceled();
        SoundManager.Instance.PlaySE( SE_ID.Global_Dialog );
        yield break;
    }

    protected override void OnExit()
    {
        gameObject.CloseDirect();
    }

    protected override void OnForceClose()
    {
        // A forced close is reported as a cancel, so a waiting Blocked still gets an answer.
        OnCanceled();
    }

    protected override bool isEnabled( KTUIGiftSelect_Item.ListData item, out string text)
    {
        // Disabled entries show item.disableReason.
        text = item.disableReason;
        return item.isEnable;
    }
}
