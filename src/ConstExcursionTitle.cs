/*
 * Holds one title entry row and passes every field through a DataRW in one fixed sequence, so the
 * single RW method serves both loading and saving. The constructor gives each field a zero or
 * empty value before RW fills it.
 */
using UnityEngine;
using System;

public class ConstExcursionTitle : ConstBaseData
{
	public ConstExcursionTitle()
	{
		id = 0;	//今は他と被らなければなんでも良い
		name = string.Empty;
		platformID = 0;
		serverTitleID = 0;
		url = string.Empty;
		bannerM = 0;
		bannerS = 0;
		descType = 0;
		descStlA = 0;
		descStlB = 0;
		descStlC = 0;
		descriptionA = string.Empty;
		descriptionB = string.Empty;
		descriptionC = string.Empty;
	}

	//ライブラリ領域
	public string name {get; set;}				//説明用名前
	public int platformID {get; set;}			//プラットフォームID
	public int serverTitleID {get; set;}		//サーバータイトルID
	public string url {get; set;}				//売り飛ばし先URL

	public int bannerM {get; set;}				//バナー画像(大)
	public int bannerS {get; set;}				//バナー画像(小)

	public int descType {get; set;}				//説明文のタイプ　0=テキストファイル参照 1=ストリングテーブル参照
	public int descStlA {get; set;}				//説明文のストリングテーブルID(個人向け概要 オーバーレイに表示)
	public int descStlB {get; set;}				//説明文のストリングテーブルID(ダウンロード用 開かれた時に表示)
	public int descStlC {get; set;}				//説明文のストリングテーブルID(スタッフ向け 公開しない)

	public string descriptionA {get; set;}		//ここは使わない
	public string descriptionB {get; set;}		//ここは使わない
	public string descriptionC {get; set;}		//ここは使わない

	//仮想メソッド
	protected override bool RW(DataRW data)
	{
		// The order of these calls is the record layout: inserting, removing or reordering a line
		// shifts every later field. Integer fields are cast to UInt32 for the RW_MS overload and
		// cast back to int.
		id = (int)data.RW_MS((UInt32)id);
		name = data.RW(name);
		platformID = (int)data.RW_MS((UInt32)platformID);
		serverTitleID = (int)data.RW_MS((UInt32)serverTitleID);
		url = data.RW(url);
		bannerM = (int)data.RW_MS((UInt32)bannerM);
		bannerS = (int)data.RW_MS((UInt32)bannerS);
		descType = (int)data.RW_MS((UInt32)descType);
		descStlA = (int)data.RW_MS((UInt32)descStlA);
		descStlB = (int)data.RW_MS((UInt32)descStlB);
		descStlC = (int)data.RW_MS((UInt32)descStlC);
		// These three strings stay in the read and write sequence even though they are marked
		// unused; dropping them would change the record layout.
		descriptionA = data.RW(descriptionA);
		descriptionB = data.RW(descriptionB);
		descriptionC = data.RW(descriptionC);
		return(true);
	}
}
