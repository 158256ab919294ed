/*
 * Takes the login-bonus reply from the server: the day count, upcoming stone rewards, daily
 * credit, today's and upcoming shop-ad rewards, sponsor rewards, premium-service expiry flags, and
 * the face ID and text for the bonus screen. RecieveData also writes into
 * GameData.Instance.selfData, setting the three premium login counts and, for each flagged
 * service, its expiry date. The expiry flags stay set until ClearServiceExpiredAll is called.
 * RWInside saves nothing.
 */
using UnityEngine;
using System;

public class LoginBonus : SavedBaseData
{
	public LoginBonus()
	{
		nDays = 0;
		nNextStone = 0;
		nNextStoneNum = 0;
		nDailyCredit = 0;
		nDailyCreditAdd = 0;
		loginBonus = new LoginBonusOne();
		// Starts with 4 upcoming slots and 9 sponsor slots, each null until filled.
		loginBonusNext = new LoginBonusOne[4];
		loginBonusSponsor = new LoginBonusOne[9];
		loginBonusSponsorID = null;

		nPremiumStone1 = 0;
		nPremiumStone2 = 0;
		nPremiumStone3 = 0;

		nPremiumExpire1 = 0;
		nPremiumExpire2 = 0;
		nPremiumExpire3 = 0;

		isCostExpire = false;

		nUI_FaceID = 0;
		szUI_FaceName = string.Empty;
		szUI_Message = string.Empty;
	}

	public int nDays;
	public int nNextStone;
	public int nNextStoneNum;
	public int nDailyCredit;
	public int nDailyCreditAdd;
	public int nNumSponsor;
	public LoginBonusOne loginBonus;            // 本日のショップ広告報酬
	public LoginBonusOne[] loginBonusNext;      // 次回以降のショップ広告報酬
	public LoginBonusOne[] loginBonusSponsor;   // 広告報酬
	public int[] loginBonusSponsorID;           // 広告報酬：ログ

	public int nPremiumStone1;
	public int nPremiumStone2;
	public int nPremiumStone3;

	public int nPremiumExpire1;
	public int nPremiumExpire2;
	public int nPremiumExpire3;

	public bool isCostExpire;

	public int nUI_FaceID;
	public string szUI_FaceName;
	public string szUI_Message;

	/// <summary>
	/// nDays starts at 0, so the data stays invalid until a reply brings a positive day count.
	/// </summary>
	public override bool isValid()
	{
		return this != null && nDays > 0;
	}

	protected override SavedBaseData RWInside(DataRW data, System.Object param)
	{
		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData data = _data as NetworkData;

		nDays = data.dy;
		nNextStone = data.ns;
		nNextStoneNum = data.nsn;
		nDailyCredit = data.sc;
		nDailyCreditAdd = data.sca;
		nNumSponsor = data.sn;
		// Each optional part is applied only when present, so a reply that omits it keeps the
		// earlier values.
		if (data.lb != null)
		{
			loginBonus.RecieveData(data.lb);
		}
		if (data.lbn != null)
		{
			// The arrays are replaced by what RecieveData returns: they grow to the server's count,
			// and slots past a shorter reply become null (the screen shows four next days).
			loginBonusNext = loginBonusNext.RecieveData(data.lbn);
		}
		if (data.sp != null)
		{
			loginBonusSponsor = loginBonusSponsor.RecieveData(data.sp);
			loginBonusSponsorID = data.si;
		}

		// The premium stone fields are reset to 0 on every reply, and the three counts go to
		// selfData.premiumLoginCount instead.
		nPremiumStone1 = 0;
		nPremiumStone2 = 0;
		nPremiumStone3 = 0;
		GameData.Instance.selfData.premiumLoginCount[0] = data.p1;
		GameData.Instance.selfData.premiumLoginCount[1] = data.p2;
		GameData.Instance.selfData.premiumLoginCount[2] = data.p3;

		nPremiumExpire1 = data.pe1;
		nPremiumExpire2 = data.pe2;
		nPremiumExpire3 = data.pe3;
		// Only a flag of exactly 1 sets that service's premiumExpire to a fixed date. Other
		// nonzero flags still count as expired in IsServiceExpired but leave the date unchanged.
		if( nPremiumExpire1 == 1 )
		{
			GameData.Instance.selfData.premiumExpire[0] = new System.DateTime(2000,1,1);
		}
		if( nPremiumExpire2 == 1 )
		{
			GameData.Instance.selfData.premiumExpire[1] = new System.DateTime(2000,1,1);
		}
		if( nPremiumExpire3 == 1 )
		{
			GameData.Instance.selfData.premiumExpire[2] = new System.DateTime(2000,1,1);
		}

		isCostExpire = data.ce > 0 ? true : false;

		nUI_FaceID = data.fcid;
		szUI_FaceName = data.fcnm;
		szUI_Message = data.msg;

		return this;
	}

	public bool HasExpiredService()
	{
		if( nPremiumExpire1+nPremiumExpire2+nPremiumExpire3 > 0 )
		{
			return true;
		}
		return false;
	}

	public bool IsServiceExpired(int index)
	{
		switch( index )
		{
		case 0:
			return nPremiumExpire1 > 0;
		case 1:
			return nPremiumExpire2 > 0;
		case 2:
			return nPremiumExpire3 > 0;
		}
		return false;
	}

	/// <summary>
	/// Returns the raw flag, so callers can tell which kind of expiry was sent. An index outside 0
	/// to 2 gives 0 here and false in IsServiceExpired.
	/// </summary>
	public int ServiceExpiredType(int index)
	{
		switch( index )
		{
		case 0:
			return nPremiumExpire1;
		case 1:
			return nPremiumExpire2;
		case 2:
			return nPremiumExpire3;
		}
		return 0;
	}

	public void ClearServiceExpiredAll()
	{
		nPremiumExpire1 = 0;
		nPremiumExpire2 = 0;
		nPremiumExpire3 = 0;
	}

	public new class NetworkData : NetworkData_Base
	{
		public int dy;
		public int ns;
		public int nsn;
		public int sc;
		public int sca;
		public LoginBonusOne.NetworkData lb;
		public LoginBonusOne.NetworkData[] lbn;
		public LoginBonusOne.NetworkData[] sp;
		public int[] si;
		public int sn;
		public int p1;
		public int p2;
		public int p3;
		public int pe1;
		public int pe2;
		public int pe3;
		public int ce;
		public int fcid;
		public string fcnm = string.Empty;
		public string msg = string.Empty;
	}
}
