/*
 * Decides whether game menus and features are open to the player, with IsEnabled mapping each
 * Condition value to one predicate. The predicates read shared singleton state: script flags,
 * normal and hell dungeon clear tables, player level, inventory, server defines, the running
 * script and the scene restriction on the game controller. The five menu-button predicates also
 * read static override statuses that SetMenuStatus writes, and these stay in force until another
 * SetMenuStatus call changes them. In those five predicates the scene restriction is checked
 * first, then the override, then whether a script is running, and only then the script flag.
 */
using UnityEngine;
using System;

public class ProgressManager
{
	/// <summary>
	/// Each value is handled by one case in IsEnabled, and any value without a case, such as None
	/// or End, falls through to a true result.
	/// </summary>
	public enum Condition
	{
		None = 0		,
		
		HomeMenuEnabled,
		CorpsMenuEnabled,
		ShopMenuEnabled,
		ShopStrengtheningEnabled,
		SearchMenuEnabled,
		FriendMenuEnabled,
		OtherMenuEnabled,
		GiftMenuEnabled,
		StoneBuyEnabled,
		LoginBonusEnabled,
		OverwriteWebData,
		CorpsLevelupEnabled,
		ReplayEnabled,
		SponsorEnabled,
		EventDungeonEnabled,
		CorpsSuccessionEnabled,
		ShopSponsorEnabled,
		SetLeaderEnabled,
		CorpsClassChangeEnabled,
		BattlePauseExitEnabled,
		ShopCustomizeEnabled,
		EnlightenEnabled,
		ForceEventEnabled,
		ShopCreditEnabled,
		DungeonClearNormal,
		DungeonClearHell,
		WarGodEnabled,
		IsNewPlayer,
		PlayerRankAchieved,
		HasConsummable,
		HasWeapon,
		HasSengokuEquipment,
		ReisoEnabled,
		PlayerPromoteEnabled,
		HighEnlightenEnabled,

		End

    };

    // チュートリアル系
	
	private const int nDungeonID_TutorialBattle0_End = 1;		// "番人ドラゴン戦前"
	
	/// <summary>
	/// All three script IDs equal 1, so the Home, Friend and Other menus open on the same script
	/// flag.
	/// </summary>
	const int nScriptID_Menu_Home_Open = 1;
	const int nScriptID_Menu_Friend_Open = 1;
	const int nScriptID_Menu_Other_Open = 1;

