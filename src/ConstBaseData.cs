/*
 * Base for constant-table rows, each keyed by an integer id and serialized through one RW override
 * that both Read and Write call, wrapped in a sub-reader by __Read and __Write. ReadNormal loads a
 * whole ConstBaseDataArray table. It tries a CSV file first and, if that yields null, falls back
 * to Read, which takes packed bytes from ConstData.zipData or else ConstData.assetBundle. The CSV
 * loader stores each parsed line at the index given by its id, then runs SetupCsv on the table.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 定数ベースデータ
/// </summary>
public abstract class ConstBaseData : GameDataBase
{
  /// <summary>
  /// 定数: ID
  /// </summary>
  public int id { get; set; }


  public ConstBaseData()
    {
        id = 0;
    }

    /// <summary>
    /// 比較演算子
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <returns></returns>
    public static bool operator ==(ConstBaseData p1, ConstBaseData p2)
    {
        // Two nulls are equal and one null is unequal; otherwise only the ids are compared, so
        // distinct instances with the same id count as equal.
        if (ReferenceEquals(p1, null))
        {
            if (ReferenceEquals(p2, null))
            {
                return true;
            }
            return false;
        }
        if (ReferenceEquals(p2, null))
        {
            return false;
        }

        return (p1.id == p2.id);
    }

    public static bool operator !=(ConstBaseData p1, ConstBaseData p2)
    {
        // Mirrors ==: true when exactly one side is null or the ids differ.
        if (ReferenceEquals(p2, null))
        {
            if (ReferenceEquals(p1, null))
            {
                return false;
            }
            return true;
        }
        if (ReferenceEquals(p1, null))
        {
            return true;
        }

        return !(p1.id == p2.id);
    }

    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public virtual bool ReadCsv(DataRW data)
    {
        return __Read(data);
    }

    public bool __Read(DataRW data)
    {
        // Read runs against a sub-reader made from data, and FinishSub is called whatever Read
        // returns, so each CreateSub is paired with its finish.
        DataRW sub_data = data.CreateSub(false);
        bool ret = Read(sub_data);
        sub_data.FinishSub();
        return ret;
    }

    public virtual bool Read(DataRW data)
    {
        return RW(data);
    }

    public bool __Write(DataRW data)
    {
        DataRW sub_data = data.CreateSub(false);
        bool ret = Write(sub_data);
        sub_data.FinishSub();
        return ret;
    }

    public virtual bool Write(DataRW data)
    {
        return RW(data);
    }

    /// <summary>
    /// Subclasses override this; the base returns false, and the CSV loader stores only rows whose
    /// ReadCsv returns true.
    /// </summary>
    protected virtual bool RW(DataRW data)
    {
        return false;
    }

    public virtual void Release()
    {
    }

    protected virtual void StartReadCsv()
    {
    }

    public virtual bool isValid()
    {
        // An id of 0, as set by the constructor and by Clear, counts as invalid; only positive ids
        // pass.
        return (this != null && id > 0);
    }

    public virtual void Clear()
    {
        id = 0;
    }

    public virtual bool SetupCsv(ConstBaseData[] data)
    {
        return true;
    }

    //-----------------------------------------------------------
    // ＣＳＶデータ読み込み
    //-----------------------------------------------------------
    private static string[] ReadLine(StreamReader sr)
    {
        // Called only after Peek reports more input; each field from SplitCsv is trimmed, so
        // fields 'a ' and ' b' become 'a' and 'b'.
        string str = sr.ReadLine();
        string[] token = str.SplitCsv(',');
        for ( int i = 0; i < token.Length; i++ )
        {
            token[i] = token[i].Trim();
        }
        return token;
    }

    /// <summary>
    /// csv 読み込み
    /// </summary>
    /// <typeparam name="Type"></typeparam>
    /// <param name="path"></param>
    /// <param name="nMax"></param>
    /// <returns></returns>
    public static ConstBaseDataArray<Type> ReadCsv<Type>( string path, int nMax, bool isCopy ) where Type : ConstBaseData, new()
    {
        // Outside the Windows editor, or outside debug mode, null comes back at once, which makes
        // ReadNormal fall back to the packed data.
        if ( Application.platform != RuntimePlatform.WindowsEditor )
        {
            return null;
        }

        ConstBaseDataArray<Type> list = null;

        if (!GameController.isDebugMode)
        {
            return null;
        }

        string filepath;
        // MapSetting, matched case-insensitively, is read from the project's WorkData/MapData
        // folder; every other table comes from a fixed absolute folder.
        if (string.Compare(path, "MapSetting", true) == 0)
        {
            filepath = Application.dataPath + "/../WorkData/MapData/" + path + ".csv";
        }
        else
        {
            filepath = "c:/NobuRPG/Data/Csv/" + path + ".csv";
        }
        // Used only when isCopy is true, to mirror the source CSV into the project after a
        // successful load; the copy overwrites any older one.
        string copyPath = Application.dataPath + "/../WorkData/DataCsv/" + path + ".csv";

        StreamReader sr = null;
        try
        {
            sr = new StreamReader(filepath);
        }
        catch (FileNotFoundException e)
        {
            Debug.LogError(string.Format("{0} FileNotFoundException.", e.ToString()));
            return null;
        }
        catch (DirectoryNotFoundException e)
        {
            Debug.LogError(string.Format("{0} DirectoryNotFoundException.", e.ToString()));
            return null;
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("{0} Exception caught.", e.ToString()));
            return null;
        }

        string[] token = null;
        // A separate instance runs the StartReadCsv hook once before any line is parsed; each row
        // is then its own new instance.
        Type work = new Type();
        work.StartReadCsv();

        try
        {
            // テーブル作成
            list = new ConstBaseDataArray<Type>();
            // Rows are indexed by id, so ids must fall in 0..nMax-1; with nMax 100 a row with id
            // 100 is logged as ID Over with MAX=99 and dropped.
            list.Alloc(nMax);

            while (sr.Peek() != -1)
            {
                // ＣＳＶの１行読み込む
                token = ReadLine(sr);

                // データ読み込み
                Type data = new Type();
                DataRW dataRW = new DataRW(token);
                // A row is stored only when ReadCsv returns true and the reader reports no error;
                // a later line with the same id replaces the earlier row.
                if (data.ReadCsv(dataRW) == true)
                {
                    if ( dataRW.isError == false )
                    {
                        if (data.id < nMax)
                        {
                            list[data.id] = data;
                        }
                        else
                        {
                            Debug.LogError(string.Format("{0}:ID Over (ID={1}, MAX={2})", data.GetType().ToString(), data.id, nMax - 1));
                        }
                    }
                    else
                    {
                        Debug.LogError(string.Format("{0}:Error!!", data.GetType().ToString()));
                    }
                }
            }

            sr.Close();
        }
        catch (FileNotFoundException)
        {
            return null;
        }
        catch (Exception e)
        {
            // Any exception while reading aborts the whole table: null is returned and the log
            // shows the path and the tokens of the last line read.
            Debug.LogError(string.Format("{0} Exception caught. '{1}':{2}", e.ToString(), path, token.DumpArray()));
            return null;
        }

        // A SetupCsv failure is only logged; the table is still returned.
        if (list.SetupCsv() == false)
        {
            Debug.LogError("SetupCsv failer '" + path +"'");
        }

		if ( isCopy == true )
		{
		    System.IO.File.Copy( filepath, copyPath, true );
        }
        return list;
    }

    /// <summary>
    /// 書き込み
    /// </summary>
    /// <typeparam name="Type"></typeparam>
    /// <param name="path"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool Write<Type>( string filename, string path, ConstBaseDataArray<Type> data ) where Type : ConstBaseData, new()
    {
        return false;
    }

    /// <summary>
    /// ZIPから読み込み
    /// </summary>
    /// <typeparam name="Type"></typeparam>
    /// <param name="path"></param>
    /// <param name="nMax"></param>
    /// <returns></returns>
    public static ConstBaseDataArray<Type> Read<Type>( string filename, string path, int nMax ) where Type : ConstBaseData, new()
    {
        byte[] data = null;
        // When zipData is set the asset bundle is never consulted, even if GetData finds nothing
        // for filename.
        if ( ConstData.zipData != null )
        {
            data = ConstData.zipData.GetData( filename );
        }
        else if ( ConstData.assetBundle != null )
        {
            TextAsset text = ConstData.assetBundle.LoadAsset(filename) as TextAsset;
            if ( text != null )
            {
                data = text.bytes;
            }
        }

        if ( data != null )
        {
            ConstBaseDataArray<Type> table = new ConstBaseDataArray<Type>();
            // AllocAsRootData builds the table from the raw bytes; without bytes from either
            // source the result is null.
            table.AllocAsRootData( data, nMax );

            return table;
        }

        return null;
    }

    /// <summary>
    /// 読み込み汎用
    /// </summary>
    /// <typeparam name="Type"></typeparam>
    /// <param name="filename"></param>
    /// <param name="path"></param>
    /// <param name="isReadCsv"></param>
    /// <returns></returns>
    public static ConstBaseDataArray<Type> ReadNormal<Type>( string filename, int nMax, string path, bool isReadCsv, bool isWriteBinary = true ) where Type : ConstBaseData, new()
    {
        ConstBaseDataArray<Type> data = null;
        if ( isReadCsv == true )
        {
            // The CSV is mirrored into the project only for calls with a null path.
            bool isCopy = (path == null);
            data = ReadCsv<Type>( filename, nMax, isCopy);
            // A CSV table is returned directly; a null result, as outside the Windows editor or
            // debug mode or with a missing file, falls through to the packed read.
            if ( data != null )
            {
				if ( isWriteBinary == true )
				{
					Write<Type>( filename, path, data );
				}
				return data;
            }
        }

        return Read<Type>( filename, path, nMax );
    }

    public virtual bool CompareData(ConstBaseData data)
    {
        // Any subclass that gets compared must override this; the base logs the argument row and
        // throws NotSupportedException.
        UnityEngine.Debug.LogError("Must override CompareData method : " + data.ToString());
        throw new System.NotSupportedException();
    }
}
