/*
 * Plays a boss death in phases driven by the inherited fTime. Before 2.0 the boss jitters, swells,
 * greys and flickers. From 2.0 to 2.25 a one-time burst plays a sound, a shake and an effect, and
 * the boss shrinks and fades to nothing. After that its scale is zeroed and FinishAnimation is
 * called. OnFinish zeroes the scale again and disables every child renderer. Each frame also lifts
 * the position so the shrinking or swelling stays anchored at the bottom of the enemy's size.
 */
using UnityEngine;

// ボス敵が倒れる演出 通常
public class AnimationBossDead_Normal : AnimationBattleBase, AnimationBossDead
{
	//----- params -----

	//----- field -----

	private float fTime2 = 0.0f;
	private bool animationFlag1 = false;
	private bool animationFlag2 = false;	// シェイクのタイミングの処理

	//----- method -----
	protected override void OnAnimation()
	{
		// 良いタイミングで白い
		if(animationFlag1==false)
		{
			enemyPieceScript.deadImageType = EnemyImageType.Damaged;
			SoundManager.Instance.PlaySE(SE_ID.Battle_BossPop);
			BattleMain.Instance.enemySet.Shake( 0.20f, 0.30f );
			animationFlag1 = true;
		}

		// Position is rebuilt from zero every frame because the final step adds the height offset
		// to it.
		animationData.position	= Vector3.zero;

		// 震えながら倒れる
		if ( fTime < 2.00f )
		{
			// 震えながら倒れる
			float fAlpha;
			float fAlpha_inv;

			// fAlpha runs 0 to 1 across the first phase, so the jitter amplitude alpha2 falls from
			// 1.0 to 0.5 and the grey level c falls from 1.0 to 0.5.
			fAlpha = fTime / 2.00f;
			fAlpha_inv = 1.00f - fAlpha;

			float	alpha2	= 0.5f+0.5f*fAlpha_inv;
			animationData.position = new Vector3( alpha2 * GameMath.randF1() * 0.20f, alpha2 * GameMath.randF1() * 0.20f, 0.00f );

			// 震えながら指定の色に
			{
				float	s = GameMath.Cos01(Mathf.Pow(fAlpha, 0.10f)) * 0.30f + 0.00f * fAlpha_inv + 1.0f;
				animationData.scale = new Vector3(s, s, 1.0f);
			}
			{
				float	c = 0.5f * fAlpha_inv + 0.5f;
				animationData.color = new Color( c, c, c, 1.0f );
			}
			{
				// fTime2 advances four times faster than the frame step and wraps into 0..1,
				// giving the flicker its own short cycle.
				fTime2 += GameMath.DeltaTime() * 4.0f;
				if ( fTime2 > 1.00f )
				{
					fTime2 -= 1.00f;
				}
				float	a	= 0.5f*fAlpha_inv+0.5f;
				// With a starting at 1 the alpha is exactly 1, and the flicker grows as a drops
				// toward 0.5.
				animationData.color.a = GameMath.Cos01( fTime2 ) * (1.0f-a) + a;
			}
		}
		else if ( fTime < 2.25f )
		{
			// 破裂 なんやかんやする
			if( animationFlag2==false )
			{
				SoundManager.Instance.PlaySE(SE_ID.Battle_BossDestroy);
				BattleMain.Instance.enemySet.Shake( 0.50f, 0.01f );
				animationFlag2 = true;

				// ボスの四肢開始エフェクト
				CreateSpriteStudioEffectFromEnemy( BattleMain.Instance.objectBossDestroy, 0.5f, 0.5f, 1.0f );
				// The status is marked finished as the burst starts, although the shrink continues
				// until 2.25.
				GetStatus().isFinish = true;
			}

			// パックーンと割れて消える
			float fAlpha;
			float fAlpha_inv;

			// For example, fTime 2.125 gives fAlpha 0.5, so the scale is 0.5 and the alpha is
			// 0.25.
			fAlpha = ( fTime - 2.00f ) / 0.25f;
			fAlpha_inv = 1.00f - fAlpha;


			animationData.position	= Vector3.zero;

			// 縮んで指定の色になる
			{
				float	s = 1.0f * fAlpha_inv;
				animationData.scale = new Vector3(s, s, 1.0f);
			}
			animationData.color = new Color( 0.5f, 0.5f, 0.5f, 0.5f * fAlpha_inv );
		}
		else
		{
			animationData.scale	= Vector3.zero;
			FinishAnimation();
		}

		// 敵の高さを見て、位置をちょっとずらす
		Vector2	size	= BattleMain.Instance.enemySet.GetEnemySize(this.transform.parent.gameObject, true);
		// The offset is half of the height lost to scaling. With size.y 2 and scale.y 0.5 it lifts
		// by 0.5, and when the scale is above 1 it moves down instead.
		animationData.position	+= new Vector3(0f, size.y*(1f-animationData.scale.y)*0.5f, 0f);
	}

	/// <summary>
	/// 終了時処理
	/// </summary>
	protected override void OnFinish()
	{
		animationData.scale = Vector3.zero;		// 完全に見えなくする
		gameObject.EnableRendererChildAll(false);		// 見えなくする
	}
}
