/*
 * Drives the battle pause screen. On awake it moves the inherited background and menu objects onto
 * the default layer, then creates the option page under its root and puts it into battle mode. On
 * start, and on any frame where the shared game data's stage number differs from the cached one,
 * it rewrites the child named BattleNum with a label. That label is a replay stage name, an
 * assault floor label or a battle count label. UpdateAssaultParam forwards to the option page
 * created in OnAwake.
 */
using UnityEngine;

public class BattlePauseMain : SceneMainBase
{
    //オブジェクト
    public  GameObject      prefabOption;               //オプションページ
    public  GameObject      objOptionRoot;              //オプションページの親

    private GameObject      objPageOption;              //オプションページ
	//	Battle表示用
	private int				nBattleStage = -1;			//	現在のBattleステージ番号

    // Use this for initialization
	protected override void OnAwake() 
	{
        // Must run first: the base class creates objSceneMenuRoot, which the layer change below
        // needs, and the null checks skip objects that were not created.
        base.OnAwake();

        if(objBackOverlay != null)
        {
            GameObjectExtension.SetLayerChildAll(objBackOverlay, gameObject, (int)LayerID.Default);
        }
        if(objSceneMenuRoot != null)
        {
            GameObjectExtension.SetLayerChildAll(objSceneMenuRoot, gameObject, (int)LayerID.Default);
        }

        //オプションページ作成
        objPageOption = (GameObject)Instantiate(prefabOption);
        objPageOption.ToChildObject(objOptionRoot);
        // Reset after parenting so the page sits at the origin of objOptionRoot.
        objPageOption.transform.localPosition = Vector3.zero;
        //スクリプトの取得
        PageOption scriptPageOption = objPageOption.GetComponent<PageOption>();
        if(scriptPageOption != null)
        {
            scriptPageOption.SetForBattle();
        }
    }

	//	----------------------------------------------------------------
	protected override void OnStart()
	{
		base.OnStart();
		UpdateInfo();
	}
	
	//	----------------------------------------------------------------
	protected override void OnUpdate()
	{
		base.OnUpdate();
		// Polled every frame because the stage index lives in shared game data and can change
		// while this screen exists.
		if( nBattleStage != GameWorkData.Instance.stage.stage )
		{
			UpdateInfo();
		}
	}
	
	//	----------------------------------------------------------------
	/// <summary>
	/// Batteステージ表示を更新
	/// </summary>
	private void UpdateInfo()
	{
		//	ステージ情報更新
		nBattleStage = GameWorkData.Instance.stage.stage;
		//	表示
		GameObject objBattleNum = gameObject.FindFromNameInChild( "BattleNum", int.MaxValue );	//	名前でオブジェクトを検索 (子オブジェクト)

		if( objBattleNum != null )
		{
			// A non-empty replay stage name takes precedence over both computed labels.
			if (BattleData.Instance.isPlayingReplay && BattleData.Instance.replayStageName != string.Empty)
			{
				objBattleNum.ChangeText(BattleData.Instance.replayStageName);
			}
			else
			{
				// Floor is the shown battle number plus the dungeon's start floor, clamped at
				// battleNum. For example, stage index 2 with battleNum 5 and nStartFloor 10 gives
				// 3 + 10, shown as Floor013 by D3, and index 7 clamps to 5 + 10 = 15.
				if( GameWorkData.Instance.stage.assaultEvent )
				{
					//	表示
					objBattleNum.ChangeText( string.Format( StringExtension.Localize( "{0} Floor{1:D3}" ),
					                                       GameWorkData.Instance.GetDungeonStageName( false ),
					                                       ( ( nBattleStage + 1 ) <= GameWorkData.Instance.stage.battleNum ) ?
					                                       ( nBattleStage + 1 + GameWorkData.Instance.stage.assaultDungeonDetail.nStartFloor ) : ( GameWorkData.Instance.stage.battleNum + GameWorkData.Instance.stage.assaultDungeonDetail.nStartFloor ) ) );
				}
				else
				{
					// Same clamp without the offset, so index 4 with 3 battles shows Battle3/3
					// rather than 5/3.
					objBattleNum.ChangeText( string.Format( StringExtension.Localize( "{0} Battle{1}/{2}" ),
					                                       GameWorkData.Instance.GetDungeonStageName( false ),
					                                       ( ( nBattleStage + 1 ) <= GameWorkData.Instance.stage.battleNum ) ?
					                                       ( nBattleStage + 1 ) : ( GameWorkData.Instance.stage.battleNum ),
					                                       GameWorkData.Instance.stage.battleNum ) );
				}
			}
		}
	}

    public void UpdateAssaultParam()
    {
        // Relies on the page created in OnAwake carrying a PageOption component.
        objPageOption.GetComponent<PageOption>().UpdateAssaultParam();
    }
}
