/*
 * Builds the menu of promotion targets shown on the first page of the promotion scene.
 * GetAllPromoteButtonList turns each valid promote entry into a menu button, named from the
 * entry's key and labelled with the promoted player's name. Start removes the menu when there are
 * no such entries; otherwise it fills the SimpleSelect and points its selection and cancel
 * callbacks at objSceneRoot. objSceneRoot must be assigned before Start runs, and the owning scene
 * does this right after instantiating the page. SetupMenuItem fills the menu only once, and
 * OnAddItem passes each created button on to mainScript.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SetupCorpsPromoteHome : MonoBehaviour
{
	public SimpleSelect menuRoot;

	public KTUIButton backButton;

	public GameObject objTitleText;

	public SceneMainBase mainScript;

	/// <summary>
	/// Guards SetupMenuItem, because the owning scene calls it every frame while its first page is
	/// active.
	/// </summary>
	private bool isSetupMenuItem;

	public GameObject objSceneRoot
	{
		get;
		set;
	}

	public SceneMain_MenuItem[] sceneButtons
	{
		get;
		set;
	}

	public string szTitleText
	{
		get;
		set;
	}

	public bool bParentScene
	{
		get;
		set;
	}

	private void Start()
	{
		sceneButtons = GetAllPromoteButtonList();
		// With no valid promote entries the menu object is destroyed and menuRoot is nulled, so
		// the callback wiring below is skipped.
		if (sceneButtons == null || sceneButtons.Length <= 0)
		{
			UnityEngine.Object.Destroy(menuRoot.gameObject);
			menuRoot = null;
			return;
		}
		menuRoot.methodSelected = "OnSelectSceneMenu";
		menuRoot.methodCanceled = "OnCancelSceneMenu";
		SetupMenuItem();
		menuRoot.objectReciever = objSceneRoot;
		menuRoot.isAutoFinish = false;
	}

	public void SetupMenuItem()
	{
		if (!isSetupMenuItem)
		{
			// Rebuilds the list instead of reusing the array from Start, so a call made before
			// Start still has data.
			sceneButtons = GetAllPromoteButtonList();
			int nItemNum = 0;
			for (int i = 0; i < sceneButtons.Length; i++)
			{
				if (sceneButtons[i].buttonName != string.Empty)
				{
					nItemNum++;
				}
			}
			SimpleSelect.Item[] items = new SimpleSelect.Item[nItemNum];
			// Takes the first nItemNum entries, so it matches the count only if any unnamed buttons
			// come last. Every button built by GetAllPromoteButtonList is named.
			for (int i = 0; i < nItemNum; i++)
			{
				items[i] = new SimpleSelect.Item(sceneButtons[i].buttonName, sceneButtons[i].buttonString, sceneButtons[i].progressCondition, sceneButtons[i].isHideIfDisable, OnAddItem);
			}
			menuRoot.SetItems(items);
			isSetupMenuItem = true;
		}
	}

	public void ChangeText(string text)
	{
		// Swaps the title by cloning it: the old object plays its close animation, and the clone
		// is placed at the same local position under the same parent before it plays its open
		// animation.
		GameObject objNewTitle = UnityEngine.Object.Instantiate(objTitleText);
		HomeOverlayUI_Slide homeOverlayUI_Slide = objTitleText.GetComponent<HomeOverlayUI_Slide>();
		if (null == homeOverlayUI_Slide)
		{
			homeOverlayUI_Slide = objTitleText.AddComponent<HomeOverlayUI_Slide>();
		}
		homeOverlayUI_Slide.SetAnime(HomeOverlayUI_Slide.Anime.CloseNext);
		Vector3 localPosition = objNewTitle.transform.localPosition;
		objNewTitle.transform.parent = objTitleText.transform.parent;
		objNewTitle.transform.localPosition = localPosition;
		objNewTitle.ChangeText(text);
		homeOverlayUI_Slide = objNewTitle.GetComponent<HomeOverlayUI_Slide>();
		if (null == homeOverlayUI_Slide)
		{
			homeOverlayUI_Slide = objNewTitle.AddComponent<HomeOverlayUI_Slide>();
		}
		homeOverlayUI_Slide.SetAnime(HomeOverlayUI_Slide.Anime.OpenNext);
	}

	/// <summary>
	/// Item callback from SimpleSelect; it forwards the item ID and the created button object to
	/// mainScript, which may be left unset.
	/// </summary>
	private void OnAddItem(GameObject obj, SimpleSelect.Item item)
	{
		if (mainScript != null)
		{
			mainScript.OnAddButton(item.m_szID, obj);
		}
	}

	public SceneMain_MenuItem[] GetAllPromoteButtonList()
	{
		Dictionary<int, ConstPlayerPromote> validDataList = PlayerPromoteFunc.GetValidDataList();
		// The array is sized to the dictionary count and the loop fills one slot per entry, so no
		// slot stays null; an empty dictionary gives an empty array.
		SceneMain_MenuItem[] arButtons = new SceneMain_MenuItem[validDataList.Count];
		int nIndex = 0;
		foreach (KeyValuePair<int, ConstPlayerPromote> item in validDataList)
		{
			int promotePlayerID = item.Value.promotePlayerID;
			ConstPlayerData constPlayerData = ConstData.Instance.playerData[promotePlayerID];
			arButtons[nIndex] = new SceneMain_MenuItem();
			// The scene's OnPushButton recognises this prefix and parses the id back out of the
			// name, so key 5 becomes "Btn_PlayerPromoteSelectID_5" and is handled as promote id 5.
			arButtons[nIndex].buttonName = "Btn_PlayerPromoteSelectID_" + item.Key;
			arButtons[nIndex].buttonString = constPlayerData.name;
			nIndex++;
		}
		return arButtons;
	}
}
