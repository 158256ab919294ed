/*
 * Generic list dialog built on SelectDlgBase, plus a Blocked helper that lets a coroutine open the
 * dialog and wait for the answer. Blocked.Select opens the dialog through KTUIRoot, registers
 * itself as resultReciever and yields each frame until OnSelected or OnCanceled sets isSelect.
 * After that, isDecide and nSelectedID hold the outcome. Items may carry a progress condition that
 * greys them out or hides them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleSelect : SelectDlgBase<SimpleSelectItem,SimpleSelect.Item>
{
	public class Item
	{
		public int		m_nID;
		public string	m_szID;
		public string	m_szText;
		public ProgressManager.Condition progressCondition;
		public bool m_isHideIfDisable;
		public OnAddItemCallback m_onAddItem;

		/// <summary>
		/// Numeric-ID item; m_szID is left empty.
		/// </summary>
		public Item( int nID , string text , ProgressManager.Condition condition = ProgressManager.Condition.None , bool isHideIfDisable = false , OnAddItemCallback onAddItem = null )
		{
			m_nID			= nID;
			m_szID			= string.Empty;
			m_szText		= text;
			this.progressCondition = condition;
			m_isHideIfDisable = isHideIfDisable;
			this.m_onAddItem = onAddItem;
		}
		
		/// <summary>
		/// String-ID item; m_nID is set to int.MinValue, so selecting this item reports that value
		/// as nSelectedID.
		/// </summary>
		public Item( string szID , string text , ProgressManager.Condition condition = ProgressManager.Condition.None , bool isHideIfDisable = false , OnAddItemCallback onAddItem = null )
		{
			m_nID			= int.MinValue;
			m_szID			= szID;
			m_szText		= text;
			this.progressCondition = condition;
			m_isHideIfDisable = isHideIfDisable;
			this.m_onAddItem = onAddItem;
		}
	}

	public delegate void OnAddItemCallback( GameObject objItem , Item item );

	public class Blocked
	{
		public bool	isDecide = false;
		/// <summary>
		/// Select polls this flag once per frame. It is set true on both decide and cancel, so
		/// isDecide is what tells the two apart.
		/// </summary>
		public volatile bool	isSelect = false;
		/// <summary>
		/// Stays -1 unless an item was decided.
		/// </summary>
		public int	nSelectedID = -1;
		
		public Blocked()
		{
			isSelect			= false;
			isDecide			= false;
			nSelectedID			= -1;
		}
		
		public IEnumerator Select( params Item[] items )
		{
			isSelect	= false;
			SimpleSelect	script = (SimpleSelect)KTUIRoot.SimpleSelect(null, items);
			script.resultReciever = this;
			
			while( isSelect == false )
			{
				yield return null;
			}
		}
	}
	
	private Item[] listItems = null;
	private GameObject objPartsRoot = null;
	
	public bool isOpenAnime = true;

	public SimpleSelect()
	{
		methodSelected = "OnSelectList";
		methodCanceled = "OnCancelSelectList";
		resultReciever = null;
	}
	
	public Blocked	resultReciever{ get; set; }
	
	public void SetItems( Item[] items ) { listItems = items; }
	
	protected override void OnAwake()
	{
		base.OnAwake();
		
		objPartsRoot = gameObject.FindFromNameInChild("PartsRoot");
		objPartsRoot.SetLayerChildAll(gameObject, 0);
	}
	
	protected override int GetItemNum()
	{
		if ( listItems != null )
		{
			return listItems.Length;
		}
		return 0;
	}
	
	protected override Item GetItemData( int nID)
	{
		if ( listItems != null )
		{
			// An item flagged hide-if-disabled whose condition is not met returns null in place of
			// the item.
			if(this.listItems[nID].m_isHideIfDisable && !ProgressManager.IsEnabled(this.listItems[nID].progressCondition))
			{
				return null;
			}

			return listItems[nID];
		}
		return null;
	}
	
	protected override bool isEnabled( Item item , out string text )
	{
		text = null;
		// An item with no condition is always enabled; otherwise ProgressManager decides. No
		// explanatory text is supplied.
		return item.progressCondition == ProgressManager.Condition.None || ProgressManager.IsEnabled(item.progressCondition);
	}

	protected override void OnStart()
	{
		base.OnStart();
		
		if ( isOpenAnime == true )
		{
			objPartsRoot.Open().isEnabledRenderer = false;
		}
	}
	
	protected override void OnCanceled()
	{
		// 選択リザルト送信
		if ( resultReciever != null )
		{
			// Marks the wait as finished with no decision, which lets the polling coroutine
			// resume.
			resultReciever.isSelect = true;
			resultReciever.isDecide = false;
		}
		base.OnCanceled();
	}
	
	protected override bool OnSelected( SelectDlgBase<SimpleSelectItem,Item>.Result result )
	{
		// 選択リザルト送信
		if ( resultReciever != null )
		{
			resultReciever.isSelect = true;
			resultReciever.isDecide = true;
			// Only the numeric ID is reported, so callers that use string-ID items receive
			// int.MinValue here.
			resultReciever.nSelectedID = result.item.m_nID;
		}
		return base.OnSelected(result);
	}

	protected override void OnAddItem_Add(GameObject objItem, SimpleSelectItem script)
	{
		// The per-item hook lets the caller adjust each created item object after it is added.
		if(script.itemData.m_onAddItem != null)
		{
			script.itemData.m_onAddItem(objItem, script.itemData);
		}
	}
}
