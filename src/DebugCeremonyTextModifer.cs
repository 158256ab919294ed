/*
 * Clears its edit box on entry. As the typed text changes or editing ends, it shows the name of
 * the consumable (CEREMONY mode) or player (GENERAL mode) whose ID was typed, looked up in
 * ConstData.
 */
using UnityEngine;

public class DebugCeremonyTextModifer : MonoBehaviour
{
	public enum MODIFY_MODE
	{
		CEREMONY = 0,
		GENERAL,
	}

	public GameObject cTextBoxObj;

	public MODIFY_MODE nMode;

	public void OnMsgEnter()
	{
		if (cTextBoxObj == null)
			return;

		KTUIEditBox kUIEditBox = cTextBoxObj.GetComponent<KTUIEditBox>();
		if (kUIEditBox != null)
		{
			// Clears both the stored text and its displayed label, so editing starts from an empty
			// field.
			kUIEditBox.text = string.Empty;

			if (kUIEditBox.textObject != null)
			{
				kUIEditBox.textObject.ChangeText(string.Empty);
			}
		}
	}

	public void OnMsgUpdate(string text)
	{
		if (cTextBoxObj == null)
			return;

		int nEditInt = 0;
		// Non-numeric text leaves the label unchanged.
		if (int.TryParse(text, out nEditInt))
		{
			switch (nMode)
			{
				case MODIFY_MODE.CEREMONY:
					UpdateTextBoxCeremony(nEditInt);
					break;

				case MODIFY_MODE.GENERAL:
					UpdateTextBoxGeneral(nEditInt);
					break;
			}
		}
	}

	public void OnMsgExit(string text)
	{
		// Leaving the box applies the same lookup as a live update.
		OnMsgUpdate(text);
	}

	private void UpdateTextBoxCeremony(int nCeremonyID)
	{
		if (ConstData.Instance.consumablesData[nCeremonyID] != null)
		{
			ConstConsumablesData ceremonyData = ConstData.Instance.consumablesData[nCeremonyID];

			KTUIEditBox kUIEditBox = cTextBoxObj.GetComponent<KTUIEditBox>();
			if (kUIEditBox && kUIEditBox.textObject != null)
			{
				// Only the displayed label changes; the edit box's text property keeps the typed
				// ID.
				kUIEditBox.textObject.ChangeText(ceremonyData.name.ToString());
			}
		}
	}

	private void UpdateTextBoxGeneral(int nGeneralID)
	{
		if (ConstData.Instance.playerData[nGeneralID] != null)
		{
			ConstPlayerData playerData = ConstData.Instance.playerData[nGeneralID];

			KTUIEditBox kUIEditBox = cTextBoxObj.GetComponent<KTUIEditBox>();
			if (kUIEditBox && kUIEditBox.textObject != null)
			{
				kUIEditBox.textObject.ChangeText(playerData.name.ToString());
			}
		}
	}

}
