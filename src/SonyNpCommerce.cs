/*
 * Wraps Sony NP commerce behind a lazily created singleton that owns three helpers: in-game store,
 * entitlements and ticketing. The constructor calls Initialize, which creates the helpers and
 * registers the error callback through _Enable, and the finalizer calls Term to unregister it. The
 * Start methods clear the local error flag and then start one helper operation. Callers then poll
 * isError, isLock, isEmpty and the other properties, which read from the helpers.
 */
using System;
using UnityEngine;

public class SonyNpCommerce : MonoBehaviour {
    private static SonyNpCommerce instance;

    /// <summary>
    /// Uses an existing instance in the scene if there is one. Otherwise it creates one on a new
    /// object that survives scene loads.
    /// </summary>
    public static SonyNpCommerce Inst {
        get {
           if (instance == null) {
               instance = (SonyNpCommerce)FindObjectOfType(typeof(SonyNpCommerce));
               if (instance == null)
               {
                   GameObject container = new GameObject("SonyNpCommerce");
                   instance = container.AddComponent<SonyNpCommerce>();
                   container.name="SonyNpCommerce_Singleton";
                   DontDestroyOnLoad(container);
               }
           }

           return instance;
        }
    }
    public bool isError {
        get {
            // True if this object or any of the three helpers has an error.
            return _isError || _inGameStore.isError || _entitlements.isError || _ticketing.isError;
        }
    }
    public bool isLock {
        get {
            return _inGameStore.isLock || _entitlements.isLock || _ticketing.isLock;
        }
    }
    public bool isEmpty {
        get {
            return _inGameStore.isEmpty;
        }
    }
    public uint storeReturnCode {
        get {
            return _inGameStore.returnCode;
        }
    }
    public bool isConsumed {
        get {
            return _entitlements.isConsumed;
        }
    }
    public string ticketProductID {
        get {
            return _ticketing.shortProductID;
        }
    }
    public ConstBillingItemData requestBillingItem {
        get {
            return _ticketing.requestBillingItem;
        }
        set {
            _ticketing.requestBillingItem = value;
        }
    }

    // get SKU ID
    public string GetSkuId (string productId) {
        return _inGameStore.GetSkuId (productId);
    }

    // get LongDescription of product name
    public string GetLongDescription (string productId) {
        return _inGameStore.GetLongDescription (productId);
    }

    // constructor/destructor record //////////
    SonyNpCommerce () {
        Debug.Log ("SonyNpCommerce.constructor");
        Initialize ();
    }
    ~SonyNpCommerce () {
        Debug.Log ("SonyNpCommerce.destructor");
        Term ();
    }

    /// <summary>
    /// Replaces all three helpers with new instances and then enables them. _Enable is skipped if
    /// callbacks are already registered.
    /// </summary>
    public void Initialize () {
        // new
        _inGameStore = new SonyNpCommerceInGameStore ();
        _entitlements = new SonyNpCommerceEntitlements ();
        _ticketing = new SonyNpTicketing ();

        // _AddCallbackHandler
        _Enable ();

        _isError = false;
    }
    public void Term () {
        // _RemoveCallbackHandler
        _Disable ();

        _isError = false;
    }

    // enable, disable ////////////
    void _Enable () {
        // Guarded by _isCallbackAdded, so repeated calls enable the helpers and register the
        // handler only once.
        Debug.Log (String.Concat ("SonyNpCommerce._Enable:", _isCallbackAdded));

        if (_isCallbackAdded) {
            return;
        }

        _isCallbackAdded = true;

        _inGameStore.Enable ();
        _entitlements.Enable ();
        _ticketing.Enable ();

        // AddCallbackHandler
        _AddCallbackHandler ();
    }
    /// <summary>
    /// Tears down in reverse order: the handler is unregistered first, then the helpers are
    /// disabled.
    /// </summary>
    public void _Disable () {
        Debug.Log (String.Concat ("SonyNpCommerce._Disable:", _isCallbackAdded));

        if (!_isCallbackAdded) {
            return;
        }

        _isCallbackAdded = false;

        // RemoveCallbackHandler
        _RemoveCallbackHandler ();

        _inGameStore.Disable ();
        _entitlements.Disable ();
        _ticketing.Disable ();
    }

    // error handling
    static public Sony.NP.ErrorCode ErrorHandler (Sony.NP.ErrorCode errorCode = Sony.NP.ErrorCode.INSUFFICIENT_CONTENT_ID_LENGTH) {
        Debug.Log (String.Concat ("ErrorHandler:", errorCode));

        if (errorCode != Sony.NP.ErrorCode.NP_OK) {
            Sony.NP.ResultCode result = new Sony.NP.ResultCode ();
            Sony.NP.Commerce.GetLastError (out result);

            if (result.lastError != Sony.NP.ErrorCode.NP_OK) {
                Debug.LogError ("lastError: " + result.className + ": " + result.lastError + ", " +
                               "sce error 0x" + String.Format ("{0:X8}", result.lastErrorSCE));

                return result.lastError;
            }
        }

        return errorCode;
    }

    // push StartInGameStore
    public void StartInGameStore () {
        // Clears the entitlement and ticketing errors too, so a new store session starts with no
        // earlier failures.
        _isError = false;
        _entitlements.ClearError ();
        _ticketing.ClearError ();

        _inGameStore.CreateSession ();
    }
    public void ClearSession () {
        Debug.Log("ClearSession()");
        _inGameStore.ClearSession ();
    }
    public void StartGetSkuId (string strProductID) {
        _isError = false;
        _inGameStore.StartGetSkuId (strProductID);
    }
    // push Checkout for one consumable item
    public void StartPurchase (string skuId) {
        _isError = false;
        _inGameStore.Checkout (skuId);
    }

    // consume the ticket product
    public void StartConsume () {
        _isError = false;

        // Consumes the product whose short ID the ticketing helper currently holds.
        _entitlements.Consume (ticketProductID);
    }
    // push GetTicket
    public void StartGetTicket (ConstBillingItemData billingItem = null) {
        _isError = false;
        _ticketing.StartGetTicket (billingItem);
    }

    /// <summary>
    /// Does nothing on platforms other than PSP2, and HideStoreIcon below does the same.
    /// </summary>
    public static void ShowStoreIcon()
    {
        if (Application.platform == RuntimePlatform.PSP2) {
            Sony.NP.Commerce.ShowStoreIcon(Sony.NP.Commerce.StoreIconPosition.RIGHT);
        }
    }

    public static void HideStoreIcon()
    {
        if (Application.platform == RuntimePlatform.PSP2) {
            Sony.NP.Commerce.HideStoreIcon();
        }
    }

    void _AddCallbackHandler () {
        Sony.NP.Commerce.OnError += OnCommerceError;
    }
    void _RemoveCallbackHandler () {
        Sony.NP.Commerce.OnError -= OnCommerceError;
    }

    // callback handler
    void OnCommerceError (Sony.NP.Messages.PluginMessage msg) {
        if (ErrorHandler() != Sony.NP.ErrorCode.NP_OK) {
        }
    }

    /// <summary>
    /// Tracks whether the helpers are enabled and the OnError handler is registered, so that enable
    /// and disable calls stay paired.
    /// </summary>
    bool _isCallbackAdded;

    bool _isError;

    SonyNpCommerceInGameStore _inGameStore;
    SonyNpCommerceEntitlements _entitlements;

    SonyNpTicketing _ticketing;
}
