/*
 * Switches between a reward tab and a clear tab, each a DungeonEventRewardSelect list, and opens a
 * detail view for a picked item. The tab state is the isRewardSelect flag: button presses flip it,
 * UpdateTab redraws the buttons, and each frame places the lists so that only the selected one is
 * in view. The last picked result is kept so the detail view can be rebuilt after a player or item
 * status screen closes.
 */
using UnityEngine;

public class HomeDungeonEventRewardRoot : ExMonoBehaviour
{
	private bool isRewardSelect = true;

    public DungeonEventRewardSelect rewardSelect;
    public DungeonEventRewardSelect clearSelect;
    public KTUIButton buttonReward;
    public KTUIButton buttonClear;

    public GameObject prefabRewardDetail;

    private float    fScroll = 0.0f;

	private GameObject objDetail = null;
	private SelectDlgBase<DungeonEventRewardItem, DungeonEventRewardItemData>.Result currentResult = null;

    [HideInInspector]
    public int nFilterType;
    [HideInInspector]
    public int nFilterParam;

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnStart()
    {
        base.OnStart();
        UpdateTab();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // fScroll is set straight to 0 or 1 each frame, so the curve below gives move 0 or 1 and
        // the tabs switch at once.
        fScroll = isRewardSelect ? 0.0f : 1.0f;
        float move;
        if (isRewardSelect)
        {
            move = fScroll * fScroll;
        }
        else
        {
            move = 1 - (1 - fScroll) * (1 - fScroll);
        }
        // With move 0 the reward list sits at x 0 and the clear list at wxScreen * 0.01 to its
        // right; with move 1 both lists shift left by that amount.
        rewardSelect.transform.localPosition = new Vector3(CameraMain.Instance.wxScreen * 0.01f * -move, 0.0f, 1.0f);
        clearSelect.transform.localPosition = new Vector3(CameraMain.Instance.wxScreen * 0.01f * (1 - move), 0.0f, 1.0f);
    }

    private void UpdateTab()
    {
        // The selected tab's button shows as on but cannot be pressed, and its text uses the dark
        // colour.
        buttonReward.on = isRewardSelect;
        buttonReward.enable = !isRewardSelect;
        buttonReward.textObject.SetObjectColor(isRewardSelect ? GameColor.Dark : GameColor.FixText);
        
        buttonClear.on = !isRewardSelect;
        buttonClear.enable = isRewardSelect;
        buttonClear.textObject.SetObjectColor(isRewardSelect ? GameColor.FixText : GameColor.Dark);
    }

	public void OnPushButton(string name)
	{
		if (name == "Cancel")
		{
            Destroy(gameObject);
		}
        else if (name == buttonReward.name)
        {
            isRewardSelect = true;
            UpdateTab();
        }
        else if (name == buttonClear.name)
        {
            isRewardSelect = false;
            UpdateTab();
        }
	}

	public void OnSelectItem(SelectDlgBase<DungeonEventRewardItem, DungeonEventRewardItemData>.Result result)
	{
		// Only one detail view exists at a time, so an open one is closed before the new result is
		// shown.
		if (objDetail != null)
		{
			objDetail.Close();
			objDetail = null;
			currentResult = null;
		}
		InstantiateDetail(result);
	}

	/// <summary>
	/// Rebuilds the detail for the last picked result once a status screen closes and no detail is
	/// open.
	/// </summary>
	public void OnPlayerStatusExit()
	{
		if (objDetail == null)
		{
			InstantiateDetail(currentResult);
		}
	}

	public void OnItemStatusExit()
	{
		if (objDetail == null)
		{
			InstantiateDetail(currentResult);
		}
	}

	private void InstantiateDetail(SelectDlgBase<DungeonEventRewardItem, DungeonEventRewardItemData>.Result result)
	{
		// A result without an item opens nothing and leaves objDetail and currentResult unchanged.
		if (result.item != null)
		{
			objDetail = Instantiate(prefabRewardDetail);
			currentResult = result;
			DungeonEventRewardDetail reward = objDetail.GetComponent<DungeonEventRewardDetail>();
			reward.reward = currentResult.item;
			reward.objReciever = gameObject;
			objDetail.Open();
		}
	}
}
