using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// J29: what callers rest on: the device's saves through LocalSave (settings, the user's client data, a battle's
// progress) and NetConf's ids across a restart, the download cache's time stamps, the master-data tables, the
// settings file NetConf reads, and the request path's answers to the server's session codes.
public class PersistenceTests
{
	// The device started again: a new process (the game's singletons gone) on the same persistent data.
	static GameController Restart(string device)
	{
		TestGame.Reset();
		EngineHost.PersistentDataPath = device;
		foreach (Type type in new[] { typeof(NetConf), typeof(ClientSettingData), typeof(LocalSettingData) })
			type.GetField("__Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(ClientUserData).GetProperty("Instance").SetValue(null, null);
		return TestGame.StartController();
	}

	static void Wait(ThreadedProcess thread) { TestGame.RunUntil(() => thread.isDone); }

	// The settings, the user's client data (under the user's id), the battle's progress and the device's account id
	// are there after a restart, also after the game's own cache clearing empties the persistent folder; a save that
	// does not decode is taken as none.
	[Fact]
	public void SavesOutliveARestartAndTheCacheClearing()
	{
		string device = TestGame.Reset();
		GameController gc = Restart(device);
		string account = NetConf.AccountID;
		NetConf.Instance.SaveUserID("100001");
		ClientSettingData.Instance.nLicenseAgreeID = 3;
		Assert.True(ClientSettingData.Instance.Save());
		LocalSettingData.Instance.nLastSelectedDungeon = 42;
		LocalSettingData.Instance.Save();
		ClientUserData.CreateInstance();
		ClientUserData.Instance.eWorldType = WorldType.Hell;
		Assert.True(ClientUserData.Instance.Save());
		DataRW progress = DataRW.CreateWriter();
		new GameWorkData.BattleBreakedInfo { uBattleID = 77 }.RW(progress);
		Assert.True(gc.WriteLocalData("BattleProgress100", progress.GetBinary()));
		CachedData.InitInstance();
		File.WriteAllBytes(Path.Combine(device, "cached.dat"), new byte[8]);
		Wait(CachedData.ClearCache());
		Assert.Empty(Directory.GetFiles(device));

		gc = Restart(device);
		Assert.Equal(account, NetConf.AccountID);
		Assert.Equal("100001", NetConf.UserID);
		Assert.Equal(3, ClientSettingData.Instance.nLicenseAgreeID);
		Assert.Equal(42, LocalSettingData.Instance.nLastSelectedDungeon);
		ClientUserData.CreateInstance();
		Assert.Equal(WorldType.Hell, ClientUserData.Instance.eWorldType);
		Assert.True(gc.IsBreakedBattle());
		Assert.Equal(77u, gc.GetBreakedBattleID());
		Assert.True(gc.DeleteBattleProgressData());
		Assert.False(gc.IsBreakedBattle());

		string saved = LocalSave.GetString("ClientSetting");
		LocalSave.SetString("ClientSetting", saved.Substring(0, saved.Length - 1) + (saved[saved.Length - 1] == 'A' ? 'B' : 'A'));
		LocalSave.Save();
		Restart(device);
		Assert.Equal(0, ClientSettingData.Instance.nLicenseAgreeID);
	}

	static byte[] Stamps(params (string name, DateTime time)[] files)
	{
		DataTimeStamp stamps = new DataTimeStamp();
		stamps.StartEdit();
		foreach (var file in files) stamps.Edit_AddFile(file.name, file.time);
		stamps.FinishEdit();
		int length;
		byte[] binary = stamps.GetBinary(out length);
		Array.Resize(ref binary, length);
		return binary;
	}

	// A time stamp counts 4-second steps from 2010 (a year of 366 days); a download's new stamps drop each cached
	// file whose stamp changed and keep those unchanged or not listed.
	[Fact]
	public void NewTimeStampsDropTheCachedFilesTheyChanged()
	{
		Assert.Equal(21601u, DataTimeStamp.DateTime2Uint(new DateTime(2010, 1, 1, 0, 0, 4)));
		Assert.Equal(1u, DataTimeStamp.DateTime2Uint(new DateTime(2009, 12, 31)));
		DateTime day = new DateTime(2026, 3, 1, 12, 0, 0), later = day.AddHours(1);
		Assert.Equal(later, DataTimeStamp.Unit2DateTime(DataTimeStamp.DateTime2Uint(later)));
		DataTimeStamp read = new DataTimeStamp();
		read.Init(Stamps(("map/a", day), ("map/b", later)));
		Assert.Equal(DataTimeStamp.DateTime2Uint(later), read.GetTime("map/b"));
		Assert.Equal(DataTimeStamp.DateTime2Uint(later), read.listTime);
		Assert.Equal(0u, read.GetTime("map/c"));

		TestGame.Reset();
		TestGame.StartController();
		CachedData.InitInstance();
		Wait(CachedData.UpdateTimeStamps(Stamps(("map/a", day), ("map/b", day))));
		string[] cached = Array.ConvertAll(new[] { "map/a", "map/b", "map/c" }, CachedData.GetCachePath);
		foreach (string path in cached)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, new byte[4]);
		}
		Wait(CachedData.UpdateTimeStamps(Stamps(("map/a", later), ("map/b", day))));
		Assert.Equal(new[] { false, true, true }, Array.ConvertAll(cached, File.Exists));
		Assert.True(File.Exists(CachedData.GetCachePath("timestamps")));
	}

	// The settings file NetConf reads on the device (Resources/Conf/ReleaseServer): its URL, the web pages' URL
	// (made https) and the version packed as a*1000000+b*1000+c; a version not of three parts is refused.
	[Fact]
	public void NetConfReadsItsSettingsFile()
	{
		Restart(TestGame.Reset());
		Assert.StartsWith("http://127.0.0.1:", NetConf.Instance.URL);
		Assert.EndsWith("/PHP/controllers/network_server.php", NetConf.Instance.SSL_URL);
		Assert.StartsWith("https://127.0.0.1:", NetConf.Instance.INFO_URL);
		Assert.Equal(1000000, NetConf.Instance.VERSION);
		NetConf.Instance.SetVersion("2.3");
		Assert.Equal("1.000.000", NetConf.ToVersionString(NetConf.Instance.VERSION));
		NetConf.Instance.SetVersion("1.2.3");
		Assert.Equal("1.002.003", NetConf.ToVersionString(NetConf.Instance.VERSION));
		NetConf.Instance.SetURLAndInfoURLAuto("http://host.example/PHP/controllers/network_server.php");
		Assert.Equal("https://host.example/html/", NetConf.Instance.INFO_URL);
		Restart(TestGame.Reset());
	}

	// A master-data table as the game's writer makes it: rows by id, each read when first asked for; an id past the
	// table reads as null.
	[Fact]
	public void TablesReadTheirRowsById()
	{
		TestGame.Reset();
		TestGame.StartController();
		TestGame.LoadTables(new Dictionary<string, ConstBaseData[]> { { "BGMResource", new ConstBaseData[] {
			new ConstBGMResource { id = 2, filename = "bgm02" }, new ConstBGMResource { id = 70000, filename = "far" } } } });
		Assert.Equal("bgm02", ConstData.Instance.bgmResource[2].filename);
		Assert.Equal("far", ConstData.Instance.bgmResource[70000].filename);
		Assert.Null(ConstData.Instance.bgmResource[1]);
		Assert.Null(ConstData.Instance.bgmResource[70001]);
		Assert.Null(ConstData.Instance.bgmResource[-1]);
	}

	static AsyncProcess Check(bool isDialog = false)
	{
		AsyncProcess process = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_BlackListCheck, NetworkReceiveData_BlackListCheck>(new NetworkSendData_BlackListCheck(0)));
		process.WaitEnd();
		if (isDialog) Assert.Equal("Closed", TestUI.Press("Window"));
		TestGame.RunUntil(() => !process.isProgress);
		return process;
	}

	// Each reply's token goes with the next request (an empty one keeps it). The server's session codes are answered
	// inside the request: TOKEN_INVALID drops the session and resends, NOT_LOGIN logs in again (P6) and resends
	// with the new session, INVALID_URL moves to the URLs it names and resends; another code fails the request
	// with it, as does a server message's code after its dialog.
	[Fact]
	public void TheRequestPathAnswersTheSessionCodes()
	{
		using (ReplyServer server = Replies.Start())
		{
			string home = NetConf.Instance.URL;
			using (ReplyServer moved = new ReplyServer())
			{
				string movedTo = NetConf.Instance.URL;
				NetConf.Instance.SetURL(home);
				const string ok = "{'errorCode':0,'block':0,'messages':[]";
				NetworkSendData.SetSessionID("s1");
				server.Reply(E_PROTOCOL.E_PROTOCOL_BLACKLIST_CHECK, ok + ",'tokenID':'t1'}");
				server.Reply(E_PROTOCOL.E_PROTOCOL_BLACKLIST_CHECK, "{'errorCode':66}");
				server.Reply(E_PROTOCOL.E_PROTOCOL_BLACKLIST_CHECK, ok + ",'tokenID':''}");
				server.Reply(E_PROTOCOL.E_PROTOCOL_BLACKLIST_CHECK, "{'errorCode':67}");
				server.Reply(E_PROTOCOL.E_PROTOCOL_LOGIN, "{'errorCode':0,'tokenID':'t2','user_id':'5','session_id':'s2','d_root':'http://host.example/'}");
				server.Reply(E_PROTOCOL.E_PROTOCOL_BLACKLIST_CHECK, ok + "}");
				server.Reply(E_PROTOCOL.E_PROTOCOL_BLACKLIST_CHECK, "{'errorCode':65,'param':['" + movedTo + "','http://info.example/html/']}");
				moved.Reply(E_PROTOCOL.E_PROTOCOL_BLACKLIST_CHECK, ok + "}");
				for (int i = 0; i < 4; i++) Assert.True(Check().isSuccess);
				var sent = server.Requests(E_PROTOCOL.E_PROTOCOL_BLACKLIST_CHECK).ConvertAll(r => (string)r["sessionID"] + "/" + (string)r["tokenID"]);
				Assert.Equal(new[] { "s1/t1", "/t1", "/t1", "s2/t2", "s2/t2" }, sent.GetRange(1, 5));
				Assert.False((bool)server.Requests(E_PROTOCOL.E_PROTOCOL_LOGIN)[0]["cnu"]);
				Assert.Equal(movedTo, NetConf.Instance.URL);
				Assert.Equal("https://info.example/html/", NetConf.Instance.INFO_URL);
				Assert.Single(moved.Requests(E_PROTOCOL.E_PROTOCOL_BLACKLIST_CHECK));

				moved.Reply(E_PROTOCOL.E_PROTOCOL_BLACKLIST_CHECK, "{'errorCode':4}");
				Assert.Equal(4, Check().m_nErrorCode);
				moved.Reply(E_PROTOCOL.E_PROTOCOL_BLACKLIST_CHECK, "{'errorCode':0,'block':0,'messages':[],'cm':{'er':true,'erc':31,'msg':'Closed'}}");
				AsyncProcess told = Check(true);
				Assert.False(told.isSuccess);
				Assert.Equal(31, told.m_nErrorCode);
				Assert.Equal(3, moved.Requests(E_PROTOCOL.E_PROTOCOL_BLACKLIST_CHECK).Count);
				Assert.Empty(EngineHost.Exceptions);
			}
		}
	}
}
