/*
 * Defines the request and reply message classes for server protocols. Each send class fills public
 * fields from its constructor arguments and names its protocol through GetProtocol, while the
 * debug subclasses instead set a command string and optional paramInt values on
 * NetworkSendData_SetDebugData. Each reply class has a constructor that hands a received
 * NetworkRecieveData to its base and then resets its own payload fields, such as gd, to null,
 * false or 0. Some replies derive a success flag from the base, as SetReplay does from errorCode.
 */
using UnityEngine;

/// <summary>
/// デバッグコマンド
/// </summary>
public class NetworkSendData_SetDebugData_SetConsumable : NetworkSendData_SetDebugData
{
    /// <summary>
    /// Converts each string with Convert.ToInt32 in order, so {"3","10"} gives paramInt {3,10}; a
    /// string that is not a base-10 integer in Int32 range throws FormatException or
    /// OverflowException, and a null arNum throws at arNum.Length.
    /// </summary>
    public NetworkSendData_SetDebugData_SetConsumable(string[] arNum)
    {
        //送信データの設定
        this.command = "SetConsumable";
        this.paramInt = new int[arNum.Length];
        for (int i = 0; i < arNum.Length; i++)
        {
            this.paramInt[i] = System.Convert.ToInt32(arNum[i]);
        }
    }
}

public class NetworkSendData_SetDebugData_Charge : NetworkSendData_SetDebugData
{
    public NetworkSendData_SetDebugData_Charge(int nID)
    {
        this.command = "Charge";
        // The ID travels as the only element of paramInt.
        this.paramInt = new int[] { nID };
    }
}


/// <summary>
/// プレイヤーデータリセット
/// </summary>
public class NetworkSendData_SetDebugData_Reset : NetworkSendData_SetDebugData
{
    /// <summary>
    /// Only command is set here; paramInt is left as the base class leaves it.
    /// </summary>
    public NetworkSendData_SetDebugData_Reset()
    {
        //送信データの設定
        this.command = "Reset";
    }
}

/// <summary>
/// 誰でも良いので
/// まだプレイヤーデータが作られていない状態なら…
/// あるていどダミーを作成
/// </summary>
public class NetworkSendData_SetDebugData_CreateDummy : NetworkSendData_SetDebugData
{
    public NetworkSendData_SetDebugData_CreateDummy()
    {
        //送信データの設定
        this.command = "CreateDummy";
    }
}

/// <summary>
/// 次の日付に移動
/// </summary>
public class NetworkSendData_SetDebugData_NextDate : NetworkSendData_SetDebugData
{
    public NetworkSendData_SetDebugData_NextDate()
    {
        //送信データの設定
        this.command = "NextDate";
    }
}

/// <summary>
/// プレミアムサービスリセット
/// </summary>
public class NetworkSendData_SetDebugData_PremiumServiceExpire : NetworkSendData_SetDebugData
{
    public NetworkSendData_SetDebugData_PremiumServiceExpire()
    {
        // The server command sent is PremiumServiceReset, whatever the class is called.
        this.command = "PremiumServiceReset";
    }
}

/// <summary>
/// ゲストイベントリセット
/// </summary>
public class NetworkSendData_SetDebugData_ResetEventFlag : NetworkSendData_SetDebugData
{
    public NetworkSendData_SetDebugData_ResetEventFlag()
    {
        this.command = "ResetEventFlag";
    }
}


/// <summary>
/// 全フラグ(日時バージョンなどは除く)オンにする
/// </summary>
public class NetworkSendData_SetDebugData_SetAllScriptFlag : NetworkSendData_SetDebugData
{
    public NetworkSendData_SetDebugData_SetAllScriptFlag()
    {
        this.command = "SetAllScriptFlag";
    }
}


/// <summary>
/// 何もしないコマンドを送信する
/// </summary>
public class NetworkSendData_SetDebugData_Dummy : NetworkSendData_SetDebugData
{
    public NetworkSendData_SetDebugData_Dummy()
    {
        this.command = "Dummy";
    }
}


