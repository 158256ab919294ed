/*
 * Promote request carrying the target character ID, the unique IDs of the material characters and
 * the gained experience.
 */
using UnityEngine;

public class NetworkSendData_PlayerPromoteExec : NetworkSendData
{
	public int				id;							// 昇華用キャラクターID
	public ulong[]			materials;					// 昇華に使用したキャラクターのユニークIDの配列
	public int				exp;						// 獲得経験値
	
	//--------------------//
	public					NetworkSendData_PlayerPromoteExec(int nPromoteID, ulong[] aUseMaterials, int nExp) : base()
	{
		id = nPromoteID;
		// The caller's array is kept by reference, so changing it before sending changes the
		// request.
		materials = aUseMaterials;
		exp = nExp;
	}
	
	//--------------------//
	public override E_PROTOCOL		GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_PLAYER_PROMOTE_EXEC;
	}
}
