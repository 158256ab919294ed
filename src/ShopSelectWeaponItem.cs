/*
 * Draws one weapon row for shop and sell lists. OnStart takes the weapon template from itemData
 * and calls Refresh. Refresh sets the name, icon, "+N" customize label, buy or sell price and job
 * icons. It then shows the equipped and lock markers and greys out and disables the button when
 * the item is equipped or locked while selling, or unaffordable while buying. isShow hides the
 * price for the owned-list view, and a long touch opens the status list over the parent page's
 * weapons.
 */
using UnityEngine;

public class ShopSelectWeaponItem : KTUIListButton
{
	/// <summary>
	/// Local x position for the job icons once the price and credit icon are hidden in the
	/// owned-list view.
	/// </summary>
	private const float fXJobIconCenter = 0.34f;

	public EquipItemData.Weapon itemData;
	public ConstWeaponData weaponData;
	public CommonFrame commonFrame;
	public GameObject jobIconParent;
	public bool isBuy;
	public bool isShow;
	public ShopSelectMain parent;

	public GameObject objIconCredit;
	public GameObject objPrice;
	public GameObject objName;
	public GameObject objIcon;
	public GameObject objParamLv;
	public GameObject objStatus;
	public GameObject[] objJobIcon;
	public GameObject[] objJobIconNG;
	public GameObject objRock;
	public bool bRockIconVisible = true;

	protected override void OnStart() {
		base.OnStart();

		// Empty arrays are given 4 slots, matching the four job bits Refresh checks; the slots are
		// filled through the ref arguments when first looked up.
		if( objJobIcon.Length == 0 ) objJobIcon = new GameObject[4];
		if( objJobIconNG.Length == 0 ) objJobIconNG = new GameObject[4];

		// Without itemData, whatever weaponData was assigned is drawn as is.
		if( itemData != null ) weaponData = itemData.weapon;
		Refresh();
	}

	protected override void OnUpdate() {
		base.OnUpdate();
	}

