/*
 * Places attack-target and skill-position markers over the player grid at the start of each turn.
 * StartTurn removes every object tagged as a damage marker. It then builds one damage marker for
 * each target cell of each living enemy whose action displays positions, choosing a magic or
 * physical, normal or boss sprite, or the player variant for cells matched by the action's user
 * list. A skill marker is added only for a position in the shared skill list that has no enabled
 * marker yet. Both builders turn grid coordinates into local positions through the PlayerSet found
 * in Awake. IsDamagePos lets other code ask whether a living enemy, or a child of one, targets a
 * cell.
 */
using UnityEngine;

public class PlayerOverlayIcon : MonoBehaviour
{
    //プレイヤーのセットスクリプト
	private PlayerSet playerSet = null;

	public GameObject objIconParent;
	public GameObject[] ssOverlayDamage;
	public GameObject[] ssOverlayDamageLight;
	public GameObject ssOverlaySkill;
	public GameObject ssOverlaySkillLight;

	// Use this for initialization
	void Awake ()
    {
		// Cached here because every marker position is computed through it.
		playerSet = gameObject.GetComponent<PlayerSet>();
	}

	// Update is called once per frame
	void Update ()
    {
	}

	public void StartTurn()
    {
		// Clearing first keeps damage markers from piling up across turns; skill markers are not
		// cleared here, so CreateSkillIcon checks for existing ones instead.
		DestroyOverlayIcon("PlayerOverlayIcon_Damage");
		CreateDamageIcon2();
		CreateSkillIcon();
	}

	void DestroyOverlayIcon(string tagName)
    {
		// Searches the whole scene by tag, so damage markers from any instance are removed.
		GameObject[] removeTarget = GameObject.FindGameObjectsWithTag(tagName);
		foreach (GameObject obj in removeTarget)
        {
			GameObject.Destroy(obj);
		}
	}

	/// <summary>
	/// Member order matters: the value minus one indexes ssOverlayDamage, so NormalMagic maps to
	/// element 0 and PlayerPhysic to element 5, while None has no sprite.
	/// </summary>
	private enum DamageIcon_Type
	{
		None,

		NormalMagic,
		NormalPhysic,
		BossMagic,
		BossPhysic,
		PlayerMagic,
		PlayerPhysic,
	}

