/*
 * Plays a short effect that destroys itself. Start builds eight hidden, zero-scale child copies of
 * one face icon plus a name label, and Update animates them for fTimeTotal seconds before
 * destroying the whole object. nFaceID and szName are read only in Start, so they must be set
 * before the first frame. The sprites pulse one after another, each starting an eighth of
 * fTimeDelay later than the one before.
 */
using UnityEngine;

public class BattleEffectPlayerAction : MonoBehaviour {
	public int nFaceID{ get; set; }
	public string szName{ get; set; }

	private const int nSprite = 8;
	private GameObject[] objSprite;
	private GameObject objName;
	private float fTime;

	private float fTimeTotal = 0.85f;
	private float fTimeDelay = 0.5f;

	// Use this for initialization
	void Awake () {
		objSprite = new GameObject[nSprite];
	}
	
	void Start () {

		for(int i = 0;i < objSprite.Length;i++){
			objSprite[i] = gameObject.CreateChildObject("Sprite");
			SpriteRenderer spr = objSprite[i].AddSpriteRenderer();
			FaceIcon fIcon = objSprite[i].AddComponent<FaceIcon>();
			fIcon.isDisableIfInvisible = false;
			fIcon.faceID = nFaceID;
			spr.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
			objSprite[i].transform.localScale = Vector3.zero;
		}
		objName = gameObject.CreateChildObject("Name");
		KTUIDrawFont name = objName.AddTextComponect(szName);
		name.eAnchor = TextAnchor.UpperCenter;
		name.cTextColor = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
		objName.transform.localScale = Vector3.zero;
		objName.transform.localPosition = new Vector3( 0.0f, -0.4f, -0.1f );

		gameObject.SetLayerChildAll( gameObject );
	}

	void Update () {
		fTime += GameMath.DeltaTime();
		if( fTime >= fTimeTotal ) {
			GameObject.Destroy( gameObject );
			return;
		}

		for(int i = 0;i < objSprite.Length;i++){
			SpriteRenderer spr = objSprite[i].GetComponent<Renderer>() as SpriteRenderer;

			// Stretches the 0–0.85 s lifetime onto 0–1.35 so that even the last sprite, offset by
			// 0.5 × 7/8 = 0.4375, finishes its own 0.85 pulse. At fTime 0.425, sprite 0 is at
			// 0.675 and sprite 4 is at 0.425.
			float fLocalTime = (fTime * (fTimeTotal + fTimeDelay)) / fTimeTotal;
			float fTimeRate = fLocalTime - fTimeDelay * ((float)i / (float)objSprite.Length);
			if( fTimeRate <= 0.0f || fTimeRate >= fTimeTotal ) {
				// 開始直後or終了直前
				spr.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
				spr.transform.localScale = Vector3.zero;
			} else {
				// アルファ
				float fScale = GetScale( fTimeRate / fTimeTotal, 1.0f );
				spr.transform.localScale = new Vector3( fScale, fScale, 1.0f );
				
				float fAlpha = GetAlpha( fTimeRate / fTimeTotal ) * 0.25f;
				spr.color = new Color( 1.0f, 1.0f, 1.0f, fAlpha );
			}
		}

		KTUIDrawFont name = objName.GetComponent<KTUIDrawFont>();
		float fScaleName = GetScale( fTime / fTimeTotal, 0.5f );
		name.transform.localScale = new Vector3( fScaleName, fScaleName, 1.0f );
		float fAlphaName = GetAlpha( fTime / fTimeTotal );
		name.cTextColor = new Color( 1.0f, 1.0f, 1.0f, fAlphaName );
	}

	private float GetScale( float fRate, float fAdd ) {
		// (0.0f->1.0f)
		return 1.0f + ( fRate * fAdd );
	}
	
	/// <summary>
	/// Raised cosine that rises from 0 to 1 and falls back to 0. The 0.85 power moves the peak
	/// earlier, to fRate ≈ 0.44.
	/// </summary>
	private float GetAlpha( float fRate ) {
		// 0.0f x 1.0f
		return ( 1.0f - Mathf.Cos( Mathf.Pow( fRate, 0.85f ) * Mathf.PI * 2.0f ) ) * 0.5f;
	}
}