    /// <summary>
    /// Per-menu override statuses, shared across all callers: -1 defers to the automatic checks, 1
    /// forces the button on, and any other value forces it off because the test is == 1.
    /// </summary>
    static int nHomeBurronStatus = -1;
	static int nCorpsBurronStatus = -1;
	static int nShopBurronStatus = -1;
	static int nSearchBurronStatus = -1;
	static int nFriendBurronStatus = -1;
	static int nOtherBurronStatus = -1;
	/// <summary>
	/// The param argument is read only by the dungeon-clear, player-rank, consumable, weapon and
	/// sengoku-equipment cases, and the other cases ignore it.
	/// </summary>
	public static bool	IsEnabled( Condition condition ,int param = 0)
	{

		switch( condition )
		{
            case Condition.HomeMenuEnabled:
            return IsHomeMenuEnabled();
			
            case Condition.CorpsMenuEnabled:
            return IsCorpsMenuEnabled();
			
            case Condition.ShopMenuEnabled:
            return IsShopMenuEnabled();
			
            case Condition.ShopStrengtheningEnabled:
            return IsShopStrengtheningEnabled();
			
            case Condition.SearchMenuEnabled:
            return IsSearchMenuEnabled();
			
            case Condition.FriendMenuEnabled:
            return IsFriendMenuEnabled();
			
            case Condition.OtherMenuEnabled:
            return IsOtherMenuEnabled();
			
            case Condition.GiftMenuEnabled:
            return IsGiftMenuEnabled();

            case Condition.StoneBuyEnabled:
            return IsStoneBuyEnabled();
			
            case Condition.LoginBonusEnabled:
            return IsLoginBonusEnabled();
			
            case Condition.OverwriteWebData:
            return IsOverwriteWebData();

            case Condition.CorpsLevelupEnabled:
            return IsCorpsLevelupEnabled();

            case Condition.ReplayEnabled:
            return IsReplayEnabled();
			
            case Condition.SponsorEnabled:
            return IsSponsorEnabled();
			
            case Condition.EventDungeonEnabled:
            return IsEventDungeonEnabled();
			
			case Condition.CorpsSuccessionEnabled:
            return IsCorpsSuccessionEnabled();

            // The shop sponsor condition reuses IsSponsorEnabled, so it reads the same script flag
            // 28 as SponsorEnabled.
            case Condition.ShopSponsorEnabled:
            return IsSponsorEnabled();
 
            case Condition.SetLeaderEnabled:
            return	IsSetLeaderEnabled();
 
            case Condition.CorpsClassChangeEnabled:
            return IsCorpsClassChangeEnabled();
			
            case Condition.BattlePauseExitEnabled:
            return IsBattlePauseExitEnabled();
            case Condition.ShopCustomizeEnabled:
                return IsShopCustomizeEnabled();
			
            case Condition.EnlightenEnabled:
            return IsEnlightenEnabled();

            case Condition.HighEnlightenEnabled:
                // All three checks must pass, and the && operator stops early, so the server
                // define and the player ownership check are not read while enlightenment is
                // closed.
                return IsEnlightenEnabled() && GameData.Instance.serverDefineData.IsOpenHighEnlighten() && GameWorkData.Instance.IsOwnHighEnlightenPlayer();

            case Condition.ForceEventEnabled:
            return IsForceEventEnabled();

            case Condition.ShopCreditEnabled:
            return IsShopCreditEnabled();

            case Condition.DungeonClearNormal:
            return IsDungeonClear(param);

            case Condition.DungeonClearHell:
            // Passing false makes IsDungeonClear read the hell clear table instead of the normal
            // one.
            return IsDungeonClear(param , false );
					
            case Condition.WarGodEnabled:
			return IsWarGodEnabled();
                
            case Condition.IsNewPlayer:
			return IsNewPlayer();
				
			case Condition.PlayerRankAchieved:
			return HasReachedPlayerRank(param);
				
			case Condition.HasConsummable:
			// This case calls HasConsumable, which scans the consumable inventory, and not the
			// similarly named HasConsummable.
			return HasConsumable(param);
				
			case Condition.HasWeapon:
			return HasWeapon(param);
				
			case Condition.HasSengokuEquipment:
			return HasSengokuEquip(param);

            case Condition.ReisoEnabled:
			return IsAssaultEventEnabled();

            case Condition.PlayerPromoteEnabled:
			return (GameData.Instance.serverDefineData.IsOpenPlayerPromote());
			}
		
		// Reached by any Condition value with no case above.
		return true;
	}

	/// <summary>
	/// Names are compared without regard to case, so "shop" and "SHOP" both set the Shop status,
	/// and an unknown name changes nothing. For example, SetMenuStatus("Friend", 0) forces the
	/// Friend button off until a later call passes -1 or 1.
	/// </summary>
	public static void SetMenuStatus( string name ,int nStatus )
	{
		if( String.Compare( name , "Home" , true ) == 0 )
		{
			nHomeBurronStatus = nStatus;
		}else
		if( String.Compare( name , "Corps" , true  ) == 0 )
		{
			nCorpsBurronStatus = nStatus;
		}else
		if( String.Compare( name , "Shop" , true  ) == 0 )
		{
			nShopBurronStatus = nStatus;
		}else
		if( String.Compare( name , "Search" , true  ) == 0 )
		{
			nSearchBurronStatus = nStatus;
		}else
		if( String.Compare( name , "Friend" , true  ) == 0 )
		{
			nFriendBurronStatus = nStatus;
		}else
		if( String.Compare( name , "Other" , true  ) == 0 )
		{
			nOtherBurronStatus = nStatus;
		}
		
	}

	public static bool IsHomeMenuEnabled()
    {
        // When a scene restriction is set and it is neither None nor Home, the button is off
        // unless the current scene is already Home. For example, sceneOnlyArrowed = Shop with
        // scene = Home still passes. This check comes before the override, so a forced status of 1
        // cannot turn the button on here.
        if ((GameController.Instance.sceneOnlyArrowed != GameController.GameScene.None) &&
            (GameController.Instance.sceneOnlyArrowed != GameController.GameScene.Home)  &&
            (GameController.Instance.scene != GameController.GameScene.Home)) 
		{
			return false;
		}
		if( nHomeBurronStatus != -1 )
		{
			//-1 AUTO 0 無効 1 有効
			return nHomeBurronStatus == 1 ? true : false;
		}
		// On the automatic path a running script disables the button whatever the flags say.
		if( IsRunScript() )
		{
			return false;
		}
        return GameData.Instance.scriptFlags.isSet(nScriptID_Menu_Home_Open);
    }
	/// <summary>
	/// Corps, Shop and Search fall back to script flag 12, which is also one of the two flags
	/// IsTutorialFinished needs.
	/// </summary>
	public static bool	IsCorpsMenuEnabled()
	{
		if( ( GameController.Instance.sceneOnlyArrowed != GameController.GameScene.None) &&
			( GameController.Instance.sceneOnlyArrowed != GameController.GameScene.SetupCorps )&&
			( GameController.Instance.scene != GameController.GameScene.SetupCorps )) 
		{
			return false;
		}
		if( nCorpsBurronStatus != -1 )
		{
			//-1 AUTO 0 無効 1 有効
			return nCorpsBurronStatus == 1 ? true : false;
		}
		if( IsRunScript() )
		{
			return false;
		}

        //[AddGeneralizeScript.cs]で開放される機能
		return GameData.Instance.scriptFlags.isSet( 12 );
	}

