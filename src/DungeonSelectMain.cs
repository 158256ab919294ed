/*
 * Drives the dungeon selection screen as a small state machine. DungeonSelectMain owns the current
 * step and, on each state change, closes the previous list window and instantiates a
 * DungeonCategorySelectMain window set up with the mode and the category and stage chosen so far.
 * That window builds sorted list buttons whose names carry an id, and turns presses back into
 * SendMessage calls ("OnSelectCategory", "OnSelectStage" or a cancel) on the screen that created
 * it. The screen stores each selection and advances, steps back on cancel, and finally copies the
 * selection into GameWorkData before handing control to the GameController.
 */
using System;
using System.Collections;
using UnityEngine;

public class DungeonCategorySelectMain : ExMonoBehaviour
{
	//--------------------------------------------------

	public enum Mode
	{
		None = -1,
		CategorySelect,
		StageSelect,
		DifficultySelect,
		EventDungeonSelect,
	}
	/// <summary>
	/// Target of every SendMessage in OnPushButton; CreateSelectUI assigns it right after
	/// instantiating the window.
	/// </summary>
	public GameObject objMessageReciever { get; set; }
	public Mode mode { get; set; }
	public int nCategory { get; set; }
	public int nStage { get; set; }

	//--------------------------------------------------

	public KTUIListBox UI_List;
	public GameObject objListUIButton;
	public GameObject objTitleText;
	public GameObject objRewardTitle;
	public GameObject objReward;

	ArrayList addItemList = new ArrayList();

	//sortID は小さいものから出現する。sortID が同じものはidが小さいものから
	class AddItemListItems : System.IComparable
	{
		public int		nID;
		public int 		nSortID;
		public string	szText;

		public AddItemListItems( int id , string text , int sortID )
		{
			nID    = id;
			szText = text;
			nSortID = sortID;
		}
		
		/// <summary>
		/// For example (id 7, sort 1), (id 3, sort 2), (id 2, sort 1) end up as ids 2, 7, 3;
		/// against anything that is not an AddItemListItems this returns 1, so this item sorts
		/// after it.
		/// </summary>
		public int CompareTo(object obj)
		{
			AddItemListItems id = obj as AddItemListItems;
			if( id != null )
			{
				if( nSortID == id.nSortID )
				{
					return nID - id.nID;
				}
				else
				{
					return nSortID - id.nSortID;
				}
			}
			return 1;
		}
	}

	//--------------------------------------------------

	//--------------------------------------------------

	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_HelpMessage();
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		
		// Only CategorySelect and EventDungeonSelect fill the list here; the other modes add no
		// buttons.
		switch( mode )
		{
		case Mode.CategorySelect:		Start_CategorySelect();		break;
		case Mode.StageSelect:			break;
		case Mode.DifficultySelect:		break;
		case Mode.EventDungeonSelect:	Start_EventDungeonSelect();	break;
		}
	}

	void AddListButton( int id , string buttonText , int sortID )
	{
		addItemList.Add( new AddItemListItems( id , buttonText , sortID ) );
	}

	/// <summary>
	/// Sorts the collected entries, then instantiates one button per entry in that order and
	/// appends it to the list box; each button is named "&lt;buttonName&gt;_&lt;id&gt;" and reports
	/// presses to this object, which is the form OnPushButton takes apart with SplitName.
	/// </summary>
	void FinishAdd( string buttonName )
	{
		addItemList.Sort();

		for( int i = 0 ; i < addItemList.Count ; i++ )
		{
			AddItemListItems addItems  = addItemList[i] as AddItemListItems;
			GameObject objItem = (GameObject)Instantiate( objListUIButton , new Vector3( 0f , 0f , 0f ) , Quaternion.identity );
			objItem.name = buttonName + "_" + addItems.nID;
			KTUIButton uiButton = objItem.GetComponent<KTUIButton>();
			if( uiButton )
			{
				uiButton.SetButtonText( addItems.szText );
				uiButton.messageReciever = gameObject;
			}
			UI_List.AddListItem( objItem );
		}
	}

	protected void Start_CategorySelect()
	{
        // Walks the category table from the last index down; the walk order does not matter
        // because every entry gets sort id 0 and FinishAdd then orders them by id. Only non-null
        // categories that pass isValid and isPlayable for WorldType.Auto get a button.
        int length = ConstData.Instance.dungeonCategory.Length;
		while( length-- > 0 )
		{
            ConstDungeonCategory c = ConstData.Instance.dungeonCategory[length];
			if( c != null && c.isValid() && c.isPlayable( WorldType.Auto ) )
			{
				AddListButton( c.id , c.name , 0 );
			}
		}
		
		FinishAdd( "Category" );
	}

	protected void Start_EventDungeonSelect()
	{
		if( objTitleText != null ) objTitleText.ChangeText( "イベント".Localize() );

		// Event dungeons keep their own nSortID, so their list order follows that value first and
		// the event id second.
		EventDungeonData eventDungeon = GameWorkData.Instance.eventDungeon;

		for( int i = 0 ; i < eventDungeon.dungeons.Length ; i++ )
		{
			if( eventDungeon.dungeons[i] != null && eventDungeon.dungeons[i].isValid() )
			{
				AddListButton( eventDungeon.dungeons[i].nEventID ,  eventDungeon.dungeons[i].name , eventDungeon.dungeons[i].nSortID);
			}
		}

		FinishAdd( "Event" );
	}
	
	//--------------------------------------------------
	
	public void OnPushButton( string name )
	{	
		// Part 0 of the button name picks the message and part 1 is passed as the id; "Back" is
		// forwarded as "CancelDungeonSelect" so the screen treats it as one step back.
		if( name.SplitName(0) == "Category" )
		{
			objMessageReciever.SendMessage( "OnSelectCategory" , name.SplitNameInt(1) );
		}
		else
		if( name.SplitName(0) == "Stage" )
		{
			objMessageReciever.SendMessage( "OnSelectStage" , name.SplitNameInt(1) );
		}
		else
		if( name == "Back" )
		{
			objMessageReciever.SendMessage( "OnPushButton" , "CancelDungeonSelect" );
		}
	}

	//--------------------------------------------------
	public override string GetHelpMessage()
	{
		return "出撃するダンジョンを選択してください。".Localize();
	}

}

