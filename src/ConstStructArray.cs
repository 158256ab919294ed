/*
 * Stores elements of a ConstStructInterface type and serialises them as a count followed by each
 * element. The count takes one byte up to an nMax of 255, two up to 65535, and otherwise four.
 * Each element's own RW does the reading or writing.
 */
using UnityEngine;

public class ConstStructArray<Type> where Type : ConstStructInterface
{
	public ConstStructArray()
	{

	}

	public Type[] arrayData
	{
		get;set;
	}

	public Type this[int nIndex]
	{
		get
		{
			return arrayData[nIndex];
		}
		set
		{
			arrayData[nIndex] = value;
		}
	}

	public int Length{
		// Reports 0 before any Alloc or read.
		get{ return arrayData==null?0:arrayData.Length; }
	}

	public void Alloc(int nLength)
	{
		arrayData = new Type[nLength];
	}

	public bool RW(DataRW data, uint nMax)
	{
		if (data.isWrite)
		{
			int nCount = arrayData.ValidCountS();
			if (nMax <= 255)
				data.WriteArrayNumByte ((byte)nCount);
			else if (nMax <= 65535)
				data.WriteArrayNumUInt16 ((ushort)nCount);
			else
				data.WriteArrayNumUInt32 ((uint)nCount);
			if (nCount > 0)
			{
				foreach (Type t in arrayData.ValidListS())
				{
					if (!t.RW (data))
						return false;
				}
			}
			return true;
		} else
		{
			int nCount = 0;
			if (nMax <= 255)
				nCount = data.ReadArrayNumByte (0, nMax);
			else if (nMax <= 65535)
				nCount = data.ReadArrayNumUInt16 (0, nMax);
			else
				nCount = (int)data.ReadArrayNumUInt32 (0, nMax);
			if (nCount > 0)
				arrayData = new Type[nCount];
			for (int i = 0; i < nCount; i++)
			{
				bool bSuccess = false;
				arrayData[i] = (Type)RW_2(arrayData[i], data, out bSuccess);
				if(!bSuccess)
					return false;
			}
			return true;
		}
	}

	public ConstStructInterface RW_2(ConstStructInterface s, DataRW data, out bool bSuccess)
	{
		// Passing the element as the interface boxes a struct Type, so RW changes the boxed copy.
		// That copy is returned for the caller to cast back and store.
		bSuccess = s.RW(data);
		return s;
	}
}
