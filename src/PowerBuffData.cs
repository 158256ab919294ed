/*
 * Stores 256 integer buff values indexed by slot. They are saved locally as 256 entries in slot
 * order and exchanged with the server as the pbl array. The indexer gives direct read and write
 * access and throws for an index outside 0 to 255.
 */
using UnityEngine;
using System;

public class PowerBuffData : SavedBaseData
{
	public PowerBuffData()
	{
		anPowerBuffList = new int[256];
		for(int i = 0; i < anPowerBuffList.Length; i++)
		{
			anPowerBuffList[i] = 0;
		}
	}

	public int[] anPowerBuffList{ get; private set; }
	public int this[int i]
	{
		get
		{
			return anPowerBuffList[i];
		}
		set
		{
			anPowerBuffList[i] = value;
		}
	}

	protected override SavedBaseData RWInside(DataRW data, System.Object param)
	{
		for(int i = 0; i < anPowerBuffList.Length; i++)
		{
			anPowerBuffList[i] = (int)data.RW_MS((uint)anPowerBuffList[i]);
		}
		return this;
	}

	/// <summary>
	/// Copies server values from slot 0 upward. Values past slot 255 are dropped, and slots beyond
	/// a shorter array keep their old values.
	/// </summary>
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData data = _data as NetworkData;
		int i = 0;
		foreach(int val in data.pbl)
		{
			if(i < anPowerBuffList.Length)
			{
				anPowerBuffList[i++] = val;
			}
		}
		return this;
	}

	/// <summary>
	/// Sends a copy in a new array, so later changes to the list do not alter the built message.
	/// </summary>
	public override NetworkData_Base CreateSendData()
	{
		NetworkData data = new NetworkData();
		data.pbl = new int[anPowerBuffList.Length];
		int i = 0;
		foreach(int val in anPowerBuffList)
		{
			data.pbl[i++] = val;
		}
		return data;
	}

	public void Clear()
	{
		for(int i = 0; i < anPowerBuffList.Length; i++)
		{
			anPowerBuffList[i] = 0;
		}
	}

	public new class NetworkData : NetworkData_Base
	{
		public int[] pbl;
	}
}
