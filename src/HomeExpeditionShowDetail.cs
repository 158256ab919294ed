/*
 * Detail window showing an expedition's block, dungeon name and reserved rule name. Set stores the
 * data and refreshes the texts. The Back button closes the window once and sets isClosed, which
 * HomeExpeditionSelect.ShowDetail polls to end its wait.
 */
using UnityEngine;

public class HomeExpeditionShowDetail : KTUIWindowBase
{
	private ExpeditionDataOne	data;
	public bool				isClosed { get; set; } // 戻るボタンを押せるかどうかを管理
	public GameObject		objTextBlock = null;
	public GameObject		objTextName = null;
	public GameObject		objTextRule = null;


	public HomeExpeditionShowDetail()
	{
		this.isClosed = false;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}
	
	public void Set(ExpeditionDataOne d)
	{
		data = d;
		// Refresh dereferences data, so Set must run before any direct call to Refresh.
		Refresh();
	}
	public void Refresh()
	{
		objTextBlock.ChangeText( "ブロック".Localize() + data.szBlock );
		ConstExpeditionDungeon		dungeon = ConstData.Instance.expeditionDungeon[data.nDungeonID];
		if ( dungeon != null )	
			objTextName.ChangeText( dungeon.name );
		
		string		szRule = string.Empty;
		// A rule ID of 0 or less, or an unknown rule, leaves the rule text empty.
		if ( data.nReservedSpecialDungeonRule > 0 )
		{
			ConstExpeditionSpecialDungeonRule	rule = ConstData.Instance.expeditionSpecialDungeonRule[data.nReservedSpecialDungeonRule];
			if ( rule != null )
				szRule = rule.name;
		}
		
		objTextRule.ChangeText( szRule );
	}
	public void OnPushButton(string name)
	{
		// After the first Back press, every later press is ignored.
		if (!isClosed)
		{
			if (name == "Back")
			{
				this.gameObject.Close();
				this.isClosed = true;
			}
		}
	}
}
