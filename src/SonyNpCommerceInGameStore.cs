/*
 * Drives an in-game store on PS Vita through the Sony NP commerce plugin. It opens a commerce
 * session, fetches category info and then the product list, fetches each product's SKU id and
 * description on demand, and runs checkout. Each public call sets isLock and issues a request; the
 * plugin events registered by Enable continue the chain and finally clear isLock, and failures set
 * isError. Requests that need a session are wrapped in IRequest objects kept in m_PendingRequest,
 * so OnSessionCreated can issue them once a session exists. On other platforms each step calls the
 * next handler directly with an empty message, so the chain runs synchronously.
 */
using System;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

public class SonyNpCommerceInGameStore
{
	public static uint SESSION_EXPIRED = 0x80551005;
	private IRequest                        m_PendingRequest;			// Use to remember operation to perform when a session is created.
	private bool							m_isSessionCreated;
	private bool							m_isError;
	private bool							m_isLock;
	private bool							m_isAdded;
	/// <summary>
	/// Starts true and is set true again by CreateSession; it is cleared only in OnGotCategoryInfo,
	/// once a category with products is found or when running off-device.
	/// </summary>
	private bool                        	m_isEmpty = true;
	private uint							m_retCode;
	/// <summary>
	/// Static, so a product list fetched by one instance is seen by every instance, and an abort on
	/// any instance clears it for all of them.
	/// </summary>
	static  private Sony.NP.Commerce.CommerceProductInfo[]      m_products;
	/// <summary>
	/// Indexed in step with m_products; a slot stays null until OnGotProductInfo stores that
	/// product's details.
	/// </summary>
	private ProdcutDetail[]					m_prodcutDetails;
	private string  						categoryID;

	public SonyNpCommerceInGameStore() 
	{
		UnityEngine.Debug.Log("SonyNpCommerceInGameStore.constructor");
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
	
	public bool isEmpty {
		get {
			return m_isEmpty;
		}
	}
	
	// チェックアウト終了受信すると値が更新される
	public uint returnCode {
		get {
			return m_retCode;
		}
	}
	
	// こういうのが良くない
	static public Sony.NP.Commerce.CommerceProductInfo[] products {
		get {
			return m_products;
		}
	}

	/// <summary>
	/// Callers pass an index from GetProductIndex; the slot holds null until the product's details
	/// have arrived.
	/// </summary>
	private ProdcutDetail _GetProdutcDetail(int index) {
		return m_prodcutDetails[index];
	}

	~SonyNpCommerceInGameStore() 
	{
		UnityEngine.Debug.Log("SonyNpCommerceInGameStore.destructor");
	}

	public void Enable ()
    {
		UnityEngine.Debug.Log("SonyNpCommerceInGameStore.Enable");
		_AddCallbackHandler();
	}

	public void Disable()
    {
		UnityEngine.Debug.Log("SonyNpCommerceInGameStore.Disable");
		_RemoveCallbackHandler();
	}

	/// <summary>
	/// On PS Vita, a busy plugin rejects the call with isError set and isLock left unchanged.
	/// Otherwise the flags reset and, when a session already exists or the code runs off-device,
	/// OnSessionCreated runs at once and moves on to category info.
	/// </summary>
	public void CreateSession()
	{
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.PS_VITA)
		{
			if(Sony.NP.Commerce.IsBusy ())
			{
				m_isError = true;
				return;
			}
		}
		
		m_isError = false;
		m_isLock  = true;
		m_isEmpty = true;
		
		UnityEngine.Debug.Log("m_isSessionCreated:" + m_isSessionCreated);
		
		if(!m_isSessionCreated && UnityEngine.Application.platform == UnityEngine.RuntimePlatform.PS_VITA) 
		{
			_CheckError(Sony.NP.Commerce.CreateSession());
		}
		else
		{
			OnSessionCreated(new Sony.NP.Messages.PluginMessage());
		}
	}

