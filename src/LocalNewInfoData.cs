/*
 * Keeps two lists of ulong IDs, gift IDs and friend IDs, in a lazily created singleton stored in
 * local storage under the key "NewInfo". The first access to Instance constructs the object and
 * calls Load, which decodes the stored string to bytes and reads both lists through RWInside. Save
 * runs RWInside on a writer, encodes the bytes as a string and stores it. Replacing a list through
 * its setter sets isNeedSave, which SaveRequest checks and which Load and Save clear. Changes made
 * inside a list do not set it.
 */
using System.Collections.Generic;

/// <summary>
/// ローカルに保存するデータ
/// </summary>
public class LocalNewInfoData : SavedBaseData
{
    #region フィールド

    /// <summary> シングルトン実装用静的変数 </summary>
    private static LocalNewInfoData __Instance;

    // フレンドギフト送信で、取得したかどうかの管理リスト
    private List<ulong> __arGiftIDList = new List<ulong>();

    // 新規のフレンド
    private List<ulong> __arFriendIDList = new List<ulong>();

    // 保存する必要があるかどうか
    private bool isNeedSave;

    #endregion // フィールド

    #region プロパティ

    /// <summary>
    /// シングルトンインスタンスアクセス
    /// </summary>
    public static LocalNewInfoData Instance
    {
        get
        {
            // Every access goes through CreateInstance, so the first read also loads the saved
            // data.
            CreateInstance();
            return __Instance;
        }
    }

    /// <summary>
    /// フレンドギフトを格納している配列です。
    /// </summary>
    public List<ulong> arGiftIDList
    {
        get
        {
            return __arGiftIDList;
        }
        set
        {
            // Assigning a new list marks the data for saving; calling methods on the returned list
            // does not.
            SetValue(ref __arGiftIDList, value);
        }
    }

    /// <summary>
    /// 新規ともだちのIDリスト
    /// </summary>
    public List<ulong> arFriendIDList
    {
        get
        {
            return __arFriendIDList;
        }
        set
        {
            SetValue(ref __arFriendIDList, value);
        }
    }

    #endregion // プロパティ

    #region メソッド

    /// <summary>
    /// オブジェクトを生成します。
    /// </summary>
    public static void CreateInstance()
    {
        if (__Instance == null)
        {
            __Instance = new LocalNewInfoData();
            // If nothing is stored, Load leaves both lists empty.
            __Instance.Load();
        }
    }

    /// <summary> 値の設定 </summary>
    private void SetValue<Type>(ref Type now, Type v)
    {
        now = v;
        isNeedSave = true;
    }

    // コンストラクタ
    private LocalNewInfoData()
    {
        isNeedSave = false;
    }

    // 内部読み込み都度オーバーライド
    protected override SavedBaseData RWInside(DataRW data, object param)
    {
        // フレンドギフト
        try
        {
            // A read error, such as data too short for the list, resets this list to empty instead
            // of failing the whole load. The gift list is handled before, and separately from, the
            // friend list.
            arGiftIDList = new List<ulong>(data.RWArray_MSU2(arGiftIDList.ToArray()));
        }
        catch (System.Exception)
        {
            arGiftIDList = new List<ulong>();
        }

        // フレンド
        try
        {
            arFriendIDList = new List<ulong>(data.RWArray_MSU2(arFriendIDList.ToArray()));
        }
        catch (System.Exception)
        {
            arFriendIDList = new List<ulong>();
        }
        return this;
    }

    /// <summary>
    /// 読み込む
    /// </summary>
    public void Load()
    {
        string strData = LocalSave.GetString("NewInfo");
        // A missing key, or a string that does not decode, leaves the lists as they are.
        if(strData != null)
        {
            byte[] data = StringExtension.DecordToBinary(strData);
            if (data != null)
            {
                SetSaveData(data);
            }
        }
    }

    /// <summary>
    /// 保存のリクエスト
    /// </summary>
    public void SaveRequest()
    {
        if (isNeedSave == true)
        {
            Save();
        }
    }

    /// <summary>
    /// 保存
    /// </summary>
    public void Save()
    {
        byte[] data = GetSaveData();
        LocalSave.SetString("NewInfo", StringExtension.EncodeToString(data));
        LocalSave.Save();

        // Cleared after writing because the setter assignments RWInside makes during GetSaveData
        // also set the flag.
        isNeedSave = false;
    }

    /// <summary> 保存データの取得 </summary>
    private byte[] GetSaveData()
    {
        DataRW data = DataRW.CreateWriter();
        RW(data, null);

        return data.GetBinary();
    }

    /// <summary> 保存データの設定 </summary>
    private bool SetSaveData(byte[] buffer)
    {
        DataRW data = DataRW.CreateReader(buffer);
        RW(data, null);

        // RWInside assigns through the setters, which set the flag, so it is cleared here to
        // report freshly loaded data as unchanged.
        isNeedSave = false;

        return true;
    }

    #endregion // メソッド
}