	/// <summary>
	/// True only when the action is valid, displays positions and lists pos among its targets; a
	/// null position list counts as no hit.
	/// </summary>
	public static bool IsDamagePos( PlayerPosID pos, BattleEnemyData enemy )
	{
		if (enemy.action.isValid() && 
			enemy.action.skill.isDispPos()) 
		{
			PlayerPosID[] attackPos = enemy.action.GetPosList ();
			if(attackPos != null)
			{
				for (int i = 0; i < attackPos.Length; i++)
				{
					if(attackPos[i] == pos)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Child enemies are reached only through a living parent and are not filtered by isLiving
	/// themselves.
	/// </summary>
	public static bool IsDamagePos( PlayerPosID pos )
	{
		for( int i = 0; i < BattleData.Instance.enemyData.Length; i++ )
		{
			BattleEnemyData enemy = BattleData.Instance.enemyData[i];
			if( enemy != null && 
				enemy.isLiving )
			{
				if( IsDamagePos( pos, enemy ) )
				{
					return true;
				}
				if( enemy.child != null )
				{
					for( int j = 0; j < enemy.child.Length; j++ )
					{
						if( IsDamagePos( pos, enemy.child[j] ) )
						{
							return true;
						}
					}

				}
			}
		}
		return false;
	}


	void CreateDamageIcon2()
	{
    	int x, y;

		// nOrder counts enemies with a displayable action and staggers their display times. The
		// two counters number names across all enemies, so two magic attackers hitting two cells
		// each give Damage_Magic1 to Damage_Magic4.
		int nOrder = 0;
		int nMagicCnt = 0;
		int nPhysicCnt = 0;
		//	生きている敵リストを取得
		foreach( BattleEnemyDataSet enemydataset in BattleData.Instance.enemyData.GetList( true ) )
		{
			BattleEnemyData enemy = enemydataset.enemy;
			//	アクションは有効か
			if( enemy.action.isValid() &&
				enemy.action.skill.isDispPos() )
			{
				int nDamageIconType = 0;
				if( enemy.isBoss )
				{
					if( enemy.action.isMagic() )
					{
						nDamageIconType = (int)DamageIcon_Type.BossMagic;
					}
					else
					{
						nDamageIconType = (int)DamageIcon_Type.BossPhysic;
					}
				}
				else
				{
					if( enemy.action.isMagic() )
					{
						nDamageIconType = (int)DamageIcon_Type.NormalMagic;
					}
					else
					{
						nDamageIconType = (int)DamageIcon_Type.NormalPhysic;
					}
				}
				// Cell index i is matched against the first nUserCnt entries of the user list to
				// decide whether that cell uses the player variant.
				PlayerPosID[] pos = enemy.action.GetPosList();
				int[] nAttackUser = enemy.action.GetUserPosList();
				int nUserCnt = enemy.action.getAttackUserCount();
				if( pos != null )
				{
					for( int i = 0; i < pos.Length; i++ )
					{
						//	Posも変更
						x = pos[i].x;
						y = pos[i].y;

						//	攻撃ターゲット表示用のオーバーレイエフェクトオブジェクトを生成
						string overlayName = "Damage";
						float fPlaySpeed = 1f;
						switch( (DamageIcon_Type)nDamageIconType )
						{
						case DamageIcon_Type.NormalMagic:
						case DamageIcon_Type.BossMagic:
							nMagicCnt++;
							overlayName = "Damage_Magic" + nMagicCnt.ToString();
							break;
						case DamageIcon_Type.NormalPhysic:
						case DamageIcon_Type.BossPhysic:
							nPhysicCnt++;
							overlayName = "Damage_Physical" + nPhysicCnt.ToString();
							break;
						}
						if( nDamageIconType == (int)DamageIcon_Type.BossMagic ||
							nDamageIconType == (int)DamageIcon_Type.BossPhysic )
						{
							// Boss markers animate at double speed, and this speed is kept even
							// when the sprite switches to a player variant below.
							fPlaySpeed = 2;
						}

						// Empty holder that carries tag, position and timing; the sprite is
						// parented under it, so destroying the holder by tag removes both.
						GameObject objOverlay = new GameObject( overlayName );
						//	表示レイヤーをアイコン用レイヤーに設定
						objOverlay.layer = objIconParent.layer;
						//	親を設定
						objOverlay.transform.parent = objIconParent.transform;
						objOverlay.transform.localPosition = playerSet.GetPlayerPosDirect( x, y, 1 );
						//	タグを設定
						objOverlay.tag = "PlayerOverlayIcon_Damage";
						//	表示時間を設定
						PlayerOverlayIcon_Damage damage = objOverlay.AddComponent<PlayerOverlayIcon_Damage>();
						// All cells of one enemy share that enemy's order and therefore one
						// display time.
						damage.fDispTime = GameFuncs.GetDamageDispTime( nOrder );
						damage.enemyLinkDatas = new BattleEnemyDataSet[] { enemydataset };
						{
							//	レイヤー設定
							SetSortingLayer setLayer = objOverlay.AddComponent<SetSortingLayer>();
							setLayer.SortingLayer = "Default";
							setLayer.OrderInLayer = 400;
							setLayer.isChild = true;

							int nIconType = nDamageIconType;
							for( int j = 0; j < nUserCnt; j++ )
							{
								// On the first match the type becomes the player variant of the
								// same kind, for example BossMagic becomes PlayerMagic.
								if( nAttackUser[j] == i )
								{
									switch( (DamageIcon_Type)nIconType )
									{
									case DamageIcon_Type.NormalMagic:
									case DamageIcon_Type.BossMagic:
										nIconType = (int)DamageIcon_Type.PlayerMagic;
										break;
									case DamageIcon_Type.NormalPhysic:
									case DamageIcon_Type.BossPhysic:
										nIconType = (int)DamageIcon_Type.PlayerPhysic;
										break;
									}
									break;
								}
							}
							// The type is always one of the non-None values set above, so the
							// index stays within 0 to 5.
							GameObject ss_overlay = (GameObject)Instantiate( ssOverlayDamage[nIconType-1] );
							ss_overlay.transform.localScale = new Vector3(0.01f, 0.01f, 1);
							EffectSpriteStudio effect = ss_overlay.AddComponent<EffectSpriteStudio>();
							effect.playSpeed = fPlaySpeed;
							effect.isWaitShuriken = false;
							effect.nSortingLayerOffset = 2;
							effect.isAutoSpeed = false;	//	自動速度調整オフ
							
							ss_overlay.layer = objIconParent.layer;
							ss_overlay.transform.parent = objOverlay.transform;	//	ダミーと親子付け
							ss_overlay.transform.localPosition = Vector3.zero;
						}
					}
				}
				// Counted per enemy with a displayable action, even when its position list is
				// null.
				nOrder++;
			}
		}

		return;
	}

	void CreateSkillIcon()
    {
		// Collected once before the loop, so markers created in this call are not part of the
		// duplicate check.
		GameObject[] gSkillIcon = GameObject.FindGameObjectsWithTag("PlayerOverlayIcon_Skill");

		int nNewSkillIcon = 0;
		for (int i = 0; i < BattleData.Instance.battleSkillPos.nPos; ++i)
		{
			if( gSkillIcon != null )
			{
				// A position is skipped only if an existing marker there still reports isEnable.
				bool bCheck = false;
				for( int j = 0; j < gSkillIcon.Length; j++ )
				{
					PlayerOverlayIcon_Skill skillOverlay = gSkillIcon[j].GetComponent<PlayerOverlayIcon_Skill>();
					if( skillOverlay != null &&
						skillOverlay.pos == BattleData.Instance.battleSkillPos.pos[i] &&
						skillOverlay.isEnable )
					{
						//	同じ場所に存在する (つまりすでに配置済み)
						bCheck = true;
						break;
					}
				}
				if( bCheck )
				{
					continue;
				}
			}
	
			GameObject ss_overlay = (GameObject)Instantiate( ssOverlaySkill );
			//	レイヤー設定
			EffectSpriteStudio effect = ss_overlay.AddComponent<EffectSpriteStudio>();
			effect.nSortingLayerOffset = 1;
			effect.isWaitShuriken = false;
			effect.isShurikenDeativate = true;	//	自身のオブジェクト、タグ削除
			effect.isAutoSpeed = false;	//	自動速度調整オフ
			
			ss_overlay.layer = objIconParent.layer;
			ss_overlay.transform.localScale = new Vector3(0.01f, 0.01f, 1);

			GameObject objParent = (GameObject)Instantiate( CameraMain.GetDummyObj(), Vector3.zero, Quaternion.identity);
			objParent.layer = objIconParent.layer;
			objParent.transform.parent = objIconParent.transform;
			// Names count only markers created in this call, so they restart at Skill1 each turn.
			nNewSkillIcon++;
			objParent.name = "Skill" + nNewSkillIcon.ToString();
			ss_overlay.transform.parent = objParent.transform;//	新規のダミーと親子付け
			objParent.transform.localPosition = playerSet.GetPlayerPosDirect( BattleData.Instance.battleSkillPos.pos[i].x, BattleData.Instance.battleSkillPos.pos[i].y, 1 );;
			//	タグを設定
			objParent.tag = "PlayerOverlayIcon_Skill";
			//	レイヤー設定
			SetSortingLayer layer = objParent.AddComponent<SetSortingLayer>();
			layer.SortingLayer = "Default";
			layer.OrderInLayer = 400;
			layer.isChild = true;
			//	座標設定スクリプト追加
			PlayerOverlayIcon_Skill overlay = objParent.AddComponent<PlayerOverlayIcon_Skill>();
			// Stored so later turns recognise this position as already occupied; a sound plays
			// once for each new marker.
			overlay.pos = BattleData.Instance.battleSkillPos.pos[i];
			//	スキル配置
			SoundManager.Instance.PlaySE( SE_ID.Battle_SkillPlace, 1f, false, 0f );
		}
	}
}
