// Stands in for the game's server: the files the client downloads after login, made with the game's own
// writers (DataRW and the Const* rows, DataTimeStamp) and names (CachedAssetBundle.GetHashedPath).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

namespace GameServer
{
	public sealed class Content
	{
		// d_path_n (archives under /Server/c_data/<DataPath>/) and d53_path/d56_path (bundles under <d_root><DownloadPath>/).
		public const string DataPath = "1";
		public const string DownloadPath = "1";
		public const string BundleRoot = "/bundle/";

		// The passwords GameDataLoadMain.LoadNewData hands to ZipData.
		const string DataPassword = "DATA_ARCHIVE_PASSWORD";
		const string ScriptPassword = "SCRIPT_ARCHIVE_PASSWORD";

		// Every table ConstData.Read asks for: an absent one would leave its ConstData field null.
		public static readonly string[] TableNames = {
			"SkillUpgradeEvent", "SpecialSkill", "BattleCondition", "EnemyData", "EnemySkill", "EnemyStill", "EnemyRace",
			"DungeonEnemy", "DungeonDetail", "DungeonSub", "DungeonConnection", "DungeonList", "JobData", "PlayerAction",
			"PlayerData", "PassiveSkill", "PlayerSkill", "SelfData", "WeaponSkill", "Weapon", "WeaponCustomize",
			"WeaponSpecialEffect", "ActionType", "PlayerRarity", "EffectResource", "EffectCustom", "EffectData",
			"EffectSequence", "SengokuEquip", "ConsumablesUse", "Consumables", "Sponsor", "EnemySkillTarget", "SEResource",
			"EnemySpecialSkill", "ShopItem", "BillingItem", "RewardOneShotDungeon", "RewardOneShotTorophy",
			"EffectConversionTable", "PlayerLevel", "PowerList", "WeaponCategory", "WeaponKind", "JewelPlayer",
			"EquipLevelTable", "EquipMaterialTable", "ItemIconKind", "CommonCharacter", "CeremonyCommonCharacterMessage",
			"CeremonyExclusiveMessage", "CeremonyGeneralMessage", "CeremonyExclusiveTable", "CeremonyExclusiveConversation",
			"CeremonyGeneralTable", "CeremonyGeneralConversation", "CeremonyGeneralExceptList", "JobGrade",
			"EmergencyReportReward", "PlayerPersonality", "DungeonEmergencyReport", "CeremonyExclusiveMessageTable",
			"EmergencyReportDropPlayer", "EmergencyReportLevel", "BattleEvaluationData", "Chronology", "StoryCapter",
			"StoryEvent", "RewardOneShotMission", "ExcursionTitle", "ExcursionSubject", "DungeonEventReward",
			"PremiumServiceLoginBonus", "BGMResource", "MapSetting", "PlayerActionFriendTarget", "RankMatchRankReward",
			"RankMatchGroupReward", "BattleBG", "DungeonSubConnection", "FacialExpressionFaceID", "RewardOneShotWeekly",
			"GuideData", "GuideDetail", "ExpeditionDungeon", "ExpeditionDifficulty", "ExpeditionInstruction",
			"ExpeditionSpecialDungeon", "ExpeditionSpecialDungeonRule", "WarGod", "DungeonEvent", "DungeonEventRandom",
			"AssaultDungeon", "AssaultOrder", "AssaultDungeonLevel", "AssaultDifficulty", "PlayerPromote",
		};

