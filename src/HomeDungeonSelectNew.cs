/*
 * Root of the dungeon selection screen. Assigning dungeonData passes it to the hell-condition
 * panel; when that condition is valid, it also shows the panel and shrinks the offset camera's
 * viewport to make room. OnPushButton turns button names into messages for objMessageReciever,
 * which must be set before any press, or opens the hell-condition detail prefab.
 */
using UnityEngine;

public class HomeDungeonSelectNew : ExMonoBehaviour
{
    public ConstDungeonSub dungeonData
    {
        get
        {
            return __dungeonData;
        }
        set
        {
            __dungeonData = value;
            OnSetDungeonData();
        }
    }

    public HomeDungeonSelectNew_HellCondition hellCondition;
    public CameraBase hellConditionOffsetCamera;

    public GameObject prefabHellConditionDetail;
    public GameObject objMessageReciever { get; set; }
    public ConstDungeonSub __dungeonData;

    protected override void OnAwake()
    {
        base.OnAwake();

        Hook_HelpMessage();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    void OnSetDungeonData()
    {
        hellCondition.dungeonData = dungeonData;

        if ( dungeonData.IsHellConditionValid( WorldType.Auto ) )
        {
            hellCondition.gameObject.SetActive( true );

            // Shifts the viewport origin up by 0.48 and shrinks its size by 0.96, twice the shift.
            hellConditionOffsetCamera.viewportOffsetPos = new Vector2( 0, 0.48f );
            hellConditionOffsetCamera.viewportOffsetSize = new Vector2( 0, -0.96f );
        }
    }

    public void OnPushButton( string name )
    {
        if ( name == "Back" )
        {
            objMessageReciever.SendMessage( "OnPushButton", "CancelDungeonSelect", SendMessageOptions.DontRequireReceiver );
        }
        else if ( name.SplitName( 0 ) == "HexDg" )
        {
            // Hex buttons in the viewport are named HexDg_ plus the dungeon detail id, so the
            // value sent as OnSelectStage comes from that id, not from a row number.
            int nStage = name.SplitNameInt( 1 );
            objMessageReciever.SendMessage( "OnSelectStage", nStage, SendMessageOptions.DontRequireReceiver );
        }
        else if ( name == "HelpHellCondition" )
        {
            GameObject obj = GameObject.Instantiate( prefabHellConditionDetail );
            obj.transform.localPosition = new Vector3( 0, 0, 1 );

            HellConditionDetail helpCondition = obj.GetComponent<HellConditionDetail>();

            if ( helpCondition != null )
            {
                helpCondition.dungeonData = dungeonData;
            }

            GameObjectExtension.Open( obj );
        }
    }

    public override string GetHelpMessage()
    {
        return "出撃するダンジョンを選択してください。".Localize();
    }
}
