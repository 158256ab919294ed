/*
 * Requests an NP ticket for the signed-in user and finds which consumable entitlement in it
 * matches a billing item. StartGetTicket sets isLock and asks the plugin for a ticket.
 * OnGotTicket, subscribed by Enable, logs the ticket details, stores the matched entitlement id in
 * shortProductID, and records the account ID if none is set yet. A failed request call or the
 * OnError event clears isLock and sets isError. Off-device, OnGotTicket runs directly and takes
 * shortProductID from the billing item's product id.
 */
using UnityEngine;

public class SonyNpTicketing
{
	private bool m_isError;
	private bool m_isLock;
	private bool m_gotTicket;
	private string m_shortProductID = null;

	public SonyNpTicketing()
	{
	}
	
	// ハンドリングされたExcetionの種類
	public bool isError {
		get {
			return m_isError;
		}
	}
	
	// ハンドリング中はロックする
	public bool isLock {
		get {
			return m_isLock;
		}
	}
	
	// Consumeが終了すると
	public bool gotTicket {
		get {
			return m_gotTicket;
		}
	}
	
	// こういうのが良くない
	public string shortProductID {
		get {
			return m_shortProductID;
		}
	}

	/// <summary>
	/// The billing item that the ticket's entitlements are matched against; StartGetTicket replaces
	/// null with a default item.
	/// </summary>
	public ConstBillingItemData requestBillingItem
	{
		get ;
		set;
	}

	/// <summary>
	/// Enable this instance.
	/// </summary>
	public void Enable ()
    {
		Debug.Log("SonyNpTicketing.OnEnable");
		_AddCallbackHandler();
	}
	
	/// <summary>
	/// Disable this instance.
	/// </summary>
	public void Disable()
    {
		Debug.Log("SonyNpTicketing.OnDisable");
		_RemoveCallbackHandler();
	}

	private void _CheckError(Sony.NP.ErrorCode errorCode=Sony.NP.ErrorCode.InvalidParameter)
	{
		ErrorHandler(errorCode);		// ゲストリカバリー対応
		if(errorCode != Sony.NP.ErrorCode.Success) 
		{
			m_isLock = false;
			m_isError = true;
		} 
	}

	/// <summary>
	/// On failure, returns the plugin's last ticketing error when that is not Success and logs its
	/// class and SCE code; otherwise returns the given code. _CheckError does not use the result.
	/// </summary>
	private Sony.NP.ErrorCode ErrorHandler(Sony.NP.ErrorCode errorCode=Sony.NP.ErrorCode.InvalidParameter) 
	{
		Debug.Log("ErrorHandler:" + errorCode);		
		if(Sony.NP.ErrorCode.Success != errorCode) 
		{
			Sony.NP.ResultCode result = new Sony.NP.ResultCode();
			Sony.NP.Ticketing.GetLastError(out result);

			if(Sony.NP.ErrorCode.Success != result.lastError) 
			{
				Debug.LogError("ticketError: " + result.className + ": " + result.lastError + ", sce error 0x" + result.lastErrorSCE.ToString("X8"));
				return result.lastError;
			}
		} // end if
		return errorCode;
	}

	public void ClearError()
	{
		m_isError = false;
	}

