/*
 * Shows the title, login count and expiry text for one premium plan tier chosen by the parent
 * through nPremiumType (1 to 3). The UI is redrawn from OnUpdate only when that value differs from
 * the last one drawn. Depending on bReserveDetail, it shows either reservation status or live data
 * from GameData.Instance.selfData, indexed by nPremiumType-1.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// プレミアムプランのログインロールを動かす。
/// </summary>
public class PremiumLoginRoot : ExMonoBehaviour
{
	public GameObject objTitle;
	public GameObject objLoginCount;
	public GameObject objExpiry;
	
	/// 親によってつけられる。
	[HideInInspector]
	
	
	public int nPremiumType = 0;
	// 次に変更対象の場合を記憶する。
	private int nPremiumTypeDisp = 0;
	
	[NonSerialized]
	public int nSaleID = 0;
	[NonSerialized]
	// セールデータから購入予定と伝聞したか。(内部的に購入済みか否か)
	public bool bReserveDetail = false;
	[NonSerialized]
	public bool bReserved = false;
	
	
	
	// Awake
	protected override void OnAwake(){
		base.OnAwake();
		
		this.Hook_HelpMessage();
	}
	
	
	
	// Start
	protected override void OnStart()
	{
		base.OnStart();
	}
	
	// Update
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		// A type of 0 never draws anything, so the panel stays blank until the parent assigns a
		// tier.
		if( nPremiumType > 0 && nPremiumTypeDisp != nPremiumType )
		{
			// 天地人3つあるぞ！
			string type = string.Empty;
			switch( nPremiumType ) {
				case 1:
					type = "プレミアム・天".Localize();
					break;
				case 2:
					type = "プレミアム・地".Localize();
					break;
				case 3:
					type = "プレミアム・人".Localize();
					break;
			}
			
			if( bReserveDetail )
			{
				// 素データを出しているので計算は不可になっているもんよ。
				this.objLoginCount.SetActive(true);
				if( bReserved )
				{
					this.objLoginCount.ChangeText("予約購入済みです。".Localize());
				} else {
					this.objLoginCount.ChangeText("予約購入することが可能です。".Localize());
				}
				this.objExpiry.SetActive(false);
				
			} else
			{
				if( GameData.Instance.selfData.IsPremium( nPremiumType-1 ) == true )
				{
					// Counts which day of a 30-day term today is, clamped at 0. For example, an
					// expiry 10 days after today gives 30 - 10 + 1 = 21, shown as day 21. An
					// expiry 30 days out gives day 1.
					var days = Math.Max( 30 - ( GameData.Instance.selfData.premiumExpire[nPremiumType-1].Date - NetworkDateTime.ServerTimeNow.Date ).Days + 1, 0 );
					type += string.Format( " {0}日目".Localize(), days );
					
					this.objLoginCount.SetActive(true);
					this.objLoginCount.ChangeText( string.Format( "ログイン回数：{0}/{1} 回".Localize(), GameData.Instance.selfData.premiumLoginCount[nPremiumType-1], 30 ) );
					this.objExpiry.SetActive(true);
					if( GameData.Instance.selfData.premiumContinuationCount[nPremiumType-1] > 0 )
					{
						this.objExpiry.ChangeText( OtherExtension.ToJPTimeString( GameData.Instance.selfData.premiumExpire[nPremiumType-1] ) + "まで（継続予約済）".Localize() );
					} else
					{
						this.objExpiry.ChangeText( OtherExtension.ToJPTimeString( GameData.Instance.selfData.premiumExpire[nPremiumType-1] ) + "まで".Localize() );
					}
				}
				else
				{
					this.objLoginCount.SetActive(false);
					this.objExpiry.SetActive(false);
				}
			}
			
			this.objTitle.ChangeText(type);

			// Recording the drawn type here limits the redraw to once per change.
			nPremiumTypeDisp = nPremiumType;
		}
	}
	
	// プレミアムプランの場合
	public void SetPremiumPurchase(ConstShopItemData item, GameObject itemRec){
	}
	
	public void OnPushButton( string name )
	{
		if( name == "Cancel" ) {
			// エフェクトとか再生してそのあと消える感じに…
			GameObject.Destroy( this.gameObject );
		}
	}
	
	// ヘルプメッセージ
	public override string GetHelpMessage(){
		return "ログイン日数により得られる特典一覧です。".Localize();
	}
}
