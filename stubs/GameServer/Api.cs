// Stands in for the game's server: answers the client's form POST (protocol = E_PROTOCOL number, value = the
// request as JSON) with JSON from its own state. Replies are the client's own reply classes, written by LitJson,
// so each field has the name the client maps it by.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;

namespace GameServer
{
	public sealed class Api
	{
		// The terms-of-use version this server asks the player to agree to (login's agree_ver).
		public const int AgreeVersion = 1;

		readonly UserStore m_Users;
		readonly Content m_Content;
		// Device change codes issued (P48) and not yet used: code -> (password, user). Kept in memory only.
		readonly Dictionary<string, KeyValuePair<string, UserRecord>> m_ChangeCodes = new Dictionary<string, KeyValuePair<string, UserRecord>>();

		public Api(UserStore users, Content content)
		{
			m_Users = users;
			m_Content = content;
		}

		// host: the Host the request came to, so the download root names the address the client used.
		public string Handle(int protocol, string value, string host, out int errorCode)
		{
			JsonData req;
			try { req = JsonMapper.ToObject(value ?? "{}"); }
			catch (JsonException) { req = new JsonData(); }

			NetworkRecieveData reply;
			lock (m_Users.Lock)
			{
				reply = Answer((E_PROTOCOL)protocol, req, host);
				m_Users.Save();
			}
			errorCode = reply.errorCode;
			return JsonMapper.ToJson(reply);
		}

		NetworkRecieveData Answer(E_PROTOCOL protocol, JsonData req, string host)
		{
			// The session and token the request carries; a reply to a request with a good pair hands out the next
			// token. Login opens a new session whatever the request carries.
			UserRecord session = m_Users.BySession(Str(req, "sessionID"));
			bool isAuth = session != null && m_Users.CheckToken(session, Str(req, "tokenID"));
			UserRecord user = isAuth ? session : null;

			switch (protocol)
			{
				case E_PROTOCOL.E_PROTOCOL_LOGIN: return Login(req, host);
				case E_PROTOCOL.E_PROTOCOL_BLACKLIST_CHECK: return BlackListCheck(req, user);
				case E_PROTOCOL.E_PROTOCOL_GET_LICENSE: return Success(new NetworkRecieveData_GetLicense { text = "Terms of use of the local stand-in server." }, req, user);
				case E_PROTOCOL.E_PROTOCOL_SET_AGREE_VERSION: return SetAgreeVersion(req, user);
				case E_PROTOCOL.E_PROTOCOL_INPUT_DEVICE_CHANGE_CODE: return InputDeviceChangeCode(req);
			}
			// The rest needs a login: no session gets NOT_LOGIN (the client logs in again and resends), a stale
			// token TOKEN_INVALID (the client drops its session and resends).
			if (session == null)
				return Error(E_ERROR.NOT_LOGIN);
			if (!isAuth)
				return Error(E_ERROR.TOKEN_INVALID);

			switch (protocol)
			{
				case E_PROTOCOL.E_PROTOCOL_GETDATA: return Success(new NetworkRecieveData_GetData { gd = GameDataOf(user, req) }, req, user);
				case E_PROTOCOL.E_PROTOCOL_GET_EVENT_BANNER: return Success(new NetworkReceiveData_GetEventBanner { eb = new EventBannerEventData[0] }, req, user);
				case E_PROTOCOL.E_PROTOCOL_NEW_USER_LOGIN_BONUS:
					// No new-user bonus campaign runs here (lday 0); cday is the user's login day count.
					return Success(new NetworkReceiveData_NewUserLoginBonus { cday = user.login_days, lday = 0, gd = SelfOnly(user) }, req, user);
				case E_PROTOCOL.E_PROTOCOL_GET_LOGIN_BONUS: return GetLoginBonus(req, user);
				case E_PROTOCOL.E_PROTOCOL_COST_LIMIT_CHECK: return Success(new NetworkReceiveData_CostLimitCheck { ce = new CostLimitData.NetworkData() }, req, user);
				case E_PROTOCOL.E_PROTOCOL_RECV_DEVICE_CHANGE_CODE: return RecvDeviceChangeCode(req, user);
			}
			Console.WriteLine("GameServer: protocol " + (int)protocol + " (" + protocol + ") is not served by the stand-in");
			return Error(E_ERROR.TEMP_DISABLE);
		}

		// P41: the login day's bonus, granted once a day (the day's first login sets the login flag), with the next four
		// days' to show. No sponsor is contracted here: no sponsor rewards (sp/si empty) and no salary.
		NetworkRecieveData GetLoginBonus(JsonData req, UserRecord user)
		{
			var lb = new LoginBonus.NetworkData { dy = user.login_days, lb = DailyBonus(user.login_days), lbn = new LoginBonusOne.NetworkData[4],
				sp = new LoginBonusOne.NetworkData[0], si = new int[0] };
			for (int i = 0; i < lb.lbn.Length; i++) lb.lbn[i] = DailyBonus(user.login_days + 1 + i);
			if (user.bonus_pending) user.credit += lb.lb.n1;
			user.bonus_pending = false;
			return Success(new NetworkReceiveData_GetLoginBonus { lb = lb, gd = SelfOnly(user) }, req, user);
		}

