/*
 * Shows one player's profile card: reading, name, family, cost, level, HP, attack, speed, face
 * icon and rarity stars. Other display types blank the name, black out the face while stats
 * flicker randomly, or swap everything for a silhouette face and search panel. SetPlayer builds a
 * PlayerData from an ID and level, and UpdateParam fills the widgets from it. StartAnime arms a
 * timed fade that OnUpdate advances each frame until IsEndAnime reports true. Alpha, scale,
 * elapsed time and the white-frame toggle are fields shared by StartAnime, OnUpdate and the Chenge
 * helpers.
 */
using UnityEngine;

public class SearchPlayerFile : KTUIWindowBase
{
	/// <summary>
	/// Face ID given to scriptFace in place of the player's own face when the type is
	/// ePlayerSilhouette.
	/// </summary>
	private const int nFaceSilhouetteID = 339;
	
	public SearchPlayerFile.EPlayerType playerType;

	public GameObject objRubi;
	public GameObject objName;

	public GameObject objFamily;
	public GameObject objTitleCost;
	public GameObject objParamCost;
	public GameObject objTitleLevel;
	public GameObject objParamLevel;
	public GameObject objIconHp;
	public GameObject objParamHp;
	public GameObject objIconAttack;
	public GameObject objParamAttack;
	public GameObject objIconSpeed;
	public GameObject objParamSpeed;

	public GameObject objFaceParent;
	public GameObject objFace;
	public FaceIcon scriptFace;

	public GameObject objFrame;
	public GameObject objFrameWhite;
	public GameObject objPartsParent;

	public PlayerData playerData { get; set; } // プレイヤー情報

	public GameObject objPlayerParam;	// プレイヤーパラメータ
	public GameObject objSearch;

	/// <summary>
	/// Indexed by rarity minus one; UpdateParam hides indices 0 to 3, so it needs at least four
	/// entries.
	/// </summary>
	public GameObject[] objDecRank;
	public GameObject[] objDecRankFrame;
	public GameObject[] objDecRankBase;
	/// <summary>
	/// Star arrays per rarity, chosen by GetRareStarObject; the array for rarity n is indexed 0 to
	/// n-1, so it needs at least n entries.
	/// </summary>
	public GameObject[] objDecRankStar1;
	public GameObject[] objDecRankStar2;
	public GameObject[] objDecRankStar3;
	public GameObject[] objDecRankStar4;
	
	/// <summary>
	/// Running fade and scale values accumulated per frame in OnUpdate and reset to 1 when an
	/// animation ends.
	/// </summary>
	private float fAlpha = 1.0f;
	private float fScale = 1.0f;
	
	/// <summary>
	/// Mirrors whether objFrameWhite is active; only ChengeWhiteFrame flips it.
	/// </summary>
	bool bFrameWhite = false;
	
	/// <summary>
	/// fTime counts seconds since the animation began; fAnimeTime is the duration and also the
	/// running flag, since OnUpdate animates only while it is above zero and sets it to 0 at the
	/// end.
	/// </summary>
	private float fTime;
	private float fAnimeTime;
	
	public SearchPlayerFile.EAnimeType animeType = SearchPlayerFile.EAnimeType.eAnimeTypeLarge;

	public enum EAnimeType
	{
		eAnimeTypeNone = 0,	// なし
		eAnimeTypeLarge,	// 大きくして消える
		eAnimeTypeSmall,	// 小さくして消える、上に移動
		eAnimeTypeRankUp,	// ランクアップ時のアニメーション
	}

	public enum EPlayerType
	{
		ePlayerNormal	= 0,

		ePlayerNameNone,							// 名前のみ
		ePlayerNameNoneStatusSilhouette,			// ステータス部分だけシルエット

		ePlayerSilhouette,							// 完全にシルエット
	}

	protected override void OnAwake()
	{
		base.OnAwake();
	}
	
	// Use this for initialization
	protected override void OnStart()
	{
		base.OnStart();
	}
	
	// プレイヤーIDから各データを設定
	public void SetPlayer(int nID, EPlayerType ePlayerType, int nLevel = 1)
	{
		// No switch case in OnUpdate matches None, so a timer left running neither advances nor
		// ends until StartAnime sets a real type.
		animeType = EAnimeType.eAnimeTypeNone;
		// Only id and level are set here; UpdateParam reads the name, stats, power and face ID
		// back from this object.
		PlayerData playerData = new PlayerData();
		playerData.id = nID;
		playerData.nLevel = nLevel;
		this.playerData = playerData;

		// データ更新
		UpdateParam(ePlayerType);
	}
	
