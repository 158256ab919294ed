using UnityEngine;

// ボス敵が倒れるアニメーション SpriteStudioエフェクト用
public class AnimationBossDead_SS : AnimationBattleBase_SS, AnimationBossDead
{
	/// <summary>
	/// 初期化処理 
	/// </summary>
	override protected void OnInit()
	{
		base.OnInit();

		// Clears the base class flag after base init so the dead boss can be erased.
		isNotErase	= false;
	}
}
