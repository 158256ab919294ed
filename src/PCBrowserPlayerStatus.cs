/*
 * Holds the window, parameter, face, rank and passive objects of a player status popup, along with
 * display state and the shown player and player list.
 */
using UnityEngine;

/// <summary>
/// ポップアップ表示(BrowserのBACKで消えます)
/// </summary>
public class PCBrowserPlayerStatus : ExMonoBehaviour 
{
    /// <summary>
    /// Simple is 0 and Passive is 1, so MAX equals the number of display modes, 2.
    /// </summary>
    public enum eDispInfo
	{
		Simple=0,
		Passive,
		MAX,
	}

	public GameObject objectWindowParts;
	public GameObject objectNoData;

	/// <summary>
	/// Three passive slots by default; an Inspector-set array replaces this one.
	/// </summary>
	public GameObject [] aObjParamPassive = new GameObject[3];

	public GameObject PrefabPassiveDetail;
	public GameObject objInfoWindow;
	public GameObject objName;
	public GameObject objParamLv;
	public GameObject objBaseParent;

	public GameObject objParamHp;
	public GameObject objParamAttack;
	public GameObject objParamSpeed;

	/// <summary>
	/// Four rank objects by default, as in PCBrowserPlayerStatusBattle.
	/// </summary>
	public GameObject []	aObjDecRank  = new GameObject[4];
	public GameObject		objPassive;
	public GameObject		objExpBar;
	public GameObject 		objPlayerFace;
	public GameObject		objFace;
	public GameObject		objFaceFrame;
	public GameObject   objJobIcon;

	
	public int nDisplayIndex;
	public bool bHiddenOrder;
	public bool bIsHidden;



	/// <summary>
	/// Plain auto-properties with no checks, so either may be null until assigned.
	/// </summary>
	public  BattlePlayerData playerData
    {
        get;
        set;
    }

    public  BattlePlayerData[] playerList
    {
        get;
        set;
    }
}
