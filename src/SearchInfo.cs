using UnityEngine;
using System.Security.Cryptography;

/// <summary>
/// NUM_RESOUSE counts the members above it, so new resources go before it to keep the count right.
/// </summary>
public enum E_SEARCHINFO_RESOUSE
{
    STONE,
    TICKET,
    ITEM,
    NUM_RESOUSE,
}


public enum E_SEARCHINFO_TYPE
{
    NONE,
    SEARCHINFO_OUTLINE,
    SEARCHINFO_PLAYER,
}


public enum E_SEARCH_EXE_TYPE
{
    NONE,

    AREA_FREE,
    AREA_STONE,
    AREA_TICKET, // サーチ サーチチケット
    AREA_ITEM, // サーチ アイテムを商品一覧から消費
    PREMIUM_FREE, // サーチ プレミアムサーチ
};

//	サーチ種類
public enum E_SEARCH_TYPE
{
	SEARCH_TYPE_FREE,		//	通常スタミナ消費
	SEARCH_TYPE_PREMIUM,	//	プレミアムサーチ
	SEARCH_TYPE_EVENT,		//	イベントサーチ
	SEARCH_TYPE_TUTORIAL,	//	チュートリアルサーチ
	SEARCH_TYPE_SPECIAL,	//	特別イベント用
}

/// <summary>
/// NUM_SEARCH_10BONUS counts the members above it; new bonus kinds go before it.
/// </summary>
public enum E_SEARCH_10BONUS
{
    NONE,
    RARE3, // 3レアが1つアップ
    RARE4, // 3レアが1つアップし、4レアが0.1%程度アップ
    NUM_SEARCH_10BONUS,
}
