/*
 * Fades a sprite in or out through a wipe shader. fTime counts up to fSwitchTime while showing and
 * down to zero while isErase is set, and rate is their ratio. Each frame Update passes the
 * texture, the colour, a channel selector for the wipe type and a value derived from rate to the
 * renderer through a MaterialPropertyBlock.
 */
using UnityEngine;

//透明プログラム
public class ScriptWipeTexture : MonoBehaviour
{
	//だんだん書き換えの場合のシェーダタイプの列挙
	//シェーダの「_AlphaUsage」変数から検索可能
	public enum WipeType
	{
		None = 0,
		Type_1,
		Type_2,
		Type_3,
		Type_4,
	}

	//マテリアル情報
	//このスクリプトがついているとき
	//子供のマテリアルにはこれが保存される
	public Material material;
	//だんだん書き換えシェーダのタイプ
	public WipeType type = WipeType.Type_1;
	//透明化レート係数(Updateで回数）保存場所
	public float fTime;
	//消去シフト
	public bool isErase;

	//初期消滅値
	private float __fSwitchTime = 1.0f;

	public float fSwitchTime { //だんだん書き換えを開始させる時間を格納(0.0f:無し 1.0f～)
		get {
			return __fSwitchTime;
		}
		set {
			// fTime is rescaled using the old rate so visible progress is kept; e.g. rate 0.5 with
			// a new time of 4 gives fTime 2.
			fTime = rate * value;
			__fSwitchTime = value;
		}
	}

	//書き換えレート
	public float rate {
		get {
			if ( type == WipeType.None ) {
				//なにもしない
				return isErase ? 0.0f : 1.0f;
			}
			// A near-zero switch time counts as instant, which also avoids dividing by zero.
			if ( fSwitchTime <= 0.0001f ) {
				return isErase ? 0.0f : 1.0f;
			}
			return fTime / fSwitchTime;
		}
		set {
			fTime = fSwitchTime * value;
		}
	}

	//自動消滅機能
	public bool isAutoDestroy;

	//使用中のマテリアルブロック
	private MaterialPropertyBlock m_cMPB;
	//使用中のスプライトレンダラー
	private SpriteRenderer spriteRenderer;

	void Start ()
	{
		//スプラｲｔﾚﾝﾀﾞｰのみ取得する
		spriteRenderer = GetComponent < Renderer > () as SpriteRenderer;
		m_cMPB = new MaterialPropertyBlock ();
		if ( spriteRenderer != null ) {
			spriteRenderer.material = material;
		}
	}
	void Update ()
	{
		//ワイプ処理
		if ( isErase ) {
			fTime -= GameMath.DeltaTime ();
			if ( fTime <= 0.0f ) {
				// With isAutoDestroy the object removes itself once the erase reaches zero;
				// otherwise fTime is clamped at zero.
				if ( isAutoDestroy ) {
					Destroy ( gameObject );
					return;
				}
				fTime = 0.0f;
			}
		} else {
			fTime += GameMath.DeltaTime ();
			if ( fTime >= fSwitchTime ) {
				fTime = fSwitchTime;
			}
		}

		//シェーダスクリプト書き換え
		if ( spriteRenderer != null ) {
			m_cMPB.Clear ();
			m_cMPB.SetTexture( "_MainTex", spriteRenderer.sprite.texture );
			m_cMPB.SetColor( "_Color", spriteRenderer.color );
			// Each wipe type selects one channel of _AlphaUsage; None and Type_1 both select the
			// first.
			switch ( type ) {
			case WipeType.Type_2:
				m_cMPB.SetVector("_AlphaUsage", new Vector4 ( 0.0f, 1.0f, 0.0f, 0.0f ) );
				break;
			case WipeType.Type_3:
				m_cMPB.SetVector("_AlphaUsage", new Vector4 ( 0.0f, 0.0f, 1.0f, 0.0f ) );
				break;
			case WipeType.Type_4:
				m_cMPB.SetVector("_AlphaUsage", new Vector4 ( 0.0f, 0.0f, 0.0f, 1.0f ) );
				break;
			case WipeType.Type_1:
			default:
				m_cMPB.SetVector("_AlphaUsage", new Vector4 ( 1.0f, 0.0f, 0.0f, 0.0f ) );
				break;
			}
			//_AlphaAddは暗くしたりきれいにしたり
			m_cMPB.SetVector ( "_AlphaAdd", new Vector4 ( rate * 2.0f - 1.0f, 1.0f, 0.0f, 0.0f ) );
			GetComponent < Renderer > ().SetPropertyBlock ( m_cMPB );
		}
	}
	//ﾜｲﾌﾟ中かどうかを返す
	//返り値: true:作動中/false:ストップ中
	public bool isAnimated ()
	{
		if ( isErase ) {
			return rate > 0.0001f;
		}
		// The thresholds keep tiny float leftovers from counting as still animating.
		return rate < 0.9999f;
	}
	//ｱﾙﾌｧ値だけ書き換える(ワイプ加味無し)
	public void SetAlfa ( float alfa )
	{
		if ( spriteRenderer != null ) {
			spriteRenderer.color = new Color ( spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alfa );
		}
	}
}
