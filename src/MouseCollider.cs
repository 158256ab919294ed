/*
 * Defines a rectangular hit area for pointer input, kept in the static existList from Awake to
 * OnDestroy. UpdateViewportPos caches the rectangle's corners in viewport coordinates. It
 * refreshes them at intervals that lengthen while they stay unchanged, and only up to a shared
 * per-frame count. LateUpdate resets that count and forces a refresh when the object moves or the
 * main camera's size changes. ColliderList puts existList and an optional BoxCollider array behind
 * one index range. Its IsInside tests either the cached viewport rectangle or the pointer mapped
 * into the target's local space.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Collider/MouseCollider")]
public class MouseCollider : MonoBehaviour
{
	/// <summary>
	/// Gives index-based access so callers can walk every candidate without knowing the concrete
	/// collider types.
	/// </summary>
	public abstract class ColliderListBase
	{
		public abstract int GetLength();
		public abstract bool IsEnabled( int nIndex );
		public abstract bool IsInside( int nIndex, Camera cam, Vector2 mouse_vpos, bool isSimple );
		public abstract Vector2 GetMouseViewportPos();
		public abstract GameObject GetGameObject( int nIndex );
	};

	public enum HitPlane
	{
		Normal,			// 通常。UIのタッチの位置判定に使う。無効状態だと反応しない。
		IgnoreDisable,	// 通常の位置判定をしながら、無効状態でも反応する。
		DisablePlane,	// 無効状態でも反応するプレーン。どのAnimationState（負荷軽減のために実際は使ってない状態）からでも常時チェック。デバッグ用。他の高速化を考慮した判定より遅めの可能性。
		FullScreen,		// フルスクリーン。OS_MessageBox と シックスアクシス切断表示 用。
		FullScreenExceptExtraRegion,	// フルスクリーン ※ ExtraRegionGameObject は除く。
	};

	public static ScriptExistList<MouseCollider> existList	= new ScriptExistList< MouseCollider >();

	public	MouseCollider.HitPlane	hitPlane = MouseCollider.HitPlane.Normal;

	public	bool				isFullScreen
	{
		// OS_MessageBox と シックスアクシス切断表示用 が使っている。
		get
		{
			// DisablePlane counts as full screen here, but FullScreenExceptExtraRegion does not.
			return (hitPlane == MouseCollider.HitPlane.FullScreen || hitPlane == MouseCollider.HitPlane.DisablePlane);
		}
	}
	public	Vector2				center = Vector2.zero;	//!< coordinates of the collision box of this object, relative to the object's origin.
	public	Vector2				size = Vector2.one; //!< width and height of the collision box
	public	GameObject			objTransfer;

	/// <summary>
	/// vp_next_time is the Time.time at which the corners are next recomputed; setting it to 0
	/// forces the next call to recompute.
	/// </summary>
	float                         vp_next_time;
	float                         vp_next_time_interval = 0.5f;
	Vector2                       vp_rt = new Vector2();
	Vector2                       vp_lb = new Vector2();
	Vector2                       vp_rt_bak = new Vector2();
	Vector2                       vp_lb_bak = new Vector2();
	/// <summary>
	/// tmpV and tmpRectCamera are static scratch values shared by all instances and passed by ref
	/// in IsInside.
	/// </summary>
	static Vector3                tmpV = new Vector3();
	static Rect                   tmpRectCamera = new Rect( 0, 0, 1, 1 );
	Vector3                       pos_bak = new Vector3();
	Transform                     cacheTransform;

	static bool                   bNeedUpdateAll = false;
	static int                    updateNum = 0;



	void Awake()
	{
		existList.Add( this );
	}


	void Start()
	{
		cacheTransform = GetComponent<Transform>();
	}


	void LateUpdate()
	{
		// These statics are reset by every instance's LateUpdate, so the flag and the count apply
		// to the UpdateViewportPos calls that follow.
		bNeedUpdateAll = false;
		if( CameraMain.Instance.bSizeChanged )
		{
			bNeedUpdateAll = true;
		}
		updateNum = 0;

		var pos = cacheTransform.position;
		// An exact comparison, so any movement at all clears vp_next_time and forces a refresh.
		if( pos.x != pos_bak.x || pos.y != pos_bak.y || pos.z != pos_bak.z )
		{
			vp_next_time = 0.0f;
			pos_bak.x = pos.x;
			pos_bak.y = pos.y;
			pos_bak.z = pos.z;
		}
	}


	// Awakeと対になっている
	void OnDestroy()
	{
		existList.Remove( this );
	}

	public void UpdateViewportPos( Camera cam )
	{
		if( cam == null )
		{
			return;
		}

		const int c_updateNumMax = 50;
		const float c_vp_next_time_interval_min = 0.1f;
		const float c_vp_next_time_interval_inc = 0.3f;
		const float c_vp_next_time_interval_max = 3.0f;



		if( bNeedUpdateAll )
		{
			vp_next_time = 0.0f;
		}

		if( vp_next_time > Time.time )
		{
			return;
		}

		// After 50 refreshes the remaining colliders keep their stale rectangles until updateNum
		// is reset.
		if( updateNum >= c_updateNumMax )
		{	// 処理量が多すぎないようにするためのガード。
			return;
		}
		updateNum++;

		Vector3 forward;
		Vector3 backward;
		if( isFullScreen )
		{
			// Full-screen colliders use fixed corners that depend on neither this object nor the
			// camera.
			forward		= new Vector3( 3.2f, 4.8f, 0.0f );
			backward	= new Vector3( -3.2f, -4.8f, 0.0f );
		}
		else
		{
			// Worked example: position (1,2), center (0.5,0) and lossyScale 2 give (2,2). With the
			// camera at (1,0) that becomes (1,2), and size (1,1) gives forward (2,2.5) and
			// backward (0,1.5).
			Vector3 center2	= transform.position + new Vector3( center.x * transform.lossyScale.x, center.y * transform.lossyScale.y, 0.0f );

			if( true )
			{
				center2 -= new Vector3( cam.transform.position.x, cam.transform.position.y, 0.0f );
			}

			forward		= center2 + new Vector3( size.x * transform.lossyScale.x * 0.5f, size.y * transform.lossyScale.y * 0.5f, 0.0f );
			backward	= center2 + new Vector3( size.x * transform.lossyScale.x * -0.5f, size.y * transform.lossyScale.y * -0.5f, 0.0f );
		}

		// カメラの外だと、範囲外になる
		forward		= cam.Pos2GlobalPixel( forward );
		vp_rt		= GameMath.GlobalPixel2ViewportPos( new Vector2( forward.x, forward.y ) );
		backward	= cam.Pos2GlobalPixel( backward );
		vp_lb		= GameMath.GlobalPixel2ViewportPos( new Vector2( backward.x, backward.y ) );

		// An unchanged rectangle lengthens the wait by 0.3 s per refresh, capped at 3.0. From the
		// default 0.5 that gives 0.8, 1.1 and so on, reaching the cap on the ninth unchanged
		// refresh. Any change drops it back to 0.1.
		if( vp_rt.x == vp_rt_bak.x && vp_rt.y == vp_rt_bak.y && vp_lb.x == vp_lb_bak.x && vp_lb.y == vp_lb_bak.y )
		{	// 動いてない場合は、動いてない時間を計測して、収束させていく。
			vp_next_time_interval += c_vp_next_time_interval_inc;
		}
		else
		{	// 動いてる場合は、早いタイミングでチェックする。
			vp_next_time_interval = c_vp_next_time_interval_min;
		}
		if( vp_next_time_interval > c_vp_next_time_interval_max )
		{
			vp_next_time_interval = c_vp_next_time_interval_max;
		}

		vp_next_time = Time.time + vp_next_time_interval;
		vp_rt_bak.x = vp_rt.x;
		vp_rt_bak.y = vp_rt.y;
		vp_lb_bak.x = vp_lb.x;
		vp_lb_bak.y = vp_lb.y;
	}

	public bool IsInsideViewportPos( Vector2 mouse_vpos )
	{
		// The bounds are inclusive and assume vp_lb is below and left of vp_rt. Before the first
		// refresh both are zero, so only (0,0) hits.
		if( mouse_vpos.x >= vp_lb.x && mouse_vpos.x <= vp_rt.x
			&& mouse_vpos.y >= vp_lb.y && mouse_vpos.y <= vp_rt.y )
		{
			return true;
		}

		return false;
	}

	public class ColliderList : ColliderListBase
	{
		Vector3 point;
		//初期は空にしとく。 処理が実態に依存してるので。
		BoxCollider[] boxCollider = null;

		public ColliderList( Vector3 p )
		{
			point = p;
		}

		public HitPlane GetHitPlane( int nIndex )
		{
			Component com = this.Get( nIndex );
			// BoxCollider entries and out-of-range indices report Normal.
			if( com != null && com is MouseCollider )
			{
				return ( com as MouseCollider ).hitPlane;
			}
			return HitPlane.Normal;
		}

		public override Vector2 GetMouseViewportPos()
		{
			var mouse_vpos = GameMath.GlobalPixel2ViewportPos( point );	// ビューポートの位置
			return mouse_vpos;
		}

		public override int GetLength()
		{
			return MouseCollider.existList.Length + ( boxCollider != null ? boxCollider.Length : 0 );
		}

		/// <summary>
		/// Low indices map into existList and the rest into boxCollider. Example: with 3
		/// MouseColliders and 2 boxes, index 4 returns boxCollider[1], and index 5 returns null.
		/// </summary>
		Component Get( int nIndex )
		{
			if( nIndex < MouseCollider.existList.Length )
			{
				return MouseCollider.existList[ nIndex ];
			}

			nIndex -= MouseCollider.existList.Length;

			if( boxCollider != null && nIndex < boxCollider.Length )
			{
				return boxCollider[ nIndex ];
			}

			return null;
		}

		public void UpdateViewportPos( int nIndex, Camera cam )
		{
			Component com = this.Get( nIndex );
			if( com != null && com is MouseCollider )
			{
				( com as MouseCollider ).UpdateViewportPos( cam );
			}
		}

		public bool IsInsideViewportPos( int nIndex, Vector2 mouse_vpos )
		{
			Component com = this.Get( nIndex );
			// BoxCollider entries never hit through this cached-rectangle test.
			return ( ( com != null && com is MouseCollider ) && ( com as MouseCollider ).IsInsideViewportPos( mouse_vpos ) );
		}

		public override bool IsEnabled( int nIndex )
		{
			Component com = this.Get( nIndex );
			if( com != null )
			{
				if( com is MouseCollider )
				{
					return ( com as MouseCollider ).enabled;
				}
				else if( com is BoxCollider )
				{
					return ( com as BoxCollider ).enabled;
				}
			}

			return false;
		}

		public override bool IsInside( int nIndex, Camera cam, Vector2 mouse_vpos, bool isSimple )
		{
			if( cam == null )
			{
				return false;
			}

			Component com = this.Get( nIndex );
			if( com == null )
			{
				return false;
			}

			if( com is MouseCollider )
			{
				var collider = com as MouseCollider;

				if( collider.isFullScreen )
				{	// フルスクリーン。OS_MessageBox と シックスアクシス切断表示用 が使っている。
					return true;
				}
			}

			// The refresh may be skipped by the interval or the per-frame count, in which case the
			// cached rectangle from an earlier frame is tested.
			if( isSimple )
			{
				// ビューポートの位置と四隅から判定する、負荷が低い方法に切り替え中。
				this.UpdateViewportPos( nIndex, cam );
				return this.IsInsideViewportPos( nIndex, mouse_vpos );
			}

		{
			// This path turns the pointer's global pixel into a world point, then into the
			// target's local space, then adds the camera position. It compares only x and y
			// against center and size, and z is ignored.
			if( cam.IsInsideGlobalPixelWithRef( point, ref tmpV, ref tmpRectCamera ) )
			{
				cam.GlobalPixel2PosWithRef( point, ref tmpV, ref tmpRectCamera );

			tmpV = com.transform.InverseTransformPoint( tmpV );	// 対象オブジェクトのローカル座標に変換する
			tmpV += cam.transform.position;	// カメラのローカル座標に加える。

				if( com is MouseCollider )
				{
					var collider = com as MouseCollider;

					if( tmpV.x >= collider.center.x - collider.size.x * 0.5f
						&& tmpV.x <= collider.center.x + collider.size.x * 0.5f
						&& tmpV.y >= collider.center.y - collider.size.y * 0.5f
						&& tmpV.y <= collider.center.y + collider.size.y * 0.5f )
					{
						return true;
					}
				}
				else if (com is BoxCollider)
				{
					var collider = com as BoxCollider;

					if( tmpV.x >= collider.center.x - collider.size.x * 0.5f
						&& tmpV.x <= collider.center.x + collider.size.x * 0.5f
						&& tmpV.y >= collider.center.y - collider.size.y * 0.5f
						&& tmpV.y <= collider.center.y + collider.size.y * 0.5f )
					{
						return true;
					}
				}
			}

			return false;
		}	// local block
	}

		/// <summary>
		/// Returns null for an index past both ranges.
		/// </summary>
		public override GameObject GetGameObject( int nIndex )
		{
			Component com = Get( nIndex );
			if( com != null )
			{
				return com.gameObject;
			}

			return null;
		}
	};
}
