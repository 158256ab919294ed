/*
 * Scene for spending support points on general scouting, at 100 points per draw. OnStart, and
 * OnUpdate whenever the point total changes, recompute the multi-draw count and redraw the buttons
 * and balance. A button press runs CheckCaution, which first handles a roster that is over its
 * limit. Otherwise, when the points cover the draw, Send posts the request, stores the received
 * players and effect in the shared search-result data, and moves to the search effect scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SearchWholeAreaMain : SceneMainBase
{
	public GameObject	prefabyesNoShopWindow;

	/// <summary>
	/// Draw count for the multi-draw button, kept between 2 and 10.
	/// </summary>
	int	nMaxCount;
	/// <summary>
	/// Last point total seen; OnUpdate redraws when the current total differs.
	/// </summary>
	int nHavePoint;

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();

		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );

		RefreshButton();
		RefreshDisplay();
		nHavePoint = GameData.Instance.selfData.nFriendPoint;
	}
	protected override void OnUpdate()
	{
		base.OnUpdate();
		if( nHavePoint != GameData.Instance.selfData.nFriendPoint ) {
			RefreshButton();
			RefreshDisplay();
			nHavePoint = GameData.Instance.selfData.nFriendPoint;
		}
	}

	private int	GetPlayerNum()
	{
		// Counts filled entries among the first nPlayerLimit player slots.
		int nCount = 0;
		for( int li = 0; li < GameData.Instance.selfData.nPlayerLimit; li++ ) {
			if( GameData.Instance.playerData[li] != null ) {
				nCount++;
			}
		}
		return nCount;
	}

	private void	RefreshButton()
	{
		// チケットある回数を計算する
		nMaxCount = Mathf.Min( 10, (GameData.Instance.selfData.nFriendPoint / 100 ) );
		// Points / 100 is capped at 10, then raised to at least 2: 350 points gives 3, 1500 gives
		// 10, and 50 gives 2 with the button disabled, since 50 < 200.
		nMaxCount = Mathf.Max( nMaxCount, 2 );

		string strNum = nMaxCount.ToString() + StringExtension.Localize( "回" );
		gameObject.FindFromNameInChild( "SearchTenButton" ).FindFromNameInChild( "MainText" ).ChangeText( strNum );
		strNum = ( nMaxCount * 100 ).ToString( "N0" );
		gameObject.FindFromNameInChild( "SearchTenButton" ).FindFromNameInChild( "SubText" ).ChangeText( strNum );

		if( GameData.Instance.selfData.nFriendPoint < 100 ) {
			gameObject.FindFromNameInChild( "SearchOnceButton" ).GetComponent<KTUIButton>().disable = true;
		}else {
			gameObject.FindFromNameInChild( "SearchOnceButton" ).GetComponent<KTUIButton>().disable = false;
		}

		if( GameData.Instance.selfData.nFriendPoint < ( nMaxCount * 100) ) {
			gameObject.FindFromNameInChild( "SearchTenButton" ).GetComponent<KTUIButton>().disable = true;
		}else {
			gameObject.FindFromNameInChild( "SearchTenButton" ).GetComponent<KTUIButton>().disable = false;
		}
	}

	// ---------------------------------------------
	public void	OnPushButton( string name )
	{
		if( name == "Back" ) {
			GameController.Instance.SceneReply_GoSearch();
		}else if( name == "SearchOnceButton" ) {
			StartCoroutine( CheckCaution( 1 ) );
		}else if( name == "SearchTenButton" ) {
			StartCoroutine( CheckCaution( nMaxCount ) );
		}

	}

	public IEnumerator	CheckCaution( int nNum )
	{
		KTUIYesNo.Blocked cYesNoBlocked = new KTUIYesNo.Blocked();

		LimitBreakWindow.Blocked cPlayerBreakBlocked = new LimitBreakWindow.Blocked();
		// Only a roster strictly over its limit opens the limit window; on that path no search is
		// sent, even after a purchase.
		if( GameData.Instance.playerData.GetHavePlayerNum() > GameData.Instance.selfData.nPlayerLimit ) {	//所持上限オーバー
			yield return StartCoroutine( cPlayerBreakBlocked.LimitBreakWindow( LimitBreakWindow.E_KIND.ePlayer ) );
			if( cPlayerBreakBlocked.eSelect == LimitBreakWindow.Blocked.E_SELECT.eNo ) {	//キャンセル
				yield break;
			}else if( cPlayerBreakBlocked.eSelect == LimitBreakWindow.Blocked.E_SELECT.eOther ) {	//編成画面へ
				GameController.Instance.SceneReply_Home_GoSetupCorps();
				yield break;
			}else {	//もっと入手
				// Uses the first shop item of kind 1; if there is none, the flow ends.
				ConstShopItemData ShopItem = null;

				//一枠購入の商品を探す
				foreach ( ConstShopItemData listItem in GameData.Instance.shopData.GetShopItemList() ) {
					if ( listItem != null ) {
						if ( listItem.nKind == 1 ) {
							ShopItem = listItem;
							break;
						}
					}
				}
				
				if( ShopItem == null )
				{
					yield break;
				}
				
				ShopBillingYesNo yesNoWindow = KTUIRoot.PaymentYesNo( ShopData.E_PAYMENT_TYPE.SHOP_ITEM, ShopItem, gameObject );
				yesNoWindow.resultReciever = cYesNoBlocked; //こうすることで問い合わせが終えた後に値が変えるようになる
				// Polls until the payment window reports a choice through the shared result
				// object.
				while( cYesNoBlocked.isSelect == false ) {
					yield return null;
				}
			}
		}else {
			// Points are checked again here, so a draw the balance cannot cover is dropped without
			// a message.
			if( GameData.Instance.selfData.nFriendPoint < ( 100 * nNum ) ) {
				yield break;
			}

			yield return StartCoroutine( Send( nNum ) );
		}

	}

	// ---------------------------------------------
	public IEnumerator Send( int nNum )
	{
		AsyncProcess process = new AsyncProcess( new AsyncProcess_Network< NetworkSendData_Search_Area_Free, NetworkReceiveData_Search >( new NetworkSendData_Search_Area_Free( nNum ) ) );
		yield return process.WaitEnd();
		if( process.isSuccess ) {
			var result = process.GetResult( 0 ) as AsyncProcess_ResultData_Network< NetworkReceiveData_Search >;
			
			GameData.Instance.RecieveData( result.recieveData.gd );
			
			GameWorkData.SearchResultData cSearchResultData = GameWorkData.Instance.SearchResult;
			
			cSearchResultData.nSerachID = 0;
			// ReceivePlayer is the list SearchResult later reveals.
			cSearchResultData.ReceivePlayer = result.recieveData.player;
			cSearchResultData.ReceiveEffect = result.recieveData.effect;
			
			GameController.Instance.SceneReply_GoSearchEffect();
		}else {
			GameController.Instance.SceneReply_Error_GotoTitle( process.m_nErrorCode );
		}
	}

	protected void	RefreshDisplay()
	{
		string strNum;
		strNum = GameData.Instance.selfData.nFriendPoint.ToString("N0");
		gameObject.FindFromNameInChild( "Param_Point" ).ChangeText( strNum );
	}

	public override string GetHelpMessage()
	{
		return StringExtension.Localize( "支援ポイントを利用し、一般スカウトを行います。" );
	}
}
