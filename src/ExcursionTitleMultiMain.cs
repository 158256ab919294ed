/*
 * Multi-page title scene in which each tab button shows its matching page. OnStart re-enables the
 * input that was blocked for the scene switch and opens page nCurrentPage through ChangeTab.
 */
using System;
using UnityEngine;

// タイトル画面（複数ページタイプ）
public class ExcursionTitleMultiMain : SceneMainBase
{
	// ページ
	public KTUIButton[] tabs;
	public GameObject[] pages;
	
	protected int			nCurrentPage		 =0;
	protected float			fPageWidth;

	protected override void OnStart ()
	{
		base.OnStart ();
		
		// 操作禁止を解除しておく
		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );

		this.ChangeTab(nCurrentPage);

		fPageWidth=CameraMain.Instance.wxScreen*0.01f;

	}

	protected override void	OnUpdate()
	{
		base.OnUpdate();
	}

	public virtual void		RefreshList()
	{
	}

	// ボタン処理
	public void OnPushButton(string name)
	{
		if(name=="Back")
		{
			GameController.Instance.SceneReply_GoExcursionSubject();
		}

		if(name.Contains("Tab_"))
		{
			// Tab buttons are matched by object name, and the tab's index also selects the page,
			// so pages must be in the same order as tabs.
			for(int i=0;i<tabs.Length;i++)
			{
				if(tabs[i].name==name)
				{ 
					ChangePage(i); 
				}
			}
		}
	}

	// ページの切り替え
	public void	ChangePage(int nPage)
	{
		this.nCurrentPage=nPage;

		this.ChangeTab(nPage);
	}

	////////////////////////////////////////////////////////////
	// TabView
	public void	ChangeTab(int nPage)
	{
		nCurrentPage=nPage;
		// Only the selected tab is on, disabled and dark, with its page active; every other tab
		// can be pressed and its page is hidden. pages needs at least tabs.Length entries.
		for(int i=0;i<tabs.Length;i++)
		{
			// 選択ページ
			if(i==nPage)
			{ 
				tabs[i].on		=true;
				tabs[i].enable	=false;	
				tabs[i].textObject.SetObjectColor(GameColor.Dark);
				pages[i].SetActive(true);
			}
			// それ以外
			else
			{
				tabs[i].on		=false;
				tabs[i].enable	=true;	
				tabs[i].textObject.SetObjectColor(GameColor.FixText);
				pages[i].SetActive(false);
			}
		}
	}
}
