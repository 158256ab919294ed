/// <summary>
/// Consumes one unit of an entitlement the user owns, driven by events from the Sony NP commerce
/// plugin. Enable subscribes the list and consumption handlers and has to come before Consume on PS
/// Vita, because results arrive only through those events; Disable unsubscribes them. Consume sets
/// isLock and requests the list. OnGotEntitlementList then picks the first entitlement with units
/// left whose id matches the requested product, or any such entitlement when the id is null, and
/// consumes one unit. On other platforms the handlers are called directly, so Consume finishes
/// synchronously with isConsumed true.
/// </summary>
public class SonyNpCommerceEntitlements
{
	private bool m_isError;
	private bool m_isLock;
	private bool m_isConsumed;
	private string m_productID;
	
	public SonyNpCommerceEntitlements() 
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
	public bool isConsumed {
		get {
			return m_isConsumed;
		}
	}
	
	// こういうのが良くない
	public string productID {
		get {
			return m_productID;
		}
	}
	
	public void Enable ()
    {
		UnityEngine.Debug.Log("SonyNpCommerceEntitlements.Enable");
		_AddCallbackHandler();
	}
	
	public void Disable()
    {
		UnityEngine.Debug.Log("SonyNpCommerceEntitlements.Disable");
		_RemoveCallbackHandler();
	}
	
	public void ClearError()
	{
		m_isError = false;
	}
	
	/// <summary>
	/// Resets the flags first so that a caller polling isLock sees this request's outcome and not a
	/// previous one's.
	/// </summary>
	public void Consume(string strProductID)
	{
		ClearError();
		m_isLock  = true;
		m_isConsumed = false;
		m_productID = strProductID;
		
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.PS_VITA) 
		{
			_CheckError(Sony.NP.Commerce.RequestEntitlementList());
		}
		else 
		{
			OnGotEntitlementList(new Sony.NP.Messages.PluginMessage());
		}
	}
	
	/// <summary>
	/// On any non-success code, clears the lock and sets isError so a poller stops waiting.
	/// </summary>
	private void _CheckError(Sony.NP.ErrorCode errorCode)
	{
		SonyNpCommerce.ErrorHandler(errorCode);		// ゲストリカバリー対応
		if(errorCode != Sony.NP.ErrorCode.Success) 
		{
			m_isLock = false;
			m_isError = true;
		} 
	}
	
	private void _AddCallbackHandler()
	{
		Sony.NP.Commerce.OnGotEntitlementList	+= OnGotEntitlementList;
		Sony.NP.Commerce.OnConsumedEntitlement	+= OnConsumedEntitlement;
	}
		
	private void _RemoveCallbackHandler()
	{
		Sony.NP.Commerce.OnGotEntitlementList 	-= OnGotEntitlementList;
		Sony.NP.Commerce.OnConsumedEntitlement	-= OnConsumedEntitlement;
	}

	private void OnGotEntitlementList(Sony.NP.Messages.PluginMessage msg)
	{
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.PS_VITA) 
		{
			Sony.NP.Commerce.CommerceEntitlement[] entitlements = Sony.NP.Commerce.GetEntitlementList();
			UnityEngine.Debug.Log("Got Entitlement List:" + m_productID );
			
			if(entitlements.Length == 0) 
			{
				UnityEngine.Debug.Log("You do not have any entitlements.");
				m_isLock = false;
				return;
			}
			
			foreach (Sony.NP.Commerce.CommerceEntitlement entitlement in entitlements) 
			{
				// Entitlements with no units left are skipped, and a null product ID accepts any
				// entitlement that still has units.
				if(0 >= entitlement.remainingCount)
				{
					continue;
				}
				
				if(m_productID==null || m_productID==entitlement.id) 
				{
					UnityEngine.Debug.Log("ConsumeEntitlement:" + entitlement.id);
					// Only one unit of the first match is consumed; OnConsumedEntitlement reports
					// completion and clears the lock.
					_CheckError(Sony.NP.Commerce.ConsumeEntitlement(entitlement.id, 1));
					return ;
				}
			} // end for
			// Reached when no entitlement qualifies: the lock clears while isConsumed and isError
			// stay false.
			m_isLock = false;

		} // end if
		else 
		{
			// Off-device, the consumption event is simulated with an empty message.
			OnConsumedEntitlement(new Sony.NP.Messages.PluginMessage());
		}
	}

	private void OnConsumedEntitlement(Sony.NP.Messages.PluginMessage msg)
	{
		UnityEngine.Debug.Log("Consumed Entitlement:" + msg.type);
		UnityEngine.Debug.Log("Consumed Entitlement:" + msg.Text);
		m_isLock = false;
		m_isConsumed = true;
	}


}