	public void Refresh()
	{
		enable = true;

		if( isShow ) {
			this.gameObject.FindFromNameInChildWithCache( "IconCredit", ref objIconCredit ).SetActive(false);
			this.gameObject.FindFromNameInChildWithCache( "Price", ref objPrice ).SetActive(false);
			jobIconParent.transform.localPosition = new Vector3(fXJobIconCenter, jobIconParent.transform.localPosition.y, jobIconParent.transform.localPosition.z );

			commonFrame.ShowBase(false);
		}

		this.gameObject.FindFromNameInChildWithCache( "Name", ref objName ).ChangeText( weaponData.name );
		this.gameObject.FindFromNameInChildWithCache( "Icon", ref objIcon ).GetComponent<ItemIcon>().iconID = weaponData.nIcon;
		// Example: a count of 5 shows "+5", and with a limit of 5 it also takes the MinusValue
		// colour to mark the maximum.
		if( itemData != null && itemData.nCustomizeCount > 0 ) {
			this.gameObject.FindFromNameInChildWithCache( "Param_Lv", ref objParamLv ).ChangeText( string.Format( "+{0}", itemData.nCustomizeCount ) );
			if( itemData.nCustomizeCount >= itemData.nCustomizeLimit ) {
				this.gameObject.FindFromNameInChildWithCache( "Param_Lv", ref objParamLv ).SetObjectColor( GameColor.MinusValue );
			}
		}
		else {
			this.gameObject.FindFromNameInChildWithCache( "Param_Lv", ref objParamLv ).ChangeText( string.Empty );
		}
		int weaponPrice = weaponData.nPrice;
		if( !isBuy ) {
			// Selling shows the template's sell price and buying its buy price; the nPrice start
			// value is always replaced.
			weaponPrice = weaponData.GetSellPrice();
		}
		else {
			weaponPrice = weaponData.GetBuyPrice();
		}
		this.gameObject.FindFromNameInChildWithCache( "Price", ref objPrice ).ChangeText( weaponPrice.ToString( "N0" ) );
		for( int i = 0; i < 4; ++i ) {
			// Each clear bit among bits 0 to 3 hides that job's icon and shows its NG icon.
			// Example: uEnableJob 0b0101 marks jobs 1 and 3 as NG.
			if( ( 1 << i & weaponData.uEnableJob ) == 0 ) {
				this.gameObject.FindFromNameInChildWithCache( "job_" + i, ref objJobIcon[i] ).SetActive(false);
				this.gameObject.FindFromNameInChildWithCache( "job_" + i + "_ng", ref objJobIconNG[i] ).SetActive(true);
			}
		}

		// An equipped item always shows the Status marker when selling, but is greyed and disabled
		// only outside the owned-list view.
		if( !isBuy && GameData.Instance.playerData.GetEquipedData( itemData ) != null ) {
			this.gameObject.FindFromNameInChildWithCache( "Status", ref objStatus ).SetActive(true);
			if( !isShow ) {
				this.gameObject.FindFromNameInChildWithCache( "Price", ref objPrice ).SetObjectColor( Color.gray );
				this.gameObject.FindFromNameInChildWithCache( "Name", ref objName ).SetObjectColor( Color.gray );
				SetButtonDisableOnly();
			}
		}
		else {
			this.gameObject.FindFromNameInChildWithCache( "Status", ref objStatus ).SetActive(false);
		}

		// The lock icon logic runs only when objRock is assigned and bRockIconVisible allows it.
		if( itemData != null && objRock != null && bRockIconVisible == true ) {
			if( itemData.isProtect == true ) {
				this.gameObject.FindFromNameInChildWithCache( "Rock", ref objRock ).SetActive(true);
				if( !isShow ) {
					this.gameObject.FindFromNameInChildWithCache( "Price", ref objPrice ).SetObjectColor( Color.gray );
					this.gameObject.FindFromNameInChildWithCache( "Name", ref objName ).SetObjectColor( Color.gray );
					SetButtonDisableOnly();
				}
			}
			else {
				this.gameObject.FindFromNameInChildWithCache( "Rock", ref objRock ).SetActive(false);
				this.gameObject.FindFromNameInChildWithCache( "Price", ref objPrice ).SetObjectColor( Color.white );
				this.gameObject.FindFromNameInChildWithCache( "Name", ref objName ).SetObjectColor( Color.white );
				// The white reset above would undo the grey set for an equipped item, so that case
				// is greyed and disabled again here.
				if( !isBuy && GameData.Instance.playerData.GetEquipedData( itemData ) != null ) {
					if( !isShow ) {
						this.gameObject.FindFromNameInChildWithCache( "Price", ref objPrice ).SetObjectColor( Color.gray );
						this.gameObject.FindFromNameInChildWithCache( "Name", ref objName ).SetObjectColor( Color.gray );
						SetButtonDisableOnly();
					}
				}
			}
		}

		// When buying, a price above the player's credit disables the row and colours the price
		// with MinusValue.
		if( isBuy && GameData.Instance.selfData.nCredit < weaponPrice ) {
			SetButtonDisableOnly();
			this.gameObject.FindFromNameInChildWithCache( "Price", ref objPrice ).SetObjectColor( GameColor.MinusValue );
			this.gameObject.FindFromNameInChildWithCache( "Name", ref objName ).SetObjectColor( Color.gray );
		}
	}

	protected override void OnMouseEvent_LongTouch( MouseManager_EventParam p )
	{
		if( isBuy == true ) {
			// Buy mode shows the template from the parent's weaponList. Sell mode casts parent to
			// SellSelectMain so its own weaponList, filled in display order, is used.
			KTUIRoot.ItemStatusList( parent.weaponList.ToArray(), weaponData );
		}
		else {
			KTUIRoot.ItemStatusList( ( parent as SellSelectMain ).weaponList.ToArray(), itemData, parent.gameObject );
		}
	}
}
