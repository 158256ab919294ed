/*
 * A debug screen for previewing a battle ceremony. The start button reads a ceremony ID, up to
 * five general IDs and an optional random index per slot from edit boxes. It hands them to a
 * freshly instantiated BattleCeremony and keeps that instance in objBattleCeremonyUI until
 * OnBattleCeremonyEnd closes and destroys it. The help button shows a usage text in a one-button
 * dialog.
 */
using UnityEngine;

public class DebugCeremony : CameraBase
{
	public GameObject prefBattleCeremony;
	public GameObject prefHelp;
	public GameObject objHelp;
	public GameObject objConsumableInput;
	public GameObject[] objGeneralInput;
	public GameObject[] objRandomInput;
	GameObject objBattleCeremonyUI;

	protected override void OnAwake()
	{
		base.OnAwake();	
	}

	protected override void OnStart()
	{
		base.OnStart();
		// Enables key input for the SwitchScene reason once the scene has started, so the form can
		// be used.
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	public void OnPushButton(string name)
	{
		if (name == "Button_StartCeremony")
		{
			// Holds null when no valid general ID was entered, in which case OnBattleCeremonyEnd
			// has nothing to close.
			objBattleCeremonyUI = CreateBattleCeremonyUI();
		}
		else if (name == "Button_Help")
		{
			CreateHelpUI();
		}		
	}

	public void OnBattleCeremonyEnd()
	{
		if (objBattleCeremonyUI != null)
		{
			objBattleCeremonyUI.Close();
			Destroy(objBattleCeremonyUI);
			objBattleCeremonyUI = null;
		}
	}

	private GameObject CreateHelpUI()
	{
		// Only one help dialog is kept at a time; the previous one is destroyed before a new one
		// is built.
		if (objHelp != null)
			Destroy(objHelp);

		string strHelp = "使用方法：\n";
		strHelp += "１）出陣式IDにテストしたいのアイテムのIDを入れでください。\n";
		strHelp += "２）各ラブルに武将IDを入れてください。空白のまましてモいいけど、最低一武将を入れてください。\n";
		strHelp += "３）出陣式台詞に乱数があるの場合は、特定の索引を見たいなら入れてください。何もいれば乱数を使います。\n";
		strHelp += "４）「決定」ボタンを押してください。";
		strHelp += "\n\n*汎用３の武将を入れないなら、フォームに入れたの武将を一人ランダム選んで使います。";

		objHelp = GameObject.Instantiate(prefHelp) as GameObject;
		
		KTUIYesNo kyn = objHelp.GetComponent<KTUIYesNo>();
		if (kyn)
		{
			// One-button mode, so the dialog only shows the text.
			kyn.isYesNo = false;
			kyn.text = strHelp;
		}

		objHelp.SetActive(true);
		objHelp.Open();

		return objHelp;
	}

	private GameObject CreateBattleCeremonyUI()
	{
		GameObject objWork = GameObject.Instantiate(prefBattleCeremony) as GameObject;
		objWork.transform.parent = this.gameObject.transform;

		BattleCeremony battleCeremony = objWork.GetComponent<BattleCeremony>();
		battleCeremony.objMessageReciever = gameObject;

		int nCeremonyID = 0;
		// 出陣式ID
		KTUIEditBox ktEditBox = objConsumableInput.GetComponent<KTUIEditBox>();
		if (ktEditBox)
		{
			// TryParse leaves 0 on empty or non-numeric text, so the ID defaults to 0.
			int.TryParse(ktEditBox.text, out nCeremonyID);
		}

		int nLoopGeneralLength = 0;
		// 五人汎用
		PlayerData[] playerDatas = new PlayerData[5];
		for(int nLoop=0; nLoop<playerDatas.Length;nLoop++)
		{
			playerDatas[nLoop] = null;

			int nGeneralID = 0;
			ktEditBox = objGeneralInput[nLoop].GetComponent<KTUIEditBox>();
			// A slot counts only when its text parses and ConstData has a player entry for that
			// ID. For example, "12", "", "abc", "7", "" give slots [12, null, null, 7, null] and a
			// count of 2.
			if (ktEditBox != null && ktEditBox.text != null && int.TryParse(ktEditBox.text, out nGeneralID) && ConstData.Instance.playerData[nGeneralID] != null)
			{
				// Only the id is filled in.
				PlayerData tmpPlayer = new PlayerData();
				tmpPlayer.id = nGeneralID;

				playerDatas[nLoop] = tmpPlayer;

				nLoopGeneralLength++;
			}
		}
		
		// 一人も入れていない... if文は念のため
		if (nLoopGeneralLength == 0)
		{
			// With no valid general the ceremony is not started and null is returned.
			return null;
		}

		// random index
		int[] nRandomIndexs = new int[5];
		for (int nLoop = 0; nLoop < playerDatas.Length; nLoop++)
		{
			// -1 marks a slot with no fixed index; any parsed number, negative included, replaces
			// it.
			nRandomIndexs[nLoop] = -1;

			int nRandom = -1;
			ktEditBox = objRandomInput[nLoop].GetComponent<KTUIEditBox>();
			if (ktEditBox != null && ktEditBox.text != null && int.TryParse(ktEditBox.text, out nRandom))
			{
				nRandomIndexs[nLoop] = nRandom;
			}
		}

		// Both arrays have five entries, aligned by slot.
		battleCeremony.StartByDebug(nCeremonyID, playerDatas, nRandomIndexs);

		objWork.Open();

		return objWork;
	}

}