	public static bool	IsShopMenuEnabled()
	{
        if ((GameController.Instance.sceneOnlyArrowed != GameController.GameScene.None) &&
            (GameController.Instance.sceneOnlyArrowed != GameController.GameScene.Shop) &&
            (GameController.Instance.scene != GameController.GameScene.Shop))
		{
			return false;
		}
		if( nShopBurronStatus != -1 )
		{
			//-1 AUTO 0 無効 1 有効
			return nShopBurronStatus == 1 ? true : false;
		}
		if( IsRunScript() )
		{
			return false;
		}

        //[AddGeneralizeScript.cs]で開放される機能
        return GameData.Instance.scriptFlags.isSet(12);
	}

	public static bool	IsSearchMenuEnabled()
	{	
        if ((GameController.Instance.sceneOnlyArrowed != GameController.GameScene.None) &&
            (GameController.Instance.sceneOnlyArrowed != GameController.GameScene.Search) &&
            (GameController.Instance.scene != GameController.GameScene.Search)) 
		{
			return false;
		}
		if( nSearchBurronStatus != -1 )
		{
			//-1 AUTO 0 無効 1 有効
			return nSearchBurronStatus == 1 ? true : false;
		}
		if( IsRunScript() )
		{
			return false;
		}

        //[AddGeneralizeScript.cs]で開放される機能
		return GameData.Instance.scriptFlags.isSet( 12 );
	}

	public static bool	IsFriendMenuEnabled()
	{
        if ((GameController.Instance.sceneOnlyArrowed != GameController.GameScene.None) &&
            (GameController.Instance.sceneOnlyArrowed != GameController.GameScene.Friend) &&
            (GameController.Instance.scene != GameController.GameScene.Friend))
		{
			return false;
		}
		if( nFriendBurronStatus != -1 )
		{
			//-1 AUTO 0 無効 1 有効
			return nFriendBurronStatus == 1 ? true : false;
		}
		if( IsRunScript() )
		{
			return false;
		}
        return GameData.Instance.scriptFlags.isSet(nScriptID_Menu_Friend_Open);
	}

	public static bool	IsOtherMenuEnabled()
	{
        if ((GameController.Instance.sceneOnlyArrowed != GameController.GameScene.None) &&
            (GameController.Instance.sceneOnlyArrowed != GameController.GameScene.Menu) &&
            (GameController.Instance.scene != GameController.GameScene.Menu))
		{
			return false;
		}
		if( nOtherBurronStatus != -1 )
		{
			//-1 AUTO 0 無効 1 有効
			return nOtherBurronStatus == 1 ? true : false;
		}
		if( IsRunScript() )
		{
			return false;
		}
        return GameData.Instance.scriptFlags.isSet(nScriptID_Menu_Other_Open);
	}

    /// <summary>
    /// Each of the following single-flag predicates returns one script flag lookup and does not
    /// look at scene or script state.
    /// </summary>
    public static bool IsCorpsLevelupEnabled()
    {
        //[AddGeneralizeScript.cs]で開放される機能
        return GameData.Instance.scriptFlags.isSet(14);
    }

    public static bool IsCorpsSuccessionEnabled()
    {
        //[AddGeneralizeScript.cs]で開放される機能
        return GameData.Instance.scriptFlags.isSet(23);
    }
    
	public static bool	IsCorpsClassChangeEnabled()
	{
        //[AddGeneralizeScript.cs]で開放される機能
        return GameData.Instance.scriptFlags.isSet(42);
	}
	