	/// <summary>
	/// With a session, checkout starts immediately. Without one, the checkout is kept as a pending
	/// request and issued by OnSessionCreated once the session opens. isLock clears in
	/// OnCheckoutFinished or when an error code comes back.
	/// </summary>
	public void Checkout(string skuId) 
	{
		m_isLock = true;
		
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.PS_VITA) 
		{
			string[] productSkuIDs = { skuId };
			if(m_isSessionCreated)
			{
				_CheckError(Sony.NP.Commerce.Checkout(productSkuIDs));
			}
			else
			{
				var request = new SonyNpCommerceInGameStore.RequestCheckout(productSkuIDs);
				_CheckError(CreateSessionThenDoSessionRequest(request));
			}
		}
		else 
		{
			// Off-device, both checkout events are raised back to back with empty messages.
			OnCheckoutStarted(new Sony.NP.Messages.PluginMessage());
			OnCheckoutFinished(new Sony.NP.Messages.PluginMessage());
		}
		
	}

	private void _AddCallbackHandler()
	{
		m_isAdded = true;
		Sony.NP.Commerce.OnError 				+= OnError;
		Sony.NP.Commerce.OnSessionCreated 		+= OnSessionCreated;
		Sony.NP.Commerce.OnSessionAborted 		+= OnSessionAborted;
		Sony.NP.Commerce.OnGotCategoryInfo 		+= OnGotCategoryInfo;
		Sony.NP.Commerce.OnGotProductList 		+= OnGotProductList;
		Sony.NP.Commerce.OnGotProductInfo 		+= OnGotProductInfo;
		Sony.NP.Commerce.OnCheckoutStarted 		+= OnCheckoutStarted;
		Sony.NP.Commerce.OnCheckoutFinished 		+= OnCheckoutFinished;
	}
	
	
	private void _RemoveCallbackHandler()
	{
		m_isAdded = false;
		Sony.NP.Commerce.OnError 				-= OnError;
		Sony.NP.Commerce.OnSessionCreated 		-= OnSessionCreated;
		Sony.NP.Commerce.OnSessionAborted 		-= OnSessionAborted;
		Sony.NP.Commerce.OnGotCategoryInfo 		-= OnGotCategoryInfo;
		Sony.NP.Commerce.OnGotProductList 		-= OnGotProductList;
		Sony.NP.Commerce.OnGotProductInfo 		-= OnGotProductInfo;
		Sony.NP.Commerce.OnCheckoutStarted 		-= OnCheckoutStarted;
		Sony.NP.Commerce.OnCheckoutFinished 		-= OnCheckoutFinished;
	}

	/// <summary>
	/// Defaults to InvalidParameter so that a bare call records a failure.
	/// </summary>
	private void _CheckError(Sony.NP.ErrorCode errorCode=Sony.NP.ErrorCode.InvalidParameter)
	{
		SonyNpCommerce.ErrorHandler(errorCode);		// ゲストリカバリー対応
		if(errorCode != Sony.NP.ErrorCode.Success) 
		{
			m_isLock = false;
			m_isError = true;
		} 
	}

	private void OnCheckoutStarted(Sony.NP.Messages.PluginMessage msg)
	{
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.PS_VITA) 
		{
		}

		// Checkout has started, so a pending checkout must not be issued again by a later session
		// creation.
		ClearPendingSessionRequest();

		m_retCode = _GetReturnCode(msg);
		UnityEngine.Debug.Log("OnCheckoutStarted: 0x"+m_retCode.ToString("x"));
	}
	
	private void OnCheckoutFinished(Sony.NP.Messages.PluginMessage msg)
	{
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.PS_VITA) 
		{
		}

		m_retCode  = _GetReturnCode(msg);
		UnityEngine.Debug.Log("OnCheckoutFinished: 0x"+m_retCode.ToString("x"));
		m_isLock = false;
	}
	
	/// <summary>
	/// Reads the first 32-bit word of the message payload as the code; a payload size of zero or
	/// less gives 0. The words are copied as ints and reinterpreted unchecked, so an int of -1
	/// comes back as 0xFFFFFFFF.
	/// </summary>
	static private uint _GetReturnCode(Sony.NP.Messages.PluginMessage msg) 
	{
		if(0 >= msg.dataSize) {
			return 0;
		}
		
		int data_size = msg.dataSize;
		int sizeof_uint = 4;
		int[] native = new int[data_size / sizeof_uint];
		Marshal.Copy(msg.data, native, 0, data_size / sizeof_uint);
		UnityEngine.Debug.Log("result "+native[0].ToString("x"));
		return unchecked((uint)native[0]);
	}

	/// <summary>
	/// Once a session exists, a pending request such as a queued checkout is issued; otherwise the
	/// default chain continues with category info.
	/// </summary>
	private void OnSessionCreated(Sony.NP.Messages.PluginMessage unused)
	{
		UnityEngine.Debug.Log("Commerce Session Created");
		
		m_isSessionCreated 		= true;
		
		// resume pending request if any.
		if (m_PendingRequest != null) {
			UnityEngine.Debug.Log("Executing pending request " + m_PendingRequest.ToString());
			_CheckError(m_PendingRequest.DoRequest ());
		}
		else 
		{
			if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.PS_VITA)
			{
				_CheckError(DoSessionRequest(new SonyNpCommerceInGameStore.RequestCategoryInfo(categoryID)));
			}
			else
			{
				OnGotCategoryInfo(new Sony.NP.Messages.PluginMessage());
			}
		}
	}

	/// <summary>
	/// Does nothing when details for the product are already cached. Otherwise it requests detailed
	/// product info, and OnGotProductInfo fills the cache and clears isLock; callers then read
	/// GetSkuId or GetLongDescription.
	/// </summary>
	public void StartGetSkuId(string strProductID)
	{
		if(IsExistProductDetail(strProductID)) {
			UnityEngine.Debug.Log("exist detail skuid " + GetSkuId(strProductID));
			return;
		}

		UnityEngine.Debug.Log("HasNoSkuId:" + strProductID);

		m_isError = false;
		m_isLock  = true;
		
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.PS_VITA)
		{
			_CheckError(DoSessionRequest(new SonyNpCommerceInGameStore.RequestDetailedProductInfo(strProductID)));
		}
		else
		{
			OnGotProductInfo(new Sony.NP.Messages.PluginMessage());
		}
	}

	/// <summary>
	/// Reuses the abort handler, so clearing also drops the cached product list and details and
	/// leaves isError set.
	/// </summary>
	public void ClearSession()
	{
		UnityEngine.Debug.Log("OnSessionAborted(new)");
		OnSessionAborted(new Sony.NP.Messages.PluginMessage());
	}

	private void OnSessionAborted(Sony.NP.Messages.PluginMessage msg)
	{
		UnityEngine.Debug.LogWarning("Commerce Session Aborted: " + msg.type);
		
		m_isSessionCreated = false;
		
		m_products = null;
		m_prodcutDetails = null;
		
		m_isLock  = false;
		m_isError = true;
	}
	
	private void OnGotCategoryInfo(Sony.NP.Messages.PluginMessage msg)
	{
		// Clear pending request.
		ClearPendingSessionRequest();

		UnityEngine.Debug.Log("Got Category Info");

		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.PS_VITA)
		{
			// Output category id, name along with any subcategories.
			Sony.NP.Commerce.CommerceCategoryInfo catInfo = Sony.NP.Commerce.GetCategoryInfo();
			UnityEngine.Debug.Log("Category Id: " + catInfo.categoryId);
			UnityEngine.Debug.Log("Category Name: " + catInfo.categoryName);
			UnityEngine.Debug.Log("Category num products: " + catInfo.countOfProducts);
			UnityEngine.Debug.Log("Category num sub categories: " + catInfo.countOfSubCategories);
	
			// An empty category shows the system's no-item message and ends the chain with isLock
			// cleared and isEmpty still true.
			if(catInfo.countOfProducts == 0) 
			{
				Sony.Vita.Dialog.Common.ShowSystemMessage(Sony.Vita.Dialog.Common.EnumSystemMessageType.MES_EXSTORE_NO_ITEM);
				m_isLock = false;
				return;
			}
			
			for (int i = 0; i < catInfo.countOfSubCategories; i++) {
				Sony.NP.Commerce.CommerceCategoryInfo subcatInfo = Sony.NP.Commerce.GetSubCategoryInfo(i);
				UnityEngine.Debug.Log("SubCategory Id: " + subcatInfo.categoryId);
				UnityEngine.Debug.Log("SubCategory Name: " + subcatInfo.categoryName);
			}
		}


		m_isEmpty = false;
		// The product list is static and survives across sessions, so it is fetched only when no
		// instance holds it yet.
		if(m_products != null) 
		{
			m_isLock = false;
			UnityEngine.Debug.Log("already got product list");
			return;
		}

		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.PS_VITA)
		{
			_CheckError(DoSessionRequest(new SonyNpCommerceInGameStore.RequestProductList(categoryID)));
		}
		else
		{
			OnGotProductList(new Sony.NP.Messages.PluginMessage());
		}
	}

	private void OnGotProductList(Sony.NP.Messages.PluginMessage msg)
	{
		
		// Clear pending request.
		ClearPendingSessionRequest();
	
		UnityEngine.Debug.Log("Got Product List");

		m_isLock = false;
		
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.PS_VITA)
		{
			m_products = Sony.NP.Commerce.GetProductList();
			// A fresh detail array sized to the new list drops any details cached for the previous
			// list and keeps the indices aligned.
			m_prodcutDetails = new ProdcutDetail[m_products.Length];
		}
	}

	// 製品情報が取れたら
	private void OnGotProductInfo(Sony.NP.Messages.PluginMessage unused)
	{
		
		// Clear pending request.
		ClearPendingSessionRequest();

		m_isLock = false;

		UnityEngine.Debug.Log("Got Detailed Product Info");
		
		if(UnityEngine.Application.platform != UnityEngine.RuntimePlatform.PS_VITA)
		{
			return ;
		}

		Sony.NP.Commerce.CommerceProductInfoDetailed detailInfo = Sony.NP.Commerce.GetDetailedProductInfo();
		UnityEngine.Debug.Log("Product: " + detailInfo.productName + " - " + detailInfo.price);
		UnityEngine.Debug.Log("Long desc: " + detailInfo.longDescription);
		UnityEngine.Debug.Log(detailInfo.productId + "/skuId:[" + detailInfo.skuId + "]");
		// Details are stored at the product's index in the list; a product that is not listed, or
		// arrives before any list exists, is logged and dropped.
		int index = GetProductIndex (detailInfo.productId);
		if(index == -1)
		{
			UnityEngine.Debug.LogError("cannot find product index " + detailInfo);
			return;
		}
		// The cached text is the long description and the legal description, each stripped of
		// markup and joined by a newline.
		var detail = TrimHtmlTag(detailInfo.longDescription) + "\n" + TrimHtmlTag(detailInfo.legalDescription);
		m_prodcutDetails [index] = new ProdcutDetail(detailInfo.skuId, detail);
	}

	public int GetProductIndex(string productId)
	{
		UnityEngine.Debug.Log("searching " + productId + " in m_products");

		if(m_products == null) 
		{
			return -1;
		}

		for(int i=0; i<m_products.Length; ++i)
		{
			if(productId == m_products[i].productId) 
			{
				UnityEngine.Debug.Log("find " + i + " is " + m_products[i].productId);
				return i;
			}
		}
		return -1;
	}

	public bool IsExistProductDetail(string productId)
	{
		var index = GetProductIndex(productId);
		if (index == -1) {
			return false;
		}
		// The detail array is allocated here when the product list was fetched by another instance.
		if (m_prodcutDetails == null) {
			m_prodcutDetails = new ProdcutDetail[m_products.Length];
		}
		return null != m_prodcutDetails [index];
	}


	/// <summary>
	/// Returns null for a product that is not listed. For a listed product the slot is read
	/// directly, so its details should already be cached, which IsExistProductDetail can check.
	/// </summary>
	public string GetSkuId(string productId)
	{
		int index = GetProductIndex(productId);
		if(index == -1)
		{
			return null;
		}

		UnityEngine.Debug.Log("get m_skuIds[" + index + "]:" + _GetProdutcDetail(index).SkuId );
		return _GetProdutcDetail(index).SkuId ;
	}

	/// <summary>
	/// Returns an empty string for an unlisted product, where GetSkuId returns null.
	/// </summary>
	public string GetLongDescription(string productId)
	{
		int index = GetProductIndex(productId);
		if(index == -1) 
		{
			return string.Empty;
		}

		UnityEngine.Debug.Log("get LongDescription[" + index + "]:" + _GetProdutcDetail(index).LongDescription );

		return _GetProdutcDetail(index).LongDescription;
	}
	
	/// <summary>
	/// Removes the source's own newlines and tabs so that only &lt;br&gt; produces line breaks. For
	/// example, "&amp;lt;b&amp;gt;Hi&amp;lt;BR&amp;gt;there" becomes "&lt;b&gt;Hi&lt;BR&gt;there",
	/// then "&lt;b&gt;Hi\nthere", then "Hi\nthere". The lazy pattern removes each tag on its own
	/// and keeps the text between tags.
	/// </summary>
	static public string TrimHtmlTag(string htmlText)
	{
		htmlText = htmlText.Replace("\n",string.Empty);
		htmlText = htmlText.Replace("\t",string.Empty);
		htmlText = htmlText.Replace("&lt;","<");
		htmlText = htmlText.Replace("&gt;",">");
		string patern = @"<br>"; 
		htmlText = Regex.Replace(htmlText, patern, "\n", RegexOptions.IgnoreCase); 
		patern = @"<.*?>"; 
		return Regex.Replace(htmlText, patern, string.Empty);
	}


	/// <summary>
	/// Captures one plugin call with its arguments so that it can be issued now or again after a
	/// session is created.
	/// </summary>
	abstract private class IRequest
	{
		/**
		 * Abstract, derived should implement this as the call to be invoked when creating
		 */
		abstract public Sony.NP.ErrorCode DoRequest();
	}
	private class RequestCategoryInfo : IRequest
	{
		private string      m_CategoryId;
		
		public RequestCategoryInfo(string categoryID)
		{
			m_CategoryId    = categoryID;
		}
		
		override public Sony.NP.ErrorCode DoRequest()
		{
			return Sony.NP.Commerce.RequestCategoryInfo(m_CategoryId);
		}
	}
	private class RequestProductList : IRequest
	{
		private string      m_CategoryId;
		
		public RequestProductList(string categoryID)
		{
			m_CategoryId    = categoryID;
		}
		
		override public Sony.NP.ErrorCode DoRequest()
		{
			return Sony.NP.Commerce.RequestProductList(m_CategoryId);
		}
	}
	
	private class RequestDetailedProductInfo : IRequest
	{
		private string          m_ProductID;
		
		public RequestDetailedProductInfo(string productID)
		{
			m_ProductID = productID;
		}
		
		override public Sony.NP.ErrorCode DoRequest()
		{
			return Sony.NP.Commerce.RequestDetailedProductInfo(m_ProductID);
		}
	}

	private class RequestCheckout : IRequest
	{
		private string[]            m_ProductSkuIDs;
		
		public RequestCheckout(string[] productSkuIDs)
		{
			m_ProductSkuIDs = productSkuIDs;
		}
		
		override public Sony.NP.ErrorCode DoRequest()
		{
			return Sony.NP.Commerce.Checkout(m_ProductSkuIDs);
		}
	}

	/// <summary>
	/// The request is kept as pending only when session creation was accepted, and OnSessionCreated
	/// then issues it; on failure the code is returned for the caller to check.
	/// </summary>
	private Sony.NP.ErrorCode CreateSessionThenDoSessionRequest(IRequest request) 
	{
		UnityEngine.Debug.Log("CreateSessionThenDoSessionRequest:" + m_isSessionCreated);
		var rv = Sony.NP.Commerce.CreateSession ();
		
		if (Sony.NP.ErrorCode.Success == rv) 
		{
			m_PendingRequest = request;
		}
		
		return rv;
	}
	
	/// <summary>
	/// Records the request as pending before issuing it, and the matching result handler clears it.
	/// This does not open a session first.
	/// </summary>
	private Sony.NP.ErrorCode DoSessionRequest(IRequest request) 
	{
		m_PendingRequest = request;
		return m_PendingRequest.DoRequest ();
	}
	
	private void ClearPendingSessionRequest()
	{
		this.m_PendingRequest = null;
	}
	
	/// <summary>
	/// An expired session is created again, and m_PendingRequest is kept so OnSessionCreated can
	/// issue the interrupted request. Any other error drops the pending request and ends the
	/// operation as a failure with isLock cleared.
	/// </summary>
	private void OnError(Sony.NP.Messages.PluginMessage msg)
	{
		UnityEngine.Debug.Log("In-game commerce error...");
		Sony.NP.ResultCode result = new Sony.NP.ResultCode();
		Sony.NP.Commerce.GetLastError(out result);
		
		if(result.lastError == Sony.NP.ErrorCode.ExSessionExpired) 
		{
			UnityEngine.Debug.Log("Commerce server session expired");
			UnityEngine.Debug.Log("Re-creating commerce session");

			_CheckError(Sony.NP.Commerce.CreateSession());
		} 
		else 
		{
			// emulate from checkout dialog open
			ClearPendingSessionRequest();	// important
			_CheckError(Sony.NP.ErrorCode.InvalidParameter);
		}
	}

	// skuId と長い説明文を保持しておく
	private class ProdcutDetail 
	{
		/// <summary>
		/// SkuId is what Checkout is called with; LongDescription holds the text built in
		/// OnGotProductInfo.
		/// </summary>
		public readonly string SkuId;
		public readonly string LongDescription;

		public ProdcutDetail(string skuId, string longDescription) 
		{
			this.SkuId = skuId;
			this.LongDescription = longDescription;
		}
	}
}
