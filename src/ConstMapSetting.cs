/*
 * Describes map layout settings as four small structs, each stored boxed in the objData of a
 * ConstMapSetting row. While loading, RW picks the struct type from a name token in CSV or a
 * stored enum value in binary, and RW_Inside builds an Init-ed struct, fills it through a
 * CreateSub DataRW and boxes it. Writing unboxes objData and runs the same field sequence. The
 * extension methods scan a loaded table for rows holding a requested struct type.
 */
using UnityEngine;

#region マップ設定インターフェイス
/// <summary>
/// Init sets defaults, and RW2 runs the field sequence and returns the struct boxed, so changes
/// made on an unboxed copy are not lost.
/// </summary>
public interface MapSettingInterface
{
	void Init();

	// RW済みの新しいインスタンスを返す処理
	MapSettingInterface RW2( DataRW data );

	bool isValid();
}
#endregion

#region マップ設定の構造定義
// 外の広い世界全体を表示した時の全体や、戦闘データでのスライドの移動量の設定
public struct MapSetting_LargeMap : ConstStructInterface , MapSettingInterface
{
	public float offsetX;
	public float offsetY;
	public float scaleX;
	public float scaleY;

	/// <summary>
	/// Scale starts at 1 and offset at 0; GetSingle hands back this default when no LargeMap row
	/// exists.
	/// </summary>
	public void Init()
	{
		offsetX = 0f;
		offsetY = 0f;
		scaleX = 1f;
		scaleY = 1f;
	}

	public bool RW( DataRW data )
	{
		offsetX = data.RW( offsetX );
		offsetY = data.RW( offsetY );
		scaleX = data.RW( scaleX );
		scaleY = data.RW( scaleY );
		return true;
	}

	/// <summary>
	/// Same field order as RW. Returning this boxes the updated struct, which is how RW_Inside
	/// keeps the values after calling RW2 on a temporary unboxed copy of objData.
	/// </summary>
	public MapSettingInterface RW2( DataRW data )
	{
		offsetX = data.RW( offsetX );
		offsetY = data.RW( offsetY );
		scaleX = data.RW( scaleX );
		scaleY = data.RW( scaleY );
		return this;
	}

	public bool isValid()
	{
		return true;
	}
}

// マップの広い世界を移動した時に、表示されるマップ配置の情報
public struct MapSetting_Map : ConstStructInterface , MapSettingInterface
{
	public int nMapID;
	public float offsetX;
	public float offsetY;

	public void Init()
	{
		nMapID = 0;
		offsetX = 0f;
		offsetY = 0f;
	}

	public bool RW( DataRW data )
	{
		nMapID = data.RW_MSU( nMapID );
		offsetX = data.RW( offsetX );
		offsetY = data.RW( offsetY );
		return true;
	}

	public MapSettingInterface RW2( DataRW data )
	{
		nMapID = data.RW_MSU( nMapID );
		offsetX = data.RW( offsetX );
		offsetY = data.RW( offsetY );
		return this;
	}

	public bool isValid()
	{
		return true;
	}
}

// マップの広い世界を移動した時の移動量の範囲の設定
public struct MapSetting_MoveRect : ConstStructInterface , MapSettingInterface
{
	public float minX;
	public float minY;
	public float sizeX;
	public float sizeY;

	public void Init()
	{
		minX = 0f;
		minY = 0f;
		sizeX = 0f;
		sizeY = 0f;
	}

	public bool RW( DataRW data )
	{
		minX = data.RW( minX );
		minY = data.RW( minY );
		sizeX = data.RW( sizeX );
		sizeY = data.RW( sizeY );
		return true;
	}
	
	public MapSettingInterface RW2( DataRW data )
	{
		minX = data.RW( minX );
		minY = data.RW( minY );
		sizeX = data.RW( sizeX );
		sizeY = data.RW( sizeY );
		return this;
	}
	
	public bool isValid()
	{
		return true;
	}
}

// マップの広い世界を移動した時の当たり判定の設定
public struct MapSetting_MoveColl : ConstStructInterface , MapSettingInterface
{
	public float x;
	public float y;
	public float width;

	public void Init()
	{
		x = 0f;
		y = 0f;
		width = 0f;
	}

	public bool RW( DataRW data )
	{
		x = data.RW( x );
		y = data.RW( y );
		width = data.RW( width );
		return true;
	}
	
	public MapSettingInterface RW2( DataRW data )
	{
		x = data.RW( x );
		y = data.RW( y );
		width = data.RW( width );
		return this;
	}
	
	public bool isValid()
	{
		return true;
	}
}
#endregion

// マップの設定
public class ConstMapSetting : ConstBaseData
{
	public enum Type {
		None,
		LargeMap,		// MapSetting_LargeMap
		Map,			// MapSetting_Map
		MoveRect,		// MapSetting_MoveRect
		MoveColl		// MapSetting_MoveColl
	}

	/// <summary>
	/// CSV rows have no id column, so ids come from this counter; StartReadCsv resets it, so the
	/// first row read gets id 1, the next 2, and so on.
	/// </summary>
	static int autoID = 1;

	ConstMapSetting.Type type;		// 設定の種類
	public object objData;	// タイプ毎の設定データ（型はタイプによって異なる）
	// 使いたい時は mapSetting.Get<MapSetting_Map>() と使う。

