/*
 * Selection dialog listing the story chapters in rootScript.capterList. GetItemData returns null
 * for any chapter whose script flag is not set, or whose kind (event or normal) does not match the
 * scene being entered, so that entry appears as an empty slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class StoryCapterSelect : SelectDlgBase<StoryCapterSelectItem, ConstStoryCapter>
{
    public StoryCapterSelect()
        : base()
    {
        this.methodSelected = "OnSelectCapter";
        this.methodCanceled = "OnCancelCapter";
    }

    public StoryFlashback rootScript;

    protected override Int32 GetItemNum()
    {
        // The count includes hidden chapters, so the list keeps one slot for each entry in
        // capterList.
        return rootScript.capterList.Count;
    }

    protected override ConstStoryCapter GetItemData(Int32 nID)
    {
        ConstStoryCapter capterData = ConstData.Instance.storyCapter[(int)rootScript.capterList[nID]];
        if (capterData != null)
        {
            // A chapter stays hidden until its script flag is set in the save data.
            if (!GameData.Instance.scriptFlags.isSet(capterData.scriptID))
            {
                capterData = null;
            }
            else if (capterData.isEvent)
            {
                if (GameController.Instance.sceneWithNext != GameController.GameScene.StoryFlashback_Event)
                {
                    capterData = null;
                }
            }
            else
            {
                if (GameController.Instance.sceneWithNext != GameController.GameScene.StoryFlashback)
                {
                    capterData = null;
                }
            }
        }

        return capterData;
    }
}
