/*
 * Holds one banner event entry from the server: its kind, event ID, extra-info bits, end-time flag
 * and end-time string. GetEndTime turns the string into a DateTime.
 */
using UnityEngine;

// サーバから返ってくるバナーイベントデータ
public class EventBannerEventData {
	public enum eEventKind
	{
		eEventKind_NONE=0,
		eEventKind_DUNGEON,				// エリア進行、使用fEventIDはEventID
		eEventKind_SEARCH,				// 探す、使用fEAIはEventAddInfoParam使用
		eEventKind_WEB,					// web画面表示、使用fEIはEventIDにWebViewのSKUをいれる
		eEventKind_SHOP,				// shopセール
		eEventKind_COLLABOMISSION,		// コラボミッションイベント、使用Eは開催期間
		NUM_EVENTKIND
	};
	
	public enum eEndTimeKind
	{
		eEndTimeKind_NONE=0,
		eEndTimeKind_ALL,			// 開始と終了のタイム両方有り
		eEndTimeKind_TIME_NONE,		// 開始と終了のタイム両方無し
	};
	
	//! 光ウィンドウ探すの特殊な条件
	public enum eEventAddInfoSearchKind
	{
		eEventAddInfoSearchKindINVALID = 0,		//! 該当無し
		/// <summary>
		/// Flag values are single bits, so several can be combined in one int.
		/// </summary>
		eEventAddInfoSearchKindRARE_KIND3 = 0x00000001,		//! レア度3しか出ない
		eEventAddInfoSearchKindRARE_KIND4 = 0x00000002,		//! レア度4しか出ない
		eEventAddInfoSearchKindRARE_KIND3A4 = 0x00000004,		//! レア度3以上しか出ない
		eEventAddInfoSearchKindPOWER_KIND15 = 0x00000010,		//! ぱわー+1.5倍
		eEventAddInfoSearchKindPOWER_KIND20 = 0x00000020,		//! ぱわー+2.0倍
		eEventAddInfoSearchKindPOWER_KIND30 = 0x00000040,		//! ぱわー+3.0倍
	}
	public int nID;				//! 識別用
	/// <summary>
	/// Kept as a raw int; compare it against eEventKind by casting.
	/// </summary>
	public int nEventKind;		//! イベント種類
	public int nEventID;			//! イベントID
	public int nAddInfoParam;	//! 付帯情報0,1ビットはbit消耗スタミナ
	public int nEndDateFlag;				//! 終了時間フラグ
	/// <summary>
	/// An empty string means no end time, so GetEndTime returns false.
	/// </summary>
	public string tmEnd = string.Empty;			//! 終了時間

	public int nBannerImageID = -1;	//! バナー画像ID

	//! 終了時間の取得
	public bool GetEndTime(ref System.DateTime dateTime)
	{
		// On false, dateTime is left exactly as the caller passed it.
		if(tmEnd.Length>0){
			dateTime = GameFuncs.DateTimeParse(tmEnd);
			return true;
		}
		return false;	
	}

}
