/*
 * Holds one server message: its type, text, button flags and news ID. RecieveData fills them, and
 * callers read them through typed properties.
 */
using UnityEngine;

public class ServerMessage : SavedBaseData
{
	private int __type = (int)Type.None;
	public string message = null;
	public int nNewsID;
	
	public enum Type
	{
		None = 0,
		ChargeMessage = 1,
		ChargeButtonMessage = 2,
		ChargeIcon = 3,
	}
	
	public enum Icon
	{
		None = 0,
		Present = 1,
		RakutenPoint = 2,
	}
	
	public Type type { get { return (Type)__type; } }
	public bool[] buttons { get; private set; }
	/// <summary>
	/// For ChargeIcon messages the text carries an icon code instead of display text. Every other
	/// type reports Icon.None.
	/// </summary>
	public Icon icon { get { return __type == (int)Type.ChargeIcon ? GetIcon() : Icon.None; } }
	
	/// <summary>
	/// Maps the text "1" and "2" to the two icons; any other text, including null, gives None.
	/// </summary>
	Icon GetIcon()
	{
		switch(message)
		{
		case "1":
			return Icon.Present;
		case "2":
			return Icon.RakutenPoint;
		}
		return Icon.None;
	}
	
	public new class NetworkData : NetworkData_Base
	{
		public int t;
		public string m;
		public bool[] b;
		public int n;
	}
	
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		var data = _data as NetworkData;
		// A null or wrong-typed payload leaves every field unchanged.
		if(data != null)
		{
			__type = data.t;
			message = data.m;
			buttons = data.b;
			nNewsID = data.n;
		}
		
		return this;
	}
}
