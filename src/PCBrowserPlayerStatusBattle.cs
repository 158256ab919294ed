/*
 * Holds the window, parameter, skill, weapon, face, special effect and rank objects of a battle
 * player status popup, along with the shown battle player and player list.
 */
using UnityEngine;

/// <summary>
/// ポップアップ表示(BrowserのBACKで消えます)
/// </summary>
public class PCBrowserPlayerStatusBattle : ExMonoBehaviour 
{
	public GameObject prefabSkillDetail;
	public GameObject prefabWeaponDetail;

	public GameObject objectDetail;
	public GameObject objectWindow;
	public GameObject objectHighlight;
	public GameObject objectFriend;

	public GameObject objectButtonDetailSkill;
	public GameObject objectButtonDetailWeapon;
	public GameObject objectWindowParts;
	public GameObject objectNoData;

	public GameObject objectParamHp;
	public GameObject objectParamHpMax;
	public GameObject objectParamAttack;
	public GameObject objectParamSpeed;
	public GameObject objectName;
	public GameObject objectParamLv;
	
	public GameObject objectParamSkill;
	public GameObject objectParamWeapon;


    public GameObject objInfoWindow;

    public GameObject objPlayerFace;
    public GameObject objFace;
    public GameObject objFaceFrame;

    public GameObject objWeapon;

    public GameObject objJobIcon;

    // スペシャルスキルエフェクト
    public GameObject objSpecialEffectRoot;
    public GameObject objSpecialEffectWeapon;


    /// <summary>
    /// Four rank objects by default; an Inspector-set array replaces this one.
    /// </summary>
    public GameObject[] aObjDecRank = new GameObject[4];

    /// <summary>
    /// Plain auto-properties with no checks, so either may be null until assigned.
    /// </summary>
    public BattlePlayerData playerData
    {
        get;
        set;
    }

    public BattlePlayerData[] playerList
    {
        get;
        set;
    }
}
