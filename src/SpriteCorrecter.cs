/*
 * Holds one scene-set instance whose arrays of sprites, materials and textures are read through
 * static getters by enum or integer index. Awake publishes that instance and keeps it across scene
 * loads. It also orders the named sprites so Find can binary-search them by name hash, so Find
 * depends on Awake having run. Prefabs come from a PrefabCorrector, which is looked up in the
 * scene on first use when none is set.
 */
using UnityEngine;
using System;

/// <summary>
/// 画面共通のスプライト・プレハブ・マテリアル・テクスチャの参照先。
/// 配列はシーンが設定し、プレハブは PrefabCorrector の prefabs を引く。
/// </summary>
public class SpriteCorrecter : MonoBehaviour
{
	/// <summary>
	/// 資源アイコン。値は ItemIconReader のアイコンIDと同じ（ItemIcon.iconID にそのまま入れる）。
	/// </summary>
	public enum SpriteID
	{
		/// <summary>
		/// Aliases share their value, so GetSprite returns the same entry for Icon_Magatama as for
		/// Icon_EmployTicket.
		/// </summary>
		Icon_None				= 0,
		Icon_Credit				= 91,	// クレジット
		Icon_Stone				= 92,	// 貴石
		Icon_EmployTicket		= 93,	// 勾玉
		Icon_Magatama			= Icon_EmployTicket,
		Icon_SearchTicket		= 95,	// 名将紹介状
		Icon_Recommendation		= Icon_SearchTicket,
		Icon_FriendPoint		= 96,	// 支援ポイント
		Icon_Gauge				= Icon_FriendPoint,
		Icon_Eiraku				= 224,	// 永楽銭
		Icon_ForceEventTicket	= 312,	// 強行チケット
		Icon_Exc				= Icon_ForceEventTicket,
	}

	// PrefabCorrector.prefabs の並び
	public enum Prefab
	{
		/// <summary>
		/// Each value is an index into prefabCorrector.prefabs, so reordering members changes which
		/// prefab GetPrefab returns.
		/// </summary>
		ScrollBar,
		BaloonHelp,
		WebView,
		NoticeObject,
		StartBattleEffect_Fade,
		SponsorDetail,
		SceneMenuRoot,
		ListItemDummy,
	}

	public enum MaterialID
	{
		SpriteSolid,
		WindowSolid,
		SpriteWhite,
		WindowWhite,
	}

	public enum TextureID
	{
		FontTexture01,
		FontTexture02,
	}

	public enum ActionType
	{
		None,
		Attack,
		Heal,
		Support,
		Charge,
	}

	[Serializable]
	public class IconSprite
	{
		public SpriteID	id;
		public Sprite	sprite;
	}

	public static SpriteCorrecter Instance { get; private set; }

	public PrefabCorrector	prefabCorrector;

	public CorrectedSprite[]	sprites;					// 名前で引くスプライト
	public IconSprite[]		spriteIcons;				// 資源アイコン
	public Sprite[]			spriteMBannerNumber;		// 数字0～9
	public Sprite[]			spriteSBannerNumber;
	public Sprite[]			spriteSPBannerNumber;
	public Sprite[]			spriteMBannerWeek;			// DayOfWeek順（日曜が0）
	public Sprite[]			spriteSBannerWeek;
	public Sprite[]			spriteJobIcon;				// 職業アイコンIDで引く
	public Sprite[]			spriteJobIconRed;
	public Sprite[]			spriteEnemyRaceIcon;		// 種族IDで引く
	public Sprite[]			spriteBattleWeaponIcon;		// 0:武器なし 1:装備中 2:使用中
	public Sprite[]			spriteBattleRank;			// BattleRank順
	public Sprite[]			spriteExpeditionEval;		// BattleRank順
	public Sprite[]			spriteRankMatchRank;		// ランクマッチのランクで引く
	public Sprite[]			spriteActionIcon;			// ActionType順
	public Sprite[]			spriteActionIconRed;
	public Sprite[]			spriteCommandFrame;
	public Sprite[]			spriteStoneAnimeS;
	public Sprite[]			spriteStoneAnimeSS;
	public Material[]		materials;					// MaterialID順
	public Texture2D[]		textures;					// TextureID順

	void Awake()
	{
		// The last instance to wake replaces Instance; every static getter below throws a
		// NullReferenceException while Instance is still null.
		Instance = this;
		DontDestroyOnLoad( gameObject );

		// 名前のハッシュで並べておき、Findで二分探索する
		if( sprites != null )
		{
			for( int i = 0; i < sprites.Length; i++ )
			{
				// Hashes are recomputed on every Awake, since string hash codes are not guaranteed
				// stable between runs.
				sprites[ i ].hash = sprites[ i ].name.GetHashCode();
			}
			// Array.Sort uses CorrectedSprite's own ordering; Find assumes that order is ascending
			// by hash.
			Array.Sort( sprites );
		}
	}

