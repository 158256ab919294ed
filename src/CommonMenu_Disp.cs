/*
 * On wake, asks GameController to show the common menu if it exists, then destroys itself.
 */
using UnityEngine;

public class CommonMenu_Disp : MonoBehaviour
{
	void Awake()
	{
		if (GameController.Instance != null)
		{
			GameController.Instance.ShowCommonMenu();
		}
		Destroy(gameObject);
	}
}