	// ランクとームオブジェクトの取得
	public GameObject[] GetRareStarObject(int nRare)
	{
		// Rarity 1 and any value outside 2 to 4, including 0, fall back to the one-star set.
		GameObject[] objRank =  objDecRankStar1;
		switch (nRare)
		{
			case 2:
				objRank = objDecRankStar2;
				break;
			case 3:
				objRank = objDecRankStar3;
				break;
			case 4:
				objRank = objDecRankStar4;
				break;
		}
		
		return objRank;
	}

	public void UpdateParam(SearchPlayerFile.EPlayerType ePlayerType)
	{
		playerType = ePlayerType;
		// The type is stored even without data, so OnUpdate's stat scrambling and ChengeAlpha's
		// black face still follow it.
		if (playerData == null)
			return;
		
		if (ePlayerType == EPlayerType.ePlayerSilhouette)
		{
			scriptFace.faceID = nFaceSilhouetteID;
			scriptFace.isLarge = true;
			objSearch.SetActive(true);
			// 非表示
			objPlayerParam.SetActive(false);
		}
		else
		{
			// 非表示
			objSearch.SetActive(false);
			// 表示
			objPlayerParam.SetActive(true);

			int nCost, nLv, nHp, nAttack, nSpeed;
			// Only the normal type shows the reading and name; the other visible types show blank
			// text.
			if (ePlayerType == EPlayerType.ePlayerNormal)
			{
				// 名前
				objRubi.ChangeText(playerData.rubi);
	            objName.ChangeText(playerData.name);
			}
			else
			{
				objRubi.ChangeText(string.Empty.Localize());
	            objName.ChangeText(string.Empty.Localize());
			}
			
            // Family text stays blank when the power value is 0 or the status is silhouetted.
            if (playerData.nPower == 0 || ePlayerType == EPlayerType.ePlayerNameNoneStatusSilhouette )
            {
                objFamily.ChangeText(string.Empty.Localize());
            }
            else
            {
                objFamily.ChangeText(playerData.szPower);
            }

			nCost = playerData.nCost;
			nLv = playerData.nLevel;
			nHp = playerData.nMaxHP;
			nAttack = playerData.nAttack;
			nSpeed = playerData.nSpeed;
						
			objParamCost.ChangeText(nCost.ToString());
			objParamLevel.ChangeText(nLv.ToString());
			objParamHp.ChangeText(nHp.ToString());
			objParamAttack.ChangeText(nAttack.ToString());
			objParamSpeed.ChangeText(nSpeed.ToString());
			
			scriptFace.faceID = playerData.nFaceID;
			scriptFace.isLarge = true;
			
			// The face is reset to white first so a previous black silhouette does not persist on
			// a normal card.
			objFace.SetObjectColor(Color.white);
			if (ePlayerType == EPlayerType.ePlayerNameNoneStatusSilhouette)
			{
				objFace.SetObjectColor(Color.black);
			}
		}
		
		
		// ランク
	    int i = 0;
	    // All four badges are hidden first so a badge from an earlier call does not stay lit.
	    for ( i = 0; i < 4; i++ )
	    {
	        objDecRank[i].SetActive( false );
	    }

		// Rarity comes from the ConstData table by player id, not from playerData.
		int nRare = ConstData.Instance.playerData[playerData.id].nRare;
		if (nRare > 0)
		{
			objDecRank[nRare - 1].SetActive( true );
			// Number of stars lit; the silhouette shows one fewer. For rarity 3 as a silhouette,
			// stars 0 and 1 light and star 2 stays off until RankupRareStarActive.
			int nV = nRare;
		    if ( ePlayerType == EPlayerType.ePlayerSilhouette )
		    {
		       nV -= 1;
		    }
			
		    GameObject[] objRank = GetRareStarObject(nRare);
		    
		    for ( i = 0; i < nRare; i++ )
		    {
		        objRank[i].SetActive( i < nV );
		    }
		}
	}
	