	protected override void StartReadCsv()
	{
		autoID = 1;
	}

	// Convert to binary/csv.
	protected override bool RW( DataRW data )
	{
		string		name;

		// 型読み込みの時点で初期化する
		if( data.isString ){
			id			= autoID++;

			name		= data.RW( string.Empty );
			if( string.Compare( name, "LMap", true ) == 0 ){
				type = Type.LargeMap;
			}
			else if( string.Compare( name, "Map", true ) == 0 ){
				type = Type.Map;
			}
			else if( string.Compare( name, "Rect", true ) == 0 ){
				type = Type.MoveRect;
			}
			else if( string.Compare( name, "Coll", true ) == 0 ){
				type = Type.MoveColl;
			}
		}
		else{
			id			= data.RW_MSU( id );
			type		= (Type)data.RW_MS( (uint)type );
		}

		bool result = false;

		// タイプ毎のデータ設定
		switch( type ){
		case Type.LargeMap:
			objData	= RW_Inside<MapSetting_LargeMap>( data , out result );
			break;
		case Type.Map:
			objData	= RW_Inside<MapSetting_Map>( data , out result );
			break;
		case Type.MoveRect:
			objData	= RW_Inside<MapSetting_MoveRect>( data , out result );
			break;
		case Type.MoveColl:
			objData	= RW_Inside<MapSetting_MoveColl>( data , out result );
			break;
		}

		return true;
	}

	/// <summary>
	/// The generic parameter named Type hides the enum Type inside this method. On write, objData
	/// must already hold a boxed value of this type, or the cast fails.
	/// </summary>
	private object RW_Inside<Type>( DataRW data , out bool result ) where Type : ConstStructInterface , MapSettingInterface , new(){
		result = false;
		// 読み込みの時は、初期化したインスタンスに読み込んで返す
		if( data.isRead ){
			Type item = new Type();
			// 初期化する
			item.Init();
			// 新しいインスタンスを返す。ここで型キャスト必須。
			DataRW sub = data.CreateSub(false);
			item = (Type)item.RW2( sub );
			sub.FinishSub();
			objData = item;
		}
		// 書き込みの場合は、objDataに入っているデータを使用して、書き込みを行う
		else{
			DataRW sub = data.CreateSub(false);
			objData = ((Type)objData).RW2( sub );
			sub.FinishSub();
		}

		return objData;
	}
}

internal static class ConstMapSettingExtension
{
	/// <summary>
	/// MapSettingの拡張
	/// </summary>
	public static Type[] Get<Type>( this ConstBaseDataArray<ConstMapSetting> list ) where Type : ConstStructInterface , MapSettingInterface , new(){
		// Two passes with the same filter: the first counts matches to size the array, and the
		// second copies them in table order. Example: rows holding LargeMap, MoveColl, MoveColl
		// give a two-element array for MoveColl. Returns null, not an empty array, when nothing
		// matches.
		int nLen = 0;

		// 指定した型に一致する数をチェック
		for( int i = 0; i < list.Length; i++ ){
			if( list[i] != null && list[i].isValid() && list[i].objData is Type ){
				nLen++;
			}
		}

		if( nLen <= 0 ) return null;

		// 指定された型の配列を作る
		Type[] result = new Type[ nLen ];
		nLen = 0;

		// 指定した型を配列にする
		for( int i = 0; i < list.Length; i++ ){
			if( list[i] != null && list[i].isValid() && list[i].objData is Type ){
				result[ nLen ] = (Type)list[i].objData;
				nLen++;
			}
		}

		return result;
	}

	/// <summary>
	/// MapSettingの拡張
	/// GetSingle版の処理
	/// </summary>
	public static Type GetSingle<Type>( this ConstBaseDataArray<ConstMapSetting> list ) where Type : ConstStructInterface , MapSettingInterface , new(){
		// 指定した型に一致するものを返す
		for( int i = 0; i < list.Length; i++ ){
			if( list[i] != null && list[i].isValid() && list[i].objData is Type ){
				return (Type)list[i].objData;
			}
		}

		// 無かったので、初期のインスタンスを生成して返す
		Type item = new Type();
		// With no match the caller gets an Init-ed default instead of null, for example a LargeMap
		// with scale 1.
		item.Init();
		return item;
	}

	/// <summary>
	/// MapSettingの拡張
	/// 判定用に、ベクターの配列に変換して返す。
	/// x,y,widthをそれぞれx,y,zに入れる
	/// </summary>
	/// <returns>The vector list.</returns>
	/// <param name="list">List.</param>
	public static Vector3[] GetCollVectorList( this ConstBaseDataArray<ConstMapSetting> list ){

		MapSetting_MoveColl[] mapList = list.Get<MapSetting_MoveColl>();
		if( mapList == null ) return null;

		Vector3[] vList = new Vector3[ mapList.Length ];
		for( int i = 0; i < mapList.Length; i++ ){
			// width goes into z, so a row with x 2, y 3 and width 0.5 becomes (2, 3, 0.5); a table
			// without collision rows returns null above.
			vList[i] = new Vector3( mapList[i].x , mapList[i].y , mapList[i].width );
		}
		return vList;
	}
}
