/*
 * Plays the post-battle ceremony as a chain of talk-window messages about the consumable item that
 * was granted. OnStart fills the message slots and speaker fields from the party and the ConstData
 * tables. StartByDebug can fill the same fields from explicit players and choices; it sets
 * bDebugStart so that a later OnStart skips its own selection. The chosen speakers decide the
 * first State. After that, OnUpdate calls NextMessage and then SetMessage each time the talk
 * window reports isFinish. The last state sends OnBattleCeremonyEnd to objMessageReciever.
 */
using UnityEngine;
using System.Collections;

public class BattleCeremony : KTUIWindowBase
{
	/// <summary>
	/// Sizes the party buffer, which holds 7 formation slots plus 3 sub members, and the message
	/// slot array; it is also the range of the random index into a personality's ceremony message
	/// IDs.
	/// </summary>
	private const int MSG_COUNT = 10;	// セリフ数
	/// <summary>
	/// Upper bound on pages of the first exclusive conversation; SetMessage shows at most pages 0
	/// to 2.
	/// </summary>
	private const int EX_MSG_COUNT = 3;	// 専用メッセージ数
	/// <summary>
	/// Caps how many excluded player IDs are collected for the current consumable; any rows past
	/// this count are ignored.
	/// </summary>
	private const int GENERAL_EXCEPT_MAX = 100;	// 汎用メッセージ除外消費アイテム数
	/// <summary>
	/// Slot layout of the aPlayers and aRandom arrays passed to StartByDebug: each entry drives one
	/// speaker choice, and NUM is the slot count.
	/// </summary>
	public enum DEBUG_PLAYER_INDEX
	{
		PLAYER_EX1,
		PLAYER_GENERAL1,
		PLAYER_GENERAL2,
		PLAYER_EX2,
		PLAYER_GENERAL3,

		NUM,
	}
	/// <summary>
	/// Must be set before the sequence ends, because NextMessage sends OnBattleCeremonyEnd to it
	/// without a null check.
	/// </summary>
	public GameObject objMessageReciever{ get; set; }
	
	private KTUIFade fade;	// フェード
	private ConstConsumablesData consumablesData;
	public ScriptTalkWin objMessage;
	public ItemIcon objItemIcon;
	public ItemIcon objDispSwitchItemIcon;

	/// <summary>
	/// NextMessage walks these in order: S1, S1_2, S1_3 or B1, B2, then E, then N, S2 or B3, then
	/// End; any state whose speaker is missing is skipped.
	/// </summary>
	enum State{
		None,
		Start,
		Message_S1,
		Message_S1_2,
		Message_S1_3,
		Message_B1,
		Message_B2,
		Message_E,
		Message_N,
		Message_S2,
		Message_B3,
		End,
		Num,
	}
	private State eState;
	
	/// <summary>
	/// Slot 0 holds the raw first exclusive text, 1 and 2 the general pair, 3 the item explanation,
	/// 4 the present-day character, 5 the second exclusive and 6 the third general line.
	/// </summary>
	private string[] strMessage;
	/// <summary>
	/// Pages of the first exclusive conversation, split on form feed; its length decides whether
	/// S1_2 and S1_3 are reached.
	/// </summary>
	private string[] strExclusiveMessage;	// 専用メッセージ

	/// <summary>
	/// Non-null party members packed at the front in formation order and then sub-member order;
	/// trailing entries are null.
	/// </summary>
	private PlayerData[] aPlayerData;	// 隊員

	// マスコット
	private PlayerData playerExclusive1;	// セリフ１：専用
	/// <summary>
	/// These speaker fields stay null unless a matching table row is found, and NextMessage uses
	/// null to skip that speaker's state.
	/// </summary>
	private PlayerData playerExclusive2;	// セリフ２：専用
	private PlayerData playerGeneral1;		// セリフ１：汎用
	private PlayerData playerGeneral2;		// セリフ２：汎用
	private PlayerData playerGeneral3;		// セリフ３：汎用
	// 現代キャラ
	private int nSelectCommonCharacter;

	private GameObject objectEffect;
	public GameObject PrefabEffect;

	// ストーリー専用
	private GameObject m_objStoryOptionButton;
	public GameObject m_objStoryOption;
	public GameObject prefabStoryOptionButton;
	public GameObject prefabStoryOption;
	public AudioClip SE_MakyouClear;

	/// <summary>
	/// Set only by StartByDebug; when true, OnStart keeps the injected data and does not pick from
	/// the party.
	/// </summary>
	private bool bDebugStart;