		// Credits, rising over a round of five days.
		static LoginBonusOne.NetworkData DailyBonus(int day)
		{
			return new LoginBonusOne.NetworkData { tp = (int)ConstSponsorData.RewardType.Credit, n1 = 1000 * (1 + (day - 1) % 5) };
		}

		// Before login (at the title) the user is known by the device's account id only. The title's check (type 0)
		// delivers the block and its messages; the check before Home (type 1) reports the block only while it is 2 or
		// a message has not been delivered by a title check.
		NetworkRecieveData BlackListCheck(JsonData req, UserRecord user)
		{
			UserRecord known = user ?? m_Users.ByAccount(Str(req, "account_id"));
			var reply = new NetworkReceiveData_BlackListCheck { block = 0, messages = new string[0] };
			if (known != null)
			{
				string[] messages = known.block_messages ?? new string[0], delivered = known.block_delivered ?? new string[0];
				bool atTitle = Int(req, "type") == 0;
				if (atTitle)
					known.block_delivered = messages;
				if (atTitle || known.block == 2 || !Array.TrueForAll(messages, m => Array.IndexOf(delivered, m) >= 0))
				{
					reply.block = known.block;
					reply.messages = messages;
				}
			}
			return Success(reply, req, user);
		}

		NetworkRecieveData Login(JsonData req, string host)
		{
			string accountId = Str(req, "account_id");
			if (accountId == string.Empty)
				return Error(E_ERROR.INVALID_AUTH);
			UserRecord user = m_Users.ByAccount(accountId);
			if (user == null)
			{
				// cnu: the client lets the server create the user (false on the re-login inside a request).
				if (!Bool(req, "cnu"))
					return Error(E_ERROR.USER_NOT_FOUND);
				user = m_Users.Create(accountId);
			}
			m_Users.Login(user, DateTime.Now);
			var reply = new NetworkReceiveData_Login {
				user_id = user.user_id.ToString(),
				inquiry_user_id = user.inquiry_user_id,
				session_id = user.session_id,
				bt = false,			// no interrupted battle is kept here
				open = true,
				agree_ver = AgreeVersion,
				user_agree_ver = user.agree_ver,
				d_root = "http://" + host + Content.BundleRoot,
			};
			Common(reply, req, user);
			reply.tokenID = user.token;
			return reply;
		}

		// The licence is agreed at the title, before login: a new device has no user yet, so its agreement is kept by
		// its account id for the user made at its first login. A client that has not logged in yet agrees "unknown"
		// (NetConf.AgreeVer_Unknown): the text it was shown, this server's version.
		NetworkRecieveData SetAgreeVersion(JsonData req, UserRecord user)
		{
			string accountId = Str(req, "account_id");
			if (user == null && accountId == string.Empty)
				return Error(E_ERROR.INVALID_AUTH);
			int version = Math.Min(Int(req, "now_agree_version"), AgreeVersion);
			UserRecord known = user ?? m_Users.ByAccount(accountId);
			if (known != null)
				known.agree_ver = version;
			else
				m_Users.SetDeviceAgreement(accountId, version);
			return Success(new NetworkRecieveData_SetAgreeVersion(), req, user);
		}

		// P48: a one-time code for the user, with the password the player chose (6 to 10 characters); a new code
		// replaces the user's older one.
		NetworkRecieveData RecvDeviceChangeCode(JsonData req, UserRecord user)
		{
			string password = Str(req, "strPassword");
			var reply = new NetworkReceiveData_DeviceChangeCodeRecv();
			if (password.Length < 6 || password.Length > 10)
			{
				reply.result = (int)E_ERROR.DC_PASSWORD_INVALID;
				return Success(reply, req, user);
			}
			foreach (string old in new List<string>(m_ChangeCodes.Keys))
				if (m_ChangeCodes[old].Value == user) m_ChangeCodes.Remove(old);
			do reply.strCode = RandomNumberGenerator.GetString("ABCDEFGHJKLMNPQRSTUVWXYZ23456789", 10);
			while (m_ChangeCodes.ContainsKey(reply.strCode));
			m_ChangeCodes[reply.strCode] = new KeyValuePair<string, UserRecord>(password, user);
			return Success(reply, req, user);
		}

