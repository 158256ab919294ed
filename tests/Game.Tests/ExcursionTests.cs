/*
 * These tests cover linked campaigns. The campaign top fetches its list from a scripted reply
 * server. Campaign and subject replies are parsed into the fixed arrays on GameWorkData.Instance.
 * The tests then check which rows the campaign and subject lists pick, the reward line a subject
 * shows, and a binary save round trip. The parsing tests reset the shared game state first because
 * they fill that shared instance.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;
using static TestParts;

// J26: linked campaigns: the campaign top fetches its list when it starts (P68); subjects (P69) as
// ExcursionSubjectMain stores them, and the rules its lists and reward lines rest on.
public class ExcursionTests
{
	// The campaign top fetches the campaigns for this platform when it starts and lists them (campaign 1 is
	// not listed, and the "no data" mark goes once the second slot holds a campaign).
	[Fact]
	public void CampaignTopFetchesTheCampaignsWhenItStarts()
	{
		// The using block disposes the reply server when the test ends, whatever the asserts do.
		using (ReplyServer server = Replies.Start())
		{
			// This queues campaigns 1 and 5 (with banner 3), so the list should end with one row
			// for campaign 5.
			server.Reply(E_PROTOCOL.E_PROTOCOL_GET_EXCURSION_CAMPAIGN, "{'errorCode':0,'arEC':[{'ID':1,'Name':'Linked'},{'ID':5,'Name':'Spring','BannerID':3}]}");
			ExcursionCampaignSelect list = null;
			ExcursionTop top = TestUI.Screen<ExcursionTop>(s => {
				s.noDataObj = Child(s.gameObject, "NoData");
				GameObject go = Child(s.gameObject, "List");
				// The list is wired while its GameObject is inactive. Unity runs Awake and
				// OnEnable on the added components only after the SetActive(true) below, when
				// every field is already set.
				go.SetActive(false);
				list = s.selectDlg = go.AddComponent<ExcursionCampaignSelect>();
				list.enabled = false;
				list.listUI = ListBox(go);
				list.objectItem = EngineHost.Prefab("CampaignRow", row => {
					row.AddComponent<ExcursionCampaignSelectItem>();
					Child(row, "Banner").AddComponent<ExcursionBannerIcon>().enabled = false;
				});
				go.SetActive(true);
			});
			top.enabled = true;
			TestGame.RunUntil(() => !top.noDataObj.activeSelf);

			// The first recorded request must carry this platform's id as nPlatformID.
			Assert.Equal(NetworkSendData.GetPlatform(), (int)server.Requests(E_PROTOCOL.E_PROTOCOL_GET_EXCURSION_CAMPAIGN)[0]["nPlatformID"]);
			ExcursionCampaignSelectItem[] rows = list.GetComponentsInChildren<ExcursionCampaignSelectItem>();
			Assert.Equal(new uint[] { 5 }, Array.ConvertAll(rows, r => r.itemData.ID));
			Assert.Equal(3, rows[0].GetComponentInChildren<ExcursionBannerIcon>().bannerID);
		}
	}

	/// <summary>
	/// Campaign and subject replies are read into GameWorkData, and the select lists choose their
	/// rows by slot index.
	/// </summary>
	[Fact]
	public void CampaignsAndSubjectsFromTheReplies()
	{
		TestGame.Reset();
		// The unparseable 'bad' EndDate comes back as DateTime.MinValue, while the well-formed
		// StartDate parses.
		var campaigns = JsonMapper.ToObject<NetworkRecieveData_GetExcursionCampaign>("{'errorCode':0,'arEC':[" +
			"{'ID':1,'Name':'Linked'},{'ID':5,'Name':'Spring','TitleID':2,'BannerID':3,'StartDate':'2024/03/01 10:00:00','EndDate':'bad'}]}");
		GameWorkData.Instance.excursionCampaignData = new ExcursionCampaignData[16];
		// The reply fills the 16 slots in reply order. Campaign 1 lands in slot 0, Spring in slot
		// 1, and slot 2 stays null.
		GameWorkData.Instance.excursionCampaignData = GameWorkData.Instance.excursionCampaignData.RecieveData<ExcursionCampaignData, ExcursionCampaignData.NetworkData>(campaigns.arEC);
		ExcursionCampaignData spring = GameWorkData.Instance.excursionCampaignData[1];
		Assert.True(spring.isValid());
		Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 0), spring.StartDate);
		Assert.Equal(DateTime.MinValue, spring.EndDate);
		Assert.Null(GameWorkData.Instance.excursionCampaignData[2]);
		// A campaign built without a reply is not valid.
		Assert.False(new ExcursionCampaignData().isValid());

		var subjects = JsonMapper.ToObject<NetworkRecieveData_GetExcursionSubject>("{'errorCode':0,'arES':[" +
			"{'ID':9,'CampaignID':5,'RewardName':'Stones','RewardTypeID':1,'RewardNum':5,'isComplete':true}," +
			"{'ID':10,'CampaignID':5,'RewardTypeID':4,'RewardNum':3000,'isGetReward':true}]}");
		GameWorkData.Instance.excursionSubjectData = new ExcursionSubjectData[100];
		// Subject 9, which is complete, lands in slot 0. Subject 10, whose reward was taken, lands
		// in slot 1.
		GameWorkData.Instance.excursionSubjectData = GameWorkData.Instance.excursionSubjectData.RecieveData(subjects.arES);
		Assert.True(GameWorkData.Instance.excursionSubjectData[0].isComplete);

		// The campaign list leaves out campaign 1; the open and the received lists split the subjects.
		ExcursionCampaignSelect campaignList = Asleep<ExcursionCampaignSelect>();
		// Row index matches the array slot. Slot 0 holds campaign 1, which is left out, so its row
		// is null.
		Assert.Null(Hook(campaignList, "GetItemData", 0));
		Assert.Same(spring, Hook(campaignList, "GetItemData", 1));
		ExcursionSubjectSelect open = Asleep<ExcursionSubjectSelect>();
		ExcursionSubjectSelect received = Asleep<ExcursionSubjectSelect>();
		// isClearList switches this list to subjects whose reward has been received.
		received.isClearList = true;
		// Subject 9 is complete but not yet received, so it shows only in the open list. Subject
		// 10 shows only in the received list, at its own index 1.
		Assert.Same(GameWorkData.Instance.excursionSubjectData[0], Hook(open, "GetItemData", 0));
		Assert.Null(Hook(open, "GetItemData", 1));
		Assert.Null(Hook(received, "GetItemData", 0));
		Assert.Same(GameWorkData.Instance.excursionSubjectData[1], Hook(received, "GetItemData", 1));
	}

	// The reward line of a subject: currencies show their own name and unit; a single item shows no count.
	[Fact]
	public void SubjectRewardLine()
	{
		TestGame.Reset();
		// With weapon 12 in the table, a type 8 reward resolves to its icon 40.
		TestGame.LoadTables(new Dictionary<string, ConstBaseData[]> {
			{ "Weapon", new ConstBaseData[] { new ConstWeaponData { id = 12, name = "Spear", nIcon = 40, explain = "", explainBattle = "" } } },
		});
		ItemIcon icon = new GameObject("Icon").AddComponent<ItemIcon>();
		// This builds a subject from JSON and asks SetRewardInfo for its name, count and unit. It
		// then joins them with the icon id the ItemIcon was set to.
		Func<string, string> line = json => {
			ExcursionSubjectData subject = new ExcursionSubjectData();
			subject.RecieveData(JsonMapper.ToObject<ExcursionSubjectData.NetworkData>(json));
			string name, unit;
			int num;
			ExcursionSubjectDetail.SetRewardInfo(subject, icon, null, null, out name, out num, out unit);
			return name + " " + num + unit + " icon " + icon.iconID;
		};
		// This reply has no RewardName, so the name and unit come from the reward type alone.
		Assert.Equal("貴石 5個 icon 92", line("{'ID':9,'RewardTypeID':1,'RewardNum':5}"));
		Assert.Equal("クレジット 3000 icon 91", line("{'ID':10,'RewardTypeID':4,'RewardNum':3000}"));
		// A single item reports a count of 0, so no count is shown, while two items report 2.
		Assert.Equal("Spear 0個 icon 40", line("{'ID':11,'RewardName':'Spear','RewardTypeID':8,'RewardItemID':12,'RewardNum':1}"));
		Assert.Equal("Spear 2個 icon 40", line("{'ID':11,'RewardName':'Spear','RewardTypeID':8,'RewardItemID':12,'RewardNum':2}"));
	}

	// A subject kept in a local save reads back whole.
	[Fact]
	public void SubjectReadsBackFromASave()
	{
		ExcursionSubjectData subject = new ExcursionSubjectData();
		subject.RecieveData(JsonMapper.ToObject<ExcursionSubjectData.NetworkData>("{'ID':9,'CampaignID':5,'SubjectID':7,'RewardName':'Stones'," +
			"'RewardTypeID':1,'RewardItemID':2,'RewardNum':5,'StartDate':'2024/03/01 10:00:00','EndDate':'2024/04/01 10:00:00','isComplete':true}"));
		// The subject is written to a binary buffer and read into a fresh instance.
		DataRW writer = DataRW.CreateWriter();
		subject.RW(writer);
		ExcursionSubjectData read = new ExcursionSubjectData();
		read.RW(DataRW.CreateReader(writer.GetBinary()));
		// Comparing the JSON forms checks every serialised field in one assert.
		Assert.Equal(JsonMapper.ToJson(subject), JsonMapper.ToJson(read));
		Assert.Equal(new DateTime(2024, 4, 1, 10, 0, 0), read.EndDate);
	}
}
