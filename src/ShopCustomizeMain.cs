/*
 * Runs a four-page weapon customization screen: pick a weapon, pick a customization, confirm it,
 * then play a result animation. The pages sit side by side under objParent, one page width
 * (wxScreen * 0.01) apart. MovePage sets a target x that OnUpdate slides objParent toward each
 * frame. The selection callbacks act only on their own page and store the chosen weapon and
 * customization ID. They pass these to ShopTargetWeapon, whose isOK decides whether the confirm
 * button is enabled. Confirming runs a coroutine that may ask yes/no, sends the customize request,
 * and on success hides the menus and starts the animation page; OnAnimationEnd restores them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopCustomizeMain : SceneMainBase
{
	/// <summary>
	/// Values double as page numbers, strTitles indexes and page-width multipliers. CUSTOMIZATION
	/// sits one width right, CONFIRM two and the effect page three.
	/// </summary>
	new public enum E_PAGES
	{
		SELECTION,
		CUSTOMIZATION,
		CONFIRM,
		ANIMATION
	}

	public string[] strTitles;
	public ShopTargetWeapon objTarget;
	public ShopCustomizeSelect objCustomization;
	public WeaponSelectMain objSelection;
	public GameObject effectPage;
	public GameObject objParent;
	/// <summary>
	/// Current page index; it picks the title and the scroll target in MovePage.
	/// </summary>
	protected int nCurrentPage;
	/// <summary>
	/// fMoveTo is the x objParent slides toward, and fSpeed is that slide's speed in units per
	/// second.
	/// </summary>
	protected float fMoveTo;
	protected float fSpeed;
	private EquipItemData.Weapon	itemTarget;
	/// <summary>
	/// Zero means reset all customizations; values above zero index
	/// ConstData.Instance.weaponCustomizeData.
	/// </summary>
	private int						nCustomizeID;

	//Confirm
	public KTUIButton objButtonConfirm;

	public GameObject objConfirmPage;
	public GameObject objCustomizationPage;

	public PlayerFrameSN	objEquipPlayer;
	public GameObject objPlayerTextParent;
	public GameObject objPlayerText;

	public PlayerFrameSN	objEquipPlayerTarget;
	public GameObject	objPlayerTextParentTarget;
	public GameObject	objPlayerTextTarget;
	public WeaponFrame	 objCustomizeWeapon;
	public GameObject	objWeaponName;
	public GameObject	objWeaponLimit;

	protected override void OnAwake()
	{
		base.OnAwake();
		this.Hook_HelpMessage();
		// Sized ANIMATION + 1 so every page has a title; the CONFIRM entry is overwritten per
		// customization in OnSelectCustomize.
		this.strTitles						= new string[ (System.Int32)(E_PAGES.ANIMATION + 1)];
		this.strTitles[(System.Int32)E_PAGES.SELECTION]						= StringExtension.Localize( "兵器選択" );
		this.strTitles[(System.Int32)E_PAGES.CUSTOMIZATION]					= StringExtension.Localize( "カスタマイズ選択" );
		this.strTitles[(System.Int32)E_PAGES.CONFIRM]						= StringExtension.Localize( "カスタマイズ確認" );
		this.strTitles[(System.Int32)E_PAGES.ANIMATION]						= StringExtension.Localize( "カスタマイズ" );
		// The list gets a method name and a receiver object, so its picks come back through
		// OnSelectTarget below.
		this.objSelection.methodSelected	= "OnSelectTarget";
		this.objSelection.objectReciever	= this.gameObject;

		this.objSelection.SetMode_SelectCustomizeWeapon();
	}

	protected override void OnDestroyCalled()
	{
		base.OnDestroyCalled();
	}

	protected override void OnStart()
	{
		base.OnStart();

		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );

		if( this.objParent == null )
		{
			this.objParent		= this.gameObject.FindFromNameInChild( "Parent", System.Int32.MaxValue );
		}

		if( this.objButtonConfirm == null )
		{
			this.objButtonConfirm	= this.gameObject.FindFromNameInChild( "Button_Confirm" ).GetComponent<KTUIButton>();
		}
		
		this.objButtonConfirm.process_text	= true;

		// Page n is placed n widths to the right, so when MovePage shifts objParent by -n widths,
		// page n ends up at x 0. With wxScreen 1000 the width is 10, CONFIRM sits at 20 and
		// MovePage(2) targets -20.
		this.objCustomizationPage = this.gameObject.FindFromNameInChildWithCache("NewCustomizationPage", ref this.objCustomizationPage);
		Vector3 v2 = this.objCustomizationPage.transform.localPosition;
		this.objCustomizationPage.transform.localPosition = new Vector3(CameraMain.Instance.wxScreen * 0.01f, v2.y, v2.z);
		
		this.objConfirmPage = this.gameObject.FindFromNameInChildWithCache("NewConfirmPage", ref this.objConfirmPage);
		v2 = this.objConfirmPage.transform.localPosition;
		this.objConfirmPage.transform.localPosition = new Vector3(CameraMain.Instance.wxScreen * 0.01f * 2, v2.y, v2.z);
		// The effect page reuses the confirm page's y and z.
		this.effectPage.transform.localPosition = new Vector3( CameraMain.Instance.wxScreen * 0.01f * 3 , v2.y, v2.z ); 
		// Gives the animation this object so it can report back when it finishes.
		this.effectPage.GetComponent<ShopStrentheningResultAnimation>().objParent = this.gameObject;
		this.effectPage.SetActive( false );

		// Until a weapon is chosen objTarget reports not OK, so confirm starts disabled.
		this.CheckButton();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// MoveTowards never overshoots, so the slide stops exactly at fMoveTo; only x changes.
		this.objParent.transform.localPosition = Vector3.MoveTowards( this.objParent.transform.localPosition, new Vector3( this.fMoveTo, this.objParent.transform.localPosition.y, this.objParent.transform.localPosition.z ), this.fSpeed * Time.deltaTime );
	}
	public void MovePage( int nPage )
	{
		this.nCurrentPage	= nPage;

		// Negative because pages lie to the right. For example, page 1 with width 10 gives -10.
		this.fMoveTo		= -(CameraMain.Instance.wxScreen * 0.01f) * this.nCurrentPage;
		// The speed is set so the slide takes 0.2 s; a distance of 10 gives 50 per second. The
		// floor of 10 makes very short slides finish sooner: a distance of 1 takes 0.1 s instead
		// of 0.2 s.
		this.fSpeed			= Mathf.Abs( this.fMoveTo - this.objParent.transform.localPosition.x ) / 0.2f;
		if( this.fSpeed < 10.0f )
		{
			this.fSpeed		= 10.0f;
		}

		this.objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText( this.strTitles[this.nCurrentPage] );
	}
	public void Refresh()
	{
		if( this.itemTarget != null )
		{
			// The weapon is looked up again by unique ID so that later screens see the data stored
			// in GameData after a server update.
			this.itemTarget	= GameData.Instance.equipItemData.GetItemFromUniqueID( this.itemTarget.uniqueID ) as EquipItemData.Weapon;
		}

		this.objCustomization.Refresh();
		this.objTarget.Refresh();

		this.objSelection.UpdateList();
		this.objSelection.OnPushButton( string.Empty );

		// Runs last so the button reflects the freshly refreshed objTarget.
		this.CheckButton();
	}
	public void CheckButton()
	{
		// The confirm button is usable exactly when ShopTargetWeapon's last Refresh left isOK
		// true.
		this.objButtonConfirm.enable		= this.objTarget.isOK;
	}
	/// <summary>
	/// A long press is matched by GameObject name, and the first frame whose name matches handles
	/// it. Status opens only when the frame actually holds data.
	/// </summary>
	public void OnPushButtonLong( string name )
	{
		if( this.objCustomizeWeapon != null && name == this.objCustomizeWeapon.gameObject.name )
		{
			if( this.objCustomizeWeapon.itemData != null )
			{
				KTUIRoot.ItemStatus( this.objCustomizeWeapon.itemData, this.gameObject );
			}
		}
		else if( this.objEquipPlayer != null && name == this.objEquipPlayer.gameObject.name )
		{
			if( this.objEquipPlayer.playerData != null )
			{
				KTUIRoot.PlayerStatus( this.objEquipPlayer.playerData, this.gameObject, false );
			}
		}
		else if( this.objEquipPlayerTarget != null && name == this.objEquipPlayerTarget.gameObject.name )
		{
			if( this.objEquipPlayerTarget.playerData != null )
			{
				KTUIRoot.PlayerStatus( this.objEquipPlayerTarget.playerData, this.gameObject, false );
			}
		}
	}
	
	/// <summary>
	/// A coroutine, so confirmation dialogs and the network call can span several frames. "Back"
	/// steps back one page and collapses the detail rows; on page 0 it leaves to the shop scene.
	/// </summary>
	public IEnumerator OnPushButton( string name )
	{
		if( name == "Back" )
		{
			if( this.nCurrentPage > 0 )
			{
				this.MovePage( this.nCurrentPage - 1 );
				this.objTarget.CloseDetail();
			}
			else
			{
				GameController.Instance.SceneReply_GoShop();
			}
		}

		if( name == "Button_Confirm" )
		{
			bool	isOK		= true;

			// ID 0 is a reset. Without the reset item it is paid with 20 stones through a payment
			// dialog; with the item, one consumable 41 is spent after a yes/no.
			if( this.nCustomizeID == 0 )
			{
				if( GameData.Instance.consumableData.isHaveCustomizeResetItem() == false )
				{
					int		nStone	= 20;
					
					KTUIYesNo.Blocked	yesNo=	new KTUIYesNo.Blocked();
					string	strTop	= string.Format( StringExtension.Localize( "改造内容の初期化を行います。\n改造内容は失われ、\n消費した素材も戻りません。\n\n※改造上限は初期化されません。" ) );
					string	strButtom	= string.Format( StringExtension.Localize( "貴石{0}個で初期化しますか？" ), nStone );
					string	strTopBuy	= string.Format( StringExtension.Localize( "改造内容の初期化には貴石が{0}個必要です。" ), nStone );
					string	strButtomBuy = StringExtension.Localize( "貴石を購入しますか？" );
					ShopBillingYesNo	yesNoWindow	= KTUIRoot.PaymentYesNoOther( strTop, strButtom, strTopBuy, strButtomBuy, nStone, gameObject, true );
					yesNoWindow.resultReciever		= yesNo;

					// Polls once per frame until the player answers the payment window.
					while( !yesNo.isSelect )
					{
						yield return null;
					}

					isOK			= yesNo.isYes;
				}
				else
				{
					// If consumable 41 cannot be found, the coroutine ends here and nothing is
					// sent.
					if( GameData.Instance.consumableData.GetConsumableItem( 41 ) == null )
					{
						yield break;
					}

					KTUIYesNo.Blocked	yesNo=	new KTUIYesNo.Blocked();
					yield return this.StartCoroutine( yesNo.YesNo( string.Format( StringExtension.Localize( "改造内容の初期化を行います。\n改造内容は失われ、\n消費した素材も戻りません。\n\n※改造上限は初期化されません\n\n{0}1個\nで初期化しますか？\n（現在の所持数：{1}個）" )
						, GameData.Instance.consumableData.GetConsumableItem( 41 ).name
						, GameData.Instance.consumableData.GetConsumableCount( 41 ).ToString() ) ) );

					isOK			= yesNo.isYes;
				}
			}
			else if( ConstData.Instance.weaponCustomizeData[this.nCustomizeID].nWeaponSpecialEffectID > 0 )
			{
				// Customizations whose data has a special effect ID above zero need one more
				// yes/no. Other customization IDs skip all dialogs, with isOK still true.
				KTUIYesNo.Blocked	yesNo=	new KTUIYesNo.Blocked();
				yield return this.StartCoroutine( yesNo.YesNo( StringExtension.Localize( "現代兵器に特性は１つしか付与できません。\n\n初期化以外では変更できませんがよろしいですか？" ) ) );

				isOK		= yesNo.isYes;
			}

			if( isOK )
			{
				// Sends the weapon's unique ID and the customization ID; WaitEnd yields until the
				// request is done.
				AsyncProcess	obj_AsyncProcess			= new AsyncProcess( new AsyncProcess_Network<NetworkSendData_Customize, NetworkReceiveData_Customize>( new NetworkSendData_Customize( this.itemTarget.uniqueID, this.nCustomizeID ) ) );
				yield return obj_AsyncProcess.WaitEnd();

				if( obj_AsyncProcess.isSuccess )
				{
					// The scene menu, top bar and common menu stay hidden during the animation;
					// OnAnimationEnd turns them back on.
					this.objSceneMenuRoot.SetActive( false );
					CommonTopBar.Instance.gameObject.SetActive( false );
					CommonMenu.Instance.gameObject.SetActive( false );

					this.effectPage.SetActive( true );
					this.effectPage.GetComponent<ShopStrentheningResultAnimation>().itemTarget = this.itemTarget;
					this.effectPage.GetComponent<ShopStrentheningResultAnimation>().nCustomize	= this.nCustomizeID;
					this.effectPage.GetComponent<ShopStrentheningResultAnimation>().StartAnimation();
					// Slides to the effect page placed three widths right in OnStart.
					this.MovePage( (int) E_PAGES.ANIMATION );

					AsyncProcess_ResultData_Network<NetworkReceiveData_Customize>	obj_ResultData_Network	= obj_AsyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_Customize>;
					// Applies the game data returned by the server to local state.
					GameData.Instance.RecieveData( obj_ResultData_Network.recieveData.gd );
				}
				else
				{
					// Any failure sends the player to the title with the error code.
					GameController.Instance.SceneReply_Error_GotoTitle( obj_AsyncProcess.m_nErrorCode );
				}
			}
		}
	}

	public void OnSelectTarget( SelectDlgBase<WeaponFrame, EquipItemData>.Result result )
	{
		// Ignores picks unless the selection page is showing, so a late event cannot replace the
		// weapon in mid-flow.
		if( this.nCurrentPage != (int)E_PAGES.SELECTION )
		{
			return;
		}

		this.itemTarget		= result.item as EquipItemData.Weapon;
		this.objCustomization.weapon		= this.itemTarget;
		this.objTarget.itemData				= this.itemTarget;

		// Finds the player who has this weapon equipped. When there is one, both player frames
		// show that player; otherwise both are hidden.
		PlayerData	player	= GameData.Instance.playerData.GetEquipedData( this.itemTarget );
		if( player != null )
		{
            if (this.objEquipPlayer != null)
            {
                this.objEquipPlayer.gameObject.SetActive(true);
                this.objEquipPlayer.SetBaseParts(true);
                this.objEquipPlayer.objFrame.SetActive(false);
                this.objEquipPlayer.objDisabler.SetActive(false);
                this.objEquipPlayer.objSelected.SetActive(false);
                this.objEquipPlayer.gameObject.FindFromNameInChildWithCache("Text", ref this.objPlayerTextParent).SetActive(true);
                this.objEquipPlayer.gameObject.FindFromNameInChildWithCache("NormalText", ref this.objPlayerText).SetActive(true);
                this.objEquipPlayer.playerData = player;
            }
            if (this.objEquipPlayerTarget != null)
            {
                this.objEquipPlayerTarget.gameObject.SetActive(true);
                this.objEquipPlayerTarget.SetBaseParts(true);
                this.objEquipPlayerTarget.objFrame.SetActive(false);
                this.objEquipPlayerTarget.objDisabler.SetActive(false);
                this.objEquipPlayerTarget.objSelected.SetActive(false);
                this.objEquipPlayerTarget.gameObject.FindFromNameInChildWithCache("Text", ref this.objPlayerTextParentTarget).SetActive(true);
                this.objEquipPlayerTarget.gameObject.FindFromNameInChildWithCache("NormalText", ref this.objPlayerTextTarget).SetActive(true);
                this.objEquipPlayerTarget.playerData = player;
            }
		}
		else
		{
            if (this.objEquipPlayer != null)
			    this.objEquipPlayer.gameObject.SetActive( false );
            if (this.objEquipPlayerTarget != null)
			    this.objEquipPlayerTarget.gameObject.SetActive( false );
		}

		// The customization page header; the weapon frame and texts are set before sliding there.
		this.objWeaponName.ChangeText( this.itemTarget.weapon.name );
		this.objWeaponLimit.ChangeText( string.Format( StringExtension.Localize( "改造上限 {0}" ), this.itemTarget.nCustomizeLimit ) );
		this.objCustomizeWeapon.itemData		= this.itemTarget;

		this.MovePage( (int)E_PAGES.CUSTOMIZATION );
	}

	public void OnSelectCustomize( SelectDlgBase<ShopCustomizeItem, ShopCustomizeSelect.Item>.Result result )
	{
		if( this.nCurrentPage != (int)E_PAGES.CUSTOMIZATION )
		{
			return;
		}

		// objTarget.Refresh recomputes the preview and isOK for this ID before CheckButton reads
		// it.
		this.nCustomizeID		= result.item.nCustomizeID;
		this.objTarget.nCustomizeID			= this.nCustomizeID;
		this.objTarget.Refresh();

		if( this.nCustomizeID > 0 )
		{
			// The confirm title is the customization's name plus a suffix; ID 0 gets the reset
			// title instead.
			this.strTitles[(int) E_PAGES.CONFIRM]			= ConstData.Instance.weaponCustomizeData[this.nCustomizeID].name + StringExtension.Localize( "確認" );
		}
		else
		{
			this.strTitles[(int)E_PAGES.CONFIRM]			= StringExtension.Localize( "初期化確認" );
		}

		this.CheckButton();

		this.MovePage( (int)E_PAGES.CONFIRM );
	}

	/// <summary>
	/// Refresh reloads the weapon after the server change. If the weapon still has customizations
	/// available, the flow returns to the customization page; otherwise it goes back to weapon
	/// selection.
	/// </summary>
	public void OnAnimationEnd()
	{
		this.objSceneMenuRoot.SetActive( true );
		CommonTopBar.Instance.gameObject.SetActive( true );
		CommonTopBar.Instance.Refresh();
		CommonMenu.Instance.gameObject.SetActive( true );
		SoundManager.Instance.StopTempBGM( "reinforce_bgm" );
		this.Refresh();
		if( this.itemTarget.GetAvailableCustomizations().Length > 0 )
		{
			this.objWeaponLimit.ChangeText( string.Format( StringExtension.Localize( "改造上限 {0}" ), this.itemTarget.nCustomizeLimit ) );
			this.objCustomizeWeapon.itemData		= this.itemTarget;
			
			this.MovePage( (int)E_PAGES.CUSTOMIZATION );
		}
		else
		{
			this.MovePage( (int)E_PAGES.SELECTION );
		}
	}

	/// <summary>
	/// The help text follows the current page; the CONFIRM text needs itemTarget to be set.
	/// </summary>
	public override string GetHelpMessage()
	{
		switch( this.nCurrentPage )
		{
			case (int)E_PAGES.SELECTION:
			{
				return StringExtension.Localize( "カスタマイズする現代兵器を選択してください。" );
			} 
			case (int)E_PAGES.CUSTOMIZATION:
			{
				return StringExtension.Localize( "カスタマイズを選択してください。" );
			} 
			case (int)E_PAGES.CONFIRM:
			{
				return string.Format( StringExtension.Localize( "{0}のカスタマイズを行います。" ), this.itemTarget.name );
			} 
			case (int)E_PAGES.ANIMATION:
			{
				return StringExtension.Localize( string.Empty );
			} 
			default:
			{
				return string.Empty;
			} 
		}
	}
	
	/// <summary>
	/// Matches the message name ShopTargetWeapon.OnItemProtectSet sends to its objParent; here it
	/// updates the selection list.
	/// </summary>
	public void ChildItemProtectSet()
	{
		this.objSelection.UpdateListItem( null );
	}

	/// <summary>
	/// Once the player status view closes, the flow returns to weapon selection with fresh data.
	/// </summary>
	public void OnPlayerStatusExit()
	{
		this.MovePage( (int) E_PAGES.SELECTION );
		this.Refresh();
	}
}