	/// <summary>
	/// Unlike its neighbours, this reads the network configuration and not a script flag.
	/// </summary>
	public static bool	IsEnlightenEnabled()
	{
        return NetConf.IsEnlightenOpen;
	}
	
	/// <summary>
	/// Stone buying, gifts, login bonus and event dungeons all share one gate: script flags 12 and
	/// 8 must both be set.
	/// </summary>
	public static bool	IsStoneBuyEnabled()
	{
		//#-----------------ここからロジック-----------------

		//#取得：チュートリアル達成数 ０以上(チュートリアルが一度でもクリアされている)
		return IsTutorialFinished();
	}
	
    /// <summary>
    /// Credit and customize share flag 17, so they always open together.
    /// </summary>
    public static bool IsShopCreditEnabled()
    {
        //[AddGeneralizeScript.cs]で開放される機能
        return GameData.Instance.scriptFlags.isSet(17);
    }

    public static bool IsShopCustomizeEnabled()
    {
        //[AddGeneralizeScript.cs]で開放される機能
        return GameData.Instance.scriptFlags.isSet(17);
    }

	public static bool	IsShopStrengtheningEnabled()
	{
        //[AddGeneralizeScript.cs]で開放される機能
        return GameData.Instance.scriptFlags.isSet(20);
	}

	public static bool	IsGiftMenuEnabled()
	{
		//#-----------------ここからロジック-----------------

		//#取得：チュートリアル達成数 ０以上(チュートリアルが一度でもクリアされている)
		return IsTutorialFinished();
	}

    public static bool IsReplayEnabled()
    {
        //[AddGeneralizeScript.cs]で開放される機能
        return GameData.Instance.scriptFlags.isSet(21);
    }

	public static bool IsLoginBonusEnabled()
	{
		//#-----------------ここからロジック-----------------

		//#取得：チュートリアル達成数 ０以上(チュートリアルが一度でもクリアされている)
		return IsTutorialFinished();
	}

    public static bool IsSponsorEnabled()
    {
        //[AddGeneralizeScript.cs]で開放される機能
        return GameData.Instance.scriptFlags.isSet(28);
    }

	public static bool	IsEventDungeonEnabled()
	{
		//#-----------------ここからロジック-----------------

		//#取得：チュートリアル達成数 ０以上(チュートリアルが一度でもクリアされている)
		return IsTutorialFinished();
	}

    /// <summary>
    /// IsEnabled does not route here, and the check is whether normal dungeon 32 is cleared.
    /// </summary>
    public static bool IsExpeditionEnabled()
    {
        return GameData.Instance.dungeonClearFlags_Normal.IsDungeonClear(32);
    }

	public static bool	IsOverwriteWebData()
	{
		//#-----------------ここからロジック-----------------

		return IsTutorialFinished() ? true : true;
	}

	// チュートリアル系

	public static bool IsTutorialFinished()
	{
        //[AddGeneralizeScript.cs]で開放される機能
		return (GameData.Instance.scriptFlags.isSet(12) && GameData.Instance.scriptFlags.isSet(8));
	}

	// 戦争系

	public static bool IsRunScript()
	{
		// This passes straight to the script controller, and the menu predicates and
		// IsBattlePauseExitEnabled rely on it.
		return ScriptController.Instance.IsRunScript();
	}

    /// <summary>
    /// An expedition formation always returns false. Stages 1 to 9 inclusive are excluded, so stage
    /// 9 returns false, while stage 10 returns true once flag 15 is set.
    /// </summary>
    public static bool IsBattleCeremonyEnable(int nSelectedStage)
	{
        if (GameWorkData.Instance.isExpeditionFormation)
            return false;

        bool isTutorialNextBattleStage = false;

        if (1 <= nSelectedStage && nSelectedStage <= 9) {
            isTutorialNextBattleStage = true;
        }

	    return GameData.Instance.scriptFlags.isSet(15) && !isTutorialNextBattleStage;
	}

	/// <summary>
	/// This returns the Corps menu result, including its scene restriction, override and
	/// running-script checks.
	/// </summary>
	public static bool IsSetLeaderEnabled()
	{
		//#-----------------ここからロジック-----------------

		return IsCorpsMenuEnabled();
	}

	public static bool IsPlayerStatusBattle ()
	{
        // This reads the normal clear table at dungeon ID 1 through the constant declared above.
        return GameData.Instance.dungeonClearFlags_Normal.IsDungeonClear(nDungeonID_TutorialBattle0_End);
    }

	public static bool IsBattlePauseExitEnabled()
	{
		// Pause exit is allowed only while no script is running.
		return !IsRunScript();
	}

