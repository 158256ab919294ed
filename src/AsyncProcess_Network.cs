/*
 * Runs one request/reply exchange with the game server as an async process. A NetworkSendData
 * subclass holds the request fields, and SetAuthInfo copies in the session, token and connection
 * ID from static state. ProcessMethod serializes that object to JSON and posts it, then parses the
 * reply into RecieveType. On success it stores the new token, download paths, CRCs and login
 * flags. Some server error codes first refresh auth, switch URL or run a login, then resend; other
 * failures lead to a retry or to the manager's Error.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;

/// <summary>
/// LitJson fills these fields from the server's JSON, so the field names match the JSON keys.
/// Fields missing from the reply keep the constructor defaults, e.g. errorCode stays -1, which
/// ProcessMethod does not treat as success.
/// </summary>
public class NetworkRecieveData
{
	public string tokenID;
	public int errorCode;
	/// <summary>
	/// Typed as object and checked at runtime by isGift, so any value other than a boolean true
	/// reads as no gift.
	/// </summary>
	public System.Object gift;			//プレゼント有無フラグ
	public bool login;
	public int emergency;
	public int max_rank;
	public string d53_path;
	public string d56_path;
	public string d20184_path;
	public string d_path_n;
	public string crc_d;
	public string crc_s;
	public string crc_sl;
	public int nv;

	public CustomMessage cm;

	public string[] param;
	
	public bool isGift {
		get {
			return (this.gift != null && this.gift is System.Boolean && (System.Boolean)this.gift == true);
		}
	}
	
	/// <summary>
	/// Write-only. Assigning true clears the pending settings change, so the next NetworkSendData
	/// stops including clientSettings; assigning false changes nothing.
	/// </summary>
	public bool settingsSaved {
		set {
			if(ClientSettingData.Instance.isSettingChanged){
				if(value == true){
					ClientSettingData.Instance.isSettingChanged = false;
				}
			}
		}
	}

	public class CustomMessage
	{
		public bool er;
		public int erc;		//エラーコード（0はエラー無し）
		public string msg;
		
		public CustomMessage() {}
	}
	
	public NetworkRecieveData()
	{
		this.tokenID		= string.Empty;
		this.errorCode		= -1;
		this.gift			= null;
		this.login			= false;
		this.emergency		= 0;
		this.max_rank		= 0;

		this.d53_path		= string.Empty;
		this.d56_path		= string.Empty;
		this.d20184_path	= string.Empty;
		this.d_path_n		= string.Empty;
		this.crc_d			= string.Empty;
		this.crc_s			= string.Empty;
		this.crc_sl			= string.Empty;

		this.cm				= null;
		this.param			= null;
		this.nv				= 0;
	}
	
	/// <summary>
	/// Copies only tokenID, errorCode, gift, login, emergency and max_rank; paths, CRCs, cm, param
	/// and nv go back to their defaults.
	/// </summary>
	public NetworkRecieveData(NetworkRecieveData baseData)
	{
		this.tokenID		= baseData.tokenID;
		this.errorCode		= baseData.errorCode;
		this.gift			= baseData.gift;
		this.login			= baseData.login;
		this.emergency		= baseData.emergency;
		this.max_rank		= baseData.max_rank;

		this.d53_path		= string.Empty;
		this.d56_path		= string.Empty;
		this.d20184_path	= string.Empty;
		this.d_path_n		= string.Empty;
		this.crc_d			= string.Empty;
		this.crc_s			= string.Empty;
		this.crc_sl			= string.Empty;

		this.cm				= null;
		this.param			= null;
		this.nv				= 0;
	}
}

public class AsyncProcess_ResultData_Network<RecieveType> : AsyncProcess_ResultData
	where RecieveType : NetworkRecieveData
{
	public RecieveType recieveData;
	
	public AsyncProcess_ResultData_Network()
	{
		this.recieveData = null;
	}

	/// <summary>
	/// Returns -1 when no reply was parsed, the same value as the NetworkRecieveData default.
	/// </summary>
	public int errorCode {
		get {
			if (this.recieveData == null)
				return -1;
			return this.recieveData.errorCode;
		}
	}
}

/// <summary>
/// Base of every request body; LitJson serializes its public fields. The static token, session and
/// last connection ID are shared by all requests and copied into each instance by SetAuthInfo.
/// </summary>
public abstract class NetworkSendData
{
	static string _tokenID		= string.Empty;
	static string _sessionID	= string.Empty;
	/// <summary>
	/// Last connection ID issued, kept so that SetAuthInfo never gives the same ID twice in a row.
	/// </summary>
	static int _connectionID;
	
	public string tokenID;
	public string sessionID;
	public int connectionID;
	public int c_version;		// プロトコルバージョン
	public int pl;				// 1.PS3 2.PSVITA
	public string clientSettings;	// 端末に保存されているオプション設定のクリティカルなやつら

	public abstract E_PROTOCOL GetProtocol();
	
	public NetworkSendData()
	{
		this.SetAuthInfo();

		// Settings are sent only while saving to DB is on and a change is pending; assigning true
		// to settingsSaved clears the pending flag.
		if (ClientSettingData.isSaveToDB && ClientSettingData.Instance.isSettingChanged)
		{
			byte[] data = ClientSettingData.Instance.GetSaveData();
			this.clientSettings = data.EncodeToString();
		}
		else
		{
			this.clientSettings = string.Empty;
		}
	}
	
	public static void SetSessionID(string id)
	{
		_sessionID = id;
	}
	
	public static void SetToken(string token)
	{
		// An empty token is ignored, so a reply without tokenID keeps the current token even
		// though ProcessMethod passes every successful reply's token here.
		if (token == string.Empty) {
			return;
		}

		_tokenID = token;
	}
	
	public static void ResetSession()
	{
		_sessionID = string.Empty;
	}
	
	public static string GetPSNAccountHash()
	{
		return string.Empty;
	}
	
	public static string GetPSNID()
	{
		return string.Empty;
	}

	public static int GetPlatform()
	{
		return 2;
	}

	/// <summary>
	/// Copies the current static session and token, and draws a connection ID from 0 to 1000000
	/// that differs from the previous one (e.g. if the last was 42, a second 42 is redrawn). Call
	/// it again before any resend so the body carries the updated values.
	/// </summary>
	public void SetAuthInfo()
	{
		this.sessionID		= _sessionID;
		this.tokenID		= _tokenID;
		
		int nID = (int)(Random.value * 1000000.0f);
		while(nID == _connectionID) {
			nID = (int)(Random.value * 1000000.0f);
		}
		_connectionID		= nID;
		this.connectionID	= _connectionID;
		this.c_version		= NetConf.Instance.VERSION;
		this.pl				= GetPlatform();
	}

	public virtual void OnPSNSignin()
	{
	}
}

public class AsyncProcess_Network<SendType, RecieveType> : AsyncProcess_BaseClass
	where SendType : NetworkSendData
	where RecieveType : NetworkRecieveData
{
	/// <summary>
	/// Returns the HMAC-SHA256 of the UTF-8 input, written as 64 uppercase hex characters by
	/// ByteToString.
	/// </summary>
	static string GenerateAuth(string strInput)
	{
		string strResult;
		
		string key = "key";
		System.Text.Encoding enc = System.Text.Encoding.UTF8;
		byte[] bytesKey = enc.GetBytes(key);
		
		using (HMACSHA256 hmac = new HMACSHA256 (bytesKey))
		{
			hmac.ComputeHash(enc.GetBytes(strInput));
			strResult = ByteToString(hmac.Hash);
		}
		
		return strResult;
	}
	
	/// <summary>
	/// Writes two uppercase hex digits per byte, e.g. {0x0A, 0xFF} gives "0AFF".
	/// </summary>
	static string ByteToString(byte[] buff)
	{
		string sbinary = string.Empty;
		for (int i=0; i<buff.Length; i++) {
			sbinary += buff[i].ToString("X2"); // hex format (16進数)
		}
		return sbinary;
	}
	
	/// <summary>
	/// Stores the code's data cut at the first zero byte and read as ASCII, e.g. bytes 41 42 00
	/// give "AB". With no zero byte the whole buffer is used; with a zero first, the string is
	/// empty.
	/// </summary>
	private class PSNAuthorizationCode
	{
		public int issurId;
		public string data;
		
		public PSNAuthorizationCode(Sony.NP.OAuth.AuthorizationCode code) {
			issurId = code.issurId;

			int nDataLen;
			for(nDataLen = 0;nDataLen < code.data.Length;nDataLen++) {
				if(code.data[nDataLen] == 0) {
					break;
				}
			}

			if(nDataLen == 0) {
				data = string.Empty;
			} else {
				int nStringSize					= nDataLen;
				byte[] byteAuthorization		= new byte[nStringSize];
				for(int i = 0;i < nStringSize;i++) {
					byteAuthorization[i] = code.data[i];
				}
				data = System.Text.Encoding.ASCII.GetString(byteAuthorization);
			}
		}
	}

	protected SendType m_cSendData;

	public AsyncProcess_Network(SendType sendData) {
		m_cSendData = sendData;
	}

	public override AsyncProcess_ResultData CreateResultData()
	{
		return new AsyncProcess_ResultData_Network<RecieveType>();
	}

	/// <summary>
	/// Loops until a pass reaches break. Each continue sends the request again from the top,
	/// including the debug delay. Failures end the coroutine with yield break, after either marking
	/// a restart or reporting Error.
	/// </summary>
	public override IEnumerator ProcessMethod()
	{
		KT_WWW cWWW = null;
		E_ERROR eErrorCode;
		bool isError;
		NetworkRecieveData.CustomMessage customMessge;

		while (true)
		{
			if (GameController.Instance.debugMode) {	//デバッグ機能の通信遅延（再起動時も対象)
				if(GameController.Instance.debugWriteDataTime > 0.0f) {
					AsyncProcess_Coroutine processWait = new AsyncProcess_Coroutine(GameFuncs.WaitForSeconds(GameController.Instance.debugWriteDataTime));
					while(processWait.Process()) {
						yield return null;
					}
				}
			}
			
			eErrorCode = E_ERROR.NO_ERROR;
			isError = true;
			customMessge = null;

			isError = false;
			
			if (isError == false) {
				WWWForm cWWWForm = new WWWForm();
				this.m_cSendData.OnPSNSignin();
				string strJson = LitJson.JsonMapper.ToJson(this.m_cSendData);

				cWWWForm.AddField("protocol", (int)this.m_cSendData.GetProtocol());
				cWWWForm.AddField("value", strJson);

				// Login goes to SSL_URL. Every other protocol goes to URL, which an INVALID_URL
				// reply can replace.
				if (this.m_cSendData.GetProtocol() == E_PROTOCOL.E_PROTOCOL_LOGIN) {
					cWWW = new KT_WWW(NetConf.Instance.SSL_URL, cWWWForm, KT_WWW.Priority.Normal);
				}
				else {
					cWWW = new KT_WWW(NetConf.Instance.URL, cWWWForm, KT_WWW.Priority.Normal);
				}
				yield return GameController.Instance.StartCoroutine(cWWW.WaitEnd());
				
				// 通信終了待ち
				while (!cWWW.isDone) {
					yield return null;
				}
				
				isError = (cWWW.error != null);
			}

			// テスト用、たまにエラーにする
			if(GameController.Instance.debugMode &&  GameMath.randF() < GameController.Instance.debugReceiveFailRate) {
				isError = true;
			}

			if (isError == false) {
				AsyncProcess_ResultData_Network<RecieveType> cResultData = (AsyncProcess_ResultData_Network<RecieveType>)m_cResultData;
				// Parses the reply into the shared result data. cm is captured here so its message
				// can be shown after the error handling below.
				cResultData.recieveData = LitJson.JsonMapper.ToObject<RecieveType>(cWWW.text);
				customMessge = (cResultData.recieveData != null) ? cResultData.recieveData.cm : null;
				
				eErrorCode = (E_ERROR)cResultData.errorCode;

				if (cResultData.recieveData == null) {
					isError = true;
				}
				else if (cResultData.errorCode == 0) {
					// デバッグ用、受信した通信をエラーにする
					if (!(this.m_cSendData is NetworkSendData_Login) && GameController.Instance.networkDebugMode == GameController.NetworkDebugMode.ErrorRecieve) {
						isError = true;
					}
					else {
						// Saves the new token first, so every later request built by SetAuthInfo
						// carries it.
						NetworkSendData.SetToken(cResultData.recieveData.tokenID);

						if (NetConf.Instance.VERSION > 1038000) {
							NetConf.Instance.SaveDownloadPath(cResultData.recieveData.d56_path);
						}
						else {
							NetConf.Instance.SaveDownloadPath(cResultData.recieveData.d53_path);
						}

						NetConf.Instance.SaveDataPath(cResultData.recieveData.d_path_n);
						NetConf.Instance.SaveDataCRC_Data(cResultData.recieveData.crc_d);
						NetConf.Instance.SaveNewestVersion(cResultData.recieveData.nv);

						if (ThreadedIO.isEnableLocalFile()) {
							NetConf.Instance.SaveDataCRC_Script(cResultData.recieveData.crc_s);
						}
						else {
							// 新SDKからツギハギスレッドから直列化された読み込みに変更
							NetConf.Instance.SaveDataCRC_Script(cResultData.recieveData.crc_sl);
						}
						GameWorkData.Instance.isLoginBonus = cResultData.recieveData.login;
						GameWorkData.Instance.isGift       = cResultData.recieveData.isGift;
						GameWorkData.Instance.nEmergencyReportID = cResultData.recieveData.emergency;
						
						if (GameWorkData.Instance.isLoginBonus) {
							Debug.Log("Login Bonus is true");
						}
						if (GameWorkData.Instance.isGift) {
							Debug.Log("Gift is true");
						}
					}
				}
				else {
					// The code reported by default; the NOT_LOGIN branch replaces it with the
					// login's error code if that login fails.
					int nErrorCode = cResultData.errorCode;
					if (cResultData.errorCode == (int)E_ERROR.INVALID_CONNECTION_ID) {
						// The server rejected the connection ID; SetAuthInfo is rerun, so the
						// resend has a new ID.
						this.m_cSendData.SetAuthInfo();
						continue;
					}
					else if (cResultData.errorCode == (int)E_ERROR.INVALID_URL && cResultData.recieveData.param != null && cResultData.recieveData.param.Length >= 2) {
						NetConf.Instance.SetURL(cResultData.recieveData.param[0]);
						NetConf.Instance.SetInfoURL(cResultData.recieveData.param[1]);
						continue;
					}
					else if (cResultData.errorCode == (int)E_ERROR.TOKEN_INVALID) {
						// Drops the session but keeps the token, then resends with refreshed auth.
						NetworkSendData.ResetSession();
						this.m_cSendData.SetAuthInfo();
						continue;
					}
					else if (cResultData.errorCode == (int)E_ERROR.NOT_LOGIN) {
						// Runs a full login as a nested process and waits for it. On success,
						// NetConf takes the login reply and the request is resent with fresh auth;
						// on failure, the login's error code is reported.
						AsyncProcess cAsyncProcess = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_Login,NetworkReceiveData_Login>(new NetworkSendData_Login(false)));
			
						yield return cAsyncProcess.WaitEnd();
			
						while (cAsyncProcess.isProgress) {
							yield return null;
						}
						
						if (cAsyncProcess.isSuccess == false) {
							nErrorCode = cAsyncProcess.m_nErrorCode;
						}
						else {
							AsyncProcess_ResultData_Network<NetworkReceiveData_Login> loginResult = cAsyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_Login>;
							NetConf.Instance.ReciveData(loginResult.recieveData);

							this.m_cSendData.SetAuthInfo();
							continue;
						}
					}
					// isError stays false on this path, so after Error the flow still shows any
					// custom message and then leaves the loop.
					this.m_cManager.Error(nErrorCode);
				}
			}

			if (isError) {
				bool isRetry = false;

				GameController.Instance.m_isConnectPSN = false;

				// Only these three codes can be retried. A negative m_nAutoRetry asks the user, a
				// positive one retries silently and counts down, and 0 reports the error; e.g. 2
				// gives two silent retries, then Error.
				if (eErrorCode == E_ERROR.DB_ERROR || eErrorCode == E_ERROR.INVALID_DATA || eErrorCode == E_ERROR.UNKNOWN) {
					if (this.m_cManager.m_nAutoRetry < 0) {
						string strErrorMessage = StringExtension.Localize("通信エラーが発生しました。\nリトライしますか？");
						AsyncProcess_Coroutine _process = this.m_cManager.YesNo(strErrorMessage, true);
						if (_process != null) {
							while (_process.Process()) {
								yield return null;
							}
						}

						if (this.m_cManager.yesnoResult) {
							isRetry = true;
						}
					}
					else if (this.m_cManager.m_nAutoRetry > 0) {
						this.m_cManager.m_nAutoRetry--;
						isRetry = true;
					}
				}

				if (isRetry) {
					// Marks the process for restart and ends this run instead of looping again.
					this.m_isRestart = true;
					yield break;
				}
				else {
					this.m_cManager.Error((int)eErrorCode);
					yield break;
				}
			}

			// Shown after a success as well as after a reported server error. A nonzero erc is
			// passed to Error once the dialog closes.
			if (customMessge != null) {
				AsyncProcess_Coroutine _process = this.m_cManager.Message(customMessge.msg, true);
				if (_process != null) {
					while (_process.Process()) {
						yield return null;
					}
				}
				
				if (customMessge.erc != 0) {
					this.m_cManager.Error((int)customMessge.erc);
				}
			}
			
			break;
		}
	}
}