		// P49, from the new device's title (no session): the code and its password move the user to this device's
		// account id and the code is spent. The old device's session ends and its account no longer finds the user.
		NetworkRecieveData InputDeviceChangeCode(JsonData req)
		{
			string code = Str(req, "strDeviceChangeCode"), accountId = Str(req, "account_id");
			KeyValuePair<string, UserRecord> issued;
			var reply = new NetworkReceiveData_DeviceChangeCodeInput();
			if (accountId == string.Empty || !m_ChangeCodes.TryGetValue(code, out issued) || issued.Key != Str(req, "strPassword"))
			{
				reply.result = (int)E_ERROR.FAIED_INPUT_CHANGE_CODE;
				return Success(reply, req, null);
			}
			m_ChangeCodes.Remove(code);
			UserRecord holder = m_Users.ByAccount(accountId);
			if (holder != null) holder.account_id = string.Empty;
			UserRecord user = issued.Value;
			user.account_id = accountId;
			user.session_id = string.Empty;
			reply.newUserID = user.user_id.ToString();
			reply.inquiry_user_id = user.inquiry_user_id;
			reply.gd = SelfOnly(user);
			return Success(reply, req, null);
		}

		// GETDATA: the parts the request's getList names that this server keeps; a new user owns no units,
		// equipment, formations, friends, gifts or items. Parts it keeps nothing for stay absent (the client
		// null-checks each).
		GameData.NetworkData GameDataOf(UserRecord user, JsonData req)
		{
			// The force event's entries come with every GETDATA (no getList code names them): no force event runs here,
			// so no free entry is granted.
			var gd = new GameData.NetworkData { fed = new ForceEventData.NetworkData { mfe = 1 } };
			JsonData list = req.IsObject && req.ContainsKey("getList") ? req["getList"] : null;
			if (list == null || !list.IsArray) return gd;
			for (int i = 0; i < list.Count; i++)
			{
				switch ((string)list[i])
				{
					case "sl": gd.slf = SelfOf(user); break;
					case "pl": gd.pl = new PlayerData.NetworkData[0]; break;
					case "eq": gd.eq = new EquipItemData.NetworkData[0]; break;
					case "fm": gd.fm = new FormationData.NetworkData[0]; break;
					case "fr": gd.fr = new FriendData.NetworkData[0]; break;
					case "gf": gd.gf = new GiftData.NetworkData[0]; break;
					case "ci": gd.ci = new ConsumableData.NetworkData[0]; break;
					case "sf": gd.scf = FlagsOf(user.script_flags); break;
				}
			}
			return gd;
		}

		// A flag set as GameFlags reads it: flag n is bit n % 8 of byte n / 8, the bytes in Base64.
		static GameFlags.NetworkData FlagsOf(int[] flags)
		{
			int max = -1;
			foreach (int f in flags) max = Math.Max(max, f);
			var bytes = new byte[(max + 8) / 8];
			foreach (int f in flags) bytes[f / 8] |= (byte)(1 << (f % 8));
			return new GameFlags.NetworkData { fg = Convert.ToBase64String(bytes) };
		}

		GameData.NetworkData SelfOnly(UserRecord user) { return new GameData.NetworkData { slf = SelfOf(user) }; }

		static SelfData.NetworkData SelfOf(UserRecord user)
		{
			return new SelfData.NetworkData {
				nm = user.name,
				crt = user.credit,
				lv = 1,
				mlv = Content.MaxLevel,
				// SelfData takes these arrays as they come; its slot getters index every formation division.
				pfs = new bool[(int)SelfData.FormationDivision.Max],
				afs = new int[(int)SelfData.FormationDivision.Max],
			};
		}

		NetworkRecieveData Success(NetworkRecieveData reply, JsonData req, UserRecord user)
		{
			Common(reply, req, user);
			if (user != null)
				reply.tokenID = m_Users.RollToken(user);
			return reply;
		}

		// The fields every reply carries: where the data lies and its CRCs, the login-bonus flag, the newest version.
		void Common(NetworkRecieveData reply, JsonData req, UserRecord user)
		{
			reply.errorCode = (int)E_ERROR.NO_ERROR;
			reply.login = user != null && user.bonus_pending;
			reply.d53_path = Content.DownloadPath;
			reply.d56_path = Content.DownloadPath;
			reply.d_path_n = Content.DataPath;
			reply.crc_d = m_Content.crcData;
			reply.crc_s = m_Content.crcScript;
			reply.crc_sl = m_Content.crcScriptSerial;
			reply.nv = Int(req, "c_version");
		}

		static NetworkRecieveData Error(E_ERROR code) { return new NetworkRecieveData { errorCode = (int)code }; }

		static string Str(JsonData d, string key)
		{
			return d.IsObject && d.ContainsKey(key) && d[key] != null && d[key].IsString ? (string)d[key] : string.Empty;
		}

		static int Int(JsonData d, string key)
		{
			return d.IsObject && d.ContainsKey(key) && d[key] != null && d[key].IsInt ? (int)d[key] : 0;
		}

		static bool Bool(JsonData d, string key)
		{
			return d.IsObject && d.ContainsKey(key) && d[key] != null && d[key].IsBoolean && (bool)d[key];
		}
	}
}
