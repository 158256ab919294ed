/*
 * Keeps only the map tile near the view loaded, plus one large overview map. Init is a coroutine
 * that rebuilds one hidden child with a MapSwitcherParts component for each map setting. It reads
 * the first tile and the large map and reports success through InitStatus. Once Init has finished,
 * Set takes the view position and scale and swaps the loaded tile, or loads or releases every tile
 * when isAllDisp changes. SetColor tints every tile and the large map.
 */
using UnityEngine;
using System.Collections;

public class MapSwitcher : MonoBehaviour
{
	/// <summary>
	/// 読み込みステータス
	/// </summary>
	public class InitStatus
	{
		/// <summary>
		/// Written once at the end of Init; the caller reads it after the coroutine completes.
		/// </summary>
		public volatile bool isSuccess;
		public InitStatus() { }
	}

	private MapSwitcherParts[] parts;
	public GameObject objLargeMap;
	public bool isAllDisp; // true の場合、マップすべてを読み込む。デバッグ用

	/// <summary>
	/// The last applied value of isAllDisp. Set compares the two, so tiles are loaded or released
	/// only when the public flag changes.
	/// </summary>
	private bool _isAllDisp;
	private MapSwitcherParts partsActive;
	private bool isInit;	// このクラスの初期化に使用。
	private GameObject objMapParent;


	void Start()
	{
		// Start clears isAllDisp, so all-tile mode begins only if the flag is set again later.
		isAllDisp = false;
	}
	
	/// <summary>
	/// 終了までまたれる（awaitにしないで！）
	/// </summary>
	public IEnumerator Init( InitStatus status )
	{
		bool isSuccess = true;

		// 過去に初期化している場合は念のため内部生成した分を削除しておく。
		if( objMapParent != null ) 	{
			// Running Init again destroys the earlier tile parent, and all tiles under it, before
			// rebuilding.
			Destroy( objMapParent );
			objMapParent = null;
		}
		
		MapSetting_Map [] mapSetting = ConstData.Instance.mapSetting.Get<MapSetting_Map>();
		if( mapSetting != null )
		{
			objMapParent = this.gameObject.CreateChildObject( "Parent" );
			parts = new MapSwitcherParts[ mapSetting.Length ];
			for( int i = 0; i < mapSetting.Length; i ++ )
			{
				// Each child is named from its map ID with two digits; for example, ID 3 gives
				// map_03.
				GameObject mapObj = objMapParent.CreateChildObject( string.Format("map_{0:D2}",mapSetting[i].nMapID) );
				SpriteRenderer mapSprite = mapObj.AddSpriteRenderer();// コンポーネントがないと、setVisible が機能しないので必須
				mapObj.SetActive(false);
				mapSprite.sortingOrder = -1; // マップ地図のソート順を背後にする。
				mapObj.transform.localPosition = new Vector3( mapSetting[i].offsetX, mapSetting[i].offsetY, 0.0f );
				
				var switcherParts = mapObj.AddComponent<MapSwitcherParts>();
				switcherParts.mapID = mapSetting[i].nMapID;
				parts[i] = switcherParts;
			} 

			// Only the first tile is read here, and success is judged by whether its object ended
			// up active. Later tiles are left to Set.
			Coroutine coroutine = parts[0].Read();
			if( coroutine != null )
			{
				yield return coroutine;
			}
		
			if( parts[0].gameObject.activeSelf == true )
			{
				partsActive = parts[0];
			}
			else
			{
				isSuccess = false;
			}
		}

		// The large map is requested with the fixed ID 9999 and polled each frame until the
		// request finishes.
		ResourceManager<Texture2D, Sprite>.ResourceReadAsync mapLargeRequest = MapReader.Instance.Get( 9999 );
		while( mapLargeRequest.isFinish == false )
		{
			yield return null;
		}
		
		if( mapLargeRequest.resource != null )
		{
			objLargeMap.GetComponent<SpriteRenderer>().sprite = mapLargeRequest.resource;
			MapSetting_LargeMap set = ConstData.Instance.mapSetting.GetSingle<MapSetting_LargeMap>();
			objLargeMap.transform.localPosition = new Vector3( set.offsetX, set.offsetY, 0.1f );//0.1は引くマップカメラの位置からして細かく・・・いろいろ調整した
			objLargeMap.transform.localScale = new Vector3( set.scaleX, set.scaleY, 1.0f );

		}
		else
		{
			objLargeMap.GetComponent<SpriteRenderer>().sprite = null; // 失敗時はnull を指定しておく。
			isSuccess = false;
		}

		// isInit is set even when a read failed, so Set and SetColor still run afterwards; a
		// failure shows only in status.isSuccess.
		isInit = true;
		status.isSuccess = isSuccess;
	}
	
	/// <summary>
	/// （次の表示されるべき候補のみ開く。）
	/// ポジションは親オブジェクトフレーム基準
	/// </summary>
	public void Set(ref Vector3 pos , float scale )
	{
		if( isInit == false ) {
			return;
		}
		// 全表示モードを変更していた場合は読み込みや解除を行う
		if( _isAllDisp != isAllDisp )
		{
			_isAllDisp = isAllDisp;
			if( isAllDisp == true )
			{
				for( int i = 0; i < parts.Length; i ++ )
				{
					parts[i].Read();
				}
			}
			else
			{
				for( int i = 0; i < parts.Length; i ++ )
				{
					parts[i].Release();
				}
				// With partsActive cleared, the next single-tile Set call takes the else branch
				// and picks a fresh tile.
				partsActive = null;
			}
		}
			
		// 全表示を行わない場合は、マップが移動もしくはカメラが移動した際に新しいマップを読み直す感じ。	
		if( _isAllDisp == false )
		{
			// The active tile is kept while it is still on screen. Otherwise the first tile in
			// parts order that is on screen replaces it, and if none is, the old tile stays
			// loaded.
			if( partsActive != null )
			{		
				// マップを移動もしくはカメラが移動した際に新しいマップを読み直す。	
				if( partsActive.IsInScreen( pos , scale ) == false )
				{
					for( int i = 0; i < parts.Length; i ++ )
					{
						if( parts[i].IsInScreen( pos , scale ) == true )
						{			
							partsActive.Release();
							parts[i].Read();
							partsActive = parts[i];
							return ;
						}
					}
				}
			}
			else
			{
				for( int i = 0; i < parts.Length; i ++ )
				{
					if( parts[i].IsInScreen( pos , scale ) == true )
					{	
						parts[i].Read();
						partsActive = parts[i];
						return ;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// マップ色のセット
	/// </summary>
	/// <param name='color'>
	/// Color.
	/// </param>
	public void SetColor( Color color )
	{
		if( isInit == false ) {
			return;
		}
		
		if( parts != null )
		{
			for( int i = 0; i < parts.Length; i ++ )
			{
				parts[i].SetColor(color);
			}
		}
		objLargeMap.GetComponent<SpriteRenderer>().color = color;
	}
	
	/// <summary>
	/// Returns a zero rect when no tile is active, for example before Init or after all tiles were
	/// released.
	/// </summary>
	public Rect GetRect()
	{
		if( partsActive != null )
		{
			return partsActive.GetRect();
		}
		return new Rect( 0.0f , 0.0f , 0.0f , 0.0f );
	}
}
