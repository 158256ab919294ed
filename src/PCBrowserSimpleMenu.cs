/*
 * A selection dialog built on SelectDlgBase whose items come from the array passed to Set,
 * supplying the count, each item and its enabled flag through these overrides. The constructor
 * renames the selected and canceled notifications to OnSelectMenu and OnCancelMenu.
 */
using UnityEngine;

public class PCBrowserSimpleMenu : SelectDlgBase<PCBrowserSimpleMenuItem, PCBrowserSimpleMenuItem.ListData>
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public PCBrowserSimpleMenu()
		: base()
	{
		// 通知するメソッドを変更
		this.methodSelected = "OnSelectMenu";
		this.methodCanceled = "OnCancelMenu";
	}


	/// <summary>
	/// Stores the caller's array itself; with params, calling Set() with no arguments gives an
	/// empty menu.
	/// </summary>
	public void Set( params PCBrowserSimpleMenuItem.ListData[] _menus)
	{
		menus = _menus;
	}
	private PCBrowserSimpleMenuItem.ListData [] menus;

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();
	}

	protected override int GetItemNum()
	{
		// Before any Set call there are zero items.
		if( menus==null )
		{
			return 0;
		}
		return menus.Length;
	}

	protected override PCBrowserSimpleMenuItem.ListData GetItemData(int nID)
	{
		// A negative or out-of-range ID, or a missing array, gives null instead of throwing.
		if( menus!=null && nID>=0 && nID<menus.Length)
		{
			return menus[nID];
		}
		return null;
	}

	// 選択不可ならnullを返す
	protected override bool isEnabled( PCBrowserSimpleMenuItem.ListData item, out string text )
	{
		// text is always null here, and whether the item is enabled follows item.isEnable alone.
		text = null;
		return item.isEnable;
	}
}
