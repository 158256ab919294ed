/*
 * Shows a before-and-after preview of one weapon for a chosen customization ID and records in isOK
 * whether it can be carried out. Refresh reloads the weapon by unique ID, copies it and applies
 * the customization to the copy (or removes all customizations when the ID is 0). It then fills
 * the stat rows and lays out the cost: credits plus need/have counts per material, or for a reset
 * either one consumable 41 or 20 stones. Material rows are clones of a template child, centred in
 * a line and destroyed on the next Refresh. ShopCustomizeMain sets itemData and nCustomizeID,
 * calls Refresh and reads isOK.
 */
using System;
using UnityEngine;

public class ShopTargetWeapon : ExMonoBehaviour
{
	public GameObject			objCost;
	public GameObject			objParent;
	public EquipItemFrame_SS	objWeaponFrameNow;
	public EquipItemFrame_SS	objWeaponFrameAf;
	/// <summary>
	/// Cleared when nothing is selected, the customization is pointless, or credits or materials
	/// fall short.
	/// </summary>
	public bool					isOK;
	/// <summary>
	/// Material rows cloned by the last Refresh, kept so the next Refresh can destroy them.
	/// </summary>
	protected GameObject[]		objMaterials;
	/// <summary>
	/// Runs parallel to objMaterials; a clone named "materialN" shows materials[N].
	/// </summary>
	protected ConstConsumablesData[] materials;
	
	public GameObject objPartsParent;
	public GameObject objName;
	public GameObject objNameAf;
	public GameObject objWeaponExp;
	public GameObject objWeaponAfExp;
	public ShopTargetWeaponParam[]	objWeaponParam;
	public GameObject objParamMaxLv;

	public GameObject	objSale;
	public GameObject			objParamCredit;
	public GameObject			objMaterial;
	public GameObject			objIconCredit;
	public GameObject			objIconStone;

	/// <summary>
	/// Selects the fixed four-row stat layout and the extra after-name and after-explain texts.
	/// </summary>
	public bool					isOld;

	public EquipItemData	itemData
	{
		get;
		set;
	}

	/// <summary>
	/// Zero means reset all customizations; above zero it indexes weaponCustomizeData.
	/// </summary>
	public int				nCustomizeID
	{
		get;
		set;
	}

	protected override void OnStart()
	{
		base.OnStart();

		if( this.objPartsParent == null )
		{
			this.objPartsParent		= this.gameObject.FindFromNameInChild( "PartsParent", System.Int32.MaxValue );
		}
		EquipItemFrame_SS	frame	= this.objWeaponFrameNow.GetComponent<EquipItemFrame_SS>();
		// Neither weapon frame shows the lock icon.
		frame.bRockIconVisible = false;
		frame = this.objWeaponFrameAf.GetComponent<EquipItemFrame_SS>();
		frame.bRockIconVisible = false;
		
		this.Refresh();
	}

