/// <summary>
/// Shows one replay header as a list row. A valid header shows its date and dungeon name; otherwise
/// the row hides those texts, shows the empty marker and hides the frame base.
/// </summary>
public class ReplaySelectItem : SelectDlgItemBase<BattleReplayManager.Header>
{
    public UnityEngine.GameObject objDate;
    public UnityEngine.GameObject objDungeonName;
    public UnityEngine.GameObject objEmpty;
    public CommonFrame commonFrame;

    protected override void OnChangeItemData()
    {
        if (itemData.isValid())
        {
            objDate.ChangeText(itemData.dateString);
            objDungeonName.ChangeText(itemData.dungeonName);
        }
        else
        {
            objDate.SetActive(false);
            objDungeonName.SetActive(false);
            objEmpty.SetActive(true);
            commonFrame.HideBase();
        }
    }
}