public class DungeonSelectMain : CameraBase
{
	public enum State
	{
		None = 0,
		CategorySelect,
		StageSelect,
		DifficultySelect,
		Finish,
	}
	
	//--------------------------------------------------
	//
	public GameObject objectCategorySelect;
	public GameObject objectTitle;

	//--------------------------------------------------
	//
	State state = State.None;

	/// <summary>
	/// The open list window; ChangeState closes it before creating the next one, so at most one is
	/// open.
	/// </summary>
	GameObject objRootSelect = null;

	/// <summary>
	/// -1 until a category or stage is picked; CreateSelectUI copies these into each new window.
	/// </summary>
	int nSelectedCategory = -1;
	int nSelectedStage = -1;
	
	//--------------------------------------------------

	protected override void OnStart()
	{
		base.OnStart();

		ChangeState( State.CategorySelect );

		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );

		SoundManager.Instance.PlayBGM( BGM_PACK_ID.Home , float.MinValue );
	}
	
	/// <summary>
	/// The fields are set after Instantiate and before Open; OnStart of the window reads mode to
	/// decide which list to build, so they must be in place before it runs.
	/// </summary>
	GameObject CreateSelectUI( DungeonCategorySelectMain.Mode mode )
	{
		GameObject obj = (GameObject)Instantiate( objectCategorySelect );
		obj.transform.parent = transform;
		DungeonCategorySelectMain categorySelectMain = obj.GetComponent<DungeonCategorySelectMain>();
		categorySelectMain.objMessageReciever = gameObject;
		categorySelectMain.mode = mode;
		categorySelectMain.nCategory = nSelectedCategory;
		categorySelectMain.nStage    = nSelectedStage;

		// Gives each mode its own viewport layer, offset from UI_CategorySelect by the enum value:
		// CategorySelect uses the base layer, StageSelect base + 1, DifficultySelect base + 2.
		categorySelectMain.UI_List.ChangeViewportLayerID( LayerID.UI_CategorySelect + (int)mode );

		obj.Open();

		return obj;
	}

	
	//--------------------------------------------------
	public void ChangeState( State s )
	{
		// Requesting the current state does nothing, so the open window is not rebuilt; None and
		// Finish only close the previous window.
		if( state != s )
		{
			if( objRootSelect != null )
			{
				objRootSelect.Close();
				objRootSelect = null;
			}
			
			state = s;
			
			switch( state )
			{
			case State.CategorySelect:
				objectTitle.ChangeText( "出撃する魔境を\n選択してください".Localize() );
				objRootSelect = CreateSelectUI( DungeonCategorySelectMain.Mode.CategorySelect );
				break;
			
			case State.StageSelect:
				objectTitle.ChangeText( "魔境のエリアを\n選択してください".Localize() );
				objRootSelect = CreateSelectUI( DungeonCategorySelectMain.Mode.StageSelect );
				break;

			case State.DifficultySelect:
				objectTitle.ChangeText( "魔境の難易度を\n選択してください".Localize() );
				objRootSelect = CreateSelectUI( DungeonCategorySelectMain.Mode.DifficultySelect );
				break;

			}
		}
	}

    //--------------------------------------------------
    
    public void OnPushButton( string name )
	{	
		// "Back" comes from this screen's own button and "CancelDungeonSelect" from the list
		// window; both step back one state, and from CategorySelect they leave through the
		// GameController. Other states ignore them.
		if( name == "Back" || name == "CancelDungeonSelect" )
		{
			switch( state )
			{
			case State.CategorySelect:	GameController.Instance.SceneReply_DungeonSelect_CancelSelectDungeon();	break;
			case State.StageSelect:		ChangeState( State.CategorySelect );									break;
			case State.DifficultySelect:ChangeState( State.StageSelect );										break;
			}
		}
	}

	/// <summary>
	/// Stores the category id sent by a list button and advances, which opens a StageSelect window
	/// carrying this id in nCategory.
	/// </summary>
	public void OnSelectCategory( int nCategory )
	{
		nSelectedCategory = nCategory;
		ChangeState( State.StageSelect );
	}

	public void OnSelectStage( int nStage )
	{
	}

	/// <summary>
	/// Copies the selection into GameWorkData before the scene reply so the next scene can read it.
	/// </summary>
	public void OnDungeonSelect()
	{
		GameWorkData.Instance.nSelectedCategory = nSelectedCategory;
		GameWorkData.Instance.nSelectedStage    = nSelectedStage;
		GameController.Instance.SceneReply_BattleGroupSelectMain();
	}
}
