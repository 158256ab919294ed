/*
 * Splits a command string with SplitCsv on commas and reads it by position. Element 0 is the
 * command name. Parameter i is element i+1, read as text, as an integer, or as a DecodeFrom64
 * result mapped to a class by LitJson.
 */
using System;
using UnityEngine;
using LitJson;

public class InteractiveCommand
{
	private string[] cmd;

	public InteractiveCommand(string command)
	{
		this.cmd = command.SplitCsv(',');
	}

	public string Command()
	{
		if (this.cmd != null && this.cmd.Length >= 1) {
			return this.cmd[0];
		}
		else {
			return null;
		}
	}

	public DataClass ParamClass<DataClass>(int nIndex)
	{
		string str = ParamS(nIndex).DecodeFrom64();
		Debug.Log("ParamClass=" + str);

		return JsonMapper.ToObject<DataClass>(ParamS(nIndex).DecodeFrom64());
	}

	public string ParamS(int nIndex)
	{
		// ParamS(0) returns cmd[1]. An index past the end yields an empty string, not an
		// exception.
		if (this.cmd != null && this.cmd.Length > nIndex + 1) {
			return this.cmd[nIndex + 1];
		}
		else {
			return string.Empty;
		}
	}

	public int ParamI(int nIndex)
	{
		string str = ParamS(nIndex);
		int nValue = 0;

		if (str != string.Empty) {
			try {
				// Unparsable text falls back to 0, the same as a missing parameter.
				nValue = int.Parse(str);
			}
			catch(Exception) {
			}
		}

		return nValue;
	}
}
