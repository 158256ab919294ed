/*
 * PosIDFlag stores a set of player positions as bits in one int, mapping each position to bit x +
 * y * 3. It lists or counts the set positions by testing every id from PlayerPosID.GetList.
 * PlayerPosIDExtension merges two position arrays without repeating entries already in the first
 * and tests membership.
 */
using System.Collections.Generic;

//ポジションのIDだけをフラグで持つための構造体
public struct PosIDFlag{
	int nFlag;

	public void Reset(bool isOn = false){
		// Turning all on sets int.MaxValue, which is every bit except the sign bit.
		nFlag = (isOn == true)?int.MaxValue:0;
	}
	public void Set(PlayerPosID posID, bool isSet = true){
		if(isSet == true){
			nFlag |= GetFlag(posID);
		}else{
			nFlag &= ~GetFlag(posID);
		}
	}
	public void Clear(PlayerPosID posID){
		Set(posID, false);
	}
	public bool IsSet(PlayerPosID posID){
		return ((nFlag & GetFlag(posID)) != 0);
	}
	public PlayerPosID[] GetSetList(){
		List<PlayerPosID> cList = new List<PlayerPosID>();
		foreach(PlayerPosID pos in PlayerPosID.GetList()){
			if(IsSet(pos)){
				cList.Add(pos);
			}
		}
		// An empty set gives null rather than an empty array.
		if(cList.Count == 0) return null;

		return cList.ToArray();
	}

	public int GetSetNum(){
		int nNum = 0;
		foreach(PlayerPosID pos in PlayerPosID.GetList()){
			if(IsSet(pos)){
				nNum ++;
			}
		}
		return nNum;
	}

	int GetFlag(PlayerPosID posID){
		// Three columns per row: position (2, 1) uses bit 5, flag 32.
		int nShift = posID.x + posID.y * 3;
		return 1 << nShift;
	}
}

public static class PlayerPosIDExtension{
	//リスト同士
	public static PlayerPosID[] Marge(this PlayerPosID[] p1, PlayerPosID[] p2){
		if(p1 == null) return p2;
		if(p2 == null) return p1;

		int nMarge = 0;
		for(int i=0; i<p2.Length; i++){
			if(IsContain(p1, p2[i])) continue;
			nMarge ++;
		}
		if(nMarge == 0) return p1;

		PlayerPosID[] cChunk = new PlayerPosID[ p1.Length + nMarge ];
		for(int i=0; i<p1.Length; i++){
			cChunk[i] = p1[i];
		}
		int nNum = p1.Length;
		for(int i=0; i<p2.Length; i++){
			if(IsContain(p1, p2[i])) continue;
			cChunk[nNum] = p2[i];
			nNum ++;
		}
		return cChunk;
	}

	public static bool IsContain(this PlayerPosID[] list, PlayerPosID p){
		if(p.isValid() == false) return false;
		if(list != null){
			for(int i=0; i<list.Length; i++){
				if(list[i] == p) return true;
			}
		}
		return false;
	}
}