    /// <summary>
    /// A force event already in progress with a positive point total returns true at once, before
    /// any scan of the dungeon categories.
    /// </summary>
    public static bool IsForceEventEnabled()
    {
        //進行中の強制依頼のチェック
        if (GameData.Instance.forceEventData != null && GameData.Instance.forceEventData.nPoint > 0)
        {
            return true;
        }

        //強制依頼を持つダンジョンのチェック
        for (int i = 0; i < ConstData.Instance.dungeonCategory.Length; ++i)
        {
            // Null category entries are skipped, and the first category that has a force event and
            // is playable for WorldType.Auto ends the scan with true.
            ConstDungeonCategory category = ConstData.Instance.dungeonCategory[i];
            if (category != null)
            {
                if (category.isForceEvent && category.isPlayable(WorldType.Auto))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The three sources are tried in order, and any one of them is enough: a positive nShizuku
    /// count, a held reiso item, or at least one assault-event entry.
    /// </summary>
    public static bool IsAssaultEventEnabled()
	{
        //[115-] 再走・奇襲のメニューボタンの開放条件を変更します。（鹿威し or 奇襲再走を1つでも持っている or アクティブな奇襲がある）
        if (GameData.Instance.selfData.nShizuku > 0)
        {
            return true;
        }

        if (GameData.Instance.consumableData.isHaveReisoItem())
        {
            return true;
        }

        if (GameWorkData.Instance.dataAssaultEvent.arAssaultData.Length > 0)
        {
            return true;
        }
        return false;
	}

	/// <summary>
	/// The same dungeon ID indexes either the normal or the hell clear table, depending on bNormal.
	/// </summary>
	public static bool IsDungeonClear( int nDungeonID ,bool bNormal = true )
	{
		if( bNormal )
		{
			return GameData.Instance.dungeonClearFlags_Normal.IsDungeonClear( nDungeonID );
		}
		else
		{
			return GameData.Instance.dungeonClearFlags_Hell.IsDungeonClear( nDungeonID );
		}
	}

	public static bool	IsWarGodEnabled()
	{
        //#依頼取得：軍神祭依頼 １以上
		return GameData.Instance.warGodData.Count() > 0;
	}
	
	/// <summary>
	/// 武将の等級が２０以下だったら新規プレイヤーだと判断する
	/// </summary>
	/// <returns></returns>
	public static bool	IsNewPlayer()
	{
		// The bound is inclusive, so level 20 counts as a new player and level 21 does not.
		return GameData.Instance.selfData.nLevel <= 20;
	}
	
	/// <summary>
	/// 指定された武将の等級に達しているかチェック
	/// </summary>
	/// <returns></returns>
	public static bool	HasReachedPlayerRank(int rank)
	{
		// A rank below 1 is rejected outright. Otherwise the check is inclusive, so rank 5 passes
		// at level 5.
		if ( rank < 1 ) return false;
		return GameData.Instance.selfData.nLevel >= rank;
	}
	
	// 所持アイテム
	public static bool	HasConsummable(int nConsummableID)
	{
		// This answers true for any ID without looking at the inventory.
		return true;
	}
	// 所持武器
	public static bool	HasWeapon( int nWeaponID )
	{
		// A linear scan that skips null slots and returns on the first weapon whose ID matches, so
		// duplicate copies make no difference.
		EquipItemData.Weapon[] weaponArray = GameData.Instance.equipItemData.GetWeaponArray();
		foreach(EquipItemData.Weapon weapon in weaponArray){
			if ( weapon != null && weapon.nWeaponID == nWeaponID ){
				return true;
			}
		}
		return false;
	}
	
	// 所持戦国の装備
	public static bool	HasSengokuEquip( int nEquipID )
	{
		// The same scan as HasWeapon, but over the sengoku equipment array and its nSengokuEquipID
		// field.
		EquipItemData.SengokuEquip[] sengokuArray = GameData.Instance.equipItemData.GetSengokuArray();
		foreach(EquipItemData.SengokuEquip sengoki in sengokuArray){
			if ( sengoki != null && sengoki.nSengokuEquipID == nEquipID ){
				return true;
			}
		}
		return false;
	}
	
	public static bool	HasConsumable( int nConsummableID )
	{
		// This enumerates the consumable collection directly, skipping null entries, and stops at
		// the first matching nID.
		foreach( ConsumableData data in GameData.Instance.consumableData )
		{
			if( data != null && data.nID == nConsummableID )
			{
				return true;
			}
		}
		return false;
	}

}
