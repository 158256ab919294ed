/*
 * FileLog holds no log state: Create returns an empty object, and the write and close methods are
 * empty and marked Conditional("ENABLE_FILE_LOG"), so calls to them are dropped unless that symbol
 * is defined. RW keeps the serialized log record layout, consuming it on read and writing
 * placeholder values on write. The static helpers pack a string into base64 text holding a zip
 * with one entry named "log", and unpack it again.
 */
using System;
using System.IO;
using System.Diagnostics;

using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

using UnityEngine;


//=========================================================================
/**
ファイルログ
*/
//=========================================================================
public class FileLog
{

	/// <summary>
	/// No memory log is kept, and isValid is false, so RW never returns a log object when reading.
	/// </summary>
	public string szMemoryLog {get {return null;}}
	public bool isValid {get {return false;}}

	/**
	作成
	*/
	public static FileLog Create(string szFileName, string szMemoryLog=null, bool isInitLog = true)
	{
		FileLog fileLog = new FileLog();
		return fileLog;
	}

	/**
	リード、ライト
	*/
	public static FileLog RW(FileLog fileLog, DataRW data, bool isAutoOpen = true)
	{
		// The record is consumed to keep the stream aligned, then null is returned because isValid
		// is false.
		if(data.isRead) {
			fileLog = new FileLog();
			fileLog.RWInside(data);
			if(!fileLog.isValid) {
				fileLog = null;
			}
		}
		else {
			if(fileLog == null) {
				// Even with no log object, a placeholder record is written so that readers find
				// the expected fields.
				FileLog fileLog2 = new FileLog();
				fileLog2.RWInside(data);
			} else {
				fileLog.RWInside(data);
			}
		}
		return fileLog;
	}

	//==================================================
	static public string GetCompressedLog(string log)
	{
		// Null or empty input gives an empty string rather than an empty archive.
		if(log != null && log != string.Empty) {
			// データを圧縮
			MemoryStream ms = new MemoryStream();
			ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(ms);
	
			// Level 9 is the strongest zip compression.
			zipStream.SetLevel(9);
	
			ZipEntry newEntry = new ZipEntry("log");
			zipStream.PutNextEntry(newEntry);
			
			// BinaryWriter writes the string with a length prefix, which ReadString in
			// GetDecompressedLog expects.
			BinaryWriter writer = new BinaryWriter(zipStream);
			writer.Write(log);
			
			zipStream.CloseEntry();
			zipStream.Finish();

			// GetBuffer can be longer than the data written, so only ms.Length bytes are encoded.
			return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
		}
		return string.Empty;
	}

	static public string GetDecompressedLog(string code)
	{
		if(code != null && code != string.Empty) {
			// データを解凍
			byte[] byteCode = Convert.FromBase64String(code);
			MemoryStream ms = new MemoryStream(byteCode);
			ICSharpCode.SharpZipLib.Zip.ZipInputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(ms);
			ZipEntry zipEntry = zipStream.GetNextEntry();
			// An archive whose first entry is missing or has another name gives an empty string;
			// text that is not base64 makes FromBase64String throw.
			if(zipEntry != null && zipEntry.Name == "log") {
				BinaryReader reader = new BinaryReader(zipStream);
				return reader.ReadString();
			}
		}
		return string.Empty;
	}

	//------------------------------------------------------------------
	/**
	閉じる
	*/
	[Conditional("ENABLE_FILE_LOG")]
	public void Close()
	{}

	//------------------------------------------------------------------
	private void RWInside(DataRW data)
	{
		// The layout is a string, a number and a flag, followed by a second string only when the
		// flag is true. Writing stores false, so the second string is never written.
		data.RW(string.Empty);

		data.RW_MSU(0);
		bool isFileLog = data.RW(false);
		if(isFileLog) {
			data.RW(string.Empty);
		}
	}

	//------------------------------------------------------------------
	/**
	ログデータ類
	*/
	[Conditional("ENABLE_FILE_LOG")]
	public void Write(string format, params object [] param)
	{}
	[Conditional("ENABLE_FILE_LOG")]
	public void WriteDirect(string log)
	{}
	[Conditional("ENABLE_FILE_LOG")]
	public void WriteC(string format, params object [] param)
	{}
	[Conditional("ENABLE_FILE_LOG")]
	public void WriteFlush()
	{}
	[Conditional("ENABLE_FILE_LOG")]
	public void LineSpace(int nLine=1)
	{}

	//------------------------------------------------------------------
	public static string GetTimeStr(string format=null)
	{
		System.DateTime nowTime = DateTime.Now;
		if(format != null) {
			return nowTime.ToString(format);
		}
		// With no format given, the result is 12 digits from year to second.
		return nowTime.ToString("yyMMddHHmmss");
	}
}
