/*
 * Sets up the shared parts of a scene camera: the background chosen by backOverlay and, when a
 * title is given, a scene menu built from a prefab. The menu receives this scene's buttons, title
 * and parent-scene flag, is parented under GetParentObject, and its list viewport camera gets a
 * depth one above this camera. Menu selections come back through OnSelectSceneMenu and are resent
 * to this object as OnPushButton with the item's ID. Helpers attach notice badges to buttons and
 * map button names to indices through a cache that is checked before each use.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneMainBase : CameraBase {

    public enum BackOverlay
    {
        Map,
        SimpleColor,
        Sprite,
        Map_UI,
    }

    //背景
    public bool useBackOverlay = true;
    /// <summary>
    /// Used as the camera clear colour for SimpleColor and as the tint of the wall sprite for
    /// Sprite.
    /// </summary>
    public Color colorBack = new Color(0.145f, 0.188f, 0.267f);

    public string sceneTitle;
	public SceneMain_MenuItem[] sceneButtons;

	public bool bParentScene;

    public BackOverlay backOverlay;
    public Sprite spriteBack;

	/// <summary>
	/// Added to the menu root's local y after it has been parented.
	/// </summary>
	public float fYOffSet = 0;

    protected GameObject objBackOverlay;
    protected GameObject objSceneMenuRoot;
    protected SceneMenuRoot sceneMenuRoot;

    /// <summary>
    /// Name-to-index cache filled by GetSceneButtonIndexFromButtonName; each entry is verified
    /// before use, so a stale entry only causes a rescan.
    /// </summary>
    private Dictionary<string, int> m_cache_dic_scene_button_name_index = new Dictionary<string, int>();

    // Use this for initialization
    protected override void OnAwake()
    {
        base.OnAwake();

        if(useBackOverlay == true)
        {
            switch(backOverlay)
            {
                case BackOverlay.Map:
                case BackOverlay.Map_UI:
                    //店のマップを表示する
                    if (GameController.Instance != null) {
                        GameController.Instance.SetMapActive();
                        // Map_UI shows the map at full white, while plain Map dims it to 0.75
                        // grey.
                        GameController.Instance.SetMapColor(backOverlay != BackOverlay.Map_UI ? new Color(0.75f, 0.75f, 0.75f) : new Color(1f, 1f, 1f));
                    }
                break;

                case BackOverlay.SimpleColor:
                    if(this.GetComponent<Camera>() != null)
                    {
                        this.GetComponent<Camera>().backgroundColor = colorBack;
                    }
                break;

                case BackOverlay.Sprite:
                    GameObject objWall = GetParentObject().CreateChildObject("Wall");
                    objWall.transform.localPosition = new Vector3(0, 0, 990f);
                    SpriteRenderer spriteRenderer = objWall.AddSpriteRenderer();
                    spriteRenderer.sprite = spriteBack;
                    spriteRenderer.color = colorBack;
                break;
            }
        }
        
        //---------------------------
        //  シーンのメニューオブジェクトを作成する
        if( sceneTitle != string.Empty )
        {
            GameObject prefab = SpriteCorrecter.GetPrefab( SpriteCorrecter.Prefab.SceneMenuRoot );
            if ( prefab != null )
            {
                objSceneMenuRoot = (GameObject)Instantiate(prefab);
                if(objSceneMenuRoot != null)
                {
                    sceneMenuRoot = objSceneMenuRoot.GetComponent<SceneMenuRoot>();
                    sceneMenuRoot.mainScript = this;
                    objSceneMenuRoot.transform.parent = GetParentObject().transform;
                    // Applied after parenting, so the offset is relative to the new parent.
                    objSceneMenuRoot.transform.localPosition += new Vector3( 0, fYOffSet, 0 );
					//	解像度アスペクト補正
					KTUIAspectCorrect correct = objSceneMenuRoot.AddComponent<KTUIAspectCorrect>();
					correct.correctY = 1;
                    //	設定
                    sceneMenuRoot.objSceneRoot = this.gameObject;
                    sceneMenuRoot.sceneButtons = sceneButtons;
                    if( sceneTitle == "(null)" )
                    {
                        sceneMenuRoot.szTitleText = string.Empty;
                    }
                    else
                    {
                        sceneMenuRoot.szTitleText = sceneTitle;
                    }
					//	ホームキーで親シーンに戻す
					sceneMenuRoot.bParentScene = bParentScene;

                    objSceneMenuRoot.transform.parent = GetParentObject().transform;
                    //	メニューの表示生成
                    sceneMenuRoot.SetupMenuItem();
                    //	リストのカメラの深度調整	2013.07.12
                    if( this.GetComponent<Camera>() != null )
                    {
                        if( sceneMenuRoot.menuRoot.listUI.objectViewport != null )
                        {
                            if( sceneMenuRoot.menuRoot.listUI.objectViewport.GetComponent<Camera>() != null )
                            {
                                // A higher depth makes Unity render the menu list after this
                                // camera, so the list appears on top.
                                sceneMenuRoot.menuRoot.listUI.objectViewport.GetComponent<Camera>().depth = this.GetComponent<Camera>().depth + 1f;
                            }
                        }
                    }
                }
            }
        }
    }
	protected void ChangeTitle( string title )
	{
		sceneTitle = title;
		// Before the menu exists only sceneTitle changes; afterwards both the stored title and the
		// visible title text object are updated.
		if( sceneMenuRoot != null )
		{
			sceneMenuRoot.szTitleText = sceneTitle;
			objSceneMenuRoot.GetComponent<SceneMenuRoot>().objTitleText.ChangeText( sceneMenuRoot.szTitleText );
		}
	}

    protected override void OnStart()
    {
        base.OnStart();
        // Re-enables key input that was disabled for the scene switch.
        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
    }
	
	public void OnSelectSceneMenu( SelectDlgBase<SimpleSelectItem, SimpleSelect.Item>.Result param )
	{
		// DontRequireReceiver lets scenes without an OnPushButton handler ignore menu presses.
		gameObject.SendMessage( "OnPushButton", param.item.m_szID, SendMessageOptions.DontRequireReceiver);
    }

	/// <summary>
	/// Subclasses can override this to place the wall and the menu under another object.
	/// </summary>
	protected virtual GameObject GetParentObject()
    {
        return gameObject;
    }
	
	//	----------------------------------------------------------------
	//	PageTitleへの生成メッセージ
	//	PageTitleへ転送
	public virtual void OnAddButton( string name, GameObject obj )
	{
	}

	/// <summary>
	/// S初期状態の"N"のNotice表示を生成してbuttonの子オブジェクトに設定
	/// </summary>
	protected void AddButtonNotice( GameObject obj )
	{            
		// Both badge helpers instantiate the same prefab at the same offset on the button; they
		// differ only by name and by whether the child Text is set.
		GameObject objNotice = ((GameObject)Instantiate(SpriteCorrecter.GetPrefab( SpriteCorrecter.Prefab.NoticeObject ))) as GameObject;
		objNotice.name = "Notice";				//	オブジェクト名を変更
		//	引数のobj(ボタン)の子にする
        objNotice.ToChildObject(obj);
		objNotice.transform.localPosition = new Vector3( 2.4f, 0.28f, -1 );
	}

	/// <summary>
	/// 引数に指定したobjの子に引数に指定したnumをセット
	/// </summary>
	protected void AddButtonNum( GameObject obj, int nNum )
	{
		GameObject objNotice = ((GameObject)Instantiate( SpriteCorrecter.GetPrefab( SpriteCorrecter.Prefab.NoticeObject ) )) as GameObject;
		objNotice.name = "Num";				//	オブジェクト名を変更

		GameObject objText = objNotice.FindFromNameInChild( "Text", int.MaxValue );	//	名前でオブジェクトを検索 (子オブジェクト)
		if ( objText )
		{
            // The number string is passed through localization like any other text.
            objText.ChangeText(StringExtension.Localize( nNum.ToString() ));
		}

		//	引数のobj(ボタン)の子にする
        objNotice.ToChildObject(obj);
        objNotice.transform.localPosition = new Vector3(2.4f, 0.28f, -1);
	}

	/// <summary>
	/// 指定されたボタンのインデックスを取得する.
	/// </summary>
	/// <returns>ボタンのインデックス.</returns>
	/// <param name="sButtonName">ボタンの名称.</param>
	protected int GetSceneButtonIndexFromButtonName(string sButtonName)
	{
		int nResult = -1;
        // The cached index is used only if it is in range and the button there still has this
        // name; otherwise the full scan below rebuilds the cache.
        if (m_cache_dic_scene_button_name_index.TryGetValue(sButtonName, out nResult) && nResult >= 0 && nResult < sceneButtons.Length && sceneButtons[nResult] != null && sceneButtons[nResult].buttonName == sButtonName) {
            return nResult;
        }
        else {
            nResult = -1;
        }

		for (int nIndex = 0; nIndex < sceneButtons.Length; ++nIndex) {
            if (sceneButtons[nIndex] == null) {
                continue;
            }
			// Every non-null button is recached during the scan. With duplicate names the last
			// index wins in both the cache and the result, so names A, B, A give 2 for A.
			m_cache_dic_scene_button_name_index[sceneButtons[nIndex].buttonName] = nIndex;
			if (sceneButtons[nIndex].buttonName == sButtonName) {
				nResult = nIndex;
			}
		}
		// Returns -1 when no button has the name.
		return nResult;
	}
}
