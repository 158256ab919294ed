/*
 * Holds a table of ConstBaseData records indexed by id. The table is either allocated empty or
 * backed by a binary blob whose header lists id and offset pairs. With a blob, AllocAsRootData
 * only builds the offset table, and ReadOne decodes each record the first time the indexer or
 * SetupCsv touches it. ReleaseCache drops decoded records but keeps the bytes, so later reads
 * rebuild them. RW reads or writes a list prefixed with its count.
 */
using UnityEngine;
using System.IO;

public class ConstBaseDataArray<Type> where Type : ConstBaseData, new()
{
	private byte[] binaryBytes = null;

	public ConstBaseDataArray()
	{

	}

	private Type[] arrayData
	{
		get;set;
	}

	/// <summary>
	/// Absolute stream position of each id's record, or uint.MaxValue when the blob has no record
	/// for that id.
	/// </summary>
	private uint[] dataOffset
	{
		get;set;
	}

	public Type this[int nIndex]
	{
		get
		{
			// An out-of-range index returns default, which is null for reference types, instead of
			// throwing; an index in range is decoded first if it is still missing.
			if(nIndex >= 0 && nIndex < arrayData.Length)
			{
				ReadOne (nIndex);
				return arrayData[nIndex];
			}
			return default(Type);
		}
		set
		{
			arrayData[nIndex] = value;
		}
	}

	public int Length
	{
		get{ return arrayData.Length; }
	}

	public void Alloc(int nLength)
	{
		arrayData = new Type[nLength];
		dataOffset = null;
		binaryBytes = null;
	}

	public void AllocAsRootData(TextAsset ta, int nMax)
	{
		if(ta!=null)
		{
			AllocAsRootData (ta.bytes, nMax);
		}
	}

	public void AllocAsRootData(byte[] bytes, int nMax)
	{
		binaryBytes = bytes;
		if(bytes!=null)
		{
			MemoryStream ms = new MemoryStream(bytes);
			BinaryReader br = new BinaryReader(ms);
			DataRW data = new DataRW(br);
			// The header is a record count followed by that many id and offset pairs; nMax can
			// only grow, to the largest id plus one.
			int nBox = (int)data.RW_MS(0);
			int[] id = new int[nBox];
			uint[] offset = new uint[nBox];

			for (int i = 0; i < nBox; i++)
			{
				id [i] = (int)data.RW_MS (0);
				offset [i] = data.RW_MS (0u);
				if(nMax < id[i] + 1)
					nMax = id[i] + 1;
			}

			arrayData = new Type[nMax];
			arrayData.Clear ();

			dataOffset = new uint[nMax];
			dataOffset.Fill(uint.MaxValue,0);
			// Offsets are relative to the end of the header: a header ending at byte 20 with
			// offset 0 for id 3 gives dataOffset[3] = 20.
			uint nTemp = (uint)ms.Position;
			for (int i = 0; i < nBox; i++)
			{
				dataOffset [id [i]] = nTemp + offset[i];
			}
		}
	}

	public void ReleaseCache()
	{
		// Only binary-backed records are dropped, since ReadOne can rebuild them from the bytes.
		if (binaryBytes != null)
		{
			for (int i = 0; i < arrayData.Length; i++)
			{
				if (arrayData [i] != null) {
					arrayData [i].Release ();
					arrayData [i] = null;
				}
			}
		}
	}

	public int DebugAdd (Type data)
	{
		return 0;
	}

	public void Release()
	{
		for (int i = 0; i < arrayData.Length; i++)
		{
			if (arrayData [i] != null)
			{
				arrayData [i].Release ();
				arrayData [i] = null;
			}
		}
		arrayData = null;
		dataOffset = null;
		if (binaryBytes != null)
		{
			binaryBytes = null;
		}
	}

	public int Find(Type obj)
	{
		if (obj == null)
			return 0;
		return obj.id;
	}

	public bool IsExist (int nIndex)
	{
		if (binaryBytes != null)
		{
			if (arrayData [nIndex] == null)
			{
				if (dataOffset != null)
				{
					if (dataOffset [nIndex] != uint.MaxValue)
					{
						return true;
					}
				}
			} else
			{
				return true;
			}
		}
		return false;
	}

	private void ReadOne(int nIndex)
	{
		if (binaryBytes != null && arrayData [nIndex] == null)
		{
			if (dataOffset != null)
			{
				if (dataOffset [nIndex] != uint.MaxValue)
				{
					MemoryStream ms = new MemoryStream(binaryBytes);
					ms.Position = dataOffset [nIndex];

					BinaryReader br = new BinaryReader(ms);
					DataRW data = new DataRW(br);
					arrayData [nIndex] = new Type ();
					arrayData [nIndex].__Read (data);
				}
			}
		}
	}

	public bool RW(DataRW data, uint nMax = 65535)
	{
		if (data.isWrite)
		{
			int nCount = arrayData.ValidCount ();
			// The count width follows nMax: up to 255 uses one byte, up to 65535 two, otherwise
			// four. The reader must pass the same nMax.
			if (nMax <= 255)
				data.WriteArrayNumByte ((byte)nCount);
			else if (nMax <= 65535)
				data.WriteArrayNumUInt16 ((ushort)nCount);
			else
				data.WriteArrayNumUInt32 ((uint)nCount);
			if (nCount > 0)
			{
				foreach (Type t in arrayData.ValidList())
				{
					if (!t.__Write (data))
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
				arrayData[i] = new Type();
				// The reader's mode picks CSV or binary parsing for each new record.
				switch (data.type)
				{
				case DataRW.RWType.ReadString:
					if (!arrayData [i].ReadCsv (data))
						return false;
					break;
				case DataRW.RWType.ReadBinary:
					if (!arrayData [i].__Read (data))
						return false;
					break;
				}
			}
			return true;
		}
	}

	public bool SetupCsv()
	{
		int nCount = this.Length;
		for (int i = 0 ; i < nCount ; i++)
			ReadOne (i);
		// Every record is decoded first so that the fresh instance's SetupCsv sees the whole
		// array.
		Type setup = new Type ();
		return setup.SetupCsv (arrayData);
	}
}
