/*
 * Shows the damage-position marker for linked enemies during battle. It starts hidden with its
 * SpriteStudio effect paused, then each frame checks whether any linked enemy can still act; if
 * none can, it adds AnimationHide and stops for good. Otherwise it reveals itself once, with a
 * sound, when the battle time reaches fDispTime.
 */
using UnityEngine;

public class PlayerOverlayIcon_Damage : MonoBehaviour
{
	//--------------------------------------------------
	//設定可能
	//必須設定用

	public BattleEnemyDataSet[]	enemyLinkDatas{ get; set; }
	public bool	isEnable{ get; private set; }	// 有効か.
	public bool isHide{ get; private set; }			// 表示しない状態か.


	// 必須設定用
	//--------------------------------------------------

	public float		fDispTime{ get; set; }//ダメージ発生位置表示タイミング
	EffectSpriteStudio	ssScript = null;

	void Awake()
	{
		isEnable = true;
		isHide = true;
		gameObject.EnableRendererChildAll( false );

		ssScript = GetComponent<EffectSpriteStudio>();
		if( ssScript ) ssScript.pause = true;
	}

	void Start()
	{
		gameObject.EnableRendererChildAll( false );
		// Awake may find no EffectSpriteStudio, so it is looked up again here.
		if( ssScript == null )
		{
			ssScript = GetComponent<EffectSpriteStudio>();
			if( ssScript ) ssScript.pause = true;
		}
	}

	void Update()
	{ 

		if( isEnable )
		{
			bool isExist = false;

			if( enemyLinkDatas != null )
			{
				for( int i = 0 ; i < enemyLinkDatas.Length ; i++ )
				{
					if( enemyLinkDatas[i] != null && enemyLinkDatas[i].enemy.isValid() && enemyLinkDatas[i].parent.isLiving && enemyLinkDatas[i].enemy.action.isValid() )
					{
						isExist = true;
					}
				}
			}

			if( isExist == false )
			{
				gameObject.AddComponent<AnimationHide>();
				isEnable = false;
			}
			else
			{
				if( isHide )
				{
					if( fDispTime <= GetNowTime() )
					{
						gameObject.EnableRendererChildAll( true );
						if( ssScript ) ssScript.pause = false;

						SoundManager.Instance.PlaySE( SE_ID.Battle_DamagePlace );
						
						isHide = false;
					}
				}
			}

		}
	}

	float GetNowTime()
	{
		// With the limit timer hidden this returns 0.001, so only a fDispTime of 0.001 or less
		// shows; with no limit it returns 99999.9, so any fDispTime up to that shows at once.
		if( !BattleMain.Instance.limitTime.isVisible ) return 0.001f;
		if( BattleMain.Instance.limitTime.fLimitTime <= 0f ) return 99999.9f;
		return BattleMain.Instance.limitTime.GetPassTime();
	}



}
