/*
 * When loaded, shows the common top bar if a game controller exists, then destroys itself.
 */
using UnityEngine;

public class CommonTopBar_Disp : MonoBehaviour
{
	private void Awake()
	{
		if (GameController.Instance != null)
		{
			GameController.Instance.ShowCommonTopBar();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