	public void Refresh()
	{
		if( this.itemData != null )
		{
			this.itemData	= GameData.Instance.equipItemData.GetItemFromUniqueID( this.itemData.uniqueID );
			EquipItemData.Weapon	now			= this.itemData as EquipItemData.Weapon;
			// The preview is refused when the customization is already on the weapon, or a reset
			// is asked for with no customizations applied. The early return leaves the earlier
			// clones and texts in place.
			if( ( this.nCustomizeID > 0
					&& Array.Exists( now.anCustomizeID, x => x == this.nCustomizeID ) )
	                || ( this.nCustomizeID == 0
		            && now.nCustomizeCount == 0 ) )
			{
				this.isOK		= false;
				return;
			}
			// The after copy is a new object, so the changes that follow do not alter the current
			// weapon.
			EquipItemData.Weapon	af			= new EquipItemData.Weapon( now );
	
			if( this.nCustomizeID > 0 )
			{
				af.AddCustomization( this.nCustomizeID );
			}
			else
			{
				af.RemoveAllCustomization();
			}
	
			this.objWeaponFrameNow.itemData		= now;
			this.objWeaponFrameAf.itemData		= af;
	
			if( this.objMaterials != null )
			{
				for( int i = 0; i < this.objMaterials.Length; i++ )
				{
					Destroy( this.objMaterials[i] );
				}
	
				this.objMaterials	= null;
			}
	
			// Starts true; the cost checks below may clear it.
			this.isOK		= true;
			this.objPartsParent.FindFromNameInChildWithCache( "Name", ref this.objName ).ChangeText( this.itemData.name );
			if( this.isOld )
				this.objPartsParent.FindFromNameInChildWithCache( "NameAf", ref this.objNameAf ).ChangeText( this.itemData.name );

			for( int i = 0; i < this.objWeaponParam.Length; ++i )
			{
				this.objWeaponParam[i].CloseDetail();
			}

			if( this.isOld )
			{
				// The old layout uses four fixed rows, so objWeaponParam needs at least four
				// entries.
				this.objWeaponParam[0].Set( now, af, ConstWeaponCustomizeData.UpgradeType.AttackFlat );
				this.objWeaponParam[1].Set( now, af, ConstWeaponCustomizeData.UpgradeType.Speed );
				this.objWeaponParam[2].Set( now, af, ConstWeaponCustomizeData.UpgradeType.WaitFlat );
				this.objWeaponParam[3].Set( now, af, ConstWeaponCustomizeData.UpgradeType.Critical );
			}
			else
			{
				for( int i = 0; i < this.objWeaponParam.Length; ++i )
				{
					// Row i shows the upgrade type in anUpgradeID[i], so that array must be at
					// least as long as objWeaponParam.
					this.objWeaponParam[i].Set( now, af, (ConstWeaponCustomizeData.UpgradeType)ConstData.Instance.weaponCustomizeData[this.nCustomizeID].anUpgradeID[i] );
				}
			}
 
			this.gameObject.FindFromNameInChildWithCache( "Param_Max_Lv", ref this.objParamMaxLv ).ChangeText( string.Format( StringExtension.Localize( "改造上限 {0}" ), af.nCustomizeLimit ) );
			if( this.isOld )
				this.objPartsParent.FindFromNameInChildWithCache( "AfExp", ref this.objWeaponAfExp ).ChangeText( af.explain );
			this.objPartsParent.FindFromNameInChildWithCache( "Exp", ref this.objWeaponExp ).ChangeText( this.isOld? now.explain : ConstData.Instance.weaponCustomizeData[this.nCustomizeID].description );

			if( this.nCustomizeID > 0 )
			{
                int     nCredit;
                // Customizations with nLimitBreak above zero use the limit-break price; all others
                // use the normal customize price.
                if ( ConstData.Instance.weaponCustomizeData [this.nCustomizeID].nLimitBreak <= 0 ) {
                    nCredit = now.GetCustomizePrice ();
                }
                else {
                    nCredit = now.GetLimitBreakPrice ();
                }

                // The sponsor sale only adds an "Off" label and colour here; nCredit is not
                // reduced in this method.
                int nSale       = GameData.Instance.sponsorData.GetActiveTotalParam( ConstSponsorData.RewardType.SaleCustomizeCost );
				if( nSale > 0 )
				{
					this.objCost.FindFromNameInChildWithCache( "Sale", ref this.objSale ).ChangeText( string.Format( "{0}%Off", nSale ) );
					this.objCost.FindFromNameInChildWithCache( "Sale", ref this.objSale ).SetActive( true );
				}
				else
				{
					this.objCost.FindFromNameInChildWithCache( "Sale", ref this.objSale ).SetActive( false );
				}

				ConstWeaponCustomizeData	custom	= ConstData.Instance.weaponCustomizeData[this.nCustomizeID];
				this.objCost.SetActive( true );
				this.objCost.FindFromNameInChildWithCache( "Icon_Credit", ref this.objIconCredit ).SetActive( true );
				this.objCost.FindFromNameInChildWithCache( "IconStone", ref this.objIconStone ).SetActive( false );
				this.objCost.FindFromNameInChildWithCache( "Param_Credit", ref this.objParamCredit ).ChangeText( nCredit.ToString( "N0" ) );
				// anItemID and anItemCount are read for indexes 0 to nItemTypeCount - 1.
				this.objMaterials	= new GameObject[ custom.nItemTypeCount ];
				this.materials	= new ConstConsumablesData[ custom.nItemTypeCount ];

				GameObject	material;
				material			= this.gameObject.FindFromNameInChildWithCache( "Material", ref this.objMaterial );
				material.SetActive( true );

				for( int i = 0; i < this.objMaterials.Length; i++ )
				{
					GameObject	obj;

					// Each row is a clone of the template. It is named "material" plus its index
					// so OnPushButtonLong can map a press back to materials[i].
					obj				= Instantiate( material ) as GameObject;

					obj.transform.parent			= this.gameObject.FindFromNameInChildWithCache( "CostBox", ref this.objCost ).transform;
					obj.name						= "material" + i;

					this.materials[i]					= ConstData.Instance.consumablesData[ custom.anItemID[i] ];

					obj.FindFromNameInChild( "Icon", System.Int32.MaxValue ).GetComponent<ItemIcon>().iconID	= this.materials[i].nKind;

					int		nNeedCount	= custom.anItemCount[i];
					int		nHaveCount	= GameData.Instance.consumableData.GetConsumableCount( this.materials[i].id );
					obj.FindFromNameInChild( "Param_Num", System.Int32.MaxValue ).ChangeText( nNeedCount + "/" + nHaveCount );
					// Having exactly the needed count is enough. Needing 3 with 2 owned shows
					// "3/2" in the minus colour and clears isOK.
					if( nNeedCount > nHaveCount )
					{
						obj.FindFromNameInChild( "Param_Num", System.Int32.MaxValue ).SetObjectColor( GameColor.MinusValue );
						this.isOK		= false;
					}
					else
					{
						obj.FindFromNameInChild( "Param_Num", System.Int32.MaxValue ).SetObjectColor( GameColor.NormalText );
					}

					this.objMaterials[i]				= obj;
				}

				float		wSpace;
				Rect		bound	= material.GetBound( false, false );
				wSpace				= bound.width;
				// Centres the row: with width 40 and three items, x runs -40, 0, 40.
				float		x		= -wSpace / 2.0f * (this.objMaterials.Length - 1);
				Vector3		v		= material.transform.localPosition;
				for( int i = 0; i < this.objMaterials.Length; i++ )
				{
					this.objMaterials[i].transform.localPosition	= new Vector3( x, v.y, v.z );
					x				+= wSpace;
				}

				// The template is hidden again, so only the clones show.
				material.SetActive( false );

				// A credit shortfall clears isOK. Otherwise an active sale colours the cost with
				// PlusValue.
				if( GameData.Instance.selfData.nCredit < nCredit )
				{
					this.isOK		= false;
					this.gameObject.FindFromNameInChildWithCache( "Param_Credit", ref this.objParamCredit ).SetObjectColor( GameColor.MinusValue );
				}
				else if( nSale > 0 )
				{
					this.gameObject.FindFromNameInChildWithCache( "Param_Credit", ref this.objParamCredit ).SetObjectColor( GameColor.PlusValue );
				}
				else
				{
					this.gameObject.FindFromNameInChildWithCache( "Param_Credit", ref this.objParamCredit ).SetObjectColor( GameColor.NormalText );
				}
			}
			else
			{
				// Resets show no credit price.
				this.objCost.FindFromNameInChildWithCache( "Icon_Credit", ref this.objIconCredit ).SetActive( false );
				this.objCost.FindFromNameInChildWithCache( "IconStone", ref this.objIconStone ).SetActive( false );
				this.objCost.FindFromNameInChildWithCache( "Param_Credit", ref this.objParamCredit ).ChangeText( string.Empty );

				// Owning the reset item turns the cost into a single row: consumable 41, need 1.
				if( GameData.Instance.consumableData.isHaveCustomizeResetItem() )
				{
					GameObject	material;
					material			= this.gameObject.FindFromNameInChildWithCache( "Material", ref this.objMaterial );
					material.SetActive( true );
					this.objMaterials	= new GameObject[ 1 ];
					this.materials		= new ConstConsumablesData[ 1 ];

					{
						GameObject	obj;

						obj = Instantiate( material ) as GameObject;

						obj.transform.parent			= this.gameObject.FindFromNameInChildWithCache( "CostBox", ref this.objCost ).transform;
						obj.name						= "material0";

						materials[0]					= ConstData.Instance.consumablesData[ 41 ];
	
						obj.FindFromNameInChild( "Icon", System.Int32.MaxValue ).GetComponent<ItemIcon>().iconID	= materials[0].nKind;
	
						int		nNeedCount	= 1;
						int		nHaveCount	= GameData.Instance.consumableData.GetConsumableCount( this.materials[0].id );
						obj.FindFromNameInChild( "Param_Num", System.Int32.MaxValue ).ChangeText( nNeedCount + "/" + nHaveCount );
						if( nNeedCount > nHaveCount )
						{
							obj.FindFromNameInChild( "Param_Num", System.Int32.MaxValue ).SetObjectColor( GameColor.MinusValue );
							this.isOK		= false;
						}
						else
						{
							obj.FindFromNameInChild( "Param_Num", System.Int32.MaxValue ).SetObjectColor( GameColor.NormalText );
						}

						this.objMaterials[0]				= obj;
					}

					{
						float		wSpace;
						Rect		bound	= material.GetBound( false, false );
						wSpace				= bound.width;
						// With a single item this gives x 0, so the row sits centred.
						float		x		= -wSpace / 2.0f * (this.objMaterials.Length - 1);
						Vector3		v		= material.transform.localPosition;
						for( int i = 0; i < this.objMaterials.Length; i++ )
						{
							this.objMaterials[i].transform.localPosition	= new Vector3( x, v.y, v.z );
							x				+= wSpace;
						}
	
						material.SetActive( false );
					}
				}
				else
				{
					// Without the reset item the cost shows as 20 stones, coloured by whether
					// selfData.nStone reaches 20; isOK is not changed in this branch.
					this.gameObject.FindFromNameInChildWithCache( "Material", ref this.objMaterial ).SetActive( false );
					this.objCost.FindFromNameInChildWithCache( "IconStone", ref this.objIconStone ).SetActive( true );
					this.gameObject.FindFromNameInChildWithCache( "Param_Credit", ref this.objParamCredit ).ChangeText( 20.ToString() );
					if( GameData.Instance.selfData.nStone < 20 )
					{
						this.gameObject.FindFromNameInChildWithCache( "Param_Credit", ref this.objParamCredit ).SetObjectColor( GameColor.MinusValue );
					}
					else
					{
						this.gameObject.FindFromNameInChildWithCache( "Param_Credit", ref this.objParamCredit ).SetObjectColor( GameColor.NormalText );
					}
				}
			}
		}
		else
		{
			this.isOK		= false;
		}
	}

