/*
 * Holds the objects and selection state for the main PC browser player list: eight corps buttons,
 * nine formation frames, detail and menu objects, and flags for event, forced event, expedition
 * and assault formations. Private arrays keep up to seven shown players and a sub-screen index and
 * job icon for each formation frame.
 */
using UnityEngine;
using System.Collections;

public class PCBrowserPlayerListMain : ExMonoBehaviour
{
	//表示を切り替えるために使う情報
	public GameObject objectParent;

	public GameObject objectPlayerStatus;
	public GameObject objectNoData;

	/// <summary>
	/// Eight slots by default; an array size set in the Inspector replaces this one.
	/// </summary>
	public GameObject []aObjButtonCorps = new GameObject[8];

	private KTUIButton buttonExecSetup;


	/// <summary>
	/// Nine formation frames, matching the nine-entry index and job icon arrays below.
	/// </summary>
	public GameObject [] aObjFormationPlayerFrames = new GameObject[9];
	public GameObject objectJobHighlight;
	public GameObject objectExecSetup;

	//詳細
	[HideInInspector]
	public GameObject objectDetail;
    public GameObject objectDetailParent;

	public GameObject objMenuButton;

	public GameObject objCostParam;

	public int nSelectIndex;
	public int nNextIndex;
	public bool bEventFormation;
	public bool bForceEventFormation;
	public bool bExpeditionFormation;
	public bool bAssaultFormation;
	public bool flagTabChangedSignal;
	public bool flagPlayerEquipChanged;

	//保持用のプレイヤー情報
	private PlayerData [] dispPlayerData = new PlayerData[7];

    int [] nFormationSubScreenIndex = new int[9];
    SpriteRenderer[] spriteFormationJobIcon = new SpriteRenderer[9];

    System.Collections.IEnumerator WebGlWaitCoroutine;

	/// <summary>
	/// Reads each private field inside an empty if and has no other effect.
	/// </summary>
	void KeepCompilerQuiet()
	{
        if (buttonExecSetup != null)
        {
        }
        if (dispPlayerData != null)
        {
        }
        if (nFormationSubScreenIndex != null)
        {
        }
        if (spriteFormationJobIcon != null)
        {
        }
		
	}
}
