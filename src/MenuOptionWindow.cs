/*
 * Opens an option page from prefabOption inside the extended window, with the cancel button
 * shifted down one unit. On Cancel it waits for the page's Save coroutine to finish before
 * closing, so the settings are written before the window goes away.
 */
using UnityEngine;
using System.Collections;

public class MenuOptionWindow : MonoBehaviour
{
	public GameObject prefabOption;
	public GameObject objOptionParent;
	public GameObject objNormalWindow;
	public GameObject objExtendedWindow;
	public GameObject objCancelBtn;

	void Awake()
	{
		GameObject option = GameObject.Instantiate(prefabOption) as GameObject;
		option.ToChildObject(objOptionParent);

		option.transform.localPosition = Vector3.zero;
		option.transform.localScale		= Vector3.one;

		optionRoot = option.GetComponent<PageOption>();

		objNormalWindow.SetActive(false);
		objExtendedWindow.SetActive(true);

		objCancelBtn.transform.localPosition += new Vector3(0, -1, 0);
	}

	PageOption optionRoot;

	public IEnumerator OnPushButton(string name)
	{
		if(name == "Cancel")
		{
			// 保存処理を待つ
			yield return StartCoroutine(optionRoot.Save());

			gameObject.Close();
		}
	}
}
