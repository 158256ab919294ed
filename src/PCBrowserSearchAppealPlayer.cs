/*
 * Holds the player data for a search appeal popup in one unchecked auto-property.
 */
using UnityEngine;

/// <summary>
/// ポップアップ表示(BrowserのBACKで消えます)
/// </summary>
public class PCBrowserSearchAppealPlayer : ExMonoBehaviour 
{
	public PlayerData playerData
	{
		get;set;
	}
}
