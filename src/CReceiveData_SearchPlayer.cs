/*
 * Plain data records for a player found by a search and for one search effect entry.
 */
using UnityEngine;

//! ～のCS2RFriendCardIndividual 相当（検索で通信した勇者）
public class CReceiveData_SearchPlayer {
	public ulong uid;
	public int nID;
	public int nLevel = 1;
	public bool bNew;
}

public class CReceiveData_SearchEffect {
	public int nID;
	public int nRare;
	public bool bRankUp;
	public int nIndex = -1;
}
