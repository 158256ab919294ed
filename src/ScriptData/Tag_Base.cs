/*
 * Defines the base of a tree of script tags and its binary form. Create turns a TagType into a
 * concrete tag object, and several types share one class. Write stores a tag as its type id, a
 * sub-block of parameter data and a child count, followed by one sub-block per child. Read
 * rebuilds the tree in that same order and hands each parameter id to the tag's RW. ChildList,
 * NextInside and Init walk the tree in pre-order through m_Child and m_Parent. At run time a tag
 * is driven through InitProcess, Process and FinishProcess with a ProcessData it creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ScriptData
{
	public abstract class Tag_Base
	{
		public class ProcessData
		{
		}

		/// <summary>
		/// Tag_Save.Process reads isDone, result and nErrorCode from this to decide when the tag
		/// ends and whether to report an error.
		/// </summary>
		public class ProcessData_WaitProcess : Tag_Base.ProcessData
		{
			public bool isDone;

			public int nErrorCode;

			public bool result = true;
		}

		/// <summary>
		/// Only the text Off, in any case, gives 0; every other string gives 1.
		/// </summary>
		public class OnOffConv : DataRW.DataConv
		{
			public override int ConvNumber(string t)
			{
				if (string.Compare(t, "Off", true) == 0)
				{
					return 0;
				}
				return 1;
			}
		}

		public class SceneConv : DataRW.DataConv
		{
			public override int ConvNumber(string t)
			{
				return (int)GameController.String2GameScene(t);
			}
		}

		public class BattlePhaseConv : DataRW.DataConv
		{
			public override int ConvNumber(string t)
			{
				return (int)BattleMain.String2BattleState(t);
			}
		}

		/// <summary>
		/// Matches the nine grid names without regard to case; any other text gives InvalidPos.
		/// </summary>
		public class PlayerPosConv : DataRW.DataConv
		{
			public override int ConvNumber(string t)
			{
				if (string.Compare(t, "FrontLeft", true) == 0)
				{
					return (byte)PlayerPosID.FrontLeft;
				}
				if (string.Compare(t, "FrontMiddle", true) == 0)
				{
					return (byte)PlayerPosID.FrontMiddle;
				}
				if (string.Compare(t, "FrontRight", true) == 0)
				{
					return (byte)PlayerPosID.FrontRight;
				}
				if (string.Compare(t, "MiddleLeft", true) == 0)
				{
					return (byte)PlayerPosID.MiddleLeft;
				}
				if (string.Compare(t, "MiddleMiddle", true) == 0)
				{
					return (byte)PlayerPosID.MiddleMiddle;
				}
				if (string.Compare(t, "MiddleRight", true) == 0)
				{
					return (byte)PlayerPosID.MiddleRight;
				}
				if (string.Compare(t, "BackLeft", true) == 0)
				{
					return (byte)PlayerPosID.BackLeft;
				}
				if (string.Compare(t, "BackMiddle", true) == 0)
				{
					return (byte)PlayerPosID.BackMiddle;
				}
				if (string.Compare(t, "BackRight", true) == 0)
				{
					return (byte)PlayerPosID.BackRight;
				}
				return (byte)PlayerPosID.InvalidPos;
			}
		}

		/// <summary>
		/// Values are stored as numbers, so reordering members or inserting one before existing
		/// members changes what saved data means. None is 0 and ends a tag's parameter list on
		/// read. ReadTag rejects any id from Param_Max_ID upward, the Reserved ones included.
		/// </summary>
		public enum ParamType
		{
			None,
			NoName,
			ID,
			Name,
			Scene,
			Show,
			Pos,
			From,
			Message,
			Hide,
			PushButton,
			Function,
			Skill,
			EnemyAttack,
			Time,
			Level,
			Hp,
			Line,
			BattleMember,
			BattlePhase,
			SkillPos,
			Size,
			Dir,
			ObjPos,
			Dungeon,
			Weapon,
			WaitChangePhase,
			Command,
			Arrow,
			Circle,
			Follow,
			Damage,
			Undead,
			Compare,
			Client,
			DungeonClear,
			Locate,
			Type,
			Power,
			Color,
			Wipe,
			ScriptClear,
			Top,
			OverlayUI,
			PosID,
			WaitEnd,
			Time2,
			Alfa,
			NowDungeon,
			Count,
			StoryFlashback,
			EventID,
			Platform,
			DungeonEventCount,
			RequireVersion,
			DungeonCategory,
			DungeonBattleNum,
			ExecCase,
			AssaultID,
			Assault,
			AssaultClear,
			HighEnlighten,
			Param_Max_ID,
			Reserved_00,
			Reserved_01,
			Reserved_02,
			Reserved_03,
			Reserved_04,
			Reserved_05,
			Reserved_06,
			Reserved_07,
			Reserved_08,
			Reserved_09,
			Reserved_10,
			Reserved_11,
			Reserved_12,
			Reserved_13,
			Reserved_14,
			Reserved_15,
			Reserved_16,
			Reserved_17,
			Reserved_18,
			Reserved_19,
			Reserved_20,
			Reserved_21,
			Reserved_22,
			Reserved_23,
			Reserved_24,
			Reserved_25,
			Reserved_26,
			Reserved_27,
			Reserved_28,
			Reserved_29,
			Reserved_30,
			Reserved_31
		}

		/// <summary>
		/// Also stored by number. Create builds nothing for NONE or any Reserved value, so tags of
		/// those types are dropped on read.
		/// </summary>
		public enum TagType
		{
			NONE,
			SCRIPT,
			CONDITION,
			PROGRESS,
			FADE,
			IMAGE,
			TALK,
			MESSAGE,
			INFO,
			WAIT,
			CHANGESCENE,
			TUTORIAL_BATTLE,
			BATTLE_SETUP,
			ENEMY,
			MEMBER,
			FOCUS,
			LABEL,
			GOTO,
			IF,
			TRUE,
			FALSE,
			RULE,
			EFFECT,
			PARAM,
			SHAKE,
			BGM,
			SE,
			F_FADE,
			SAVE,
			NEXT_SCENE,
			COMMAND,
			BLOCK_MESSAGE,
			INPUT,
			DEBUG,
			SKIP,
			POP,
			Reserved_00,
			Reserved_01,
			Reserved_02,
			Reserved_03,
			Reserved_04,
			Reserved_05,
			Reserved_06,
			Reserved_07,
			Reserved_08,
			Reserved_09,
			Reserved_10,
			Reserved_11,
			Reserved_12,
			Reserved_13,
			Reserved_14,
			Reserved_15,
			Reserved_16,
			Reserved_17,
			Reserved_18,
			Reserved_19,
			Reserved_20,
			Reserved_21,
			Reserved_22,
			Reserved_23,
			Reserved_24,
			Reserved_25,
			Reserved_26,
			Reserved_27,
			Reserved_28,
			Reserved_29,
			Reserved_30,
			Reserved_31
		}

		/// <summary>
		/// Serves both directions: ReadTag passes a reader and WriteParamData a writer, and the
		/// value DataRW returns is assigned back. Returning false for an unsupported param makes
		/// ReadTag discard the tag.
		/// </summary>
		public abstract bool RW(DataRW data, Tag_Base.ParamType type);

		protected List<Tag_Base> m_Child;

		protected Tag_Base m_Parent;

		public Tag_Base()
		{
			this.m_eType = Tag_Base.TagType.NONE;
			this.m_Child = null;
			this.m_Parent = null;
			this.m_ParamData = null;
		}

		public Tag_Base.TagType m_eType { get; set; }

		public DataRW m_ParamData { get; set; }

		/// <summary>
		/// The requested type is kept in m_eType even where classes are shared, so a WAIT tag is a
		/// Tag_Condition that still writes WAIT. TRUE and FALSE differ only by the constructor
		/// flag. Types not listed give null.
		/// </summary>
		public static Tag_Base Create(Tag_Base.TagType type)
		{
			Tag_Base tag_Base = null;
			switch (type)
			{
			case Tag_Base.TagType.SCRIPT:
				tag_Base = new Tag_Script();
				break;
			case Tag_Base.TagType.CONDITION:
			case Tag_Base.TagType.WAIT:
			case Tag_Base.TagType.IF:
				tag_Base = new Tag_Condition();
				break;
			case Tag_Base.TagType.PROGRESS:
				tag_Base = new Tag_Progress();
				break;
			case Tag_Base.TagType.FADE:
			case Tag_Base.TagType.F_FADE:
				tag_Base = new Tag_Fade();
				break;
			case Tag_Base.TagType.IMAGE:
				tag_Base = new Tag_Image();
				break;
			case Tag_Base.TagType.TALK:
			case Tag_Base.TagType.MESSAGE:
			case Tag_Base.TagType.INFO:
				tag_Base = new Tag_Message();
				break;
			case Tag_Base.TagType.CHANGESCENE:
				tag_Base = new Tag_ChangeScene();
				break;
			case Tag_Base.TagType.TUTORIAL_BATTLE:
				tag_Base = new Tag_TutorialBattle();
				break;
			case Tag_Base.TagType.BATTLE_SETUP:
			case Tag_Base.TagType.RULE:
				tag_Base = new Tag_BattleSetup();
				break;
			case Tag_Base.TagType.ENEMY:
				tag_Base = new Tag_Enemy();
				break;
			case Tag_Base.TagType.MEMBER:
				tag_Base = new Tag_Member();
				break;
			case Tag_Base.TagType.FOCUS:
				tag_Base = new Tag_Focus();
				break;
			case Tag_Base.TagType.LABEL:
				tag_Base = new Tag_Label();
				break;
			case Tag_Base.TagType.GOTO:
				tag_Base = new Tag_Goto();
				break;
			case Tag_Base.TagType.TRUE:
				tag_Base = new Tag_IfProcess(true);
				break;
			case Tag_Base.TagType.FALSE:
				tag_Base = new Tag_IfProcess(false);
				break;
			case Tag_Base.TagType.EFFECT:
				tag_Base = new Tag_Effect();
				break;
			case Tag_Base.TagType.PARAM:
				tag_Base = new Tag_Param();
				break;
			case Tag_Base.TagType.SHAKE:
				tag_Base = new Tag_Shake();
				break;
			case Tag_Base.TagType.BGM:
				tag_Base = new Tag_BGM();
				break;
			case Tag_Base.TagType.SE:
				tag_Base = new Tag_SE();
				break;
			case Tag_Base.TagType.SAVE:
				tag_Base = new Tag_Save();
				break;
			case Tag_Base.TagType.NEXT_SCENE:
				tag_Base = new Tag_NextScene();
				break;
			case Tag_Base.TagType.COMMAND:
				tag_Base = new Tag_Command();
				break;
			case Tag_Base.TagType.BLOCK_MESSAGE:
				tag_Base = new Tag_BlockMessage();
				break;
			case Tag_Base.TagType.INPUT:
				tag_Base = new Tag_Input();
				break;
			case Tag_Base.TagType.DEBUG:
				tag_Base = new Tag_Debug();
				break;
			case Tag_Base.TagType.SKIP:
				tag_Base = new Tag_Skip();
				break;
			case Tag_Base.TagType.POP:
				tag_Base = new Tag_Pop();
				break;
			}
			if (tag_Base != null)
			{
				tag_Base.m_eType = type;
			}
			return tag_Base;
		}

		/// <summary>
		/// This Enum.Parse overload is case-sensitive and also accepts numeric strings. An unknown
		/// name is logged and mapped to NONE.
		/// </summary>
		public static Tag_Base.TagType Name2TagType(string name)
		{
			Tag_Base.TagType result;
			try
			{
				result = (Tag_Base.TagType)Enum.Parse(typeof(Tag_Base.TagType), name);
			}
			catch (Exception ex)
			{
				Debug.LogError(string.Format("Name2TagType ({0})\n{1} Exception caught.", name, ex.ToString()));
				return Tag_Base.TagType.NONE;
			}
			return result;
		}

		/// <summary>
		/// Same parsing rules as Name2TagType, with None returned on failure.
		/// </summary>
		public static Tag_Base.ParamType Name2ParamType(string name)
		{
			Tag_Base.ParamType result;
			try
			{
				result = (Tag_Base.ParamType)Enum.Parse(typeof(Tag_Base.ParamType), name);
			}
			catch (Exception ex)
			{
				Debug.LogError(string.Format("Name2ParamType ({0})\n{1} Exception caught.", name, ex.ToString()));
				return Tag_Base.ParamType.None;
			}
			return result;
		}

		public virtual bool isNeedExec()
		{
			return true;
		}

		/// <summary>
		/// Appends children in call order, which is the order Write stores them and ChildList
		/// yields them.
		/// </summary>
		public void AddChild(Tag_Base data)
		{
			if (this.m_Child == null)
			{
				this.m_Child = new List<Tag_Base>();
			}
			this.m_Child.Add(data);
			data.m_Parent = this;
		}

		/// <summary>
		/// Appends the param id and then its value to the tag's own writer, which is created on
		/// first use. WriteTag later copies these bytes unchanged.
		/// </summary>
		public void WriteParamData(Tag_Base.ParamType type)
		{
			if (this.m_ParamData == null)
			{
				this.m_ParamData = DataRW.CreateWriter();
			}
			this.m_ParamData.RW_MS((uint)type);
			this.RW(this.m_ParamData, type);
		}

		/// <summary>
		/// The layout is WriteTag's type and parameter block, then the child count, then each child
		/// written recursively inside its own sub-block. Read expects exactly this order.
		/// </summary>
		public void Write(DataRW data)
		{
			this.WriteTag(data);
			int nChildCount = 0;
			if (this.m_Child != null)
			{
				nChildCount = this.m_Child.Count;
			}
			data.RW_MS((uint)nChildCount);
			for (int i = 0; i < nChildCount; i++)
			{
				DataRW dataRW = data.CreateSub(false);
				this.m_Child[i].Write(dataRW);
				dataRW.FinishSub();
			}
		}

		private void WriteTag(DataRW data)
		{
			data.RW_MS((uint)this.m_eType);
			DataRW dataRW = data.CreateSub(false);
			if (this.m_ParamData != null)
			{
				// GetBuffer exposes the whole backing array, which can be longer than the data
				// written, so only Length bytes are copied.
				dataRW.bw.Write((this.m_ParamData.bw.BaseStream as MemoryStream).GetBuffer(), 0, (int)this.m_ParamData.bw.BaseStream.Length);
			}
			dataRW.FinishSub();
		}

		/// <summary>
		/// If one child fails to read, the parent built so far is destroyed and null is returned,
		/// so the whole enclosing subtree is lost.
		/// </summary>
		public static Tag_Base Read(DataRW data)
		{
			Tag_Base tag_Base = Tag_Base.ReadTag(data);
			if (tag_Base == null)
			{
				return null;
			}
			int nChildCount = (int)data.RW_MS(0u);
			for (int i = 0; i < nChildCount; i++)
			{
				DataRW dataRW = data.CreateSub(false);
				Tag_Base tag_Base2 = null;
				if (dataRW != null)
				{
					tag_Base2 = Tag_Base.Read(dataRW);
					dataRW.FinishSub();
				}
				if (tag_Base2 == null)
				{
					tag_Base.Destroy();
					return null;
				}
				tag_Base.AddChild(tag_Base2);
			}
			return tag_Base;
		}

		private static Tag_Base ReadTag(DataRW data)
		{
			Tag_Base.TagType eType = (Tag_Base.TagType)((int)data.RW_MS(0u));
			Tag_Base tag_Base = Tag_Base.Create(eType);
			if (tag_Base == null)
			{
				// The parameter block is still opened and closed so the reader moves past it, even
				// though no tag is built.
				DataRW dataRW = data.CreateSub(false);
				dataRW.FinishSub();
				return null;
			}
			DataRW dataRW2 = data.CreateSub(false);
			if (dataRW2 != null)
			{
				// Reads id and value pairs until a None id. An id at or beyond Param_Max_ID, or
				// one the tag's RW refuses, abandons the tag.
				for (;;)
				{
					Tag_Base.ParamType paramType = (Tag_Base.ParamType)((int)dataRW2.RW_MS(0u));
					if (paramType == Tag_Base.ParamType.None)
					{
						break;
					}
					if (paramType >= Tag_Base.ParamType.Param_Max_ID)
					{
						dataRW2.FinishSub();
						return null;
					}
					if (!tag_Base.RW(dataRW2, paramType))
					{
						dataRW2.FinishSub();
						return null;
					}
				}
				dataRW2.FinishSub();
			}
			return tag_Base;
		}

		public IEnumerable ChildListAll()
		{
			return this.ChildList(2147483647);
		}

		/// <summary>
		/// An iterative pre-order walk limited to nDepth levels below this tag, which itself is
		/// never yielded. nNowPtr and nCount track the current tag's index among its siblings;
		/// after climbing up, the index is found again by searching the grandparent's list. For
		/// root with children A (holding B) and C, ChildList() yields A and C, while ChildListAll
		/// yields A, B and C.
		/// </summary>
		public IEnumerable ChildList(int nDepth = 1)
		{
			Tag_Base now = this;
			int nCount = -1;
			int nNowPtr = -1;
			for (;;)
			{
				if (nDepth > 0 && now.m_Child != null && now.m_Child.Count > 0)
				{
					nDepth--;
					nCount = now.m_Child.Count;
					nNowPtr = 0;
					now = now.m_Child[0];
					yield return now;
					continue;
				}
				bool isNext = false;
				while (now != this)
				{
					if (nNowPtr + 1 < nCount)
					{
						nNowPtr++;
						now = now.m_Parent.m_Child[nNowPtr];
						isNext = true;
						break;
					}
					now = now.m_Parent;
					nDepth++;
					if (now == this)
					{
						break;
					}
					nCount = now.m_Parent.m_Child.Count;
					nNowPtr = 0;
					// Identity search for the tag just climbed to among its own siblings, so the
					// walk can resume after it.
					while (nNowPtr < nCount && now != now.m_Parent.m_Child[nNowPtr])
					{
						nNowPtr++;
					}
					if (nNowPtr >= nCount)
					{
						break;
					}
				}
				if (!isNext)
				{
					break;
				}
				yield return now;
			}
			yield break;
		}

		/// <summary>
		/// Returns the pre-order successor: the first child if isChild is set, otherwise the next
		/// sibling of this tag or of the nearest ancestor that has one. The climb does not stop at
		/// any subtree root, so it continues into the rest of the tree and returns null after the
		/// last tag.
		/// </summary>
		private Tag_Base NextInside(bool isChild = true)
		{
			if (isChild && this.m_Child != null && this.m_Child.Count > 0)
			{
				return this.m_Child[0];
			}
			for (Tag_Base tag_Base = this; tag_Base.m_Parent != null && tag_Base.m_Parent.m_Child != null; tag_Base = tag_Base.m_Parent)
			{
				int count = tag_Base.m_Parent.m_Child.Count;
				for (int i = 0; i < count - 1; i++)
				{
					if (tag_Base == tag_Base.m_Parent.m_Child[i])
					{
						return tag_Base.m_Parent.m_Child[i + 1];
					}
				}
			}
			return null;
		}

		public virtual Tag_Base Next(bool isChild = true)
		{
			return this.NextInside(isChild);
		}

		/// <summary>
		/// Because NextInside climbs past this tag, InitInside runs on this tag, on its subtree and
		/// on every tag after it in pre-order, not only on its descendants.
		/// </summary>
		public void Init()
		{
			for (Tag_Base tag_Base = this; tag_Base != null; tag_Base = tag_Base.NextInside(true))
			{
				tag_Base.InitInside();
			}
		}

		public virtual void InitInside()
		{
		}

		/// <summary>
		/// Destroys children depth-first, then drops all links so the tree can no longer be walked
		/// from this tag.
		/// </summary>
		public virtual void Destroy()
		{
			if (this.m_Child != null)
			{
				int count = this.m_Child.Count;
				for (int i = 0; i < count; i++)
				{
					this.m_Child[i].Destroy();
				}
				this.m_Child.Clear();
				this.m_Child = null;
			}
			this.m_Parent = null;
			this.m_ParamData = null;
		}

		/// <summary>
		/// Reads or writes x and then y; that order is part of the stored format.
		/// </summary>
		public Vector2 RWVector2(DataRW data, Vector2 value)
		{
			value.x = data.RW(value.x);
			value.y = data.RW(value.y);
			return value;
		}

		/// <summary>
		/// A colour is stored as its web colour text and parsed back, so the returned value is
		/// whatever that text converts back to.
		/// </summary>
		public Color RWColor(DataRW data, Color value)
		{
			string t = data.RW(value.Color2WebColor(true));
			return t.WebColor2Color();
		}

		public object[] RWArray(DataRW data, params object[] values)
		{
			for (int i = 0; i < values.Length; i++)
			{
				// Only integer and char boxes are read or written, through the variable-size
				// RW_MS. Other types pass through untouched. Each value is converted for RW_MS and
				// the result is converted back to the value's original type.
				if (values[i] is char || values[i] is short || values[i] is int)
				{
					values[i] = Convert.ChangeType(data.RW_MS(Convert.ToInt32(values[i])), values[i].GetType());
				}
				else if (values[i] is byte || values[i] is ushort || values[i] is uint)
				{
					values[i] = Convert.ChangeType(data.RW_MS(Convert.ToUInt32(values[i])), values[i].GetType());
				}
			}
			return values;
		}

		/// <summary>
		/// Creates per-run state that is handed to Process and FinishProcess; base tags need none.
		/// </summary>
		public virtual Tag_Base.ProcessData InitProcess()
		{
			return null;
		}

		/// <summary>
		/// Returns whether the tag has finished; base tags finish at once.
		/// </summary>
		public virtual bool Process(Tag_Base.ProcessData data)
		{
			return true;
		}

		public virtual void FinishProcess(Tag_Base.ProcessData data)
		{
		}
	}
}
