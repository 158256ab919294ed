/*
 * Hides its skill overlay icon once the battle's skill positions no longer include pos;
 * AnimationHide is added once and isEnable then stops further checks.
 */
using UnityEngine;

public class PlayerOverlayIcon_Skill : MonoBehaviour
{
	//--------------------------------------------------
	//設定可能
	//必須設定用

	public PlayerPosID pos{ get; set; }	

	// 必須設定用
	//--------------------------------------------------

	public bool	isEnable{ get; private set; }	// 有効か.

	void Start()
	{
		isEnable = true;
	}

	void Update()
	{
		if( isEnable )
		{
			if( BattleData.Instance.battleSkillPos.isSkillPos( pos ) == false )
			{
				gameObject.AddComponent<AnimationHide>();
				isEnable = false;
			}
		}	
	}
}