	/// <summary>
	/// 開始時処理
	/// </summary>
	
	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_HelpMessage();
	}
	
	protected override void OnStart()
	{
		base.OnStart();

		// Normal path: gathers the party, picks speakers by random draw against the ceremony
		// tables and fills strMessage before the shared window setup below.
		if(!bDebugStart)
		{
			int nIndex = 0;
			int i;
			
			aPlayerData = new PlayerData[MSG_COUNT];

			// 隊員位置
			{
				// Packs formation players into aPlayerData without gaps, so nIndex ends as the
				// party count; for example, members in slots 0, 2 and 5 become entries 0 to 2.
				FormationData formationData = GameData.Instance.formationData[GameWorkData.Instance.nGroupIndex];
				for(i = 0;i < 7;i++)
				{
					if(formationData.formation[i] != null)
					{
						PlayerData player = formationData.formation[i].player;
						if(player != null)
						{
							aPlayerData[nIndex] = player;
							nIndex++;
						}
					}
				}
				// Sub members continue after the formation members, using the same running nIndex.
				for(i = 0;i < 3;i++)
				{
					PlayerData player = formationData.getSubMember(i);
					if(player != null)
					{
						aPlayerData[nIndex] = player;
						nIndex++;
					}
				}
				for(i = nIndex;i < MSG_COUNT;i++)
				{
					aPlayerData[i] = null;
				}
			}
			
			// 表示する消費アイテム
			int nConsumablesID = GameWorkData.Instance.nConsumable;
			// The consumable ID from GameWorkData selects the row whose id, strExplain2 and nKind
			// drive every table match and the item icon.
			consumablesData = ConstData.Instance.consumablesData[nConsumablesID];

			int nGeneralExceptCount = 0;	// 汎用メッセージ除外消費アイテム数
			int[] anGeneralExceptConsumables = new int[GENERAL_EXCEPT_MAX];	// 除外消費アイテムＩＤ

			// 汎用メッセージ除外消費アイテム
			for(i = 0;i < ConstData.Instance.ceremonyGeneralExceptList.Length;i++)
			{
				// Collects the player IDs that must not give general lines for this consumable; it
				// does not affect exclusive speakers.
				if(nGeneralExceptCount >= GENERAL_EXCEPT_MAX)
					break;

				ConstCeremonyGeneralExceptList cceremonygeneralexcept = ConstData.Instance.ceremonyGeneralExceptList[i];

				if(cceremonygeneralexcept != null)
				{
					if(cceremonygeneralexcept.nConsumablesID == nConsumablesID)
					{
						anGeneralExceptConsumables[nGeneralExceptCount++] = cceremonygeneralexcept.nPlayerID;
					}
				}
			}
			
			// ガイド抽出
			int nValidGuideCount = 0;
			// anValidGuide holds party indices, not player IDs, of the members who may give
			// general lines; for example, a party of 4 with member 1 excluded gives {0, 2, 3}.
			int[] anValidGuide = new int[nIndex];
			for(i = 0;i < nIndex;i++)
			{
				int nPlayerID = aPlayerData[i].id;
				bool bException = false;
				// 汎用メッセージ除去
				for(int j = 0;j < nGeneralExceptCount;j++)
				{
					if(anGeneralExceptConsumables[j] == nPlayerID)
					{
						bException = true;
						break;
					}
				}
				if(!bException)	// 汎用メッセージアリ
				{
					anValidGuide[nValidGuideCount] = i;
					nValidGuideCount++;
				}
			}
			
			
			// メッセージ
			{
				strMessage = new string[MSG_COUNT];
				for(i = 0;i < MSG_COUNT;i++)
				{
					strMessage[i] = null;
				}
			}
			string strMsg = string.Format("専用メッセージ１\f汎用メッセージ１\f汎用メッセージ２\fアイテム効果\f現代キャラメッセージ\f専用メッセージ２\f汎用メッセージ３".Localize());
			// The localized text is split on form feed into the message slots; this replaces the
			// array allocated above, and any slot not overwritten later keeps its entry from this
			// text.
			strMessage = strMsg.Split('\f');

			strExclusiveMessage = new string[EX_MSG_COUNT];
			for(i = 0;i < EX_MSG_COUNT;i++)
			{
				strExclusiveMessage[i] = null;
			}
			
			strMsg = string.Format("専用メッセージ１".Localize());	// 専用メッセージ１
			// Default page set for the first exclusive speaker, which the chosen conversation
			// replaces below.
			strExclusiveMessage = strMsg.Split('\f');

			int nMessageCount = 0;
			int[] anMessageIndex = new int[MSG_COUNT];
			// Parallel lists: aMessagePlayer holds each matching party member and anMessageIndex
			// the exclusive table row that matched it.
			PlayerData[] aMessagePlayer = new PlayerData[MSG_COUNT];
			// マスコット指定
			{
				// 専用メッセージガイド
				for(i = 0;i < ConstData.Instance.ceremonyExclusiveTable.Length;i++)
				{
					if(ConstData.Instance.ceremonyExclusiveTable[i] != null)
					{
						if(ConstData.Instance.ceremonyExclusiveTable[i].nConsumablesID == consumablesData.id)
						{
							// パーティーにいれば
							for(int j = 0;j < MSG_COUNT;j++)
							{
								if( (aPlayerData[j] != null) &&
									(aPlayerData[j].id == ConstData.Instance.ceremonyExclusiveTable[i].nPlayerID))
								{
									// Each matching row adds one entry, so a member with several
									// rows for this consumable has a higher chance of being
									// picked.
									aMessagePlayer[nMessageCount] = aPlayerData[j];
									anMessageIndex[nMessageCount] = i;
									nMessageCount++;
									break;
								}
							}
						}
					}
				}
				if(nMessageCount > 0)
				{
					// １人目
					nIndex = GameMath.rand(nMessageCount);
					playerExclusive1 = aMessagePlayer[nIndex];
					if(playerExclusive1 != null)
					{
						int firstID = ConstData.Instance.ceremonyExclusiveTable[anMessageIndex[nIndex]].nFirstMessageID;
						// Reset to 0 so that the ID is recorded only when the first-time message
						// is shown.
						GameWorkData.Instance.nCeremonyExclusiveMsgID = 0;
						// 見ていれば２番目以降
						if(GameData.Instance.ceremonyExclusiveMsgFlags.isSet(anMessageIndex[nIndex]))
						{
							// Once the row's flag is set, a random non-zero repeat ID replaces the
							// first message; for example, repeat IDs 12, 0 and 15 give candidates
							// {12, 15}.
							int[] aMessageRepIndex = new int[EX_MSG_COUNT];
							int nRepeatCount = 0;
							
							int messageID = ConstData.Instance.ceremonyExclusiveTable[anMessageIndex[nIndex]].nRepeatMessageID1;
							if(messageID != 0)
							{
								aMessageRepIndex[nRepeatCount++] = messageID;
							}
							messageID = ConstData.Instance.ceremonyExclusiveTable[anMessageIndex[nIndex]].nRepeatMessageID2;
							if(messageID != 0)
							{
								aMessageRepIndex[nRepeatCount++] = messageID;
							}
							messageID = ConstData.Instance.ceremonyExclusiveTable[anMessageIndex[nIndex]].nRepeatMessageID3;
							if(messageID != 0)
							{
								aMessageRepIndex[nRepeatCount++] = messageID;
							}
							if(nRepeatCount > 0)
							{
								// 繰り返しメッセージ
								firstID = aMessageRepIndex[GameMath.rand(nRepeatCount)];
							}
							else
							{
								// ０番が２番目以降のメッセージだった場合
								firstID = ConstData.Instance.ceremonyExclusiveTable[anMessageIndex[nIndex]].nRepeatMessageID1;
							}
						}
						else
						{
							// 初回メッセージ
							GameWorkData.Instance.nCeremonyExclusiveMsgID = anMessageIndex[nIndex];
						}
						// The stored text uses literal backslash-n and backslash-f; these become a
						// newline and a page break, and the page break splits it into
						// strExclusiveMessage.
						strMessage[0] = ConstData.Instance.ceremonyExclusiveConversation[firstID].strMessage;
						strMessage[0] = strMessage[0].Replace("\\n", "\n");
						strMessage[0] = strMessage[0].Replace("\\f", "\f");
						strExclusiveMessage = strMessage[0].Split('\f');
					}
				}
			}
			// Without an exclusive speaker, two different valid guides are drawn for a general
			// exchange matched on personality.
			if(playerExclusive1 == null)// 専用メッセージが１つもパーティーにいない
			{
				// ２人の違う性格で話をさせる
				
				// ２人の無作為抽出
				int nIndex1 = -1;
				int nIndex2 = -1;
				// With only one valid guide, nIndex2 stays -1, so playerGeneral2 stays null and B2
				// is skipped.
				if(nValidGuideCount > 0)
				{
					nIndex1 = anValidGuide[GameMath.rand(nValidGuideCount)];
					if(nValidGuideCount > 1)
					{
						nIndex2 = anValidGuide[GameMath.rand(nValidGuideCount)];
						// On a duplicate pick, the second index becomes party index 1 when the
						// first is 0, and 0 otherwise.
						if(nIndex1 == nIndex2)
							nIndex2 = (nIndex1 == 0)?1:0;
					}
				}

				// 情報
				if(nIndex1 >= 0)
				{
					// The first row that matches both the consumable and a non-zero personality
					// supplies nMessageID1; with personality 0, playerGeneral1 stays null.
					for(i = 0;i < ConstData.Instance.ceremonyGeneralTable.Length;i++)
					{
						if(ConstData.Instance.ceremonyGeneralTable[i] != null)
						{
							if(	(ConstData.Instance.ceremonyGeneralTable[i].nConsumablesID == consumablesData.id)	&&
								(aPlayerData[nIndex1] != null)	&&
								(ConstData.Instance.playerData[aPlayerData[nIndex1].id].nPersonality > 0) &&
								(ConstData.Instance.playerData[aPlayerData[nIndex1].id].nPersonality == ConstData.Instance.ceremonyGeneralTable[i].nPersonalityID) )
							{
								playerGeneral1 = aPlayerData[nIndex1];
								if(playerGeneral1 != null)
								{
									int nMsgIndex = ConstData.Instance.ceremonyGeneralTable[i].nMessageID1;
									strMessage[1] = ConstData.Instance.ceremonyGeneralConversation[nMsgIndex].strMessage;
									strMessage[1] = strMessage[1].Replace("\\n", "\n");
									break;
								}
							}
						}
					}
				}
				// The same search for the second speaker, which takes nMessageID2 from its
				// matching row.
				if(nIndex2 >= 0)
				{
					for(i = 0;i < ConstData.Instance.ceremonyGeneralTable.Length;i++)
					{
						if(ConstData.Instance.ceremonyGeneralTable[i] != null)
						{
							if(	(ConstData.Instance.ceremonyGeneralTable[i].nConsumablesID == consumablesData.id)	&&
								(aPlayerData[nIndex2] != null)	&&
								(ConstData.Instance.playerData[aPlayerData[nIndex2].id].nPersonality > 0) &&
								(ConstData.Instance.playerData[aPlayerData[nIndex2].id].nPersonality == ConstData.Instance.ceremonyGeneralTable[i].nPersonalityID) )
							{
								playerGeneral2 = aPlayerData[nIndex2];
								if(playerGeneral2 != null)
								{
									int nMsgIndex = ConstData.Instance.ceremonyGeneralTable[i].nMessageID2;
									strMessage[2] = ConstData.Instance.ceremonyGeneralConversation[nMsgIndex].strMessage;
									strMessage[2] = strMessage[2].Replace("\\n", "\n");
									break;
								}
							}
						}
					}
				}
			}
			// 装備品説明
			strMessage[3] = consumablesData.strExplain2;
			// The item explanation is always shown in Message_E, whichever speakers were picked.
			strMessage[3] = strMessage[3].Replace("\\n", "\n");
			// 現代キャラ
			{
				int nDispSwitchItemIconID;
				// This must run after the exclusive and general picks, because it only fires when
				// playerExclusive1 or playerGeneral1 is set.
				GenerateModernCharacterMessage(out nDispSwitchItemIconID);
				objDispSwitchItemIcon.iconID = nDispSwitchItemIconID;
			}
			// マスコット
			{
				// 専用メッセージガイド
				nIndex = 0;
				// The lists are reused for the second exclusive speaker, and nIndex becomes the
				// match count.
				for(i = 0;i < MSG_COUNT;i++)
				{
					anMessageIndex[i] = 0;
					aMessagePlayer[i] = null;
				}
				// These rows are matched only on player ID, so the consumable plays no part in
				// choosing the second exclusive speaker.
				for(i = 0;i < ConstData.Instance.ceremonyExclusiveMessageTable.Length;i++)
				{
					if(ConstData.Instance.ceremonyExclusiveMessageTable[i] != null)
					{
						for(int j = 0;j < MSG_COUNT;j++)
						{
							if( (aPlayerData[j] != null) &&
								(aPlayerData[j].id == ConstData.Instance.ceremonyExclusiveMessageTable[i].nPlayerID))
							{
								anMessageIndex[nIndex] = i;
								aMessagePlayer[nIndex++] = aPlayerData[j];
								break;
							}
						}
					}
				}
				if(nIndex > 0)
				{
					int nIndex1 = GameMath.rand(nIndex);
					playerExclusive2 = aMessagePlayer[nIndex1];
					if(playerExclusive2 != null)
					{
						// ランダムな１つを選択
						int nCeremonyMsgID1 = GameMath.rand(5);
						// One of five message ID columns is drawn; a 0 in that column falls back
						// to column 0.
						int nID = ConstData.Instance.ceremonyExclusiveMessageTable[anMessageIndex[nIndex1]].nCeremonyMsgID[nCeremonyMsgID1];
						if(nID == 0)
						{
							nID = ConstData.Instance.ceremonyExclusiveMessageTable[anMessageIndex[nIndex1]].nCeremonyMsgID[0];
						}
						strMessage[5] = ConstData.Instance.ceremonyExclusiveMessage[nID].strMessage;
						strMessage[5] = strMessage[5].Replace("\\n", "\n");
					}
				}
			}
			// 汎用
			if(nValidGuideCount > 0)
			{
				// The third general speaker is drawn again from the valid guides and may be the
				// same member as the first or second.
				int nIndex1 = anValidGuide[GameMath.rand(nValidGuideCount)];
				// ランダムな１つを選択
				int nSubIndex = GameMath.rand(MSG_COUNT);
				// The index runs over MSG_COUNT columns of the personality's nCeremonyMsgID, with
				// a fallback to column 0 when that entry is 0.
				int nID = ConstData.Instance.playerPersonality[ConstData.Instance.playerData[aPlayerData[nIndex1].id].nPersonality].nCeremonyMsgID[nSubIndex];
				if(nID == 0)
				{
					nID = ConstData.Instance.playerPersonality[ConstData.Instance.playerData[aPlayerData[nIndex1].id].nPersonality].nCeremonyMsgID[0];
				}
				playerGeneral3 = aPlayerData[nIndex1];
				if(playerGeneral3 != null)
				{
					strMessage[6] = ConstData.Instance.ceremonyGeneralMessage[nID].strMessage;
					strMessage[6] = strMessage[6].Replace("\\n", "\n");
				}
			}
		}
		// メッセージ開始フラグ
		if(playerExclusive1 != null)
			eState = State.Message_S1;
		else if(playerGeneral1 != null)
			eState = State.Message_B1;
		else
			eState = State.Message_E;
		
		// Shared by both paths; the starting state chosen just above (S1, else B1, else E) is
		// rendered by SetMessage at the end.
		objItemIcon.iconID = consumablesData.nKind;
		// The effect is parented to this window and placed 3 units up and 20 units deep in local
		// space; OnExit ends it.
		objectEffect = (GameObject)Instantiate(PrefabEffect);
		objectEffect.transform.parent = transform;
		objectEffect.transform.localPosition = new Vector3(0.0f,3.0f,20.0f);
		objectEffect.SetLayerChildAll(gameObject, 0);
		
		// The fade is created here and kept in a field so that OnExit can call FadeEnd on the same
		// object.
		fade = this.CreateFade(100f);
		fade.FadeStart(false);
		GameObject WindowParent = gameObject.FindFromNameInChild("WindowParent", int.MaxValue);
		WindowParent.Open(SE_ID.None);
		SoundManager.Instance.PlaySE(SE_MakyouClear);// 魔橙門クリアのSE.

		Vector2 pos = new Vector2( 0.0f, -1.7f);
		objMessage.SetPos(pos);
		// ストーリー専用
		EnableMessageFeature();
		// Renders the first state; from here on OnUpdate drives every transition.
		SetMessage();
		SoundManager.Instance.PlayBGM(BGM_PACK_ID.BattleCeremony);
	}
	
	/// <summary>
	/// Must be called before OnStart runs; it fills the same fields from aPlayers by
	/// DEBUG_PLAYER_INDEX slot, and a negative aRandom entry means a random draw for that slot.
	/// </summary>
	public void StartByDebug(int nConsumablesID,
		PlayerData[] aPlayers,
		int[] aRandom)
	{
		consumablesData = ConstData.Instance.consumablesData[nConsumablesID];

		// メッセージ
		{
			strMessage = new string[MSG_COUNT];
			for(int i = 0;i < MSG_COUNT;i++)
			{
				strMessage[i] = null;
			}
		}
		string strMsg = string.Format("専用メッセージ１\f汎用メッセージ１\f汎用メッセージ２\fアイテム効果\f現代キャラメッセージ\f専用メッセージ２\f汎用メッセージ３".Localize());
		// Same slot setup as OnStart, so that unfilled slots keep their localized entries.
		strMessage = strMsg.Split('\f');

		strExclusiveMessage = new string[EX_MSG_COUNT];
		for(int i = 0;i < EX_MSG_COUNT;i++)
		{
			strExclusiveMessage[i] = null;
		}

		// 隊員
		int[] aValidPlayerIndex = new int[aPlayers.Length];
		int   nValidPlayerCount = 0;
		for(int i = 0;i < aPlayers.Length;i++)
		{
			if(aPlayers[i] != null)
			{
				aValidPlayerIndex[nValidPlayerCount] = i;
				nValidPlayerCount++;
			}
		}

		// マスコット指定
		{
			// 専用メッセージガイド
			int nIndex = (int)DEBUG_PLAYER_INDEX.PLAYER_EX1;
			ConstCeremonyExclusiveTable exclusiveTable = null;
			// Only the EX1 slot is tried; the loop does not break, so the last matching row wins.
			if(aPlayers[nIndex] != null)
			{
				for(int i = 0;i < ConstData.Instance.ceremonyExclusiveTable.Length;i++)
				{
					if(ConstData.Instance.ceremonyExclusiveTable[i] != null)
					{
						if( (ConstData.Instance.ceremonyExclusiveTable[i].nConsumablesID == consumablesData.id) &&
							(ConstData.Instance.ceremonyExclusiveTable[i].nPlayerID == aPlayers[nIndex].id) )
						{
							playerExclusive1 = aPlayers[nIndex];
							exclusiveTable = ConstData.Instance.ceremonyExclusiveTable[i];
						}
					}
				}
				if(playerExclusive1 != null && exclusiveTable != null)
				{
					// ｘの冒頭メッセージ
					int nIndexEx1Msg = exclusiveTable.nFirstMessageID;
					GameWorkData.Instance.nCeremonyExclusiveMsgID = 0; // 0はNone
					// 見ていれば繰り返しメッセージ
					if(GameData.Instance.ceremonyExclusiveMsgFlags.isSet(playerExclusive1.id))
					{
						if(exclusiveTable.nRepeatMessageID2 != 0)
						{
							int nShowIndex = 0;
							// A non-negative choice is clamped to 0 or 1; for example, 5 becomes 1
							// and selects nRepeatMessageID2.
							if(aRandom[nIndex] >= 0)
							{
								nShowIndex = Mathf.Clamp(aRandom[nIndex],0,1);
							}
							else
							{
								nShowIndex = GameMath.rand(2);
							}
							if(nShowIndex <= 0)
							{
								nIndexEx1Msg = exclusiveTable.nRepeatMessageID1;
							}
							else
							{
								nIndexEx1Msg = exclusiveTable.nRepeatMessageID2;
							}
						}
						else
						{
							nIndexEx1Msg = exclusiveTable.nRepeatMessageID1;
						}
					}
					else
					{
						// 初回メッセージ
						GameWorkData.Instance.nCeremonyExclusiveMsgID = playerExclusive1.id;
					}
					strMessage[0] = ConstData.Instance.ceremonyExclusiveConversation[nIndexEx1Msg].strMessage;
					strMessage[0] = strMessage[0].Replace("\\n", "\n");
					strMessage[0] = strMessage[0].Replace("\\f", "\f");
					strExclusiveMessage = strMessage[0].Split('\f');
				}
			}
			// General lines are set only when the EX1 slot produced no exclusive speaker; each
			// search keeps the last matching row.
			if(playerExclusive1 == null)// 専用メッセージなし
			{
				// ２人目（汎用）
				nIndex = (int)DEBUG_PLAYER_INDEX.PLAYER_GENERAL1;
				if(aPlayers[nIndex] != null)
				{
					for(int i = 0;i < ConstData.Instance.ceremonyGeneralTable.Length;i++)
					{
						if(ConstData.Instance.ceremonyGeneralTable[i] != null)
						{
							if( (ConstData.Instance.ceremonyGeneralTable[i].nConsumablesID == consumablesData.id) &&
								(ConstData.Instance.playerData[aPlayers[nIndex].id].nPersonality > 0) &&
								(ConstData.Instance.ceremonyGeneralTable[i].nPersonalityID == ConstData.Instance.playerData[aPlayers[nIndex].id].nPersonality) )
							{
								playerGeneral1 = aPlayers[nIndex];
								int nMsgIndex = ConstData.Instance.ceremonyGeneralTable[i].nMessageID1;
								strMessage[1] = ConstData.Instance.ceremonyGeneralConversation[nMsgIndex].strMessage;
								strMessage[1] = strMessage[1].Replace("\\n", "\n");

							}
						}
					}
				}
				// ３人目（汎用）
				nIndex = (int)DEBUG_PLAYER_INDEX.PLAYER_GENERAL2;
				if(aPlayers[nIndex] != null)
				{
					for(int i = 0;i < ConstData.Instance.ceremonyGeneralTable.Length;i++)
					{
						if(ConstData.Instance.ceremonyGeneralTable[i] != null)
						{
							if( (ConstData.Instance.ceremonyGeneralTable[i].nConsumablesID == consumablesData.id) &&
								(ConstData.Instance.playerData[aPlayers[nIndex].id].nPersonality > 0) &&
								(ConstData.Instance.ceremonyGeneralTable[i].nPersonalityID == ConstData.Instance.playerData[aPlayers[nIndex].id].nPersonality) )
							{
								playerGeneral2 = aPlayers[nIndex];
								int nMsgIndex = ConstData.Instance.ceremonyGeneralTable[i].nMessageID2;
								strMessage[2] = ConstData.Instance.ceremonyGeneralConversation[nMsgIndex].strMessage;
								strMessage[2] = strMessage[2].Replace("\\n", "\n");
							}
						}
					}
				}
			}
		}
		// 装備品説明
		strMessage[3] = consumablesData.strExplain2;
		strMessage[3] = strMessage[3].Replace("\\n", "\n");

		// 現代キャラ
		int nDisplaySwitchItemIconID;
		// The item-switch icon ID is not applied on this path, because OnStart skips the
		// assignment when bDebugStart is set.
		GenerateModernCharacterMessage(out nDisplaySwitchItemIconID);

		// マスコット
		{
			// 専用メッセージガイド
			int nIndex = (int)DEBUG_PLAYER_INDEX.PLAYER_EX2;
			// The EX2 slot is matched against ceremonyExclusiveMessageTable by player ID only.
			if(aPlayers[nIndex] != null)
			{
				for(int i = 0;i < ConstData.Instance.ceremonyExclusiveMessageTable.Length;i++)
				{
					if(ConstData.Instance.ceremonyExclusiveMessageTable[i] != null)
					{
						if(ConstData.Instance.ceremonyExclusiveMessageTable[i].nPlayerID == aPlayers[nIndex].id)
						{
							playerExclusive2 = aPlayers[nIndex];
						}
					}
				}
				if(playerExclusive2 != null)
				{
					// ランダムな１つを選択
					int nCeremonyMsgID1 = 0;
					// A fixed choice is clamped to columns 0 to 4, and a negative choice draws one
					// of 5 columns.
					if(aRandom[nIndex] >= 0)
					{
						nCeremonyMsgID1 = Mathf.Clamp(aRandom[nIndex],0,4);
					}
					else
					{
						nCeremonyMsgID1 = GameMath.rand(5);
					}
					// This path indexes the table by the player's id rather than by the matched
					// row, and reads the text from ceremonyExclusiveConversation.
					int nID = ConstData.Instance.ceremonyExclusiveMessageTable[playerExclusive2.id].nCeremonyMsgID[nCeremonyMsgID1];
					if(nID == 0)
					{
						nID = ConstData.Instance.ceremonyExclusiveMessageTable[playerExclusive2.id].nCeremonyMsgID[0];
					}
					strMessage[5] = ConstData.Instance.ceremonyExclusiveConversation[nID].strMessage;
					strMessage[5] = strMessage[5].Replace("\\n", "\n");
				}
			}
		}
		// 汎用
		{
			int nIndex = (int)DEBUG_PLAYER_INDEX.PLAYER_GENERAL3;
			// An empty GENERAL3 slot falls back to a random non-null player taken from any slot.
			playerGeneral3 = aPlayers[nIndex];
			if(playerGeneral3 == null)
			{
				// ランダムな１つを選択
				int nIndex1 = GameMath.rand(nValidPlayerCount);
				playerGeneral3 = aPlayers[aValidPlayerIndex[nIndex1]];
			}
			if(playerGeneral3 != null)
			{
				int nCeremonyMsgID1 = 0;
				if(aRandom[nIndex] >= 0)
				{
					// A fixed choice is clamped to the range 0 to MSG_COUNT; a 0 entry falls back
					// to column 0.
					nCeremonyMsgID1 = Mathf.Clamp(aRandom[nIndex],0,MSG_COUNT);
				}
				else
				{
					nCeremonyMsgID1 = GameMath.rand(MSG_COUNT);
				}
				int nID = ConstData.Instance.playerPersonality[ConstData.Instance.playerData[playerGeneral3.id].nPersonality].nCeremonyMsgID[nCeremonyMsgID1];
				if(nID == 0)
				{
					nID = ConstData.Instance.playerPersonality[ConstData.Instance.playerData[playerGeneral3.id].nPersonality].nCeremonyMsgID[0];
				}
				
				strMessage[6] = ConstData.Instance.ceremonyGeneralMessage[nID].strMessage;
				strMessage[6] = strMessage[6].Replace("\\n", "\n");
			}
		}
		// Makes OnStart skip party-based selection and reuse everything set here.
		bDebugStart = true;
	}

	/// <summary>
	/// 更新開始処理
	/// </summary>
	private void SetMessage()
	{
		// Shows the face and text for eState; each speaker case reads its player field, which
		// NextMessage guarantees is non-null when the state is reached.
		switch(eState)
		{
		case State.Message_S1:
			objMessage.SetFace(ScriptTalkWin.TalkFaceLocate.Left,
								playerExclusive1.nFaceID,
								playerExclusive1.name,
								true);
			// Pages 0 to 2 of the split exclusive text map to S1, S1_2 and S1_3.
			objMessage.SetMessage(ScriptTalkWin.TalkFaceLocate.Left, strExclusiveMessage[0]);
			break;

		case State.Message_S1_2:
			objMessage.SetFace(ScriptTalkWin.TalkFaceLocate.Left,
								playerExclusive1.nFaceID,
								playerExclusive1.name,
								true);
			objMessage.SetMessage(ScriptTalkWin.TalkFaceLocate.Left, strExclusiveMessage[1]);
			break;

		case State.Message_S1_3:
			objMessage.SetFace(ScriptTalkWin.TalkFaceLocate.Left,
								playerExclusive1.nFaceID,
								playerExclusive1.name,
								true);
			objMessage.SetMessage(ScriptTalkWin.TalkFaceLocate.Left, strExclusiveMessage[2]);
			break;

		case State.Message_B1:
			objMessage.SetFace(ScriptTalkWin.TalkFaceLocate.Left,
								playerGeneral1.nFaceID,
								playerGeneral1.name,
								true);
			objMessage.SetMessage(ScriptTalkWin.TalkFaceLocate.Left, strMessage[1]);
			break;
			
		case State.Message_B2:
			objMessage.SetFace(ScriptTalkWin.TalkFaceLocate.Right,
								playerGeneral2.nFaceID,
								playerGeneral2.name,
								true);
			objMessage.SetMessage(ScriptTalkWin.TalkFaceLocate.Right, strMessage[2]);
			break;
			
		case State.Message_E:
			objMessage.EraseFace(ScriptTalkWin.TalkFaceLocate.Left);
			objMessage.EraseFace(ScriptTalkWin.TalkFaceLocate.Right);
			// Both faces are cleared so that the item explanation appears with no speaker.
			objMessage.SetMessage(ScriptTalkWin.TalkFaceLocate.None, strMessage[3]);
			break;
			
		case State.Message_N:
			// nSelectCommonCharacter is a row index into commonCharacter set by
			// GenerateModernCharacterMessage; 0 means no character and keeps this state
			// unreachable.
			objMessage.SetFace(ScriptTalkWin.TalkFaceLocate.Left,
								ConstData.Instance.commonCharacter[nSelectCommonCharacter].nImageID,
								ConstData.Instance.commonCharacter[nSelectCommonCharacter].name,
								true);
			objMessage.SetMessage(ScriptTalkWin.TalkFaceLocate.Left, strMessage[4]);
			// An icon ID above 0 means an item-condition character was chosen, so the item icon is
			// animated into the switch icon.
			if (objDispSwitchItemIcon.iconID > 0)
			{
				StartCoroutine(SwitchItemIcon(objItemIcon, objDispSwitchItemIcon));
			}
			break;
			
		case State.Message_S2:
			objMessage.SetFace(ScriptTalkWin.TalkFaceLocate.Right,
								playerExclusive2.nFaceID,
								playerExclusive2.name,
								true);
			objMessage.SetMessage(ScriptTalkWin.TalkFaceLocate.Right, strMessage[5]);
			break;
			
		case State.Message_B3:
			// A speaker with personality 0 has no line, so the state advances at once; from B3
			// that ends the ceremony.
			if(ConstData.Instance.playerData[playerGeneral3.id].nPersonality > 0)
			{
				objMessage.SetFace(ScriptTalkWin.TalkFaceLocate.Right,
									playerGeneral3.nFaceID,
									playerGeneral3.name,
									true);
				objMessage.SetMessage(ScriptTalkWin.TalkFaceLocate.Right, strMessage[6]);
			}
			else
			{
				NextMessage();// 会話がなかったので次へ
			}
			break;
			
		case State.End:
		break;
		}
	}

	/// <summary>
	/// Advances one state each time the talk window finishes a message.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();
		if(objMessage.isFinish)
		{
			// The flag is cleared first so that one finished message advances the state only once.
			objMessage.isFinish = false;
			NextMessage();// フェーズに合わせたメッセージの変更
			SetMessage();
		}
	}
	
	/// <summary>
	/// Only moves eState or ends the ceremony; OnUpdate calls SetMessage afterwards to render the
	/// new state.
	/// </summary>
	public void NextMessage()
	{
		switch(eState)
		{
		case State.Message_S1:
			eState = State.Message_E;
			// Split never returns null entries, so in practice the page count decides whether the
			// next page is shown.
			if(strExclusiveMessage.Length >= 2)	// 用意されていればメッセージがnullになっていない
			{
				if(strExclusiveMessage[1] != null)
				{
					eState = State.Message_S1_2;
				}
			}
			break;

		case State.Message_S1_2:
			eState = State.Message_E;
			if(strExclusiveMessage.Length >= 3)	// 用意されていればメッセージがnullになっていない
			{
				if(strExclusiveMessage[2] != null)
				{
					eState = State.Message_S1_3;
				}
			}
			break;

		case State.Message_S1_3:
			eState = State.Message_E;
			break;

		case State.Message_B1:
			eState = State.Message_E;
			if(playerGeneral2 != null)
			{
				eState = State.Message_B2;
			}
			break;
		case State.Message_B2:
			eState = State.Message_E;
			break;
		// After the item explanation, the order is present-day character, then second exclusive,
		// then third general; with none of them, the ceremony ends here.
		case State.Message_E:
			if(nSelectCommonCharacter > 0)
			{
				eState = State.Message_N;
			}
			else if(playerExclusive2 != null)
			{
				eState = State.Message_S2;
			}
			else if(playerGeneral3 != null)
			{
				eState = State.Message_B3;
			}
			else
			{
				// Ending sends the notification and parks in End, where SetMessage and NextMessage
				// do nothing.
				objMessageReciever.SendMessage("OnBattleCeremonyEnd");
				eState = State.End;
			}
			break;
		case State.Message_N:
			if(playerExclusive2 != null)
			{
				eState = State.Message_S2;
			}
			else if(playerGeneral3 != null)
			{
				eState = State.Message_B3;
			}
			else
			{
				objMessageReciever.SendMessage("OnBattleCeremonyEnd");
				eState = State.End;
			}
			break;
		// The second exclusive line is final, so the third general line is not shown after it.
		case State.Message_S2:
			objMessageReciever.SendMessage("OnBattleCeremonyEnd");
			eState = State.End;
			break;
		case State.Message_B3:
			objMessageReciever.SendMessage("OnBattleCeremonyEnd");
			eState = State.End;
			break;
		}
	}
	
	protected override void OnExit()
	{
		// The component lets the effect run out its remaining loops instead of stopping it
		// abruptly.
		EffectSpriteStudio EffectSS = objectEffect.AddComponent<EffectSpriteStudio>();
		EffectSS.m_isAutoLoopFinish = true;//ループ回数が終わったらエフェクトを終わらせる

		fade.FadeEnd(false);
		GameObject WindowParent = gameObject.FindFromNameInChild("WindowParent", int.MaxValue);
		gameObject.CloseDirect(WindowParent);
	}
	
	/// <summary>
	/// Returning null means this window supplies no help text.
	/// </summary>
	public override string GetHelpMessage()
	{
		return null;
	}


	/// <summary>
	/// 現代キャラ衣装の発生判定とメッセージ生成
	/// </summary>
	/// <param name="nDispSwitchItemIconID">dispSwitchItemIconのID（0は無効）</param>
	/// <returns>現代キャラ衣装が発生したかどうか</returns>
	private bool GenerateModernCharacterMessage(out int nDispSwitchItemIconID)
	{
		// The icon ID starts at 0 (no switch) and nSelectCommonCharacter at 0 (no character)
		// before any return.
		nDispSwitchItemIconID = 0;
		if(strMessage.Length <= 0) { return false; }
		nSelectCommonCharacter = 0;
		// Only runs when the sequence has a first speaker; index 0 of commonCharacter is never a
		// candidate.
		if(playerExclusive1 != null || playerGeneral1 != null )
		{
			int[] aValidCommonIndex = new int[ConstData.Instance.commonCharacter.Length];
			int   nValidCommonIndexCount = 0;
			int[] aValidCommonItemSwitchIndex = new int[ConstData.Instance.commonCharacter.Length];
			int   nValidCommonItemSwitchIndexCount = 0;
			// Only characters whose script flag is set qualify, and they are split into
			// item-condition and plain candidates.
			for(int i=1; i<ConstData.Instance.commonCharacter.Length; i++)
			{
				if(ConstData.Instance.commonCharacter[i]!=null && GameData.Instance.scriptFlags.isSet(ConstData.Instance.commonCharacter[i].nCeremonyEnableScriptID) )
				{
					if(ConstData.Instance.commonCharacter[i].nCondItemID > 0)
					{
						// An item-condition character needs the current consumable and a local
						// time between dateStart and dateEnd, with both ends included.
						if( consumablesData!=null && consumablesData.id == ConstData.Instance.commonCharacter[i].nCondItemID
							&& System.DateTime.Now >= ConstData.Instance.commonCharacter[i].dateStart 
							&& System.DateTime.Now <= ConstData.Instance.commonCharacter[i].dateEnd)
						{
							aValidCommonItemSwitchIndex[nValidCommonItemSwitchIndexCount] = i;
							nValidCommonItemSwitchIndexCount++;
						}
					}
					else
					{
						aValidCommonIndex[nValidCommonIndexCount] = i;
						nValidCommonIndexCount++;
					}
				}
			}
			// Item-condition characters take priority over plain ones, and only they set a switch
			// icon ID.
			if(nValidCommonItemSwitchIndexCount > 0)
			{
				nSelectCommonCharacter = aValidCommonItemSwitchIndex[GameMath.rand(nValidCommonItemSwitchIndexCount)];		// ランダムな１つを選択
				nDispSwitchItemIconID = ConstData.Instance.commonCharacter[nSelectCommonCharacter].nDispSwitchItemIconID;
			}
			else
			{
				// If no general character is unlocked, the count is 0 and no present-day character
				// is shown.
				if(nValidCommonIndexCount <= 0) { return false; }
				nSelectCommonCharacter = aValidCommonIndex[GameMath.rand(nValidCommonIndexCount)];		// ランダムな１つを選択
			}
			// One of five message ID columns is drawn, falling back to column 0 when that entry is
			// 0.
			int nCeremonyMsgID1 = GameMath.rand(5);				// ランダムな１つを選択
			int nID = ConstData.Instance.commonCharacter[nSelectCommonCharacter].nCeremonyMsgID[nCeremonyMsgID1];
			if(nID == 0)
			{
				nID = ConstData.Instance.commonCharacter[nSelectCommonCharacter].nCeremonyMsgID[0];
			}
			
			strMessage[4] = ConstData.Instance.ceremonyCommonCharacterMessage[nID].strMessage;
			strMessage[4] = strMessage[4].Replace("\\n", "\n");
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Creates the settings button only once, because the null check prevents a second copy on
	/// repeated calls.
	/// </summary>
	public void EnableMessageFeature()
	{
		
		
		float x = 2.6f;
		float y = -3.1f;
		
		//STORYオプションボタン配置
		if(m_objStoryOptionButton==null){
			// The button is placed as a child of this window at local position 2.6, -3.1, 1 with
			// unit scale.
			m_objStoryOptionButton = (GameObject)Instantiate(prefabStoryOptionButton);
			m_objStoryOptionButton.ToChildObject(gameObject);
			m_objStoryOptionButton.transform.localPosition = new Vector3(x,y,1f);
			m_objStoryOptionButton.transform.localScale = Vector3.one;
			
			GameObject text = m_objStoryOptionButton.FindFromNameInChild("Text", int.MaxValue);
			text.ChangeText("設定".Localize());
			
			
			// The button reports to this object through objReciever, with nType 3.
			ScriptEmptyButton button = m_objStoryOptionButton.GetComponent<ScriptEmptyButton>();
			button.objReciever = gameObject;
			button.nType = 3;
			
		}
	}
	
	/// <summary>
	/// Each call with StoryOption instantiates a new options page under this window and keeps only
	/// the newest in m_objStoryOption.
	/// </summary>
	public void OnPushButton(string name){
		if(name=="StoryOption")
		{
			GameObject linkPrefab;
			linkPrefab = (GameObject)Instantiate(prefabStoryOption);
			linkPrefab.transform.parent = this.gameObject.transform;
			linkPrefab.GetComponent<PageOption>().LastPage();
			m_objStoryOption = linkPrefab;
		}
	}
	
	/// <summary>
	/// Coroutine that hides fromIcon, then shows toIcon, with the clear sound between them.
	/// </summary>
	private IEnumerator SwitchItemIcon(ItemIcon fromIcon, ItemIcon toIcon)
	{
		AnimationHide animFrom = fromIcon.gameObject.AddComponent<AnimationHide>();
		animFrom.bDontDestroy = true;
		// Waits one frame at a time until the hide animation reports isFinish.
		while(animFrom.GetStatus().isFinish==false){
			yield return null;
		}
		if (fromIcon.gameObject.activeSelf) 
			fromIcon.gameObject.SetActive(false);
		
		// The hide component is removed once the icon is inactive, so it does not stay on
		// fromIcon.
		Destroy(animFrom);
		
		SoundManager.Instance.PlaySE(SE_MakyouClear);// 魔橙門クリアのSE.
		if (!toIcon.gameObject.activeSelf)
			toIcon.gameObject.SetActive(true);
		
		// The show animation is added after toIcon is active.
		toIcon.gameObject.AddComponent<AnimationShow>();
	}
}
