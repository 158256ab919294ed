/*
 * Shows four reset options for one character and reports which one is picked. SetData stores the
 * character and calls Refresh. Refresh enables or disables each option button from that
 * character's current values. OnPushButton then sends the pressed option, as an index, to another
 * object by message.
 */
using UnityEngine;

public class MenuPlayerResetSelect : ExMonoBehaviour
{
	/// <summary>
	/// Holds the four option buttons in order. Refresh and OnPushButton use indexes 0 to 3, so at
	/// least four entries are needed.
	/// </summary>
	public GameObject[] playerResetSelect;
	public GameObject objReceiver;
	public PlayerData basePlayer;
    public bool isOnScreen = false;
    /// <summary>
    /// Name of the method called on objReceiver, with the option index as its single argument.
    /// </summary>
    public string methodSelect = "OnSelectPlayerReset";

	/// <summary>
	/// Must be called before Refresh is useful, since Refresh reads basePlayer directly.
	/// </summary>
	public void SetData(PlayerData basePlayer)
	{
		this.basePlayer = basePlayer;
		Refresh();
	}
	
	//=================================================
	// リセットできるかどうかのリフレッシュ
	public void Refresh()
	{
		// リセット１
		if(basePlayer.nLevel > 1) {
			// Option 0 is available only above level 1. Every branch also shows the DisableText
			// child exactly when the button is disabled.
			playerResetSelect[0].GetComponent<KTUIButton>().disable = false;
			playerResetSelect[0].FindFromNameInChild("DisableText").SetActive(false);
		}
		else {
			playerResetSelect[0].GetComponent<KTUIButton>().disable = true;
			playerResetSelect[0].FindFromNameInChild("DisableText").SetActive(true);
		}
		
		// リセット２
		if (
			basePlayer.basePassive[0] != basePlayer.passive[0].id ||
			basePlayer.basePassive[1] != basePlayer.passive[1].id ||
			basePlayer.basePassive[2] != basePlayer.passive[2].id
		) {
			// Option 1 is available when any of the first three passive ids differs from
			// basePassive, e.g. base 5 against current 7 in slot 2.
			playerResetSelect[1].GetComponent<KTUIButton>().disable = false;
			playerResetSelect[1].FindFromNameInChild("DisableText").SetActive(false);
		}
		else {
			playerResetSelect[1].GetComponent<KTUIButton>().disable = true;
			playerResetSelect[1].FindFromNameInChild("DisableText").SetActive(true);
		}

		// リセット３
		if(basePlayer.nEnlighten > 0) {
			// Option 2 needs at least one enlighten point.
			playerResetSelect[2].GetComponent<KTUIButton>().disable = false;
			playerResetSelect[2].FindFromNameInChild("DisableText").SetActive(false);
		}
		else {
			playerResetSelect[2].GetComponent<KTUIButton>().disable = true;
			playerResetSelect[2].FindFromNameInChild("DisableText").SetActive(true);
		}

		// リセット４
		if(basePlayer.nReisoHP + basePlayer.nReisoSpd + basePlayer.nReisoStr > 0) {
			// Option 3 checks the sum of the three reiso values, e.g. 0 + 2 + 0 = 2 enables it.
			playerResetSelect[3].GetComponent<KTUIButton>().disable = false;
			playerResetSelect[3].FindFromNameInChild("DisableText").SetActive(false);
		}
		else {
			playerResetSelect[3].GetComponent<KTUIButton>().disable = true;
			playerResetSelect[3].FindFromNameInChild("DisableText").SetActive(true);
		}
	}
	
	public void OnPushButton(string name)
	{
		// ResetType1 to ResetType4 map to indexes 0 to 3, and other names do nothing.
		// DontRequireReceiver stops a missing handler from raising an error.
		if (name == "ResetType1") {
			objReceiver.SendMessage(methodSelect, 0, SendMessageOptions.DontRequireReceiver);
		}
		else if (name == "ResetType2") {
			objReceiver.SendMessage(methodSelect, 1, SendMessageOptions.DontRequireReceiver);
		}
		else if (name == "ResetType3") {
			objReceiver.SendMessage(methodSelect, 2, SendMessageOptions.DontRequireReceiver);
		}
		else if (name == "ResetType4") {
			objReceiver.SendMessage(methodSelect, 3, SendMessageOptions.DontRequireReceiver);
		}
	}
}
