/*
 * Tutorial focus marker built from Tag_Focus settings. Start creates the marker children: an
 * animated circle effect scaled to the size, or a window frame a little larger than the size, plus
 * an optional arrow on the edge of the focus area. Update moves the marker with its follow target
 * and, for the frame, pulses its size over each cycle. Awake and OnDestroy keep every instance
 * registered in ScriptObjectMain.COMPONENTS.
 */
using UnityEngine;

public class ScriptTutorialFocus : MonoBehaviour {
	public Vector2							m_cSize;			// サイズ
	public int								m_nDir;				// 角度
	public bool								m_isArrow = true;	// 矢印のON/OFF
	public float							m_fCycle = 0.75f;	// 周期
	public ScriptData.Tag_Focus.CircleType	m_eCircle = ScriptData.Tag_Focus.CircleType.On;	// フォーカスの種類
	public GameObject						m_objFollow;		// 追従対象

	// 初期化.
	void Start() {
		// フォーカスを生成.
		if( m_eCircle != ScriptData.Tag_Focus.CircleType.Off ) {
			if( m_eCircle == ScriptData.Tag_Focus.CircleType.On ) {
				// フォーカスのリソース作成.
				GameObject objCircle = (GameObject)GameObject.Instantiate( ScriptController.Instance.effectCircle );
				objCircle.name = "__TutorialCircle";
				objCircle.transform.parent        = transform;
				objCircle.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.1f );
				EffectSpriteStudio effect = objCircle.AddComponent<EffectSpriteStudio>();
				effect.isAutoDelete	= false;
				effect.nLoopCount	= 0;

				GameObject objTexture	= null;
				float	   fTargetX		= m_cSize.x;
				float	   fTargetY		= m_cSize.y;

				// 四角がらみ.
				objTexture = OtherExtension.CreateGameObject( ScriptController.Instance.spriteCircle, string.Empty );
				if( objTexture != null ) {
					effect.Add( new EffectSpriteStudio.AddObject( "Circle", objTexture, EffectSpriteStudio.AddObject.AddType.None, EffectSpriteStudioParts_Base.Flags.None ) );
				}

				// 拡大率の調整.
				objCircle.transform.localScale = new Vector3( fTargetX * 0.01f, fTargetY * 0.01f, 1.0f );
			} else if( m_eCircle == ScriptData.Tag_Focus.CircleType.Square ) {
				// Windowの生成.
				GameObject window = GameObject.Instantiate( ScriptController.Instance.windowCircle ) as GameObject;
				window.name					= "__TutorialCircle";
				window.transform.parent		= transform;
				// The frame starts 100 units up, and Update moves it back to the center on the
				// third frame.
				window.transform.localPosition = new Vector3( 0.0f, 100.0f, 0.1f );
				window.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
				
				// Windowの矩形.
				float	    width  = m_cSize.x * fScaleSquareX;	// 大きめに作る.
				float 		height = m_cSize.y * fScaleSquareY;	// 大きめに作る.
				KTUIDrawWindow kTUIDrawWindow = window.GetComponent<KTUIDrawWindow>();
				// With a size of (100,50), the frame is 130 by 70.
				kTUIDrawWindow.size = new Vector2( width, height );
				m_windowAnime = kTUIDrawWindow;		// 拡大縮小（アニメ）で使う.
			}
		}

		// 矢印を生成.
		if( m_isArrow ) {
			// The arrow sits on the ellipse around the focus area: direction 0 puts it at the top
			// center, (0, height/2), and direction 90 puts it at the right edge, (width/2, 0).
			float x = m_cSize.x * Mathf.Sin( (float)m_nDir * Mathf.Deg2Rad ) * 0.5f;
			float y = m_cSize.y * Mathf.Cos( (float)m_nDir * Mathf.Deg2Rad ) * 0.5f;
			float angle;
			if( m_cSize.x  > 0.0001f  &&  m_cSize.y  > 0.0001f ) {
				// The rotation follows the arrow's offset, so with direction 0 it is 0 degrees,
				// and with direction 90 on a nonzero size it is -90 degrees.
				angle = Mathf.Atan2( -x, y );
			} else {
				// m_cSize 0 指定で、方向が指定角度になる.
				angle = -(float)m_nDir * Mathf.Deg2Rad;
			}
			GameObject objArrow = (GameObject)GameObject.Instantiate( ScriptController.Instance.effectArrow );
			objArrow.name                     = "__TutorialArrow";
			objArrow.transform.parent         = transform;
			objArrow.transform.localPosition  = new Vector3( x, y, 0.0f );
			objArrow.transform.localEulerAngles = new Vector3( 0.0f, 0.0f, angle  * Mathf.Rad2Deg );
			objArrow.transform.localScale = new Vector3( 0.01f, 0.01f, 1.0f );
			EffectSpriteStudio effect = objArrow.AddComponent<EffectSpriteStudio>();
			effect.nLoopCount  = 0;
			effect.isAutoDelete = false;
		}

		// 追従ポジションを取得.
		if( m_objFollow != null ) {
			// The offset is taken once here, and Update adds it to the target's position each
			// frame to follow it.
			m_posOffset = transform.position - m_objFollow.transform.position;
		}

		// レイヤーを更新.
		gameObject.SetLayerChildAll( gameObject, 0 );

		// 枠の待機.
		m_nWaitCount = 0;
	}

	/** Update is called once per frame */
	void Update() {
		// 追従する.
		if( m_objFollow != null ) {
			transform.position = m_posOffset + m_objFollow.transform.position;
		}

		// サイズなどの更新.
		if( m_eCircle == ScriptData.Tag_Focus.CircleType.Square ) {
			m_fTime += Time.deltaTime;
			if( m_fTime > m_fCycle ) {
				// The phase wraps at m_fCycle, 0.75 seconds by default, and the frame size adds
				// ratio times 0.2 in both width and height.
				m_fTime -= m_fCycle;
			}
			float ratio = GameMath.Cos01( m_fTime / m_fCycle );
			m_windowAnime.size = new Vector2( m_cSize.x * fScaleSquareX + ratio * 0.2f, m_cSize.y * fScaleSquareY + ratio * 0.2f );

			// 初回表示時は枠をずらしておき、数フレーム後に戻す.
			if( m_nWaitCount < 3 ) {
				m_nWaitCount ++;
				if( m_nWaitCount == 3 ) {
					// 枠の位置を戻します.
					GameObject objCollider = ( m_windowAnime != null ) ? m_windowAnime.gameObject : null;
					if( objCollider != null ) {
						objCollider.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.1f );
					}
				}
			}
		}
	}

	// 登録.
	public void Awake() {
		ScriptObjectMain.COMPONENTS.Add( this );
	}

	// 削除されるときに呼ばれる.
	public void OnDestroy() {
		ScriptObjectMain.COMPONENTS.Remove( this );
	}

	private Vector3				m_posOffset;
	private KTUIDrawWindow		m_windowAnime;
	private float			    m_fTime;
	private const float			fScaleSquareX = 1.3f;
	private const float			fScaleSquareY = 1.4f;
	private int					m_nWaitCount;
}
