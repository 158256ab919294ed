/*
 * Builds the sponsor reward panel. OnStart adds a sponsor category, but only when at least one
 * valid sponsor reward exists, and always adds a daily salary category; each is preceded by its
 * title in the list box. IsBonusExist is what LoginBonusMain checks before offering this panel.
 */
using UnityEngine;

public class LoginBonus_Sponsor : ExMonoBehaviour {
		//================================================================================
		// インスペクタ
		//================================================================================
	public KTUIListBox				rewardList				= null;
	public GameObject				prefabCategory			= null;
	public GameObject				prefabCategoryTitle		= null;
	public GameObject				prefabSponsorPlate		= null;
	public GameObject				prefabSponsorSalary		= null;

	public KTUIButton				buttonClose				= null;
	
		//================================================================================
		// メソッド
		//================================================================================
	protected override void OnAwake() {
		base.OnAwake();
		
		buttonClose.escapeShortcut = true;
	}

	protected override void OnStart() {
		base.OnStart();

		AddSponsor();
		AddSalary();

		// The panel is placed at x 6.4 after its list is filled.
		transform.localPosition		= new Vector3( 6.4f, 0.0f, 0.0f );
		buttonClose.gameObject.SetActive( true );
	}

	/// <summary>
	/// This is true whenever bonus data exists and sponsors are enabled, even if no sponsor entry
	/// later produces a plate.
	/// </summary>
	public bool IsBonusExist() {
		return (GameWorkData.Instance.loginBonus != null && ProgressManager.IsSponsorEnabled());
	}

	private void AddCategoryTitle(string text) {
		GameObject titleObj		= Instantiate( prefabCategoryTitle ) as GameObject;
		LoginBonus_CategoryTitle title						= titleObj.GetComponent<LoginBonus_CategoryTitle>();
		title.Set( text );
	
		rewardList.AddListItem( titleObj );
	}

	private LoginBonus_CategoryNew CreateCategory() {
		GameObject categoryObj	= Instantiate( prefabCategory ) as GameObject;
		return categoryObj.GetComponent<LoginBonus_CategoryNew>();
	}

	private GameObject CreateSponsorPlate(ConstSponsorData sponsor, LoginBonusOne b) {
		GameObject plateObj	= Instantiate( prefabSponsorPlate ) as GameObject;
		LoginBonus_SponsorBonusPlate plate					= plateObj.GetComponent<LoginBonus_SponsorBonusPlate>();
		plate.Set( sponsor, b );
		return plateObj;
	}

	private void AddSponsor() {
		LoginBonus_CategoryNew category	= CreateCategory();

		if( category != null ) {
			bool enableSponsor				= false;
			LoginBonus bonusData			= GameWorkData.Instance.loginBonus;
			// An entry is skipped when its index lies past the ID array, when its ID is not above
			// 0 or not inside sponsorData, or when its record is null. Example: IDs {3, 0} with
			// two records give one plate.
			if( bonusData.loginBonusSponsor != null && bonusData.loginBonusSponsorID != null ) {
				for( int i = 0; i < bonusData.loginBonusSponsor.Length; i++ ) {
					if( i < bonusData.loginBonusSponsorID.Length && bonusData.loginBonusSponsorID[ i ] > 0 && bonusData.loginBonusSponsorID[ i ] < ConstData.Instance.sponsorData.Length ) {
						ConstSponsorData sponsor			= ConstData.Instance.sponsorData[ bonusData.loginBonusSponsorID[ i ] ];

						if( bonusData.loginBonusSponsor [ i ] != null ) {
							LoginBonusOne bonusRecord		= bonusData.loginBonusSponsor[ i ];
							GameObject plateObj				= CreateSponsorPlate( sponsor, bonusRecord );
							category.Add( plateObj );
							enableSponsor					= true;
						}
					}
				}
			}
			// Finish must run before the category is added so its size is final. The title is
			// added first so it sits above the category. A category with no plates is destroyed
			// instead of shown empty.
			if( enableSponsor ) {
				category.Finish();

				AddCategoryTitle( "契約パートナー".Localize() );
			
				rewardList.AddListItem( category.gameObject );
				// The space separates the sponsor group from the salary group that follows.
				rewardList.AddSpace( 0.2f );
			} else {
				Destroy( category.gameObject );
			}
		}
	}
	
	private void AddSalary() {
		LoginBonus_CategoryNew category	= CreateCategory();

		if( category != null ) {
			GameObject salaryObj				= Instantiate( prefabSponsorSalary ) as GameObject;
			LoginBonus_SponsorSalary salary		= salaryObj.GetComponent<LoginBonus_SponsorSalary>();
			LoginBonus bonusData				= GameWorkData.Instance.loginBonus;
	
			// The salary shown is the base plus its addition. The premium mark shows only when
			// there is an addition and the player has a premium credit bonus.
			salary.Set( bonusData.nDailyCredit + bonusData.nDailyCreditAdd, bonusData.nDailyCreditAdd > 0 && GameData.Instance.selfData.nPremiumCreditBonus > 0 );
			category.Add( salaryObj );
	
			category.Finish();
			
			AddCategoryTitle( "支援金".Localize() );
	
			rewardList.AddListItem( category.gameObject );
		}
	}
}