/// <summary>
/// リーダー変更
/// </summary>
public class NetworkSendData_SetLeader : NetworkSendData
{
    public NetworkSendData_SetLeader(ulong id)
    {
        uid = id;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_SET_LEADER;
    }

    public ulong uid;
}
public class NetworkRecieveData_SetLeader : NetworkRecieveData
{
    /// <summary>
    /// Both constructors leave gd null, so code reading the reply must check it before use.
    /// </summary>
    public NetworkRecieveData_SetLeader()
        : base()
    {
        gd = null;
    }

    public NetworkRecieveData_SetLeader(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
        gd = null;
    }

    public GameData.NetworkData gd;
}



/// <summary>
/// リプレイ
/// </summary>
public class NetworkSendData_SetReplay : NetworkSendData
{
    public NetworkSendData_SetReplay(params byte[] arReplayBytes)
    {
        // Base64 turns the bytes into a string field, e.g. bytes 1,2,3 become "AQID"; params lets
        // callers pass single bytes, and passing none gives an empty string.
        replay = System.Convert.ToBase64String(arReplayBytes);
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_SET_REPLAY;
    }

    public string replay;
}
public class NetworkRecieveData_SetReplay : NetworkRecieveData
{
    public NetworkRecieveData_SetReplay()
        : base()
    {
        bSuccess = false;
    }

    public NetworkRecieveData_SetReplay(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
        // bSuccess becomes true only when the base errorCode is 0; any other code leaves it at its
        // default false.
        if (recieveBase.errorCode == 0)
        {
            bSuccess = true;
        }
    }

    public bool bSuccess;
}



/// <summary>
/// プレイヤースクリプトフラグを設定
/// </summary>
public class NetworkSendData_SetScriptFlag : NetworkSendData
{
    public NetworkSendData_SetScriptFlag(params int[] scriptIds)
    {
        // Keeps the caller's array itself, so later changes to that array change what is sent.
        ids = scriptIds;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_SET_SCRIPTFLAG;
    }

    public int[] ids;
}

public class NetworkRecieveData_SetScriptFlag : NetworkRecieveData
{
    public NetworkRecieveData_SetScriptFlag()
        : base()
    {
        gd = null;
    }

    public NetworkRecieveData_SetScriptFlag(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
        gd = null;
    }

    public GameData.NetworkData gd;
}



/// <summary>
/// チュートリアルスキップ
/// </summary>
public class NetworkSendData_SkipTutorial : NetworkSendData
{
    /// <summary>
    /// Sends no fields; the protocol alone identifies the request.
    /// </summary>
    public NetworkSendData_SkipTutorial()
    {
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_SKIP_TUTORIAL;
    }
}

public class NetworkRecieveData_SkipTutorial : NetworkRecieveData
{
    public NetworkRecieveData_SkipTutorial()
        : base()
    {
        gd = null;
    }

    public NetworkRecieveData_SkipTutorial(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
        gd = null;
    }

    public GameData.NetworkData gd;
}



/// <summary>
/// スポンサー情報取得
/// </summary>
public class NetworkSendData_GetSponsorSetting : NetworkSendData
{
    public NetworkSendData_GetSponsorSetting()
    {
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_GET_SPONSOR_SETTING;
    }
}

/// <summary>
/// Neither constructor touches sp, so it stays null until assigned.
/// </summary>
public class NetworkReceiveData_GetSponsorSetting : NetworkRecieveData
{
    public NetworkReceiveData_GetSponsorSetting()
        : base()
    {
    }

    public NetworkReceiveData_GetSponsorSetting(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
    }

    public SponsorData.NetworkData sp;
}



/// <summary>
/// スポンサー情報変更
/// </summary>
public class NetworkSendData_SetSponsorSetting : NetworkSendData
{
    public NetworkSendData_SetSponsorSetting(int nUseStone = 0)
    {
        // Takes the current sponsor settings from GameData through CreateSendData; the as cast
        // yields null if that result is not a SponsorData.NetworkData.
        sp = GameData.Instance.sponsorData.CreateSendData() as SponsorData.NetworkData;

        // 消費ストーン数
        us = nUseStone;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_SET_SPONSOR_SETTING;
    }