	public void OnPushButtonLong( string name )
	{
		if( name == "WeaponFrameNow" )
		{
			if( this.objWeaponFrameNow != null && this.objWeaponFrameNow.itemData != null )
			{
				KTUIRoot.ItemStatus( this.objWeaponFrameNow.itemData, this.gameObject );
			}
		}
		else if( name == "WeaponFrameAf" )
		{
			if( this.objWeaponFrameAf != null && this.objWeaponFrameAf.itemData != null )
			{
				KTUIRoot.ItemStatus( this.objWeaponFrameAf.itemData, this.gameObject );
			}
		}

		// Names starting with "material" are parsed for the digits after it, so "material2" opens
		// materials[2]. The comparison is case-sensitive, so the "Material" template does not
		// match.
		if( name.Length >= 8 && name.Substring( 0, 8 ) == "material" )
		{
			KTUIRoot.ItemStatusConstData( this.materials[int.Parse( name.Substring( 8 ) )] );
		}
	}

	/// <summary>
	/// Hands the event to objParent under the message name "ChildItemProtectSet".
	/// </summary>
	public void OnItemProtectSet()
	{
		this.objParent.SendMessage( "ChildItemProtectSet" );
	}

	/// <summary>
	/// Collapses every stat row's detail view.
	/// </summary>
	public void CloseDetail()
	{
		for( int i = 0; i < this.objWeaponParam.Length; ++i )
		{
			this.objWeaponParam[i].CloseDetail();
		}
	}
}