	/// <summary>
	/// fTime is not cleared here; it is zero at first and after each completed animation.
	/// </summary>
	public void StartAnime(float time, EAnimeType eAnimeType = EAnimeType.eAnimeTypeLarge)
	{
		fAnimeTime = time;
		
		// ChengeWhiteFrame toggles, so it is called only when the frame is off.
		if (bFrameWhite == false)
			ChengeWhiteFrame();
		
		ChengeAlpha(1.0f);
		ChengeScale(1.0f);
		ChengeAlphaWhiteFrame(1.0f);
		animeType = eAnimeType;
	}
	
	public bool IsEndAnime()
	{
		// Also true before any StartAnime, since fAnimeTime starts at zero.
		return (fAnimeTime <= 0.0f);
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		if (fAnimeTime > 0.0f)
		{
			switch (animeType)
			{
				case EAnimeType.eAnimeTypeLarge:
				{
					// On the first frame fTime is zero, so only time accumulates and visible
					// changes begin on the next frame.
					if (fTime > 0.0f)
					{
						// Alpha falls by delta over duration, reaching about 0 at the end; with a
						// 0.5 s duration at 60 fps it drops about 0.033 per frame.
						fAlpha -= GameMath.DeltaTime() / fAnimeTime;
						ChengeAlpha(fAlpha);
						// After the first tenth of the duration the white frame follows at half
						// the card's alpha.
						if (fTime > fAnimeTime / 10.0f)
							ChengeAlphaWhiteFrame(fAlpha / 2);
						
						// Scale grows 0.2 over the whole duration, so about 1.0 to 1.2.
						fScale += GameMath.DeltaTime() * 0.2f / fAnimeTime;
						ChengeScale(fScale);
						
						// Fields reset, but the widgets keep their last alpha and scale until
						// StartAnime or another Chenge call.
						if (fTime > fAnimeTime)
						{
							fAnimeTime = 0.0f;
							fTime = 0.0f;
							fAlpha = 1.0f;
							fScale = 1.0f;
						}
					}
					fTime += GameMath.DeltaTime();
				}
				break;		
				case EAnimeType.eAnimeTypeSmall:
				{
					if (fTime > 0.0f)
					{
						fAlpha -= GameMath.DeltaTime() / fAnimeTime;
						ChengeAlpha(fAlpha);
						if (fTime > fAnimeTime / 10.0f)
							ChengeAlphaWhiteFrame(fAlpha / 2);
						
						// In the first half, y is pinned at 1.0 and scale shrinks at 0.8 per
						// duration, about 1.0 to 0.6; in the second half y decreases by about 5
						// units.
						if (fTime < fAnimeTime / 2.0f)
						{
							gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, 1.0f, gameObject.transform.localPosition.z);
							fScale += GameMath.DeltaTime() * -0.8f / fAnimeTime;
							ChengeScale(fScale);
						}
						else
						{
							gameObject.transform.localPosition -= new Vector3(0, 10.0f * GameMath.DeltaTime() / fAnimeTime, 0);
						}
						
						if (fTime > fAnimeTime)
						{
							fAnimeTime = 0.0f;
							fTime = 0.0f;
							fAlpha = 1.0f;
							fScale = 1.0f;
						}
					}
					fTime += GameMath.DeltaTime();
				}
				break;
				case EAnimeType.eAnimeTypeRankUp:
				{
					if (fTime > 0.0f)
					{
						fAlpha -= GameMath.DeltaTime() / fAnimeTime;
						ChengeAlpha(fAlpha);
						if (fTime > fAnimeTime / 10.0f)
							ChengeAlphaWhiteFrame(fAlpha / 2);
						
						// Only the stars scale, by 5 per duration (about 1 to 6), and are set back
						// to 1 at the end.
						fScale += GameMath.DeltaTime() * 5.0f / fAnimeTime;
						ChengeScaleRank(fScale);
						
						if (fTime > fAnimeTime)
						{
							fAnimeTime = 0.0f;
							fTime = 0.0f;
							fAlpha = 1.0f;
							fScale = 1.0f;
							ChengeScaleRank(fScale);
						}
					}
					fTime += GameMath.DeltaTime();
				}
				break;
			}
		}

