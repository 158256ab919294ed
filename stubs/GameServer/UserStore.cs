// Stands in for the game's server: its users (by account id and session), kept in memory and, when a
// state file is given, in that file, so a user is the same one after the server restarts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;

namespace GameServer
{
	public sealed class UserRecord
	{
		public string account_id { get; set; }
		public ulong user_id { get; set; }
		public string inquiry_user_id { get; set; }
		public string name { get; set; } = string.Empty;
		public int agree_ver { get; set; }
		public int credit { get; set; }
		public string session_id { get; set; } = string.Empty;
		public string token { get; set; } = string.Empty;
		public string prev_token { get; set; } = string.Empty;
		// Distinct days (server's local date) on which the user logged in, and whether today's bonus is unclaimed.
		public int login_days { get; set; }
		public string last_login_day { get; set; } = string.Empty;
		public bool bonus_pending { get; set; }
		// The story script flags set (GETDATA "sf"), e.g. 8 and 12 once the tutorial is over.
		public int[] script_flags { get; set; } = new int[0];
		// The block list: 0 none, above 0 blocked (2 keeps the game at the title); the messages it shows.
		public int block { get; set; }
		public string[] block_messages { get; set; } = new string[0];
		// The messages the title's check has delivered.
		public string[] block_delivered { get; set; } = new string[0];
	}

	public sealed class UserStore
	{
		sealed class State
		{
			public ulong next_user_id { get; set; } = 100001;
			public List<UserRecord> users { get; set; } = new List<UserRecord>();
			// Licence agreements of devices that have no user yet: account id -> version.
			public Dictionary<string, int> device_agree_ver { get; set; } = new Dictionary<string, int>();
		}

		readonly string m_Path;
		readonly State m_State;
		public readonly object Lock = new object();

		public UserStore(string path)
		{
			m_Path = path;
			m_State = (path != null && File.Exists(path)) ? JsonSerializer.Deserialize<State>(File.ReadAllText(path)) : new State();
		}

		public UserRecord ByAccount(string accountId)
		{
			if (string.IsNullOrEmpty(accountId)) return null;
			return m_State.users.Find(u => u.account_id == accountId);
		}

		public UserRecord BySession(string sessionId)
		{
			if (string.IsNullOrEmpty(sessionId)) return null;
			return m_State.users.Find(u => u.session_id == sessionId);
		}

		public UserRecord Create(string accountId)
		{
			var user = new UserRecord { account_id = accountId, user_id = m_State.next_user_id++ };
			int agreed;
			if (m_State.device_agree_ver.Remove(accountId, out agreed)) user.agree_ver = agreed;
			do user.inquiry_user_id = RandomNumberGenerator.GetInt32(100000000, 1000000000).ToString();
			while (m_State.users.Exists(u => u.inquiry_user_id == user.inquiry_user_id));
			m_State.users.Add(user);
			return user;
		}

		public void SetDeviceAgreement(string accountId, int version) { m_State.device_agree_ver[accountId] = version; }

		// A login opens a new session with a new token; the first login of a day counts the day.
		public void Login(UserRecord user, DateTime now)
		{
			user.session_id = NewKey();
			user.token = NewKey();
			user.prev_token = string.Empty;
			string day = now.ToString("yyyy-MM-dd");
			if (user.last_login_day != day)
			{
				user.last_login_day = day;
				user.login_days++;
				user.bonus_pending = true;
			}
		}

		// Each reply hands the client the token for its next request. The token before it is still taken,
		// since the client may have two requests on the way (KT_WWW runs two at a time).
		public bool CheckToken(UserRecord user, string token)
		{
			return token == user.token || (user.prev_token != string.Empty && token == user.prev_token);
		}

		public string RollToken(UserRecord user)
		{
			user.prev_token = user.token;
			user.token = NewKey();
			return user.token;
		}

		public void Save()
		{
			if (m_Path == null) return;
			string temp = m_Path + ".tmp";
			File.WriteAllText(temp, JsonSerializer.Serialize(m_State, new JsonSerializerOptions { WriteIndented = true }));
			File.Move(temp, m_Path, true);
		}

		static string NewKey() { return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(); }
	}
}
