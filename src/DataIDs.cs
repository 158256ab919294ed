/*
 * Maps hashed names to 32-bit values. The pairs are loaded from and saved to a DataRW stream, and
 * read by binary search. They can be changed only between StartEdit and FinishEdit, which copy
 * them into a list and then back into an array sorted by id. Subclasses add header data through
 * the pre-read and pre-write hooks.
 */
using System;
using System.Collections.Generic;

public class DataIDs : System.Collections.IEnumerable
{
	public struct Files
	{
		public uint id;
		public uint u_data;
		public Files (uint p_id, uint _data) {
			id = p_id;
			u_data = _data;
		}
	}

	private Files[] files;

	private System.Collections.ArrayList editFiles;

	public System.Collections.IEnumerator GetEnumerator()
	{
		foreach (Files f in files) yield return f;
	}

	public void Init(byte[] bytes)
	{
		DataRW reader = DataRW.CreateReader(bytes);
		// The stream holds the count, then the InitPreRead data, then the id/value pairs.
		// GetBinary writes in the same order, so the two must change together.
		int fileNum = (int)reader.RW_MS(0u);
		InitPreRead(reader);
		
		files = new Files[fileNum];
		for ( int i = 0; i < fileNum; i++ ) {
			files[i].id     = reader.RW(files[i].id);
			files[i].u_data = reader.RW(files[i].u_data);
		}
	}

	protected virtual void InitPreRead(DataRW data)
	{
	}

	public uint GetData(string name)
	{
		return GetData(Name2ID(name));
	}

	public uint GetData(uint id)
	{
		// While an edit is open, lookups scan the edit list in order. Otherwise the binary search
		// below needs files sorted ascending by id. An unknown id returns 0, which looks the same
		// as a stored 0.
		if (editFiles != null) {
			int size = editFiles.Count;
			for (int i = 0; i < size; i++) {
				if (((Files)editFiles[i]).id == id)
					return ((Files)editFiles[i]).u_data;
			}
			return 0;
		}

		if (files == null)
			return 0;

		int start = 0;
		int end = files.Length;
		
		while (start < end) {
			int half = (start + end) / 2;
			if (files[half].id < id)
				start = half + 1;
			else if (files[half].id > id)
				end = half;
			else
				return files[half].u_data;
		}
		return 0;
	}

	public void StartEdit() {
		editFiles = new System.Collections.ArrayList ();
		if (files != null) {
			for (int i = 0; i < files.Length; i++)
				editFiles.Add(files[i]);
		}
	}

	public void FinishEdit() {
		
		if (editFiles != null) {
			
			int cnt = editFiles.Count;
			if (cnt > 0) {
				files = new Files[editFiles.Count];
				
				for (int i = 0; i < cnt; ++i) {
					files[i] = (Files)editFiles[i];
				}
				
				// Exchange sort by ascending id keeps GetData's binary search valid. An empty edit
				// list instead leaves files null, and then GetBinary returns null with length 0.
				for (int i = 0; i < cnt - 1; i++) {
					for (int j = i + 1; j < cnt; j++) {
						if (files[i].id > files[j].id) {
							Files ftmp = files[i];
							files[i] = files[j];
							files[j] = ftmp;
						}
					}
				}
			} else {
				files = null;
			}
			
			editFiles = null;
		}

	}

	public void Edit_AddFile ( string name, uint _data ) {
		
		// Does nothing unless StartEdit was called. An id already present is replaced only when
		// Edit_AddFile_IsNeedUpdate agrees, so ids stay unique in the list.
		if (editFiles != null) {
			
			uint id = Name2ID (name);
			
			Edit_AddFile_PreProcess(id, _data);
			
			for (int i = 0; i < editFiles.Count; i++) {
				if (((Files)editFiles[i]).id == id) {
					if (Edit_AddFile_IsNeedUpdate(((Files)editFiles[i]).u_data, _data)) {
						editFiles[i] = new Files(id, _data);
					}
					return;
				}
			}
			editFiles.Add (new Files(id, _data));
		}
	}

	protected virtual void Edit_AddFile_PreProcess(uint id, uint _data)
	{
	}

	protected virtual bool Edit_AddFile_IsNeedUpdate(uint uSrc, uint uDst)
	{
		return uSrc != uDst;
	}

	public byte[] GetBinary(out int nLength)
	{
		if (files != null) {
			DataRW writer = DataRW.CreateWriter();
			
			writer.RW_MS((uint)files.Length);
			GetBinaryPreWrite(writer);
			
			for (int i = 0; i < files.Length; i++) {
				writer.RW(files[i].id);
				writer.RW(files[i].u_data);
			}
			return writer.GetBinary(out nLength);
		} else {
			nLength = 0;
			return null;
		}
	}

	protected virtual void GetBinaryPreWrite(DataRW data)
	{
	}

	/// <summary>
	/// Case-insensitive hash that treats backslash as slash. It starts at the seed; for each
	/// uppercased char it multiplies by 77 and adds the char code, wrapping modulo 2^32. An empty
	/// name yields the seed, and "a\b" and "A/B" give the same id.
	/// </summary>
	public static uint Name2ID(string name)
	{
		const uint seed = 918507596;
		
		string szName = name.ToUpper();
		uint ID = seed;
		for ( int i = 0; i < szName.Length; i++ )
		{
			char ch = szName[i];
			
			ID = ID * 77;
			if ( ch == '\\' )
			{
				ch = '/';
			}
			ID += ch;
		}
		return ID;
	}
}