		// 存在しないプレイヤー情報
		if (playerType == EPlayerType.ePlayerNameNoneStatusSilhouette)
		{
			// While the status is silhouetted, stats are rerolled every frame, so the numbers keep
			// changing.
			int nCost		= GameMath.rand(98u)	+ 1;
			int nLv			= GameMath.rand(8u)		+ 1;
			int nHp			= GameMath.rand(998u)	+ 1;
			int nAttack		= GameMath.rand(998u)	+ 1;
			int nSpeed		= GameMath.rand(98u)	+ 1;
			
			// D2 and D3 pad with zeros, so 7 becomes "07" and 42 becomes "042".
			objParamCost.ChangeText(nCost.ToString("D2"));
			objParamLevel.ChangeText(nLv.ToString());
			objParamHp.ChangeText(nHp.ToString("D3"));
			objParamAttack.ChangeText(nAttack.ToString("D3"));
			objParamSpeed.ChangeText(nSpeed.ToString("D2"));
		}
	}
	
	public void ChengeAlpha(float fAlpha)
	{
		// Text and icons become white with this alpha, while the title labels keep their own RGB
		// and only their alpha changes.
		Color cl = new Color(1.0f, 1.0f, 1.0f, fAlpha);

		objRubi.SetObjectColor(cl);
		objName.SetObjectColor(cl);
		objFamily.SetObjectColor(cl);
		Color cl2 = objTitleCost.GetObjectColor();
		cl2.a = fAlpha;
		objTitleCost.SetObjectColor(cl2);
		objParamCost.SetObjectColor(cl);
		objTitleLevel.SetObjectColor(cl2);
		objParamLevel.SetObjectColor(cl);
		objIconHp.SetObjectColor(cl);
		objParamHp.SetObjectColor(cl);
		objIconAttack.SetObjectColor(cl);
		objParamAttack.SetObjectColor(cl);
		objIconSpeed.SetObjectColor(cl);
		objParamSpeed.SetObjectColor(cl);
		
		objFace.SetObjectColor(cl);
		// A silhouetted face stays black while it fades.
		if (playerType == EPlayerType.ePlayerNameNoneStatusSilhouette)
		{
			Color cl3 = new Color(0.0f, 0.0f, 0.0f, fAlpha);
			objFace.SetObjectColor(cl3);
		}
		
		if (playerData != null)
		{
			// Fades the badge base, badge frame and each star for the table rarity.
			int nRare = ConstData.Instance.playerData[playerData.id].nRare;
			
			if (nRare > 0)
			{
				objDecRankBase[nRare - 1].SetObjectColor(cl);
				objDecRankFrame[nRare - 1].SetObjectColor(cl);
				
				GameObject[] objRank = GetRareStarObject(nRare);
				
				for (int i = 0; i < nRare; i++)
				{
					objRank[i].SetObjectColor(cl);
				}
			}
		}

		objFrame.SetObjectColor(cl);
	}
	
	public void ChengeAlphaWhiteFrame(float fAlpha)
	{
		Color cl = new Color(1.0f, 1.0f, 1.0f, fAlpha);

		objFrameWhite.SetObjectColor(cl);
	}
	
	public void ChengeWhiteFrame()
	{
		// This flips the state rather than setting it, so repeated calls alternate visibility.
		bFrameWhite = !bFrameWhite;
		objFrameWhite.SetActive(bFrameWhite);
	}
	
	public void ChengeScale(float fScale)
	{
		// Depth scale is kept, so only x and y change.
		gameObject.transform.localScale = new Vector3(fScale, fScale, gameObject.transform.localScale.z);
	}
	
	public void ChengeScaleRank(float fScale)
	{
		if (playerData != null)
		{
			// Rarity 0 returns the one-star array, but the loop then runs zero times.
			int nRare = ConstData.Instance.playerData[playerData.id].nRare;
			GameObject[] objRank = GetRareStarObject(nRare);
			
			for (int i = 0; i < nRare; i++)
			{
				objRank[i].transform.localScale = new Vector3(fScale, fScale, objRank[i].transform.localScale.z);
			}
		}
	}
	
	public void RankupRareStarActive()
	{
		if (playerData != null)
		{
			// Only the silhouette type left its top star unlit in UpdateParam; this lights it.
			if (playerType == EPlayerType.ePlayerSilhouette)
			{
				int nRare = ConstData.Instance.playerData[playerData.id].nRare;
				GameObject[] objRank = GetRareStarObject(nRare);
				
				if (nRare > 0)
				{
					objRank[nRare - 1].SetActive(true);
				}
			}
		}
	}
}