		// Bundles read on the way to Home (name as the readers ask for it, and the assets it holds, blank ones,
		// separated by '|'; null = none). Art is not served: the engine stand-in makes a blank placeholder of the asked type.
		// (GameDataLoadMain, GameController's map cloud, MapSwitcher's large map, GameWorkData.ReadyBattleResource, Home's music,
		// the login bonus's speaker and its credit icon)
		static readonly string[,] Bundles = {
			{ "effect/pt/pt_common", null },
			{ "effect/pt/eff_ui_high_levelmode", "eff_ui_high_levelmode.prefab" },
			{ "effect/pt/eff_ui_demonicon", "eff_ui_demonicon.prefab" },
			{ "effect/pt/eff_p_0068", "eff_p_0068.prefab" },
			{ "effect/pt/eff_p_0069", "eff_p_0069.prefab" },
			{ "effect/pt/eff_p_0106", "eff_p_0106.prefab" },
			{ "effect/pt/eff_ui_formationline", "eff_ui_formationline.prefab" },
			{ "effect/pt/eff_ui_formationback", "eff_ui_formationback.prefab" },
			{ "map/ui_map_big", "ui_map_big.png" },
			{ "sound/bgm/bgm02", "bgm02_intro.ogg|bgm02_loop.ogg" },
			{ "face/stl_general_s_0001", "stl_general_s_0001.png" },
			{ "itemicon/stl_item_s_0091", "stl_item_s_0091.png" },
		};

		// The level table holds level 1 only, so level 1 is the top level (an exp of 0 marks it).
		public const int MaxLevel = 1;

		readonly Dictionary<string, byte[]> m_Files = new Dictionary<string, byte[]>(StringComparer.Ordinal);

		public string crcData { get; private set; }
		public string crcScript { get; private set; }
		public string crcScriptSerial { get; private set; }

		public Content(DateTime stamp)
		{
			var tables = new List<KeyValuePair<string, byte[]>>();
			foreach (string name in TableNames)
				tables.Add(new KeyValuePair<string, byte[]>(name, Table(Rows(name))));
			string crc;
			m_Files[ArchivePath("02")] = Archive(tables, DataPassword, out crc);
			crcData = crc;

			// The script index: an empty list (no script starts on any scene).
			var scripts = new List<KeyValuePair<string, byte[]>> { new KeyValuePair<string, byte[]>("__Scripts", new byte[0]) };
			m_Files[ArchivePath("03")] = Archive(scripts, ScriptPassword, out crc);
			crcScript = crc;
			m_Files[ArchivePath("04")] = Archive(scripts, ScriptPassword, out crc);
			crcScriptSerial = crc;

			var timestamps = new DataTimeStamp();
			timestamps.StartEdit();
			uint time = DataTimeStamp.DateTime2Uint(stamp);
			for (int i = 0; i < Bundles.GetLength(0); i++)
			{
				string asset = Bundles[i, 1];
				m_Files[BundlePath(Bundles[i, 0])] = Bundle(asset == null ? new string[0] : asset.Split('|'), new byte[0]);
				timestamps.Edit_AddFile(Bundles[i, 0], time);
			}
			timestamps.FinishEdit();
			int length;
			byte[] binary = timestamps.GetBinary(out length);
			var stampBytes = new byte[length];
			Array.Copy(binary, stampBytes, length);
			m_Files[BundlePath(CachedAssetBundle.File_TimeStamps)] =
				Bundle(new[] { CachedData.GetTimeStampBytesFileName(RuntimePlatform.Android) + ".bytes" }, stampBytes);
		}

		public byte[] Get(string path)
		{
			byte[] bytes;
			return m_Files.TryGetValue(path, out bytes) ? bytes : null;
		}

		static string ArchivePath(string name) { return "/Server/c_data/" + DataPath + "/" + name + ".bin"; }

		// The URL CachedAssetBundle.Read builds under BUNDLE_URL + DownloadPath.
		static string BundlePath(string name)
		{
			return BundleRoot + DownloadPath + "/" + CachedData.GetPlatformFolder(RuntimePlatform.Android) + "/" + CachedAssetBundle.GetHashedPath(name) + ".unity3d";
		}

