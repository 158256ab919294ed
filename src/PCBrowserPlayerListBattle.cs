/*
 * Holds the objects and battle player data for a PC browser battle player list: a highlighted
 * player plus dead and help player lists, all hidden from the Inspector, with both lists starting
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class PCBrowserPlayerListBattle : ExMonoBehaviour
{
	//表示を切り替えるために使う情報
	public GameObject objectParent;

	public GameObject objectPlayerStatusBattle;
	public GameObject objectLeaderCaption;

	//詳細
	[HideInInspector]
	public GameObject objectDetail;

	[HideInInspector]
	public BattlePlayerData playerHighlighted;
	
	bool isThereLeaderInTop;

	[HideInInspector]
	public List<BattlePlayerData> deadPlayers = new List<BattlePlayerData>();

	[HideInInspector]
	public List<BattlePlayerData> helpPlayers = new List<BattlePlayerData>();

    /// <summary>
    /// Reads isThereLeaderInTop and does nothing else.
    /// </summary>
    void KeepCompilerQuiet()
    {
        if (isThereLeaderInTop)
        {
        }

    }
}
