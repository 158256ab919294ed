/*
 * Filters a fixed candidate array by the text in an edit box and rebuilds a scroll list of
 * AutoCompleteButton entries whenever that text changes. Update polls the input, MakeList clears
 * the list and collects the matches in addItemList, and FinishAdd sorts them by id and creates one
 * button per match. Pressing a candidate sends its item id to objMessageReciever through
 * messageMethod and closes the dialog; Cancel closes it without sending.
 */
using UnityEngine;
using System.Collections;

public class AutoCompleteList : MonoBehaviour
{
	public KTUIList UI_List;	// スクロールリストUI
	
	public GameObject objListUIButton;
	public GameObject objMessageReciever;
	public GameObject objTitle;
	public KTUIEditBox objInputBox;

	/// <summary>
	/// Prefix of every generated button name; OnPushButton recognises candidate buttons by this
	/// substring.
	/// </summary>
	private const string buttonName = "AutoItem";
	
    public string messageMethod = "OnAutoCompleteSelect";

    public AutoCompleteButton.Item[] itemList;

	[HideInInspector]
	public string Title
	{
		set
		{
			GameObjectExtension.ChangeText(gameObject.FindFromNameInChildWithCache("Title", ref objTitle), value);
		}
	}

	private string currentInput = string.Empty;
	/// <summary>
	/// Matches collected by MakeList; ClearList replaces it with a new empty list before each
	/// search.
	/// </summary>
	private ArrayList addItemList = new ArrayList();

	private void Awake()
	{
	}

	private void Start()
	{
		MakeList();
	}

	private void Update()
	{
		// 入力ボックスを取得
		string strInput = (objInputBox != null) ? objInputBox.text : gameObject.FindFromNameInChild("InputBox").GetComponent<KTUIEditBox>().text;
		// The list is rebuilt only when the text differs from the previous frame, so unchanged
		// input costs nothing.
		if (strInput != currentInput)
		{
			currentInput = strInput;
			MakeList();
		}
	}

	/// <summary>
	/// 検索結果からリストを追加
	/// </summary>
	public void FinishAdd(string buttonName)
	{
		// Sort uses Item.CompareTo, so the buttons appear in ascending id order.
		addItemList.Sort();

		for (int i = 0, max = addItemList.Count; i < max; i++)
		{
			AutoCompleteButton.Item item = addItemList[i] as AutoCompleteButton.Item;
			GameObject button = Instantiate(objListUIButton, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
			// Gives names such as "AutoItem_0" and "AutoItem_1" in sorted order; OnPushButton
			// finds the pressed button again by this name.
			button.name = buttonName + "_" + i;
			AutoCompleteButton listContent = button.GetComponentInChildren<AutoCompleteButton>();
			listContent.itemData = item;
			listContent.messageReciever = gameObject;
			button.GetComponent<KTUIListButton>().messageReciever = gameObject;
			UI_List.AddListItem(button, 0);
		}
	}

	// 自動補完リスト作成
	public void MakeList()
	{
		ClearList();

        int inputLength = currentInput.Length;

        // A candidate matches when the input occurs anywhere in its name or its rubi.
        if (inputLength > 0)
        {
            foreach (AutoCompleteButton.Item item in itemList)
            {
                // 文字列から検索
                if (item.name.IndexOf(currentInput) >= 0 || item.rubi.IndexOf(currentInput) >= 0)
                {
                    addItemList.Add(item);
                }
            }
        }
        else
        {
            // With empty input a single "全て" entry with id 0 is offered, so choosing it sends id 0
            // to the receiver.
            addItemList.Add(new AutoCompleteButton.Item(0, "全て", string.Empty));
        }


		// 追加開始
		FinishAdd(buttonName);
	}

	public void ClearList()
	{
		UI_List.DeleteAllItems();
		addItemList = new ArrayList();
	}
	
	public void RefreshList()
	{
		UI_List.RefreshAllItems();
	}

	public void OnPushButton(string name)
	{
		if (name == "Cancel")
		{
			gameObject.Close();
		}

		// 特定のボタンを引いたか
		if (name.Contains(buttonName))
		{
			// Looks up the pressed button by its generated name to recover the Item stored on it
			// in FinishAdd.
			GameObject button = gameObject.FindFromNameInChild(name);
			if ((bool)button)
			{
				AutoCompleteButton listButton = button.GetComponentInChildren<AutoCompleteButton>();
                AutoCompleteButton.Item item = listButton.itemData;
				objMessageReciever.SendMessage(messageMethod, item.id);
			}
			gameObject.Close();
		}
	}
	
	public void OnPushButtonLong(string name)
	{
	}
}