		// The rows the way to Home reads; every other table is there with no rows.
		static ConstBaseData[] Rows(string table)
		{
			switch (table)
			{
				case "SelfData":
					// The user's level (1).
					return new ConstBaseData[] { new ConstSelfLevelData { id = 1 } };
				case "MapSetting":
					// Map tile 0 (built into the client's Resources; the other tiles come through the cache).
					var tile = new ConstMapSetting { id = 1, objData = new MapSetting_Map() };
					typeof(ConstMapSetting).GetField("type", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tile, ConstMapSetting.Type.Map);
					return new ConstBaseData[] { tile };
				case "BGMResource":
					// The title's and Home's music (BGM_PACK_ID 1 and 2); the title's is built into the client.
					return new ConstBaseData[] { new ConstBGMResource { id = 1, filename = "bgm01" }, new ConstBGMResource { id = 2, filename = "bgm02" } };
				case "ItemIconKind":
					// The login bonus's credit icon (ItemIcon 91), an item-style icon; its stones are drawn by their animation.
					return new ConstBaseData[] {
						new ConstItemIconKind { id = ItemIcon.CREDIT_ICON, nItemIconCategory = (int)ConstItemIconKind.eCategory.eCategory_Consumables, nItemIconKindID = ItemIcon.CREDIT_ICON },
					};
				case "EffectConversionTable":
					// GameWorkData.ReadyBattleResource (Home's start) reads entries 1 to 18; these name no effect.
					var rows = new ConstBaseData[18];
					for (int i = 0; i < rows.Length; i++) rows[i] = new ConstEffectConversionTable { id = i + 1 };
					return rows;
			}
			return new ConstBaseData[0];
		}

		// A master-data table as ConstBaseDataArray.AllocAsRootData reads it: count, (id, offset) pairs, then
		// each row as the row's own __Write puts it (a length-prefixed sub-block); offsets count from the header's end.
		public static byte[] Table(params ConstBaseData[] rows)
		{
			var body = new MemoryStream();
			DataRW header = DataRW.CreateWriter();
			header.RW_MS(rows.Length);
			foreach (ConstBaseData row in rows)
			{
				DataRW w = DataRW.CreateWriter();
				row.__Write(w);
				int n;
				byte[] b = w.GetBinary(out n);
				header.RW_MS(row.id);
				header.RW_MS((uint)body.Length);
				body.Write(b, 0, n);
			}
			int hn;
			byte[] hb = header.GetBinary(out hn);
			var result = new MemoryStream();
			result.Write(hb, 0, hn);
			body.WriteTo(result);
			return result.ToArray();
		}

		// A password zip (SharpZipLib) behind the 8-byte header LoadNewData_Load checks on its cached copy:
		// [u32 crc as sent in the reply][u32 CalcCRC of what follows]. Both are the archive's CRC here.
		static byte[] Archive(List<KeyValuePair<string, byte[]>> entries, string password, out string crcText)
		{
			var ms = new MemoryStream();
			using (var zip = new ZipOutputStream(ms) { IsStreamOwner = false })
			{
				zip.Password = password;
				foreach (var e in entries)
				{
					zip.PutNextEntry(new ZipEntry(e.Key) { Size = e.Value.Length, DateTime = new DateTime(2010, 1, 1) });
					zip.Write(e.Value, 0, e.Value.Length);
					zip.CloseEntry();
				}
			}
			byte[] archive = ms.ToArray();
			uint crc = archive.CalcCRC();
			crcText = crc.ToString("x8");
			var result = new byte[8 + archive.Length];
			BinaryPrimitives.WriteUInt32LittleEndian(result.AsSpan(0), crc);
			BinaryPrimitives.WriteUInt32LittleEndian(result.AsSpan(4), crc);
			archive.CopyTo(result, 8);
			return result;
		}

		// An AssetBundle in the engine stand-in's container format: a zip of named entries.
		static byte[] Bundle(string[] assets, byte[] data)
		{
			var ms = new MemoryStream();
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				foreach (string asset in assets)
					using (Stream s = zip.CreateEntry(asset).Open())
						s.Write(data, 0, data.Length);
			return ms.ToArray();
		}
	}
}
