/*
 * A list button that shows a master-data player's name, optionally with its reading, the name of
 * its power from ConstData.powerList, and a face frame built from the same data. Refresh runs at
 * start and does nothing while playerData is null.
 */
using UnityEngine;

public class PlayerNameButton : KTUIListButton
{
	public ConstPlayerData playerData;
	public GameObject playerFace;

	public GameObject objName;
    public GameObject objPower;
    public bool ShowRubi = true;

	private SpriteRenderer jobIcon;

	protected override void OnStart()
	{
		base.OnStart();
		Refresh();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	/// <summary>
	/// プレイヤー情報を更新
	/// </summary>
	public void Refresh()
	{
		// null
		if (playerData == null)
		{
			return;
		}

		if(ShowRubi)
		{
            // Unlike AutoCompleteButton, the parentheses appear even when rubi is empty, so name
            // "A" shows as "A ()".
            GameObjectExtension.ChangeText(gameObject.FindFromNameInChildWithCache("Name", ref objName), playerData.name + " (" + playerData.rubi + ")");
		}
		else
		{
			GameObjectExtension.ChangeText(gameObject.FindFromNameInChildWithCache("Name", ref objName), playerData.name);
        }
        // nPowerID is used directly as an index into ConstData.powerList.
        GameObjectExtension.ChangeText(gameObject.FindFromNameInChildWithCache("Power", ref objPower), ConstData.Instance.powerList[playerData.nPowerID].name);

		// The frame takes a PlayerData, so the master data is wrapped in one and shown with
		// library parts, outside any list.
		PlayerData p_data = new PlayerData();
		p_data.playerData = playerData;
		PlayerFrameSN frameSK = playerFace.GetComponent<PlayerFrameSN>();
		frameSK.SetLibraryParts(true);
		frameSK.isNotInList = true;
		frameSK.playerData = p_data;
	}

	public void OnPushButton(string name)
	{
	}
}
