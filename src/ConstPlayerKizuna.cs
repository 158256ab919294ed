/*
 * Holds a kizuna record: the players who must be present, a power and a priority, and up to five
 * weighted message sets of four lines each. IsHit checks a proposed group of players against the
 * required ones. GetMessage picks one valid message set by weight, or evenly when every weight is
 * zero.
 */
using System.Runtime.InteropServices;
using UnityEngine;


//キズナメッセージの定義
[StructLayout(LayoutKind.Sequential,Size=1)]
public struct PlayerKizunaMessage : ConstStructInterface
{
	public int rate{get;set;}
	public string message1{get;set;}
	public string message2{get;set;}
	public string message3{get;set;}
	public string message4{get;set;}
	public bool RW (DataRW data)
	{
		rate = (int)data.RW_MS((uint)rate);

		message1 = data.RW(message1);
		message2 = data.RW(message2);
		message3 = data.RW(message3);
		message4 = data.RW(message4);
		return true;
	}
	/// <summary>
	/// A message set counts only when its first line is non-empty.
	/// </summary>
	public bool isValid()
	{
		return (message1 != null && message1!=string.Empty);
	}
	public string[] GetMessages()
	{
		var ret = new string[4];
		ret[0] = message1;
		ret[1] = message2;
		ret[2] = message3;
		ret[3] = message4;
		return ret;
	}
	public void Clear()
	{
		rate = 0;
		message1 = string.Empty;
		message2 = string.Empty;
		message3 = string.Empty;
		message4 = string.Empty;
	}
}


public class ConstPlayerKizuna : ConstBaseData
{
	public const int MAX_KIZUNA_PLAYER = 4;
	public const int MAX_KIZUNA_MESSAGES = 5;

	//発生条件
	public int[] nPlayerID;
	public int nPower{get;set;}
	public int nPriority{get;set;}

	public ConstStructArray<PlayerKizunaMessage> messages;

	
	public ConstPlayerKizuna()
	{
		nPlayerID=new int[MAX_KIZUNA_PLAYER];
		nPlayerID.Fill(0);
		nPower=0;
		nPriority=0;
		messages=new ConstStructArray<PlayerKizunaMessage>();
		
	}
	public override void Clear ()
	{
		base.Clear ();
		nPlayerID.Fill(0);
		nPower=0;
		nPriority=0;
	}
	/// <summary>
	/// A null source clears this record. Otherwise the messages array is reallocated to the
	/// source's length and filled entry by entry.
	/// </summary>
	public void Set(ConstPlayerKizuna c)
	{
		if((ConstBaseData)c == (ConstBaseData)null){
			Clear();
			return;
		}
		this.id = c.id;
		for(int i = 0;i < MAX_KIZUNA_PLAYER;i++){
			this.nPlayerID[i] = c.nPlayerID[i];
		}
		this.nPower = c.nPower;
		this.nPriority = c.nPriority;
		this.messages.Alloc(c.messages.Length);
		
		for(int i = 0;i < c.messages.Length;i++){
			messages[i] = c.messages[i];
		}
	}
	
	/// <summary>
	/// Also requires the first required-player slot to hold a positive ID.
	/// </summary>
	public override bool isValid ()
	{
		if(!base.isValid()){
			return false;
		}
		return nPlayerID[0] > 0;
	}
	
	protected override bool RW (DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		for(int i=0; i<nPlayerID.Length; ++i)
		{
			nPlayerID[i]= (int)data.RW_MS((uint)nPlayerID[i]);
		}
		nPower = (int)data.RW_MS((uint)nPower);
		nPriority = (int)data.RW_MS((uint)nPriority);
		messages.RW(data,(uint)MAX_KIZUNA_MESSAGES);
		return true;
		
	}
	
	//! 提案しているプレイヤーIDからこの発生条件が一致しているかどうか
	
	
	public bool IsHit(int[] playerIDs,int nNum)
	{
		// Every positive ID in nPlayerID must appear among the first nNum entries of playerIDs,
		// and zero slots are ignored. E.g. required {3,7,0,0} against {7,3,9} with nNum 3 is a
		// hit, but against {7,9} with nNum 2 it is not.
		if(nPlayerID[0] <= 0){
			return false;
		}
		
		for(int i = 0;i < nPlayerID.Length;i++){
			if(nPlayerID[i] <= 0){
				continue;
			}
			int j;
			for(j=0; j<nNum; ++j){
				if(nPlayerID[i] == playerIDs[j]){
					break;
				}
			}
			if(j == nNum){
				return false;
			}
		}
		return true;
	}

	//! セリフの取得
	public string[] GetMessage()
	{

		// Sums the weights of the valid sets. E.g. weights 1 and 3 give 4; a draw of 2 drops to 1
		// after the first set and to -2 after the second, so the second set is picked.
		int nMaxRate = 0;
		int nEnableNum = 0;
		for(int i = 0;i < messages.Length;i++){
			if(messages[i].isValid()){
				nMaxRate += messages[i].rate;
				nEnableNum++;
			}
		}
		// When all weights are zero, the draw counts down over valid sets only, so each set is
		// equally likely. When no set is valid, the result is null.
		if(nMaxRate == 0){
			if(nEnableNum == 0){
				return null;
			}
			int rand2 = GameMath.rand((uint)nEnableNum);
			for(int i = 0;i < messages.Length;i++){
				if(!messages[i].isValid()){
					continue;
				}
				rand2--;
				if(rand2 < 0){
					return messages[i].GetMessages();
				}
			}
			
		} else {
			int rand = GameMath.rand((uint)nMaxRate);
			for(int i=0; i<messages.Length; ++i)
			{
				if(!messages[i].isValid())
				{
					continue;
				}
				rand-=messages[i].rate;
				if(rand<0)
				{
					return messages[i].GetMessages();
				}
			}
		}
		return null;
	}
}
