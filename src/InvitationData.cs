/*
 * Holds the player's invitation code, whether the player has been invited, and how many
 * invitations they have sent. These three values load from the server reply and are saved locally
 * in a fixed order.
 */
using UnityEngine;
using System;
using System.Linq;

public class InvitationData : SavedBaseData
{
	public InvitationData()
	{
		strInvitationCode = string.Empty;
		bInvited = false;
		nInviteCount = 0;
	}

	public string strInvitationCode {  get; set; }			// 招待コード
	public bool bInvited { get; set; }						// 招待済みフラグ
	public int nInviteCount { get; set; }					// 招待した回数
	/// <summary>
	/// Gives the invites remaining under a fixed cap of 10, floored at 0. For example, 3 sent gives
	/// 7 and 12 sent gives 0.
	/// </summary>
	public int nCanInvite { get { return Mathf.Max(0, 10 - nInviteCount); }}

	protected override SavedBaseData RWInside(DataRW data, System.Object param)
	{
		strInvitationCode = data.RW(strInvitationCode);
		bInvited = data.RW_MS(bInvited);
		nInviteCount = (int)data.RW_MS((uint)nInviteCount);
		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData data = _data as NetworkData;

		strInvitationCode = data.iv;
		// The server sends the flag as an int, and any positive value counts as invited.
		bInvited = data.bi > 0;
		nInviteCount = data.ic;

		return this;
	}

	public override NetworkData_Base CreateSendData()
	{
		NetworkData data = new NetworkData();

		return data;
	}

	public new class NetworkData : NetworkData_Base
	{
		public string iv;				// 招待コード
		public int bi;					// 招待済みフラグ
		public int ic;					// 招待コード使用数

	}
}