	public void StartGetTicket(ConstBillingItemData billingItem)
	{
		ClearError();
		m_isLock  = true;
		// Cleared so that a failed or unmatched request leaves shortProductID null.
		m_shortProductID = null;

		requestBillingItem = billingItem == null ? new ConstBillingItemData() : billingItem;

		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.PS_VITA) 
		{
			_CheckError(Sony.NP.Ticketing.RequestTicket());
		}
		else 
		{
			OnGotTicket(new Sony.NP.Messages.PluginMessage());
		}
	}

	public void Process()
	{
	}

	private void _AddCallbackHandler()
	{
		Sony.NP.Ticketing.OnGotTicket 			+= OnGotTicket;
		Sony.NP.Ticketing.OnError 				+= OnError;
	}
	
	private void _RemoveCallbackHandler()
	{
		Sony.NP.Ticketing.OnGotTicket 			-= OnGotTicket;
		Sony.NP.Ticketing.OnError 				-= OnError;
	}

	private void OnGotTicket(Sony.NP.Messages.PluginMessage msg)
	{
		Debug.Log("GotTicket");
		// These are set before the platform split, so they hold for the off-device path that
		// returns early.
		m_gotTicket = true;
		m_isLock = false;

		// Get the issuer ID.
		Sony.NP.Ticketing.Ticket ticket;

		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.PS_VITA) 
		{
			ticket = Sony.NP.Ticketing.GetTicket();
		}
		else 
		{
			ticket = new Sony.NP.Ticketing.Ticket();
		}

		
		Debug.Log(" dataSize: " + ticket.dataSize);

		if(UnityEngine.Application.platform != UnityEngine.RuntimePlatform.PS_VITA)
		{
			if(requestBillingItem.isValid()) 
			{
				// Keeps the first 26 characters; for example, a 36-character product id yields its
				// 26-character prefix.
				m_shortProductID = requestBillingItem.strProductID.Remove(26);
			}
			return ;
		}

			
		Sony.NP.Ticketing.TicketInfo info = Sony.NP.Ticketing.GetTicketInfo(ticket);
		Debug.Log(" Issuer ID: " + info.issuerID);
		
		// Get the issued and expiration dates.
		System.DateTime issueDate = new System.DateTime(info.issuedDate, System.DateTimeKind.Utc);
		Debug.Log(" Issue date: " + issueDate.ToLongDateString() + " - " + issueDate.ToLongTimeString());
		System.DateTime expireDate = new System.DateTime(info.expireDate, System.DateTimeKind.Utc);
		Debug.Log(" Expire date: " + expireDate.ToLongDateString() + " - " + expireDate.ToLongTimeString());
		
		// Get the account and online ids.
		Debug.Log(" Account ID: 0x" + info.subjectAccountID.ToString("X8"));
		Debug.Log(" Online ID: " + info.subjectOnlineID);

		// Get service id.
		Debug.Log(" Service ID: " + info.serviceID);

		// Output domain type.
		Debug.Log(" Domain: " + info.subjectDomain);
		
		// Get regional info.
		Debug.Log(" Country Code: " + info.countryCode);
		Debug.Log(" Language Code: " + info.languageCode);
		
		// Output age and restrictions.
		Debug.Log(" Age: " + info.subjectAge);
		Debug.Log(" Chat disabled: " + info.chatDisabled);
		Debug.Log(" Content rating: " + info.contentRating);
		
		// Get the list of entitlements.

		Sony.NP.Ticketing.TicketEntitlement[] entitlements = Sony.NP.Ticketing.GetTicketEntitlements(ticket);
		Debug.Log("Ticket contains " + entitlements.Length + " entitlements/bill_id=" + requestBillingItem.id);
		for(int i=0; i< entitlements.Length; ++i)
		{
			// Only consumable entitlements with units left are candidates, and the first one that
			// matches wins.
			if(Sony.NP.Ticketing.TicketEntitlement.Type.Consumable != entitlements[i].type)
			{
				continue;
			}
			
			if(0 >= entitlements[i].remainingCount)
			{
				continue;
			}
			
			// An invalid billing item accepts any candidate. Otherwise the billing product id must
			// equal the entitlement id followed by ten zeros: id "ABC" matches product
			// "ABC0000000000".
			if(!requestBillingItem.isValid() || requestBillingItem.strProductID == (entitlements[i].id + "0000000000"))
			{
				m_shortProductID = entitlements[i].id;
				break;
			}
		}
		
		// アカウントIDも取得できます
		if(NetConf.SonyNpAccountID == 0) 
		{
			NetConf.SonyNpAccountID = (ulong)info.subjectAccountID;
		}
		
	}

	private void OnError(Sony.NP.Messages.PluginMessage msg)
	{
		// Any ticketing error event counts as a failed request and ends the wait with isError set.
		_CheckError(Sony.NP.ErrorCode.InvalidParameter);
	}
	
	
}