    public SponsorData.NetworkData sp;
    public int us;
}
public class NetworkReceiveData_SetSponsorSetting : NetworkRecieveData
{
    public NetworkReceiveData_SetSponsorSetting()
        : base()
    {
    }

    public NetworkReceiveData_SetSponsorSetting(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
    }

    public SponsorData.NetworkData sp;
    public int st;
    public GameData.NetworkData gd;
}



/// <summary>
/// スポンサーデータ取得
/// </summary>
public class NetworkSendData_GetSponsorList : NetworkSendData
{
    public NetworkSendData_GetSponsorList()
    {
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_GET_SPONSOR_LIST;
    }
}
public class NetworkReceiveData_GetSponsorList : NetworkRecieveData
{
    public NetworkReceiveData_GetSponsorList()
        : base()
    {
    }

    public NetworkReceiveData_GetSponsorList(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
    }

    public SponsorData.NetworkData sp;
}

/// <summary>
/// スポンサーレベルアップ
/// </summary>
public class NetworkSendData_SponsorLevelup : NetworkSendData
{
    public NetworkSendData_SponsorLevelup(int _id, int level)
    {
        id = _id;
        lv = level;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_SPONSOR_LEVELUP;
    }

    public int id;
    public int lv;
}

public class NetworkReceiveData_SponsorLevelup : NetworkRecieveData
{
    public NetworkReceiveData_SponsorLevelup()
        : base()
    {
    }

    public NetworkReceiveData_SponsorLevelup(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
    }

    public SponsorDataOne.NetworkData sp;
   public int cr;
}

/// <summary>
/// 強化
/// </summary>
public class NetworkSendData_Strengthening : NetworkSendData
{
    public NetworkSendData_Strengthening(ulong unTargetUniqueID, int nLevelUp)
    {
        unTargetUID = unTargetUniqueID;
        nLevel = nLevelUp;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_STRENGTHENING;
    }

    public ulong unTargetUID;
    public int nLevel;  //デバッグ時以外は'1'を送ること
}
public class NetworkRecieveData_Strengthening : NetworkRecieveData
{
    public NetworkRecieveData_Strengthening()
        : base()
    {
        gd = null;
    }

    public NetworkRecieveData_Strengthening(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
        gd = null;
    }

    public GameData.NetworkData gd;
}

/// <summary>
/// 合成
/// </summary>
public class NetworkSendData_Succession : NetworkSendData
{
    /// <summary>
    /// Copies each player's uniqueID; when assistPlayer is null ast stays null, and a null element,
    /// base or material player throws NullReferenceException.
    /// </summary>
    public NetworkSendData_Succession(PlayerData basePlayer, PlayerData materialPlayer, PlayerData [] assistPlayer, int nBasePassiveIndex, int nMaterialPassiveIndex, int nSuccessionBonus)
    {
        //パラメータ
        ba   = basePlayer.uniqueID;
        ma   = materialPlayer.uniqueID;

        if (assistPlayer != null)
        {
            ast = new ulong[assistPlayer.Length];
            for (int i = 0; i < assistPlayer.Length; i++)
            {
                ast[i] = assistPlayer[i].uniqueID;
            }
        }

        bp = nBasePassiveIndex;
        mp = nMaterialPassiveIndex;
        sb = nSuccessionBonus;
    }

    /// <summary>
    /// Takes raw IDs instead of players; the uint IDs widen to ulong and arAssistID is stored as
    /// given, null included.
    /// </summary>
    public NetworkSendData_Succession(uint nBaseID, uint nMaterialID, ulong[] arAssistID, int nBasePassiveIndex, int nMaterialPassiveIndex, int nSuccessionBonus)
    {
        //パラメータ
        ba = nBaseID;
        ma = nMaterialID;

        ast = arAssistID;

        bp = nBasePassiveIndex;
        mp = nMaterialPassiveIndex;

        sb = nSuccessionBonus;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_SUCCESSION;
    }


    //送信データ
    public ulong ba;    //Base
    public ulong ma;    //Material
    public ulong [] ast;    //Assist

    public int bp;      //Base Passive
    public int mp;      //Material Passive

