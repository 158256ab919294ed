/*
 * Builds the scene menu, the Back button and the title label from properties set before Start,
 * then routes menu and Back messages to objSceneRoot. The menu is set up only when sceneButtons
 * has entries; otherwise the menu object is destroyed. Each menu button that is added is passed on
 * to mainScript.OnAddButton. ChangeText slides the old title out and slides a copy carrying the
 * new text in.
 */
using UnityEngine;

// 画面遷移メニュー
public class SceneMenuRoot : MonoBehaviour
{
	// メインシーンオブジェクト
	public GameObject objSceneRoot{get;set;}

	// メニューに表示するシーンボタンのリスト
	public SceneMain_MenuItem[] sceneButtons{get;set;}

	// タイトルに表示する文字列
	public string szTitleText{get;set;}

	// 親シーンとして機能するかどうか
	public bool bParentScene{get;set;}

	// パーツ配置用インスタンス
	public SimpleSelect menuRoot=null;
	public KTUIButton	backButton=null;
	public GameObject objTitleText = null;

	// パーツ状態
	public SceneMainBase mainScript;	// アイテムのコールバック先ID"IButtonSceneID"継承スクリプト / objSceneRootでは取れなかったので追加
	/// <summary>
	/// Guards SetupMenuItem so the items are built only once.
	/// </summary>
	private bool isSetupMenuItem=false;
		// Use this for initialization
	void Start ()
	{
		if(sceneButtons!=null && sceneButtons.Length>0)
		{
			// Selections and cancels are delivered to objSceneRoot under these method names.
			menuRoot.methodSelected="OnSelectSceneMenu";
			menuRoot.methodCanceled="OnCancelSceneMenu";

			SetupMenuItem();
			
			menuRoot.objectReciever=objSceneRoot;
			menuRoot.isAutoFinish=false;
		}
		else
		{
			// With no buttons, the menu object is destroyed and the field is set to null, so later
			// code must not use menuRoot.
			Destroy(menuRoot.gameObject);
			menuRoot=null;
		}
		// 親シーン時Back削除
		if(bParentScene)
		{
			// A parent scene has no Back button. In any other scene backButton must be assigned,
			// because its messages go to objSceneRoot.
			var objBack=gameObject.FindFromNameInChild("Back");
			if(objBack!=null)
			{
				Destroy(objBack);
			}
		}
		else
		{
			backButton.messageReciever=objSceneRoot;
		}
		objTitleText.ChangeText(szTitleText);
	}
	

	public void SetupMenuItem()
	{
		if(!isSetupMenuItem)
		{
			int i;
			int nIndexLimit = 0;
			// Counts the entries with a non-empty buttonName and creates that many items, filling
			// them from index 0 onward. Each item gets OnAddItem as its callback.
			for(i = 0; i < sceneButtons.Length; ++i)
			{
				if(sceneButtons[i].buttonName != string.Empty)
				{
					nIndexLimit++;
				}
			}
			SimpleSelect.Item[] items=new SimpleSelect.Item[nIndexLimit ];
			for(i = 0;i < nIndexLimit;i++)
			{
				items[i]=new SimpleSelect.Item(
					sceneButtons[i].buttonName ,sceneButtons[i].buttonString ,
					sceneButtons[i].progressCondition ,
					sceneButtons[i].isHideIfDisable,
					OnAddItem
				);
			}
			
			menuRoot.SetItems(items);

			isSetupMenuItem=true;
		}
	}
	
	// タイトル文字変更
	public void ChangeText( string text )
	{
		// 過去文字を次位置にずらす
		var nextText=GameObject.Instantiate(objTitleText) as GameObject;
		var sbNext=objTitleText.GetComponent<HomeOverlayUI_Slide>();
		if(sbNext==null)
		{
			sbNext=objTitleText.AddComponent<HomeOverlayUI_Slide>();
		}
		sbNext.SetAnime(HomeOverlayUI_Slide.Anime.CloseNext);

		// 位置反映
		var pos=nextText.transform.localPosition;
		// localPosition is read before reparenting and written back afterwards, because assigning
		// transform.parent keeps the world position instead.
		nextText.transform.parent=objTitleText.transform.parent;
		nextText.transform.localPosition=pos;

		// 最新文字を入力し、中央にスクロールさせる
		nextText.ChangeText(text);
		sbNext=nextText.GetComponent<HomeOverlayUI_Slide>();
		if(sbNext==null)
		{
			sbNext=nextText.AddComponent<HomeOverlayUI_Slide>();
		}
		sbNext.SetAnime(HomeOverlayUI_Slide.Anime.OpenNext);
	}

	private void OnAddItem(GameObject obj,SimpleSelect.Item item)
	{
		// メインシーンのコールバックを実行
		if(mainScript!=null)
		{
			// Passes the item's ID and the created button to the main scene; nothing happens when
			// mainScript is not set.
			mainScript.OnAddButton(item.m_szID,obj);
		}
	}
}
