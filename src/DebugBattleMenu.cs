/*
 * Toggles GameWorkData.isDebugSkip from a button. Start matches the button's label, colour and
 * selected marker to the current flag, and each BattleSkip press flips the flag and updates them
 * the same way: "Skip", darkened and marked, while skipping is on, and "Play", unmarked, while it
 * is off.
 */
using UnityEngine;

public class DebugBattleMenu : MonoBehaviour
{
	private void Start()
	{
		if (GameWorkData.Instance.isDebugSkip) {
			buttonSkipText.ChangeText("Skip".Localize());
			buttonSkipText.SetObjectColor(GameColor.Dark);
			buttonSkipSelected.SetActive(true);
		} else {
			buttonSkipText.ChangeText("Play".Localize());
			buttonSkipText.SetObjectColor(GameColor.FixText);
			buttonSkipSelected.SetActive(false);
		}
	}
	
	
	private void Update()
	{
	
	}
	
	public void OnPushButton(string name)
	{
		switch (name) {
		case "BattleSkip":
			if (GameWorkData.Instance.isDebugSkip) {
				GameWorkData.Instance.isDebugSkip = false;
				buttonSkipText.ChangeText("Play".Localize());
				buttonSkipText.SetObjectColor(GameColor.FixText);
				buttonSkipSelected.SetActive(false);
			} else {
				GameWorkData.Instance.isDebugSkip = true;
				buttonSkipText.ChangeText("Skip".Localize());
				buttonSkipText.SetObjectColor(GameColor.Dark);
				buttonSkipSelected.SetActive(true);
			}
			break;
		}
	}

	public GameObject buttonSkipText, buttonSkipSelected;
}