    public int sb; // 継承増加分
}
public class NetworkReceiveData_Succession : NetworkRecieveData
{
    /// <summary>
    /// The parameterless constructor starts sc as true while the one built from a received base
    /// starts it as false, so a reply built from the base reads as failed until sc is set.
    /// </summary>
    public NetworkReceiveData_Succession()
        : base()
    {
        gd = null;
        sc = true;
    }

    public NetworkReceiveData_Succession(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
        gd = null;
        sc = false;
    }


    //受信データ
    public GameData.NetworkData gd;


    //合成結果
    public bool sc;
}



/// <summary>
/// 育成
/// </summary>
public class NetworkSendData_Training : NetworkSendData
{
    /// <summary>
    /// materials is stored as the caller's array and exp is passed through unchanged.
    /// </summary>
    public NetworkSendData_Training(ulong nTarget, ulong[] arMaterials, int nExp)
    {
        target = nTarget;
        materials = arMaterials;

        exp = nExp;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_TRAINING;
    }


    public ulong target;
    public ulong[] materials;
    public int exp;
}
public class NetworkReceiveData_Training : NetworkRecieveData
{
    public NetworkReceiveData_Training()
        : base()
    {
        gd = null;
        // bSccess starts false in both constructors.
        bSccess = false;
    }

    public NetworkReceiveData_Training(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
        gd = null;
        bSccess = false;
    }


    //受信データ
    public GameData.NetworkData gd;


    //成功したのか
    public bool bSccess;
}



/// <summary>
/// ゲームパッドガイドフラグ更新
/// </summary>
public class NetworkSendData_UpdateGuideFlag : NetworkSendData
{
    public NetworkSendData_UpdateGuideFlag(int[] aData)
    {
        gdf = aData;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_UPDATE_GUIDE_FLAG;
    }

    public int[] gdf;   //ガイドフラグ
}

/// <summary>
/// Only a parameterless constructor exists here, so this reply cannot be built from a received base
/// as the others can.
/// </summary>
public class NetworkReceiveData_UpdateGuideFlag : NetworkRecieveData
{
    public NetworkReceiveData_UpdateGuideFlag()
        : base()
    {
    }

    public GameData.NetworkData gd;
}



/// <summary>
/// ユーザー名チェック
/// </summary>
public class NetworkSendData_UserNameCheck : NetworkSendData
{
    public NetworkSendData_UserNameCheck(string name)
    {
        strName = name;
    }

    public override E_PROTOCOL GetProtocol() 
    {
        return E_PROTOCOL.E_PROTOCOL_GUSER_NAME_CHECK;
    }

    public string strName;  // チェックしたいユーザー名
}
public class NetworkReceiveData_UserNameCheck : NetworkRecieveData
{
    public NetworkReceiveData_UserNameCheck()
        : base()
    {
        // result starts at 0 in both constructors.
        gd = null;
        result = 0;
    }

    public NetworkReceiveData_UserNameCheck(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
        gd = null;
        result = 0;
    }

    public GameData.NetworkData gd; // ゲームデータ(エラーの時はnull)
    public int  result;             // 戻り値
}



/// <summary>
/// ユーザー名登録
/// </summary>
public class NetworkSendData_UserNameRegist : NetworkSendData
{
    public NetworkSendData_UserNameRegist(string name, bool isScript)
    {
        strName = name;
        // ac is the inverse of isScript, so a name registered from a script sends false.
        ac = !isScript;
    }

    public override E_PROTOCOL GetProtocol() 
    {
        return E_PROTOCOL.E_PROTOCOL_GUSER_NAME_REGIST;
    }

    public string strName;  // 登録したいユーザー名
    public bool ac;         // 認証フラグ
}
public class NetworkReceiveData_UserNameRegist : NetworkRecieveData
{
    public NetworkReceiveData_UserNameRegist()
        : base()
    {
        gd = null;
        result = 0;
    }

    public NetworkReceiveData_UserNameRegist(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
        gd = null;
        result = 0;
    }

    public GameData.NetworkData gd; // ゲームデータ(エラーの時はnull)
    public int  result;             // 戻り値
}
