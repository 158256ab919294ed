/*
 * Yes/no dialog that also shows a player's face. OnStart runs the base setup and then Refresh,
 * which gives playerData to the PlayerFace on objPlayerFace and activates it. Call Refresh again
 * after changing playerData.
 */
using UnityEngine;


// 決定戻るダイアログ（顔付き）
// PlayerData表示するやつ
public class YesNoFace : KTUIYesNo
{
    public GameObject objPlayerFace;
    public PlayerData playerData;

    public YesNoFace()
    {
        this.playerData = null;
    }
	
	protected override void OnStart()
	{
		base.OnStart();
		Refresh();
	}
	
	public void Refresh()
	{
        // Skipped when no face object is assigned.
        if (objPlayerFace != null)   
        {
            objPlayerFace.GetComponent<PlayerFace>().playerData = playerData;
            objPlayerFace.SetActive(true);
        }
    }
}
