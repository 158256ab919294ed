/*
 * A script tag whose NoName parameter picks what to save. An empty value calls SaveClearFlag, and
 * Formation, in any case, saves the formation of the first registered SetupCorpsFormationMain. Any
 * other value does nothing. InitProcess starts the save, and Process waits on the wait data it
 * returns, sending the player to the title on failure.
 */
using System.Collections.Generic;
using ScriptData;
using UnityEngine;

namespace ScriptData
{
	public class Tag_Save : Tag_Base
	{
		/// <summary>
		/// Shared by all instances and filled from elsewhere; only its first entry is used.
		/// </summary>
		private static List<SetupCorpsFormationMain> m_components = new List<SetupCorpsFormationMain>();

		public string m_szType;

		public Tag_Save()
		{
			this.m_szType = string.Empty;
		}

		public override bool RW(DataRW data, Tag_Base.ParamType type)
		{
			switch (type)
			{
			case Tag_Base.ParamType.NoName:
				this.m_szType = data.RW(this.m_szType);
				return true;
			}
			return false;
		}

		public override Tag_Base.ProcessData InitProcess()
		{
			if (this.m_szType == string.Empty)
			{
				return ScriptController.Instance.SaveClearFlag();
			}
			if (string.Compare(this.m_szType, "Formation", true) == 0)
			{
				SetupCorpsFormationMain setupCorpsFormationMain = this._GetPlayerSelectMain();
				if (setupCorpsFormationMain != null)
				{
					return setupCorpsFormationMain.SaveFormation();
				}
			}
			return null;
		}

		public override bool Process(Tag_Base.ProcessData data)
		{
			if (data != null)
			{
				Tag_Base.ProcessData_WaitProcess processData_WaitProcess = data as Tag_Base.ProcessData_WaitProcess;
				if (processData_WaitProcess != null)
				{
					// A failed save reports nErrorCode once. Clearing isDone makes later polls
					// return false without another error call.
					if (processData_WaitProcess.isDone && !processData_WaitProcess.result)
					{
						GameController.Instance.SceneReply_Error_GotoTitle(processData_WaitProcess.nErrorCode, true);
						processData_WaitProcess.isDone = false;
						return false;
					}
					return processData_WaitProcess.isDone;
				}
			}
			return true;
		}

		public static List<SetupCorpsFormationMain> COMPONENTS
		{
			get
			{
				return Tag_Save.m_components;
			}
			set
			{
				Tag_Save.m_components = value;
			}
		}

		private SetupCorpsFormationMain _GetPlayerSelectMain()
		{
			Debug.LogWarning("GameObject.FindObjectOfType<SetupCorpsFormationMain>() pre ");
			// With no registered component, InitProcess returns null and Process then finishes at
			// once.
			if (Tag_Save.COMPONENTS.Count == 0)
			{
				return null;
			}
			return Tag_Save.COMPONENTS[0];
		}
	}
}
