using UnityEngine;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// パスワード付きZIPアーカイブ
/// Entries are read by name. The downloaded data archives still carry their 8-byte CRC header;
/// ZipFile finds the archive by its end record and allows leading bytes, so both those and the
/// bare script zips are taken as they come.
/// </summary>
public class ZipData
{
	ZipFile m_cZipFile;

	public ZipData(byte[] data, string password)
	{
		try {
			m_cZipFile = new ZipFile(new MemoryStream(data));
			m_cZipFile.Password = password;
		} catch (System.Exception e) {
			Debug.LogError("ZipData.Exception : " + e.ToString());
			m_cZipFile = null;
		}
	}

	/// <summary>
	/// 展開したデータ（無い・読めない時はnull）
	/// </summary>
	public byte[] GetData(string name)
	{
		if (m_cZipFile == null) {
			return null;
		}
		ZipEntry entry = m_cZipFile.GetEntry(name);
		if (entry == null) {
			return null;
		}
		try {
			using (Stream s = m_cZipFile.GetInputStream(entry)) {
				MemoryStream ms = new MemoryStream();
				s.CopyTo(ms);
				return ms.ToArray();
			}
		} catch (System.Exception e) {
			Debug.LogError("ZipData.GetData(" + name + ") : " + e.ToString());
			return null;
		}
	}

	public void Release()
	{
		if (m_cZipFile != null) {
			m_cZipFile.Close();
			m_cZipFile = null;
		}
	}
}
