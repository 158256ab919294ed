/*
 * Records which scene comes next. NoName is converted to a GameScene through SceneConv, and ID
 * reads an id. NowDungeon takes the current dungeon's id, unless an assault event is active.
 * InitProcess hands the scene and id to ScriptController and returns no process data.
 */
namespace ScriptData
{
	// 次のシーン設定
	public class Tag_NextScene : Tag_Base
	{
		public GameController.GameScene	m_eScene;
        public int m_nID;//tag内using;
		
		public Tag_NextScene()
		{
			m_eScene = GameController.GameScene.None;
            m_nID = 0;
		}

		public override bool RW(DataRW data, ParamType type)
		{
			switch(type)
			{
			case ParamType.NoName:
				m_eScene = (GameController.GameScene)data.RW_MS((uint)m_eScene, new SceneConv());
				return true;
            case ParamType.ID:
                m_nID =  data.RW_MSU(m_nID);
                return true;
            case ParamType.NowDungeon:
                if (GameWorkData.Instance.stage.assaultEvent)
                {	// Tag_Sceneはアサルトイベントでは反映しない
                    // Returning false reports the parameter as not handled.
                    return false;
                }
                // ダンジョン指定の場合は、現在のものを使う
                if (GameWorkData.Instance.stage.dungeonDetail != null)
                {
                    // Without dungeon details, m_nID keeps its earlier value.
                    m_nID = GameWorkData.Instance.stage.dungeonDetail.id;
                }
                return true;
            }
			return false;
		}
		
		public override ProcessData InitProcess()
		{
			ScriptController.Instance.SetNextScene(m_eScene, m_nID);

			return null;
		}
	}
}
