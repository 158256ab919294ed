/*
 * Shows the player's warriors for viewing through the grid or list selector, chosen by the
 * optimized-list setting, and returns to corps formation when Back is pressed.
 */
using System;
using UnityEngine;

public class SetupCorpsShowPlayer : SceneMainBase
{
    public GameObject prefabPlayerSelectSObject;

    public GameObject prefabPlayerSelectSGrid;

    private GameObject objPlayerSelectSObject;

    private GameObject objPlayerSelectSGrid;

    private PlayerSelectSMain selectScript;

    /// <summary>
    /// Read once in OnStart; it decides which prefab ShowPlayer instantiates.
    /// </summary>
    private bool bUseGridList;

    protected override void OnAwake()
    {
        base.OnAwake();
        this.Hook_HelpMessage();
    }

    protected override void OnStart()
    {
        base.OnStart();
        this.bUseGridList = ClientSettingData.Instance.isOptimizedList;
        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
        this.ShowPlayer();
    }

    public void OnPushButton(string name)
    {
        if (name == "Back")
        {
            GameController.Instance.SceneReply_SetupCorpsFormation_Cancel();
        }
    }

    private void ShowPlayer()
    {
        // No decide handler is set on either selector here. The list one is marked show-only, and
        // both report to this object.
        if (this.bUseGridList)
        {
            this.objPlayerSelectSGrid = UnityEngine.Object.Instantiate<GameObject>(this.prefabPlayerSelectSGrid);
            PlayerSelectSGrid gridSelect = this.objPlayerSelectSGrid.GetComponent<PlayerSelectSGrid>();
            gridSelect.mode = PlayerSelectSGrid.Mode.ShowHavePlayer;
            gridSelect.objReceiver = base.gameObject;
        }
        else
        {
            this.objPlayerSelectSObject = UnityEngine.Object.Instantiate<GameObject>(this.prefabPlayerSelectSObject);
            this.selectScript = this.objPlayerSelectSObject.GetComponent<PlayerSelectSMain>();
            this.selectScript.isShowOnly = true;
            this.selectScript.SetMode_ShowHavePlayer();
            this.selectScript.objectReciever = base.gameObject;
        }
    }

    public override string GetHelpMessage()
    {
        return "武将を選択すると、能力の詳細が確認できます。\t詳細画面では、武将の保護や装備の変更ができます。\t".Localize();
    }
}
