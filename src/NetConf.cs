/*
 * Keeps the client's network settings and device identity in one lazily created singleton, read
 * mostly through static properties. Init must be called explicitly: it loads a key=value text
 * resource chosen by platform (falling back to the release one), reads the account and user IDs
 * from PlayerPrefs and the per-server address and ID slots from LocalSave, then resets feature
 * flags, paths and CRCs to defaults. After login, ReciveData pushes the server's flags, download
 * root and session ID in through the Save methods, most of which write only when the value
 * changes. Saving a user or inquiry ID also copies it into the slot of whichever stored server
 * address equals the current SSL URL. Changes to the download path, data path or either CRC raise
 * one shared update flag that stays set until ResetUpdateDownloadPathFlag clears it.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// URLとかを保持するクラス
/// </summary>
public class NetConf 
{
		public const string TWITTER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
		public const string TWITTER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";
		public const string GOOGLE_PLAY_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

    //////////////////////////////////////////////////
    //
    // Static
    //
    //////////////////////////////////////////////////

    private static NetConf	__Instance = null;

    /// <summary>
    /// インスタンス取得
    /// </summary>
    public static NetConf Instance
    {
        // Creates the object on first access but does not run Init, so until Init is called the
        // strings read as null and the flags and numbers as their C# defaults.
        get {
            CreateInstance();
            return __Instance;
        }
    }





    //////////////////////////////////////////////////
    //
    // Member
    //
    //////////////////////////////////////////////////

    private bool		m_bInit;
    /// <summary>
    /// SetURL always assigns this and m_strURLHttps the same string, so URL and SSL_URL return the
    /// same value.
    /// </summary>
    protected string	m_strURL;
    protected string	m_strURLHttps;
    protected string	m_strBundleURL;
    /// <summary>
    /// Packed as major * 1000000 + minor * 1000 + patch by SetVersion; it stays 0 when no VERSION
    /// line is read.
    /// </summary>
    protected int		m_nVersion;
    protected string	m_strInfoURL;
    protected int		m_nNewestVersion;
    /// <summary>
    /// Last value handed out by connectionID, so the next call can avoid repeating it; Init resets
    /// it to 0.
    /// </summary>
    protected int		_connectionID;
    private string		m_strAccountID;
    private string		m_strUserID;
    private string		m_strInquiryUserID;
    /// <summary>
    /// Five server slots, each holding an address, a user ID and an inquiry ID; Init loads them
    /// from LocalSave and each matching Save method writes one back.
    /// </summary>
    private string		m_strReleaseSVAddress;
    private string		m_strReleaseSVUserID;
    private string		m_strReleaseSVInquiryUserID;
    private string		m_strTestSV1Address;
    private string		m_strTestSV1UserID;
    private string		m_strTestSV1InquiryUserID;
    private string		m_strTestSV2Address;
    private string		m_strTestSV2UserID;
    private string		m_strTestSV2InquiryUserID;
    private string		m_strYMTestSV1Address;
    private string		m_strYMTestSV1UserID;
    private string		m_strYMTestSV1InquiryUserID;
    private string		m_strYMTestSV2Address;
    private string		m_strYMTestSV2UserID;
    private string		m_strYMTestSV2InquiryUserID;
    private bool		m_bOpen;
    private bool		m_bPremiumService;
    /// <summary>
    /// Init sets these to empty, and an empty value is what SaveDownloadPath and SaveDataPath treat
    /// as "not set yet" when deciding whether to raise the update flag.
    /// </summary>
    private string		m_szDownloadPath;
    private string		m_szDataPath;
    /// <summary>
    /// Copied from m_szDataPath only when SetUsingDataPath runs, so it can lag behind DataPath
    /// until then.
    /// </summary>
    private string		m_szUsingDataPath;
    /// <summary>
    /// Zero here means no CRC received yet; the CRC savers raise the update flag only when they
    /// replace a nonzero value.
    /// </summary>
    private uint		m_uDataCRC_Data;
    private uint		m_uDataCRC_Script;
    /// <summary>
    /// Shared by SaveDownloadPath, SaveDataPath and both CRC savers; only
    /// ResetUpdateDownloadPathFlag and Init clear it.
    /// </summary>
    private bool		m_isUpdateDownloadPath;
    private int			m_nAgreeVer;
    private bool		m_isAutoOpenLisence;
    private bool		m_isCreateUser;
    private int			m_nUserAgreeVer;
    private bool		m_bYahooCollab;
    private bool		m_bFriendInvite;
    private bool		m_bSerialCode;
    private bool		m_bIssueSerialCode;
    private Sony.NP.User.UserProfile	m_profile;
    private bool		m_isSetNPProfile;
    private bool		m_bWeaponCustomizeOpen;
    /// <summary>
    /// Init sets this to -1; any negative value keeps IsRakutenRewardOpen false.
    /// </summary>
    private int			m_nRakutenRewardBannerID;
    private bool		m_bEnlightenOpen;
    private bool		m_bCommonJobOpen;
    private bool		m_bMixiCloseTerm;
    /// <summary>
    /// Not reset by Init; it changes only through the static SonyNpAccountID setter.
    /// </summary>
    private ulong		m_SonyNpAccountID;





    //////////////////////////////////////////////////
    //
    // Public
    //
    //////////////////////////////////////////////////

    /// <summary>
    /// 接続ごとのユニークID（前回と異なる値を発行）
    /// </summary>
    public static int		connectionID
    {
        // Each read draws a new random ID and stores it as the latest one. It reads __Instance
        // directly rather than through Instance, so the singleton must already exist.
        get {
            // Random.value lies in 0..1 inclusive, so after truncation the ID is 0 to 1000000.
            int nID = (int)(UnityEngine.Random.value * 1000000f);
            // Redraws while the draw equals the previous ID: with a previous ID of 523114, a draw
            // of 523114 is rejected and another value taken, so two calls in a row never return
            // the same number.
            while (nID == __Instance._connectionID) {
                nID = (int)(UnityEngine.Random.value * 1000000f);
            }
            __Instance._connectionID = nID;
            return __Instance._connectionID;
        }
    }

    public string	URL { get { return m_strURL;}}
    public string	SSL_URL { get { return m_strURLHttps; }}
    public string	BUNDLE_URL { get { return m_strBundleURL;}}
    public int		VERSION { get { return m_nVersion;}}
    public string	INFO_URL { get{return m_strInfoURL;}}
    /// <summary>
    /// Both accessors go through Instance, so setting the value also creates the singleton if it
    /// does not exist yet.
    /// </summary>
    public static ulong SonyNpAccountID { 
        get { return Instance.m_SonyNpAccountID; } 
        set { Instance.m_SonyNpAccountID = value; } 
    }
    /// <summary>
    /// These accessors create the singleton on demand but return null until Init has filled the
    /// fields.
    /// </summary>
    public static string	AccountID { get { return Instance.m_strAccountID; }}
    public static string	UserID { get { return Instance.m_strUserID; }}
    public static string	InquiryUserID { get { return Instance.m_strInquiryUserID; }}
	
	public static string	ReleaseSVAddress { get { return Instance.m_strReleaseSVAddress; }}
	public static string	ReleaseSVUserID { get { return Instance.m_strReleaseSVUserID; }}
	public static string	ReleaseSVInquiryUserID { get { return Instance.m_strReleaseSVInquiryUserID; }}
	
	public static string	TestSV1Address { get { return Instance.m_strTestSV1Address; }}
	public static string	TestSV1UserID { get { return Instance.m_strTestSV1UserID; }}
	public static string	TestSV1InquiryUserID { get { return Instance.m_strTestSV1InquiryUserID; }}
	
	
	public static string	TestSV2Address { get { return Instance.m_strTestSV2Address; }}
	public static string	TestSV2UserID { get { return Instance.m_strTestSV2UserID; }}
	public static string	TestSV2InquiryUserID { get { return Instance.m_strTestSV2InquiryUserID; }}

	public static string	YMTestSV1Address { get { return Instance.m_strYMTestSV1Address; }}
	public static string	YMTestSV1UserID { get { return Instance.m_strYMTestSV1UserID; }}
	public static string	YMTestSV1InquiryUserID { get { return Instance.m_strYMTestSV1InquiryUserID; }}
	
	public static string	YMTestSV2Address { get { return Instance.m_strYMTestSV2Address; }}
	public static string	YMTestSV2UserID { get { return Instance.m_strYMTestSV2UserID; }}
	public static string	YMTestSV2InquiryUserID { get { return Instance.m_strYMTestSV2InquiryUserID; }}
	
    public static bool		IsOpen { get { return Instance.m_bOpen;}}
    public static bool		IsPremiumService { get { return Instance.m_bPremiumService;}}
    public static string	DownloadPath { get { return Instance.m_szDownloadPath;}}
    public static string	DataPath { get { return Instance.m_szDataPath;}}
    public static string	UsingDataPath { get { return Instance.m_szUsingDataPath;}}
    public static uint		DataCRC_Data { get { return Instance.m_uDataCRC_Data; }}
    public static uint		DataCRC_Script { get { return Instance.m_uDataCRC_Script; }}
    public static bool		IsUpdateDownloadPath { get { return Instance.m_isUpdateDownloadPath; }}
    public const int		AgreeVer_Unknown = 10000;
    public static int		AgreeVer { get { return Instance.m_nAgreeVer;}}
    public static int		UserAgreeVer { get { return Instance.m_nUserAgreeVer;}}
    public static bool		IsAutoOpenLisence { get { return Instance.m_isAutoOpenLisence; }}
    public static bool		IsCreateUser { get { return Instance.m_isCreateUser;}}
    public static bool		IsYahooCollab { get { return Instance.m_bYahooCollab;}}
    public static bool		IsFriendInviteOpen { get { return Instance.m_bFriendInvite;}}
    public static bool		IsSerialCodeOpen { get { return Instance.m_bSerialCode;}}
    public static bool		IsIssueSerialCodeOpen { get { return Instance.m_bIssueSerialCode; }}
    public static Sony.NP.User.UserProfile		SonyNP_Profile { get { return Instance.m_profile; }}
    public static bool		IsSetNPProfile { get { return Instance.m_isSetNPProfile; }}
    public static bool		IsWeaponCustomizeOpen { get { return Instance.m_bWeaponCustomizeOpen; }}


    public static bool  IsRakutenRewardOpen
    {
        // Asks the Android runtime through JNI for its SDK level on every read, so the result
        // depends on running on Android.
        get
        {
            // 楽天スマートリワードが使用可能か（Android APIレベル14以上かつバナーID設定済み）
            var versionClass = UnityEngine.AndroidJNI.FindClass("android.os.Build$VERSION");
            var sdkIntFieldID = UnityEngine.AndroidJNI.GetStaticFieldID(versionClass, "SDK_INT", "I");
            var sdkInt = UnityEngine.AndroidJNI.GetStaticIntField(versionClass, sdkIntFieldID);
            // Needs SDK level 14 or higher and a banner ID of 0 or more; with Init's default of -1
            // this is false whatever the SDK level.
            return (sdkInt >= 14) && ( ! (Instance.m_nRakutenRewardBannerID < 0));
        }
    }
    /// <summary>
    /// Negative IDs are reported as 0, so this value cannot tell "no banner" from banner 0;
    /// IsRakutenRewardOpen makes that distinction.
    /// </summary>
    public static int      RakutenRewardBannerID { get{ return Instance.m_nRakutenRewardBannerID >= 0 ? Instance.m_nRakutenRewardBannerID : 0; }}

    public static bool      IsEnlightenOpen { get { return Instance.m_bEnlightenOpen; }}
    public static bool      IsCommonJobOpen { get { return Instance.m_bCommonJobOpen; }}

	public static int      NewestVersion { get { return Instance.m_nNewestVersion; }}

    public static bool      IsCloseTerm    { get{ return false; } }
	
	//////////////////////////////////////////////////
    //
    // Static Functions
    //
    //////////////////////////////////////////////////

    /// <summary>
    /// インスタンスの作成
    /// </summary>
    public static void	CreateInstance()
    {
        // Only the first call allocates; later calls leave the existing instance in place.
        if (__Instance == null) {
            __Instance = new NetConf();
        }
    }

    /// <summary>
    /// local 
    /// </summary>
    private static string	GetLocalString(string key)
    {
        // PlayerPrefs.GetString returns an empty string for a missing key, which is what
        // GetAccountID tests for.
        return UnityEngine.PlayerPrefs.GetString(key);
    }
    static void		SetLocalString(string key,string	value)
    {
        UnityEngine.PlayerPrefs.SetString(key,value);
        // Writes to disk right after each set, so a stored ID survives even if the app stops
        // before PlayerPrefs would normally save.
        UnityEngine.PlayerPrefs.Save();
    }






    //////////////////////////////////////////////////
    //
    // Public Functions
    //
    //////////////////////////////////////////////////

    /// <summary>
    /// 初期化
    /// </summary>
    public void	Init()
    {
        // Runs once per instance; later calls keep the current state instead of resetting flags
        // and paths again.
        if (m_bInit) {
            return;
        }

        // ファイルの取得
        UnityEngine.TextAsset	rAsset = GetConfig();

        // GetConfig returns null when the platform file is not among the resources; the release
        // file is then tried instead.
        if (rAsset == null) {
            rAsset = GetConfigNoCustom();
        }
        // When neither resource loads, parsing is skipped and URL, SSL_URL, INFO_URL and VERSION
        // keep their defaults (null, null, null and 0).
        if (rAsset != null) {
            ReadConfig(rAsset);
        }
        // 接続ユニークID
        _connectionID = 0;

        // アカウントID
        m_strAccountID = GetAccountID();

		 // ユーザID
        m_strUserID = GetLocalString("USER_ID");
        // The global user and inquiry IDs come from PlayerPrefs, while the per-server copies below
        // come from LocalSave, a separate store.
        m_strInquiryUserID = GetLocalString("USER_ID2");
        
        //リリースサーバーアドレス
        m_strReleaseSVAddress	= LocalSave.GetString("RELEASESV_ADDRESS");
        m_strReleaseSVUserID	= LocalSave.GetString("RELEASESV_USER_ID");
        m_strReleaseSVInquiryUserID	= LocalSave.GetString("RELEASESV_USER_ID2");
        
        //テストサーバー１アドレス
        m_strTestSV1Address		= LocalSave.GetString("TESTSV1_ADDRESS");
        m_strTestSV1UserID		= LocalSave.GetString("TESTSV1_USER_ID");
        m_strTestSV1InquiryUserID	= LocalSave.GetString("TESTSV1_USER_ID2");
        
        
        //テストサーバー２アドレス
        m_strTestSV2Address		= LocalSave.GetString("TESTSV2_ADDRESS");
        m_strTestSV2UserID		= LocalSave.GetString("TESTSV2_USER_ID");
        m_strTestSV2InquiryUserID	= LocalSave.GetString("TESTSV2_USER_ID2");

        //YMテストサーバー１アドレス
        m_strYMTestSV1Address		= LocalSave.GetString("YM_TESTSV1_ADDRESS");
        m_strYMTestSV1UserID		= LocalSave.GetString("YM_TESTSV1_USER_ID");
        m_strYMTestSV1InquiryUserID	= LocalSave.GetString("YM_TESTSV1_USER_ID2");
        
        //YMテストサーバー２アドレス
        m_strYMTestSV2Address		= LocalSave.GetString("YM_TESTSV2_ADDRESS");
        m_strYMTestSV2UserID		= LocalSave.GetString("YM_TESTSV2_USER_ID");
        m_strYMTestSV2InquiryUserID	= LocalSave.GetString("YM_TESTSV2_USER_ID2");
        		
        // その他
        m_bOpen                 = true;
        m_bPremiumService       = false;
        m_szDownloadPath        = string.Empty;
        m_szDataPath            = string.Empty;
        m_szUsingDataPath       = string.Empty;
        m_uDataCRC_Data         = 0;
        m_uDataCRC_Script       = 0;
        m_isUpdateDownloadPath  = false;
        // Starts at the AgreeVer_Unknown sentinel of 10000 until SetAgreeVer supplies a real
        // value.
        m_nAgreeVer             = AgreeVer_Unknown;
        m_isAutoOpenLisence     = false;
        m_isCreateUser          = false;
        m_bWeaponCustomizeOpen  = false;
        // -1 means no banner has been assigned; ReciveData later replaces it with the login value.
        m_nRakutenRewardBannerID = -1;
        m_bEnlightenOpen        = false;
        m_bCommonJobOpen        = false;
        

        // Set last, so if anything above throws, the next Init call runs the whole sequence again.
        m_bInit = true;
    }
    protected void		ReadConfig(UnityEngine.TextAsset rAsset)
    {
        // Reads the resource one line at a time; each line is meant to hold one key=value pair.
        System.IO.StringReader reader = new System.IO.StringReader(rAsset.text);

        string line = string.Empty;
        while ((line = reader.ReadLine()) != null) {
            // Splits on every '=' but uses only the first two pieces, so "URL=a=b" gives key "URL"
            // and value "a", and the rest is dropped.
            string[] cols = line.Split('=');
            // Lines without '=' (blank lines included) are skipped before any other check.
            if (cols.Length < 2) {
                continue;
            }

            // The key is matched exactly as written, so surrounding spaces or a different letter
            // case send it to the error log below.
            string key = cols[0];
            string val = cols[1];

            // コメントならコンティニュー
            if (key.Substring(0, 2) == "//") {
                // Keys starting with "//" are comment lines and are skipped without logging.
                continue;
            }

            // Inside the switch, continue moves to the next line of the while loop, so only keys
            // that match no case reach the error log.
            switch (key) {
                // URL
                case "URL":
                    SetURL(val);
                    continue;
                // Info URL
                case "INFO_URL":
                    SetInfoURL(val);
                    continue;
                case "VERSION":
                    SetVersion(val);
                    continue;
            }
				// An unknown key is logged and parsing carries on with the next line.
				UnityEngine.Debug.LogError( "No Valid Config : " + key );
        }
    }





    UnityEngine.TextAsset	GetConfigNoCustom()
    {
        bool isNoCustom = true;
        // Forces the release file whatever the platform.
        return GetConfig(isNoCustom);
    }

    /// <summary>
    /// ファイルの取得
    /// </summary>
    UnityEngine.TextAsset	GetConfig(bool isNoCustom = false)
    {
        // Resources.Load takes a path under a Resources folder without a file extension.
        string	strFilePath = "Conf/";

        // iPhone, Android, PSP2 and WebGL builds always load ReleaseServer; any other platform,
        // such as the editor or a desktop build, loads Custom unless the caller forces the release
        // file.
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer
                || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android
				|| UnityEngine.Application.platform == UnityEngine.RuntimePlatform.PSP2
				|| UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WebGLPlayer
                || isNoCustom
        ){
            strFilePath += "ReleaseServer";
        }else{
            strFilePath += "Custom";
        }

        // The as cast yields null both when the resource is absent and when it is not a TextAsset.
        UnityEngine.TextAsset	asset = UnityEngine.Resources.Load(strFilePath) as UnityEngine.TextAsset;
        return asset;
    }
    /// <summary>
    /// アカウントID取得
    /// </summary>
    public string GetAccountID()
    {
        // A missing key reads as empty, so on first launch a GUID is generated and saved, and
        // later launches read the same ID back.
        string strAccountID = GetLocalString("ACCOUNT_ID");

        if (strAccountID == string.Empty) {
            strAccountID = System.Guid.NewGuid().ToString();
            SetLocalString("ACCOUNT_ID",strAccountID);
        }
        return strAccountID;
    }
    /// <summary>
    /// デバッグ用再生成
    /// </summary>
    public string	Debug_RenewAccountID()
    {
        // Replaces both the saved value and the cached one, so AccountID reflects the new GUID at
        // once.
        m_strAccountID = System.Guid.NewGuid().ToString();
        SetLocalString("ACCOUNT_ID",m_strAccountID);
        return m_strAccountID;
    }

    public void	Debug_SetAccountID(string account_id)
    {
        // Stores the value as given; if it is empty, the next Init on a fresh instance will
        // generate a new GUID in its place.
        SetLocalString("ACCOUNT_ID",account_id);
        m_strAccountID = account_id;
    }

    /// <summary>
    /// ユーザID保存
    /// </summary>
    public void SaveUserID(string user_id,bool isAdEvent = true)
    {
        // Saving an unchanged ID does nothing, so the create flag and the per-server copy are not
        // touched.
        if (user_id != UserID)
        {
		        // 新規作成
		        if (user_id != "0" && isAdEvent)
		        {
		        	m_isCreateUser = true;
		        }
		        
		        SetLocalString("USER_ID", user_id);
		        m_strUserID = user_id;
        
		        // The first server address equal to SSL_URL receives the copy; if none match, only
		        // the global USER_ID is updated.
		        if(Instance.SSL_URL == ReleaseSVAddress){
		        	Instance.SaveReleaseSVUserID(UserID);
		        }else if(Instance.SSL_URL == TestSV1Address){
		        	Instance.SaveTestSV1UserID(UserID);
		        }else if(Instance.SSL_URL == TestSV2Address){
		        	Instance.SaveTestSV2UserID(UserID);
		        }else if(Instance.SSL_URL == YMTestSV1Address){
		        	Instance.SaveYMTestSV1UserID(UserID);
		        }else if(Instance.SSL_URL == YMTestSV2Address){
		        	Instance.SaveYMTestSV2UserID(UserID);
		        }

        }
    }

    /// <summary>
    /// Unlike SaveUserID, this writes even an unchanged value and neither raises the create flag
    /// nor updates any per-server slot.
    /// </summary>
    public void Debug_SetUserID(string user_id)
    {
        SetLocalString("USER_ID", user_id);
        m_strUserID = user_id;
    }

    /// <summary>
    /// 引き継ぎユーザID保存
    /// </summary>
    public void SaveInquiryUserID(string inquiry_user_id)
    {
        // Same pattern as SaveUserID for the inquiry ID, without the create flag.
        if (inquiry_user_id != InquiryUserID) {
		        SetLocalString("USER_ID2", inquiry_user_id);
		        m_strInquiryUserID = inquiry_user_id;
		        
		        // The ID is copied to the first server slot whose address equals SSL_URL, and to
		        // none when nothing matches.
		        if(Instance.SSL_URL == ReleaseSVAddress){
		        	Instance.SaveReleaseSVInquiryUserID(InquiryUserID);
		        }else if(Instance.SSL_URL == TestSV1Address){
		        	Instance.SaveTestSV1InquiryUserID(InquiryUserID);
		        }else if(Instance.SSL_URL == TestSV2Address){
		        	Instance.SaveTestSV2InquiryUserID(InquiryUserID);
		        }else if(Instance.SSL_URL == YMTestSV1Address){
		        	Instance.SaveYMTestSV1InquiryUserID(InquiryUserID);
		        }else if(Instance.SSL_URL == YMTestSV2Address){
		        	Instance.SaveYMTestSV2InquiryUserID(InquiryUserID);
		        }
	    }
    }

     /// <summary>
    /// リリースサーバーアドレス保存
    /// </summary>
    public void SaveReleaseSVAddress(string address)
    {
        // Each per-server saver writes LocalSave and saves it before updating the cached field,
        // and only when the value differs.
        if (address != ReleaseSVAddress) {
        		LocalSave.SetString("RELEASESV_ADDRESS", address);
        		LocalSave.Save();
		        m_strReleaseSVAddress = address;
        }
    }
    
    /// <summary>
    /// リリースサーバーユーザＩＤ保存保存
    /// </summary>
    public void SaveReleaseSVUserID(string user_id)
    {
        // Reached from SaveUserID when SSL_URL equals ReleaseSVAddress; it uses the same key that
        // Init reads back.
        if (user_id != ReleaseSVUserID) {
        		LocalSave.SetString("RELEASESV_USER_ID", user_id);
        		LocalSave.Save();
		        m_strReleaseSVUserID = user_id;
        }
    }
    
    /// <summary>
    /// リリースサーバー引き継ぎユーザＩＤ保存保存
    /// </summary>
    public void SaveReleaseSVInquiryUserID(string inquiry_user_id)
    {
        if (inquiry_user_id != ReleaseSVInquiryUserID) {
        		LocalSave.SetString("RELEASESV_USER_ID2", inquiry_user_id);
        		LocalSave.Save();
		        m_strReleaseSVInquiryUserID = inquiry_user_id;
        }
    }
    
    /// <summary>
    /// テスト１サーバーアドレス保存
    /// </summary>
    public void SaveTestSV1Address(string address)
    {
        // Storing a test server's address here is what lets SaveUserID and SaveInquiryUserID copy
        // IDs into that server's slots.
        if (address != TestSV1Address) {
        		LocalSave.SetString("TESTSV1_ADDRESS", address);
        		LocalSave.Save();
		        m_strTestSV1Address = address;
        }
    }
    
    /// <summary>
    /// テスト１サーバーユーザＩＤ保存保存
    /// </summary>
    public void SaveTestSV1UserID(string user_id)
    {
        if (user_id != TestSV1UserID) {
        		LocalSave.SetString("TESTSV1_USER_ID", user_id);
        		LocalSave.Save();
		        m_strTestSV1UserID = user_id;
        }
    }
    
    /// <summary>
    /// テスト１サーバー引き継ぎユーザＩＤ保存保存
    /// </summary>
    public void SaveTestSV1InquiryUserID(string inquiry_user_id)
    {
        // Reached from SaveInquiryUserID when SSL_URL equals TestSV1Address.
        if (inquiry_user_id != TestSV1InquiryUserID) {
        		LocalSave.SetString("TESTSV1_USER_ID2", inquiry_user_id);
        		LocalSave.Save();
		        m_strTestSV1InquiryUserID = inquiry_user_id;
        }
    }
    
    
    /// <summary>
    /// テスト２サーバーアドレス保存
    /// </summary>
    public void SaveTestSV2Address(string address)
    {
        if (address != TestSV2Address) {
        		LocalSave.SetString("TESTSV2_ADDRESS", address);
        		LocalSave.Save();
		        m_strTestSV2Address = address;
        }
    }
    
    /// <summary>
    /// テスト２サーバーユーザＩＤ保存保存
    /// </summary>
    public void SaveTestSV2UserID(string user_id)
    {
        // Reached from SaveUserID when SSL_URL equals TestSV2Address.
        if (user_id != TestSV2UserID) {
        		LocalSave.SetString("TESTSV2_USER_ID", user_id);
        		LocalSave.Save();
		        m_strTestSV2UserID = user_id;
        }
    }
    
    /// <summary>
    /// テスト２サーバー引き継ぎユーザＩＤ保存保存
    /// </summary>
    public void SaveTestSV2InquiryUserID(string inquiry_user_id)
    {
        if (inquiry_user_id != TestSV2InquiryUserID) {
        		LocalSave.SetString("TESTSV2_USER_ID2", inquiry_user_id);
        		LocalSave.Save();
		        m_strTestSV2InquiryUserID = inquiry_user_id;
        }
    }
    
    /// <summary>
    /// YMテスト１サーバーアドレス保存
    /// </summary>
    public void SaveYMTestSV1Address(string address)
    {
        // The keys carry a YM_ prefix, so these slots are stored apart from the TESTSV1 ones.
        if (address != YMTestSV1Address) {
        		LocalSave.SetString("YM_TESTSV1_ADDRESS", address);
        		LocalSave.Save();
		        m_strYMTestSV1Address = address;
        }
    }
    
    /// <summary>
    /// YMテスト１サーバーユーザＩＤ保存保存
    /// </summary>
    public void SaveYMTestSV1UserID(string user_id)
    {
        if (user_id != YMTestSV1UserID) {
        		LocalSave.SetString("YM_TESTSV1_USER_ID", user_id);
        		LocalSave.Save();
		        m_strYMTestSV1UserID = user_id;
        }
    }
    
    /// <summary>
    /// YMテスト１サーバー引き継ぎユーザＩＤ保存保存
    /// </summary>
    public void SaveYMTestSV1InquiryUserID(string inquiry_user_id)
    {
        if (inquiry_user_id != YMTestSV1InquiryUserID) {
        		LocalSave.SetString("YM_TESTSV1_USER_ID2", inquiry_user_id);
        		LocalSave.Save();
		        m_strYMTestSV1InquiryUserID = inquiry_user_id;
        }
    }
    
    
    /// <summary>
    /// YMテスト２サーバーアドレス保存
    /// </summary>
    public void SaveYMTestSV2Address(string address)
    {
        if (address != YMTestSV2Address) {
        		LocalSave.SetString("YM_TESTSV2_ADDRESS", address);
        		LocalSave.Save();
		        m_strYMTestSV2Address = address;
        }
    }
    
    /// <summary>
    /// YMテスト２サーバーユーザＩＤ保存保存
    /// </summary>
    public void SaveYMTestSV2UserID(string user_id)
    {
        if (user_id != YMTestSV2UserID) {
        		LocalSave.SetString("YM_TESTSV2_USER_ID", user_id);
        		LocalSave.Save();
		        m_strYMTestSV2UserID = user_id;
        }
    }
    
    /// <summary>
    /// YMテスト２サーバー引き継ぎユーザＩＤ保存保存
    /// </summary>
    public void SaveYMTestSV2InquiryUserID(string inquiry_user_id)
    {
        // Reached from SaveInquiryUserID when SSL_URL equals YMTestSV2Address.
        if (inquiry_user_id != YMTestSV2InquiryUserID) {
        		LocalSave.SetString("YM_TESTSV2_USER_ID2", inquiry_user_id);
        		LocalSave.Save();
		        m_strYMTestSV2InquiryUserID = inquiry_user_id;
        }
    }

	public void SaveDownloadRoot(string root_path)
	{
		// Kept in memory only and exposed as BUNDLE_URL; nothing here writes it to storage.
		if (root_path != m_strBundleURL) {
			m_strBundleURL = root_path;
		}
	}

	public void SaveNewestVersion(int nNewestVersion)
	{
		// Stored as given in memory; it is not validated here.
		m_nNewestVersion = nNewestVersion;
	}

    /// <summary>
    /// 休止中かを保存
    /// </summary>
    public void SaveOpenFlag(bool bOpen)
    {
        // These flag savers keep values in memory only; the comparison just skips writing an
        // identical value.
        if (bOpen != IsOpen) {
            m_bOpen = bOpen;
        }
    }

    /// <summary>
    /// プレミアムサービスを使えるかを保存
    /// </summary>
    public void SavePremiumServiceFlag(bool bOpen)
    {
        if (bOpen != IsPremiumService) {
            m_bPremiumService = bOpen;
        }
    }

	/// <summary>
	/// 限定武器強化を使えるかを保存
	/// </summary>
	public void SaveWeaponCustomizeFlag( bool bOpen )
	{
		if (bOpen != IsWeaponCustomizeOpen) {
			m_bWeaponCustomizeOpen = bOpen;
		}
	}

	public void SaveEnlightenFlag ( bool bOpen )
	{
		if (bOpen != IsEnlightenOpen) {
			m_bEnlightenOpen = bOpen;
		}
	}

	public void SaveCommonJobFlag ( bool bOpen )
	{
		if (bOpen != IsCommonJobOpen) {
			m_bCommonJobOpen = bOpen;
		}
	}
	
    /// <summary>
    /// 楽天リワードバナーIDを保存
    /// </summary>
    public void SaveRakutenRewardBannerID(int nBannerID)
    {
		// A negative ID from the server disables IsRakutenRewardOpen.
		if (nBannerID != m_nRakutenRewardBannerID) {
			m_nRakutenRewardBannerID = nBannerID;
		}
    }
    /// <summary>
    /// ダウンロードパスを保存
    /// </summary>
    public void SaveDownloadPath(string path)
    {
        // Empty paths are ignored. Setting the first path does not raise the update flag, but a
        // later change does: "" to "a" leaves it false, then "a" to "b" sets it true.
        if (path != string.Empty && path != DownloadPath) {
            if (m_szDownloadPath != string.Empty) {
                m_isUpdateDownloadPath = true;
            }
            m_szDownloadPath = path;
        }
    }
    /// <summary>
    /// データパスを保存
    /// </summary>
    public void SaveDataPath(string path)
    {
        // Same rules as SaveDownloadPath, and it raises the same shared update flag.
        if (path != string.Empty && path != DataPath) {
            if (m_szDataPath != string.Empty) {
                m_isUpdateDownloadPath = true;
            }
            m_szDataPath = path;
        }
    }
    /// <summary>
    /// データダウンロードに関する紐づけCRCを保存
    /// </summary>
    public void SaveDataCRC_Data(string crc)
    {
        if (crc != string.Empty) {
        		uint wkCRC = 0;
				try
				{
					// Parsed as plain hex digits, so "1A2B" gives 6699; a "0x" prefix, non-hex
					// text, a null or a value above uint.MaxValue throws, and the method returns
					// with the stored CRC unchanged.
					wkCRC = uint.Parse( crc, System.Globalization.NumberStyles.HexNumber );
				}
				catch (System.SystemException)
				{
					return;
				}
            // The first CRC after 0 is accepted without raising the flag; replacing 6699 with 6700
            // raises it.
            if (wkCRC != DataCRC_Data && ( m_uDataCRC_Data != 0 )) {
                m_isUpdateDownloadPath = true;
            }
            
            m_uDataCRC_Data = wkCRC;
        }
    }
    /// <summary>
    /// スクリプトダウンロードに関する紐づけCRCを保存
    /// </summary>
    public void SaveDataCRC_Script(string crc)
    {
        if (crc != string.Empty) {
        		uint wkCRC = 0;
				try
				{
					wkCRC = uint.Parse( crc, System.Globalization.NumberStyles.HexNumber );
				}
				catch (System.SystemException)
				{
					return;
				}
            // Same rule as the data CRC: the flag is raised only when an earlier nonzero script
            // CRC changes.
            if (wkCRC != DataCRC_Script && ( m_uDataCRC_Script != 0 )) {
                m_isUpdateDownloadPath = true;
            }
            
            m_uDataCRC_Script = wkCRC;
            
        }
        
    }
    /// <summary>
    /// ダウンロードパスの更新フラグのリセット
    /// </summary>
    public void ResetUpdateDownloadPathFlag()
    {
        // Call once the new path or CRC has been handled; otherwise IsUpdateDownloadPath keeps
        // reporting true.
        m_isUpdateDownloadPath = false;
    }
    /// <summary>
    /// Usingパスを更新
    /// </summary>
    public void SetUsingDataPath()
    {
        // Copies whatever DataPath holds right now, including an empty string if no data path has
        // been saved.
        m_szUsingDataPath = m_szDataPath;
    }
    /// <summary>
    /// 利用規約バージョン保存
    /// </summary>
    public void SetAgreeVer(int nVer)
    {
        // Overwrites the Init sentinel AgreeVer_Unknown with no range check.
        m_nAgreeVer = nVer;
    }

    /// <summary>
    /// ライセンス自動表示
    /// </summary>
    public void SetAutoLisenceOpen(bool isOpen)
    {
        m_isAutoOpenLisence = isOpen;
    }
    /// <summary>
    /// 新規作成フラグのリセット
    /// </summary>
    public void ResetCreateUserFlag()
    {
        // Clears the flag that SaveUserID raises for a newly created ID.
        m_isCreateUser = false;
    }
    /// <summary>
    /// 利用規約バージョン保存
    /// </summary>
    public void SetUserAgreeVer(int nVer)
    {
        m_nUserAgreeVer = nVer;
    }
    /// <summary>
    /// URL設定
    /// </summary>
    public void SetURL(string strValue)
    {
        // Both the plain and the SSL URL receive the same string, and no scheme is changed here.
        m_strURLHttps = strValue;
        m_strURL = m_strURLHttps;
    }
    /// <summary>
    /// URLからInfoURLを自動設定
    /// </summary>
    public void SetURLAndInfoURLAuto(string strValue)
    {
        SetURL(strValue);

        // Builds the info URL by replacing the server script path with "html/"; when the URL does
        // not contain that path the string is unchanged and INFO_URL keeps its previous value.
        string strInfoURL = strValue.Replace("PHP/controllers/network_server.php", "html/");
        if (strValue != strInfoURL) {
            SetInfoURL(strInfoURL);
        }
    }

    public void SetInfoURL(string strValue)
    {
        m_strInfoURL = strValue;
        m_strInfoURL = m_strInfoURL.Replace("http://", "https://");
    }
    public void SetVersion(string strValue)
    {
        string[] parts = strValue.Split('.');
        if (parts.Length != 3) {
			UnityEngine.Debug.LogError( "Invalid Version : " + strValue );
            return;
        }

        int newVersion = 0;
        try {
            // "2.4.10" packs to 2 * 1000000 + 4 * 1000 + 10 = 2004010.
            newVersion = int.Parse(parts[0]) * 1000 * 1000 + int.Parse(parts[1]) * 1000 + int.Parse(parts[2]);
        } catch (System.Exception) {
			UnityEngine.Debug.LogError( "Invalid Version : " + strValue );
            return;
        }
        m_nVersion = newVersion;

			// Unpacks the stored number for the log, so 2004010 prints as 2.004.010.
			UnityEngine.Debug.Log( string.Format( "ClientVersion : {0}.{1:D3}.{2:D3}",
				m_nVersion / 1000000, 
				( m_nVersion / 1000 ) % 1000, 
				( m_nVersion % 1000 ) ) );
    }

	/// <summary>
	/// Yahoo!広告成果計測を使うかどうかを保存
	/// </summary>
	public void SaveYahooCollabFlag(bool bOpen)
	{
		if (bOpen != IsYahooCollab) {
			m_bYahooCollab = bOpen;
		}
	}


   	/// <summary>
	/// 友達招待が使えるか
	/// </summary>
	public void SaveFriendInviteFlag(bool bOpen)
	{
		if (bOpen != IsFriendInviteOpen) {
			m_bFriendInvite = bOpen;
		}
	}

   	/// <summary>
	/// シリアルコードが使えるか
	/// </summary>
	public void SaveSerialCodeFlag(bool bOpen)
	{
		if (bOpen != IsSerialCodeOpen) {
			m_bSerialCode = bOpen;
		}
	}
	
   	/// <summary>
	/// シリアルコード発行が使えるか
	/// </summary>
	public void SaveIssueSerialCodeFlag(bool bOpen)
	{
		if (bOpen != IsIssueSerialCodeOpen) {
			m_bIssueSerialCode = bOpen;
		}
	}

    /// <summary>
    /// 退会拒否かどうか
    /// </summary>
    public void SaveMixiCloseTerm(bool bOpen)
    {
        if( bOpen != IsCloseTerm ){
            m_bMixiCloseTerm = bOpen;
        }
    }
    
   	/// <summary>
	/// プロフィール登録
	/// </summary>
	public void SaveSonyNP_Profile(Sony.NP.User.UserProfile profile)
	{
		// Sets IsSetNPProfile as well; nothing here clears it again.
		m_profile = profile;
		m_isSetNPProfile = true;
	}

    /// <summary>
    /// Reverses the packing used by SetVersion, e.g. 2004010 becomes "2.004.010", with minor and
    /// patch padded to three digits.
    /// </summary>
    public static string ToVersionString(int nVersion)
    {
        return string.Format( "{0}.{1:D3}.{2:D3}",
            nVersion / 1000000, 
            ( nVersion / 1000 ) % 1000, 
            ( nVersion % 1000 ) );
    }
    
	/// <summary>
    /// ログインデータを保存
    /// </summary>
    public void ReciveData(NetworkReceiveData_Login data)
    {
        
        // Applies each login value through the singleton's Save methods, so flags that match the
        // current value leave state untouched.
        Instance.SaveOpenFlag(data.open);
        Instance.SavePremiumServiceFlag(data.p_srv_new);
        Instance.SaveWeaponCustomizeFlag(data.w_custom);
        Instance.SaveEnlightenFlag(data.enlighten);
		Instance.SaveCommonJobFlag(data.commonjob);
        Instance.SaveRakutenRewardBannerID(data.rr_banner);
        Instance.SaveYahooCollabFlag(data.y_collab);
        Instance.SaveFriendInviteFlag(data.f_inv);
        Instance.SaveSerialCodeFlag(data.s_code);
        Instance.SaveIssueSerialCodeFlag(data.is_code);
        
        string root = data.d_root;
        
	        // The download root is switched to https before it is stored as BUNDLE_URL.
	        root = root.Replace("http://","https://");
				
        Instance.SaveDownloadRoot(root);
        // The login session ID is passed on to NetworkSendData to be used by later requests.
        NetworkSendData.SetSessionID(data.session_id);
        Instance.SaveMixiCloseTerm(data.mixi_preclose_term);
    }

}