	public static Sprite Find( string name )
	{
		CorrectedSprite[] list = Instance.sprites;
		int hash = name.GetHashCode();
		int lo = 0;
		int hi = list.Length;
		while( lo < hi )
		{
			// Lower-bound search: with hashes [3,5,5,9] and hash 5, the loop ends at lo=1, the
			// first 5.
			int mid = ( lo + hi ) / 2;
			if( list[ mid ].hash < hash ) lo = mid + 1;
			else hi = mid;
		}
		// 同じハッシュが並んでいれば名前で確かめる
		for( ; lo < list.Length && list[ lo ].hash == hash; lo++ )
		{
			if( list[ lo ].name == name )
			{
				return list[ lo ].sprite;
			}
		}
		// Also reached for an empty list; a null name throws at GetHashCode instead.
		return null;
	}

	public static Sprite GetSprite( SpriteID id )
	{
		// Linear scan; the first entry with a matching id wins, and an id with no entry gives
		// null.
		foreach( IconSprite icon in Instance.spriteIcons )
		{
			if( icon.id == id )
			{
				return icon.sprite;
			}
		}
		return null;
	}

	public static GameObject GetPrefab( Prefab id )
	{
		// If no PrefabCorrector exists in the scene, FindObjectOfType yields null and the next
		// line throws.
		if( Instance.prefabCorrector == null )
		{
			Instance.prefabCorrector = FindObjectOfType<PrefabCorrector>();
		}
		return Instance.prefabCorrector.prefabs[ (int)id ];
	}

	public static Material GetMaterial( MaterialID id )
	{
		return Instance.materials[ (int)id ];
	}

	public static Texture2D GetTexture( TextureID id )
	{
		return Instance.textures[ (int)id ];
	}

	public static Sprite GetMBannerNumber( int nNumber )
	{
		// An index outside the scene-set array throws IndexOutOfRangeException, as in every
		// indexed getter here.
		return Instance.spriteMBannerNumber[ nNumber ];
	}

	public static Sprite GetSBannerNumber( int nNumber )
	{
		return Instance.spriteSBannerNumber[ nNumber ];
	}

	public static Sprite GetSPBannerNumber( int nNumber )
	{
		return Instance.spriteSPBannerNumber[ nNumber ];
	}

	public static Sprite GetMBannerWeek( DayOfWeek week )
	{
		return Instance.spriteMBannerWeek[ (int)week ];
	}

	public static Sprite GetSBannerWeek( DayOfWeek week )
	{
		return Instance.spriteSBannerWeek[ (int)week ];
	}

	public static Sprite GetJobIcon( int nIconID, bool isRed = false )
	{
		return ( isRed ? Instance.spriteJobIconRed : Instance.spriteJobIcon )[ nIconID ];
	}

	public static Sprite GetEnemyRaceIcon( int nRaceID )
	{
		return Instance.spriteEnemyRaceIcon[ nRaceID ];
	}

	// 武器アイコン（使用中 > 装備中 > なし）
	public static Sprite GetBattleWeaponIcon( bool isEquip, bool isUse = false )
	{
		// Use outranks equip: (false, true) gives 2, (true, false) gives 1, (false, false) gives
		// 0.
		return Instance.spriteBattleWeaponIcon[ isUse ? 2 : ( isEquip ? 1 : 0 ) ];
	}

	// 戦闘評価のランクアイコン
	public static Sprite GetBattleWeaponIcon( BattleRank rank )
	{
		// This overload takes a BattleRank and reads spriteBattleRank, not the weapon array.
		return Instance.spriteBattleRank[ (int)rank ];
	}

	public static Sprite GetExpeditionEvalIcon( BattleRank rank )
	{
		return Instance.spriteExpeditionEval[ (int)rank ];
	}

	public static Sprite GetRankMatchRankSprite( int nRank )
	{
		return Instance.spriteRankMatchRank[ nRank ];
	}

	public static Sprite GetActionIcon( ActionType type, bool isRed )
	{
		return ( isRed ? Instance.spriteActionIconRed : Instance.spriteActionIcon )[ (int)type ];
	}

	public static Sprite GetCommandFrame( int nFrameIdx )
	{
		return Instance.spriteCommandFrame[ nFrameIdx ];
	}
}
