/*
 * Holds the objects and selection indexes for the passive player list, with a private array sized
 * by GameDefine.MAX_PLAYER_TEMP for the players shown.
 */
using UnityEngine;
using System.Collections;

public class PCBrowserPlayerListPassive : ExMonoBehaviour
{
	//表示を切り替えるために使う情報
	public GameObject objectParent;

	public GameObject objectPlayerStatus;
	public GameObject objectNoData;

	[HideInInspector]
	public GameObject objectDetail;

	public GameObject objectList;
	/// <summary>
	/// The list script is the NoMoveCamera variant, not PCBrowserNoScrollbarList.
	/// </summary>
	public PCBrowserNoScrollbarListNoMoveCamera scriptList;
	public GameObject objectItemContainer;
    public GameObject objectMouseCollider;
	public GameObject objectDetailParent;

	public int nSelectIndex;
	public int nNextIndex;


	// 保持用のプレイヤー情報
	private PlayerData [] dispPlayerData = new PlayerData[GameDefine.MAX_PLAYER_TEMP];

	System.Collections.IEnumerator currentUpdateCoroutine;

	/// <summary>
	/// Reads each private field inside an empty if and has no other effect.
	/// </summary>
	void KeepCompilerQuiet()
	{
        if (dispPlayerData != null)
        {
        }
        if (currentUpdateCoroutine != null)
        {
        }
		
	}
}
