/*
 * Defines the request and response payload classes for the game's server protocol. Each send class
 * derives from NetworkSendData, fills its public fields in the constructor, and returns a fixed
 * E_PROTOCOL member from GetProtocol. Each receive class derives from NetworkRecieveData, and most
 * of their payload fields start null, zero or false. Command families share one protocol value and
 * differ by a short command string plus the argument fields their subclass constructors set. Those
 * constructors run after the base constructor has set defaults. Every receive class has a
 * parameterless constructor and one that passes an existing NetworkRecieveData to its base.
 */
using System;
using System.Collections.Generic;
using System.Text;

////////////////////////////////////////////////////////////////////////////////////////////
//
// カスタマイズ送信
//
public class NetworkSendData_Customize : NetworkSendData
{
    /// <summary>
    /// Both fields are plain copies of the constructor arguments; nothing here checks that the ID
    /// or the customize number is valid.
    /// </summary>
    public ulong unTargetUID;
    public int nCustomizeID;

    /// <summary>
    /// Copies the two arguments unchanged. The request's kind comes from GetProtocol, not from any
    /// field, so these values alone do not identify the operation.
    /// </summary>
    public NetworkSendData_Customize( ulong unTargetUniqueID, int nCustomizationID )
        : base()
    {
        unTargetUID = unTargetUniqueID;
        nCustomizeID = nCustomizationID;
    }
	
	/// <summary>
	/// Send classes return a fixed E_PROTOCOL member; this one never depends on the field values.
	/// </summary>
	public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_CUSTOMIZE;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// カスタマイズ受信
//
public class NetworkReceiveData_Customize : NetworkRecieveData
{
    /// <summary>
    /// Null after both constructors; no code in this class assigns it afterwards.
    /// </summary>
    public GameData.NetworkData     gd;										// 基本構造体を追加

    public NetworkReceiveData_Customize()
        : base()
    {
        gd = null;
    }
    
    /// <summary>
    /// Passes the already received base data to the NetworkRecieveData constructor first, then
    /// clears gd so it matches the state the parameterless constructor leaves.
    /// </summary>
    public NetworkReceiveData_Customize( NetworkRecieveData recieveBase )
        : base( recieveBase )
    {
		gd = null;
    }
}
////////////////////////////////////////////////////////////////////////////////////////////
//
// データ取得リクエスト
//
public abstract class NetworkSendData_GetData : NetworkSendData
{
	/// <summary>
	/// Null until a subclass constructor calls SetGetList; a bare instance of a derived type would
	/// otherwise send no command.
	/// </summary>
	public string[] getList;
	
	/// <summary>
	/// This body runs before every subclass constructor body, so getList is briefly null and then
	/// replaced by the subclass's command array.
	/// </summary>
	public NetworkSendData_GetData ()
		: base ()
	{

		getList = null;
	}
	
	/// <summary>
	/// The params array is stored as passed, not copied. One argument yields a one-element array
	/// such as { "eq" }, and a call with no arguments stores an empty array rather than null.
	/// </summary>
	protected void SetGetList( params string[] list )
	{
		this.getList = list;
	}
	
	/// <summary>
	/// Every request derived from this class shares this one protocol value; only the strings in
	/// getList tell them apart.
	/// </summary>
	public override	E_PROTOCOL	GetProtocol()
	{
		return	E_PROTOCOL.E_PROTOCOL_GETDATA;
	}
}

/// <summary>
/// The subclasses below each pair one short command string with the shared data-request protocol
/// and add no fields of their own.
/// </summary>
public class NetworkSendData_GetData_EquipData : NetworkSendData_GetData
{
	// コマンド
	public static string	getCommand = "eq";
	
	/// <summary>
	/// Reads the static getCommand when the object is built, so reassigning that public static
	/// field affects only requests created afterwards.
	/// </summary>
	public NetworkSendData_GetData_EquipData ()
	{
		this.SetGetList( getCommand );
	}
}

public class NetworkSendData_GetData_ScriptFlags : NetworkSendData_GetData
{
	/// <summary>
	/// Public, static and writable like the other command strings; the constructor below copies its
	/// current value into getList.
	/// </summary>
	public static string	getCommand = "sf";
	
	public NetworkSendData_GetData_ScriptFlags ()
	{
		// After this call getList holds exactly one element, the "sf" string.
		this.SetGetList( getCommand );
	}
}

public class NetworkSendData_GetData_DungeonClearFlags : NetworkSendData_GetData
{
	/// <summary>
	/// Three-letter code; the constructor stores it as the single entry of getList.
	/// </summary>
	public static string	getCommand = "dcf";
	
	public NetworkSendData_GetData_DungeonClearFlags ()
	{
		this.SetGetList( getCommand );
	}
}

public class NetworkSendData_GetData_HellDungeonClearFlags : NetworkSendData_GetData
{
	/// <summary>
	/// Differs from the "dcf" command only in its string; both requests share E_PROTOCOL_GETDATA.
	/// </summary>
	public static string	getCommand = "hdcf";
	
	public NetworkSendData_GetData_HellDungeonClearFlags ()
	{
		this.SetGetList( getCommand );
	}
}

public class NetworkSendData_GetData_FriendData : NetworkSendData_GetData
{
    /// <summary>
    /// Same pattern as the other command strings, declared with different whitespace but identical
    /// behaviour.
    /// </summary>
    public static string    getCommand = "fr";

    public NetworkSendData_GetData_FriendData()
    {
        this.SetGetList(getCommand);
    }
}

public class NetworkSendData_GetData_GiftData : NetworkSendData_GetData
{
    public static string    getCommand = "gf";

    public NetworkSendData_GetData_GiftData()
    {
        this.SetGetList(getCommand);
    }
}

public class NetworkSendData_GetData_InviteData : NetworkSendData_GetData
{
    public static string    getCommand = "iv";

    public NetworkSendData_GetData_InviteData()
    {
        this.SetGetList(getCommand);
    }
}

public class NetworkSendData_GetData_BattleResultData : NetworkSendData_GetData
{
    /// <summary>
    /// Stored by the constructor below as a one-element getList, like every other data-request
    /// subclass.
    /// </summary>
    public static string    getCommand = "br";

    public NetworkSendData_GetData_BattleResultData()
    {
        this.SetGetList(getCommand);
    }
}

public class NetworkSendData_GetData_CollectionPlayerFlags : NetworkSendData_GetData
{
	/// <summary>
	/// The three collection requests "cpf", "cwf" and "csf" are separate classes, each sending only
	/// its own code.
	/// </summary>
	public static string	getCommand = "cpf";
	
	public NetworkSendData_GetData_CollectionPlayerFlags ()
	{
		this.SetGetList( getCommand );
	}
}

public class NetworkSendData_GetData_CollectionWeaponFlags : NetworkSendData_GetData
{
	public static string	getCommand = "cwf";
	
	public NetworkSendData_GetData_CollectionWeaponFlags ()
	{
		this.SetGetList( getCommand );
	}
}

public class NetworkSendData_GetData_CollectionSengokuEquipFlags : NetworkSendData_GetData
{
	public static string	getCommand = "csf";
	
	public NetworkSendData_GetData_CollectionSengokuEquipFlags ()
	{
		this.SetGetList( getCommand );
	}
}

public class NetworkRecieveData_BuyConsumable : NetworkRecieveData
{
    public GameData.NetworkData     gd;										// 基本構造体を追加

    /// <summary>
    /// Both constructors leave gd null; it stays null unless assigned from outside this class.
    /// </summary>
    public NetworkRecieveData_BuyConsumable()
        : base()
    {
        gd = null;
    }
    
    public NetworkRecieveData_BuyConsumable( NetworkRecieveData recieveBase )
        : base( recieveBase )
    {
		gd = null;
    }
}

public class NetworkSendData_BuyWeapon : NetworkSendData
{
	/// <summary>
	/// Holds the enum's integer value. The constructor casts EquipItemData.ClassType to int, so
	/// this field carries a number, not a name.
	/// </summary>
	public int	tp;
	public int	id;

	/// <summary>
	/// The arguments arrive as (id, type) and are stored as id and tp. The cast keeps the enum's
	/// underlying value: a member whose value is 2 ends up as tp = 2.
	/// </summary>
	public NetworkSendData_BuyWeapon( int id, EquipItemData.ClassType eType )
	{
		this.id = id;
		this.tp = (int)eType;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_BUY_WEAPON;
    }
}

public class NetworkRecieveData_BuyWeapon : NetworkRecieveData
{
    public GameData.NetworkData     gd;										// 基本構造体を追加

    public NetworkRecieveData_BuyWeapon()
        : base()
    {
        gd = null;
    }
    
    public NetworkRecieveData_BuyWeapon( NetworkRecieveData recieveBase )
        : base( recieveBase )
    {
		gd = null;
    }
}

public class NetworkSendData_ChangeEquip : NetworkSendData
{
    /// <summary>
    /// Created in the constructor and never null afterwards, so subclasses can assign its members
    /// directly.
    /// </summary>
    public GameData.NetworkData gd;
    /// <summary>
    /// No constructor here assigns it; it stays 0 unless a caller sets it after construction.
    /// </summary>
    public int nSelectedFormation;


    public NetworkSendData_ChangeEquip()
        : base()
    {
        gd = new GameData.NetworkData();
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_GET_CHANGE_EQUIP;
    }
}

public class NetworkSendData_ChangeEquip_EquipData : NetworkSendData_ChangeEquip
{
	/// <summary>
	/// The base constructor has already created gd before this body runs, so writing gd.pl below
	/// cannot fail on a null gd.
	/// </summary>
	public NetworkSendData_ChangeEquip_EquipData() : base()
	{
        // Keeps only non-null players whose isChangeEquip flag is set; null entries in
        // GameData.Instance.playerData are skipped.
        List<PlayerData> sendPlayerData = new List<PlayerData>();
        foreach( PlayerData playerData in GameData.Instance.playerData )
        {
            if( playerData != null && playerData.isChangeEquip )
            {
                sendPlayerData.Add( playerData );
            }
        }

        PlayerData[] tmp = sendPlayerData.ToArray();

        // When at least one player is flagged, only the flagged ones are converted. With five
        // players and two flagged, pl is built from those two.
        if( tmp != null && sendPlayerData.Count > 0 )
        {
            gd.pl = SavedBaseDataExtension.CreateSendData<PlayerData, PlayerData.NetworkData>( sendPlayerData.ToArray() );
        }
        else
        {
            // With no flagged player the whole playerData collection is converted instead, so five
            // players and none flagged means all five are sent.
            gd.pl = GameData.Instance.playerData.CreateSendData<PlayerData, PlayerData.NetworkData>();
        }
	}
}

public class NetworkRecieveData_ChangeEquip : NetworkRecieveData
{
    public GameData.NetworkData     gd;										// 基本構造体を追加

    public NetworkRecieveData_ChangeEquip()
        : base()
    {
        gd = null;
    }
    
    public NetworkRecieveData_ChangeEquip( NetworkRecieveData recieveBase )
        : base( recieveBase )
    {
		gd = null;
    }
}
////////////////////////////////////////////////////////////////////////////////////////////
//
// Android課金送信
//
public class NetworkSendData_ChargeAndroid : NetworkSendData
{
    public string   account_id;                           // アカウントID
    public string   user_id;                              // ユーザID
    public string   js;                                   // Jsonデータ
    public string   sig;                                 // Signature(署名)

    /// <summary>
    /// Reads the account and user IDs from NetConf at construction time. A request built before
    /// those values change keeps the old ones.
    /// </summary>
    public NetworkSendData_ChargeAndroid( string json, string signature )
        :base()
    {
        account_id = NetConf.AccountID;
        user_id    = NetConf.UserID;
       
        // Json を Base64 エンコードで保存する
        byte[] temp = System.Text.Encoding.ASCII.GetBytes( json );
        // Encoding.ASCII maps any character above 0x7F to '?', so the Base64 text covers the ASCII
        // form of the JSON. Base64 length is 4 × ceil(bytes / 3), so a 10-byte JSON becomes 16
        // characters.
        string strBase64 = System.Convert.ToBase64String( temp );

        js  = strBase64;
        // The signature is stored exactly as given; only the JSON is re-encoded.
        sig = signature;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_CHARGE_ANDROID;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// Android課金受取
//
public class NetworkRecieveData_ChargeAndroid : NetworkRecieveData
{
    public GameData.NetworkData gd;											// 基本構造体を追加
    /// <summary>
    /// False after both constructors; this class never sets it to true.
    /// </summary>
    public bool						sc;

    public NetworkRecieveData_ChargeAndroid()
        : base()
    {
        gd = null;
		sc = false;
    }
    
    public NetworkRecieveData_ChargeAndroid( NetworkRecieveData recieveBase )
        : base( recieveBase )
    {
		gd = null;
		sc = false;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// iPhone課金送信
//
public class NetworkSendData_ChargeIphone : NetworkSendData
{
    public string   account_id;					// アカウントID
    public string   user_id;					// ユーザID
    public string   receipt;					// BASE64文字列
    
	/// <summary>
	/// Unlike the JSON in the Android request, the receipt is stored unchanged. The caller must
	/// already pass it in the form the field comment names.
	/// </summary>
	public NetworkSendData_ChargeIphone( string receipt )
        : base()
    {
        account_id = NetConf.AccountID;
        user_id    = NetConf.UserID;
        this.receipt  = receipt;
    }
    
    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_CHARGE_APPLE;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// iPhone課金受取
//
public class NetworkRecieveData_ChargeIphone : NetworkRecieveData
{
    public GameData.NetworkData		gd;											// 基本構造体を追加
    public bool						sc;

    public NetworkRecieveData_ChargeIphone()
        : base()
    {
        gd = null;
		sc = false;
    }
    
    public NetworkRecieveData_ChargeIphone( NetworkRecieveData recieveBase )
        : base( recieveBase )
    {
		gd = null;
		sc = false;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// PlayStation Store課金送信
//
public class NetworkSendData_ChargePSN : NetworkSendData
{
    /// <summary>
    /// Filled from GetPlatform when the request is built, like the platform field of the
    /// device-change request.
    /// </summary>
    public int platform;
    public int id;
    /// <summary>
    /// Both strings start empty and change only when OnPSNSignin runs.
    /// </summary>
    public string psn_id = string.Empty;
    public string npid = string.Empty;
    /// <summary>
    /// The array reference is kept as passed, so later changes to the caller's array show up in
    /// this request.
    /// </summary>
    public byte[] tb;
    public int issuer_id;
    public string code = string.Empty;

    /// <summary>
    /// Copies the identifiers directly, then turns the zero-terminated byte buffer _code into a
    /// string.
    /// </summary>
    public NetworkSendData_ChargePSN( int nID, byte[] t, int issuerId, byte[] _code)
        :base()
    {
        platform = GetPlatform();
        id = nID;
        tb = t;
        issuer_id = issuerId;

        // szCode ends at the index of the first 0x00, or at _code.Length when there is none. A
        // 6-byte array with a zero at index 4 gives szCode = 4.
        int szCode = 0;
        for( szCode = 0; szCode < _code.Length; ++szCode )
        {
            if( _code[szCode] == 0x00 )
            {
                break;
            }
        }

        // A zero in the first byte, or an empty array, leaves szCode at 0 and gives an empty code.
        if( szCode == 0 )
        {
            code = string.Empty;
        }
        else
        {
            // Copies indexes 0 to len-1, so the string has exactly len characters. Under
            // Encoding.ASCII, bytes above 0x7F decode to '?'.
            int len = szCode - 0;
            byte[] codeBin = new byte[len];
            for( int i = 0; i < len; ++i )
            {
                codeBin[i] = _code[0 + i];
            }
            code = Encoding.ASCII.GetString( codeBin );
        }
    }

    /// <summary>
    /// Replaces the empty defaults with values from NetworkSendData's static getters; until this
    /// runs both fields stay empty strings.
    /// </summary>
    public override void OnPSNSignin()
    {
        this.psn_id = NetworkSendData.GetPSNID();
        this.npid = NetworkSendData.GetPSNAccountHash();
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_CHARGE_PSN;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// PlayStation Store課金受取
//
public class NetworkRecieveData_ChargePSN : NetworkRecieveData
{
    public GameData.NetworkData gd;											// 基本構造体を追加
    public bool                 sc;

    public NetworkRecieveData_ChargePSN()
        : base()
    {
        gd = null;
        sc = false;
    }

    public NetworkRecieveData_ChargePSN(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
        gd = null;
        sc = false;
    }
}
////////////////////////////////////////////////////////////////////////////////////////////
//
// メール受領
//
public class NetworkSendData_ClaimGift : NetworkSendData
{
    public UInt64[]     gis;										//MSGに使っているIDをGIFTに使ってMSGとGIFTを一緒に対応(GIFT IDs)

	/// <summary>
	/// Stores the caller's array reference itself; a null argument leaves gis null.
	/// </summary>
	public	NetworkSendData_ClaimGift(UInt64[] arGiftIDs)
		: base()
	{
		gis = arGiftIDs;
	}
	
	public override	E_PROTOCOL	GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_CLAIM_GIFT;
	}
}


////////////////////////////////////////////////////////////////////////////////////////////
//
// メール受領
//
public class NetworkReceiveData_ClaimGift : NetworkRecieveData
{
	public GameData.NetworkData	gd;											// 基本構造体を追加
	
	public NetworkReceiveData_ClaimGift() : base()
	{
		gd = null;
	}
	
	public NetworkReceiveData_ClaimGift( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		gd = null;
	}
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// クラスを変更する
// *引数にクラスIDを渡してくる
//
public class NetworkSendData_ClassChange : NetworkSendData
{
    public UInt64 target;
    public int job;
	public int rank;
    public bool reset;
    public bool item;

    /// <summary>
    /// Copies the five arguments one-to-one, and the parameter order (target, job, rank, reset,
    /// item) matches the field order.
    /// </summary>
    public NetworkSendData_ClassChange(UInt64 nTarget, int nJobKindID, int nRank, bool bReset, bool bItem)
        : base()
    {
        this.target = nTarget;
		this.job = nJobKindID;
		this.rank = nRank;
		this.reset = bReset;
        this.item = bItem;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_CLASS_CHANGE;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// クラスを変更
//
public class NetworkReceiveData_ClassChange : NetworkRecieveData
{
	public GameData.NetworkData	gd;											// 基本構造体を追加
	
	public NetworkReceiveData_ClassChange() : base()
	{
		gd = null;
	}
	
	public NetworkReceiveData_ClassChange( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		gd = null;
	}
}


////////////////////////////////////////////////////////////////////////////////////////////
//
// コラボミッション
//
public class NetworkSendData_CollaboMissionCommand : NetworkSendData
{
    public string cmd;
    public int id;
    public int np1;
    public int np2;
    public string sp1;


    /// <summary>
    /// Sets every field to an empty or zero default. Each subclass constructor runs after this and
    /// overwrites only the fields its command uses.
    /// </summary>
    public NetworkSendData_CollaboMissionCommand()
        : base()
    {
        this.cmd     = string.Empty;
        this.id      = 0;
        this.np1     = 0;
        this.np2     = 0;
        this.sp1     = string.Empty;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_COLLABO_MISSION_COMMAND;
    }
}

public class NetworkSendData_CollaboMissionCommand_List : NetworkSendData_CollaboMissionCommand
{
    /// <summary>
    /// Sends only cmd "cml"; id, np1, np2 and sp1 stay at the defaults set by the base constructor.
    /// </summary>
    public NetworkSendData_CollaboMissionCommand_List()
    {
        this.cmd     = "cml";
    }
}

public class NetworkSendData_CollaboMissionCommand_Download : NetworkSendData_CollaboMissionCommand
{
    /// <summary>
    /// Download and Detail both carry the mission ID in id and differ only in their cmd strings,
    /// "cmdl" and "cmd".
    /// </summary>
    public NetworkSendData_CollaboMissionCommand_Download(int nCollaboMissionID)
    {
        this.cmd     = "cmdl";
        this.id      = nCollaboMissionID;
    }
}

public class NetworkSendData_CollaboMissionCommand_Detail : NetworkSendData_CollaboMissionCommand
{
    public NetworkSendData_CollaboMissionCommand_Detail(int nCollaboMissionID)
    {
        this.cmd     = "cmd";
        this.id      = nCollaboMissionID;
    }
}


public class NetworkSendData_CollaboMissionCommand_Join : NetworkSendData_CollaboMissionCommand
{
    /// <summary>
    /// sp1 carries the player ID string here, while GetReward reuses the same field for a trigger
    /// ID. No subclass shown sets np1 or np2, so they always stay 0.
    /// </summary>
    public NetworkSendData_CollaboMissionCommand_Join(int nCollaboMissionID, string szPlayerID)
    {
        this.cmd     = "cmj";
        this.id      = nCollaboMissionID;
        this.sp1     = szPlayerID;
    }
}

public class NetworkSendData_CollaboMissionCommand_SubjectPair : NetworkSendData_CollaboMissionCommand
{
    public NetworkSendData_CollaboMissionCommand_SubjectPair(int nCollaboMissionID)
    {
        this.cmd     = "cmsp";
        this.id      = nCollaboMissionID;
    }
}

public class NetworkSendData_CollaboMissionCommand_GetReward : NetworkSendData_CollaboMissionCommand
{
    public NetworkSendData_CollaboMissionCommand_GetReward(int nCollaboMissionID, string szTriggerID)
    {
        this.cmd     = "cmgr";
        this.id      = nCollaboMissionID;
        this.sp1     = szTriggerID;
    }
}

public class NetworkReceiveData_CollaboMissionCommand : NetworkRecieveData
{
    public GameData.NetworkData gd;
    /// <summary>
    /// This cmd is a response object of type CollaboMissionData.NetworkData and has no relation to
    /// the string cmd on the send side.
    /// </summary>
    public CollaboMissionData.NetworkData cmd;
    /// <summary>
    /// Set to 0 by both constructors.
    /// </summary>
    public int client;


    public NetworkReceiveData_CollaboMissionCommand()
        : base()
    {
        this.gd     = null;
        this.cmd    = null;
        this.client = 0;
    }
    
    public NetworkReceiveData_CollaboMissionCommand( NetworkRecieveData recieveBase )
        : base( recieveBase )
    {
        this.gd     = null;
        this.cmd    = null;
        this.client = 0;
    }
}



////////////////////////////////////////////////////////////////////////////////////////////
//
// バトル結果送信（コラボ対戦イベント）
//
public class NetworkSendData_CoopEventBattleResult : NetworkSendData
{
    public int nDungeonID;
    public int nDamage;
    public bool bBoss;

    /// <summary>
    /// Stores the three values unchanged; parameter names differ from the fields only in letter
    /// case.
    /// </summary>
    public NetworkSendData_CoopEventBattleResult(int ndungeonID, int ndamage, bool bboss)
        : base()
    {
        this.nDungeonID = ndungeonID;
        this.nDamage = ndamage;
        this.bBoss = bboss;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_COOPEVENT_BATTLE_RESULT;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// バトル結果受信（コラボ対戦イベント）
//
public class NetworkReceiveData_CoopEventBattleResult : NetworkRecieveData
{
    public CoopEventData.NetworkData ced;

    public NetworkReceiveData_CoopEventBattleResult()
        : base()
    {
        ced = null;
    }

    /// <summary>
    /// Passes the base data on but does not assign ced, so it keeps its C# default of null, the
    /// same result as the parameterless constructor.
    /// </summary>
    public NetworkReceiveData_CoopEventBattleResult(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
    }
}



////////////////////////////////////////////////////////////////////////////////////////////
//
// 部隊参加送信（コラボ対戦イベント）
//
public class NetworkSendData_CoopEventGroupEntry : NetworkSendData
{
    public int nGroupID;

    public NetworkSendData_CoopEventGroupEntry( int nGroup_id )
        : base()
    {
        this.nGroupID = nGroup_id;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_COOPEVENT_ENTRY_GROUP;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// 部隊参加受信（コラボ対戦イベント）
//
public class NetworkReceiveData_CoopEventGroupEntry : NetworkRecieveData
{
	public GameData.NetworkData  gd;
    public CoopEventData.NetworkData ced;

    public NetworkReceiveData_CoopEventGroupEntry()
        : base()
    {
        gd = null;
        ced = null;
    }

    /// <summary>
    /// Neither gd nor ced is assigned here; C# field defaults leave both null, as the other
    /// constructor does explicitly.
    /// </summary>
    public NetworkReceiveData_CoopEventGroupEntry(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// 報酬受領し送信（コラボ対戦イベント）
//
public class NetworkSendData_CoopEventGetReward : NetworkSendData
{
    public int nGroupID;

    /// <summary>
    /// Takes no arguments, so nGroupID stays 0 unless a caller assigns the field after
    /// construction.
    /// </summary>
    public NetworkSendData_CoopEventGetReward()
        : base()
    {
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_COOPEVENT_GET_REWARD;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// 報酬受領し受信（コラボ対戦イベント）
//
public class NetworkReceiveData_CoopEventGetReward : NetworkRecieveData
{
    public Int32 pb;           // プレイヤー所持霊晶石
    public Int32 pba;          // 実際に増加した霊晶石
    public bool sc;            // 受領済か
    public Int32 crp;          // チーム戦報酬
    public bool btl;           // バトルがすでに行われているか
    public CoopEventData.NetworkData ced;

    /// <summary>
    /// Zeroes every field explicitly. The copy constructor below relies on C# defaults, which give
    /// the same 0, false and null values.
    /// </summary>
    public NetworkReceiveData_CoopEventGetReward()
        : base()
    {
        this.pb = 0;
        this.pba = 0;
        this.sc = false;
        this.crp = 0;
        this.btl = false;
        ced = null;
    }

    public NetworkReceiveData_CoopEventGetReward(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
    }
}



////////////////////////////////////////////////////////////////////////////////////////////
//
// バトルチェックログ取得送信（デバッグ）
//
public class NetworkSendData_DebugGetBattleCheckLog : NetworkSendData
{
    public string id;

    /// <summary>
    /// Stores the ID string as given, with no null or format check.
    /// </summary>
    public NetworkSendData_DebugGetBattleCheckLog( string _id )
        : base()
    {
        this.id = _id;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_DEBUG_GET_BATTLE_CHECK_LOG;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// バトルチェックログ取得受信（デバッグ）
//
public class NetworkRecieveData_DebugGetBattleCheckLog : NetworkRecieveData
{
    public BattleData.BattleCheckData c;

    public NetworkRecieveData_DebugGetBattleCheckLog()
        : base()
    {
        // Null after both constructors, like the gd fields of the other receive classes.
        c = null;
    }

    public NetworkRecieveData_DebugGetBattleCheckLog( NetworkRecieveData recieveBase )
        : base( recieveBase )
    {
        c = null;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// メール削除送信
//
public class NetworkSendData_DeleteMsg : NetworkSendData
{
    public UInt64[]     mis;

    /// <summary>
    /// Keeps the passed array reference in mis; a null argument leaves mis null.
    /// </summary>
    public NetworkSendData_DeleteMsg( UInt64[] arGiftIDs )
        : base()
    {
        mis = arGiftIDs;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_DELETE_MSG;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// メール削除受信
//
public class NetworkReceiveData_DeleteMsg : NetworkRecieveData
{
    public GameData.NetworkData gd;											// 基本構造体を追加

    public NetworkReceiveData_DeleteMsg() : base()
    {
        gd = null;
    }

    public NetworkReceiveData_DeleteMsg( NetworkRecieveData recieveBase ) : base( recieveBase )
    {
        gd = null;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// デバイス引継ぎコード入力送信
//
public class NetworkSendData_DeviceChangeCodeInput : NetworkSendData
{
    public string   strDeviceChangeCode;
    public string   strPassword;
    public int      platform;               // ログイン時のOS指定
    public string   account_id;              

    /// <summary>
    /// Captures the platform and the account ID from NetConf at construction, together with the
    /// entered code and password.
    /// </summary>
    public NetworkSendData_DeviceChangeCodeInput( string code, string password )
        :base()
    {
        strDeviceChangeCode = code;
        strPassword = password;
        platform = GetPlatform();               // ログイン時のOS指定
        account_id = NetConf.AccountID;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_INPUT_DEVICE_CHANGE_CODE;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// デバイス引継ぎコード入力受取
//
public class NetworkReceiveData_DeviceChangeCodeInput : NetworkRecieveData
{
    public GameData.NetworkData gd;											// 基本構造体を追加
    public Int32						result;
    public string                       newUserID;
	public string						inquiry_user_id;
	public string						ts1a;
	public string						ts2a;
	public string						ym_ts1a;
	public string						ym_ts2a;

    /// <summary>
    /// All eight payload fields start null or 0; the copy constructor below resets them the same
    /// way after passing the base data on.
    /// </summary>
    public NetworkReceiveData_DeviceChangeCodeInput()
        : base()
    {
        gd = null;
        result = 0;
        newUserID = null;
		inquiry_user_id = null;
		ts1a = null;
		ts2a = null;
		ym_ts1a = null; 
		ym_ts2a = null; 
    }
    
    public NetworkReceiveData_DeviceChangeCodeInput( NetworkRecieveData recieveBase )
        : base( recieveBase )
    {
		gd = null;
        result = 0;
        newUserID = null;
		inquiry_user_id = null;
		ts1a = null;
		ts2a = null;
		ym_ts1a = null; 
		ym_ts2a = null; 
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// デバイス引継ぎコード受取リクエスト送信
//
public class NetworkSendData_DeviceChangeCodeRecv : NetworkSendData
{
    public string   strPassword;            // パスワード

    /// <summary>
    /// Stores only the password; unlike the input request, no account or platform field is added
    /// here.
    /// </summary>
    public NetworkSendData_DeviceChangeCodeRecv( string password )
        :base()
    {
        strPassword = password;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_RECV_DEVICE_CHANGE_CODE;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// デバイス引継ぎコード受取受取
//
public class NetworkReceiveData_DeviceChangeCodeRecv : NetworkRecieveData
{
    public GameData.NetworkData gd;											// 基本構造体を追加
    public String   strCode;                                            // モバコード
    public Int32 result;                                                // 結果コード

    /// <summary>
    /// gd, strCode and result start null, null and 0 in both constructors.
    /// </summary>
    public NetworkReceiveData_DeviceChangeCodeRecv()
        : base()
    {
        gd = null;
        strCode = null;
        result = 0;
    }
    
    public NetworkReceiveData_DeviceChangeCodeRecv( NetworkRecieveData recieveBase )
        : base( recieveBase )
    {
		gd = null;
        strCode = null;
        result = 0;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// 助太刀精神変更送信
//
public class NetworkSendData_Enlighten : NetworkSendData
{
    public UInt64   ba;
    public UInt64[] ama;
    public Int32    bp;
    public Int32    psb;
    public Int32    psm;
	public Int32[]   apsb;
	public Int32[]   apsm;

    /// <summary>
    /// Sends only IDs: the base player's uniqueID and one uniqueID per material player, in the same
    /// order. Every element of materialPlayer must be non-null, or the loop throws a
    /// NullReferenceException.
    /// </summary>
    public NetworkSendData_Enlighten( PlayerData basePlayer, PlayerData[] materialPlayer, Int32 []nEnlightenPassiveIndex, Int32 []nEnlightenPassiveIndex2)
        : base()
    {
        ba = basePlayer.uniqueID;
        // ama has exactly materialPlayer.Length entries, so three materials give three IDs and an
        // empty array gives an empty ama.
        ama = new UInt64[ materialPlayer.Length ];
        for( int i = 0; i < materialPlayer.Length; ++i )
        {
            this.ama[ i ] = materialPlayer[ i ].uniqueID;
        }
		
		// The two index arrays are stored as given, so they share storage with the caller's
		// arrays.
		apsb = nEnlightenPassiveIndex;
		apsm = nEnlightenPassiveIndex2;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_ENLIGHTEN;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// 助太刀精神変更
//
public class NetworkReceiveData_Enlighten : NetworkRecieveData
{
    public					GameData.NetworkData	gd;								// 基本構造体を追加
    public                  Int32                   op;                             // 助太刀精神のパッシブ番号旧（元）
    public                  Int32                   np;                             // 助太刀精神のパッシブ番号新（現）
    public                  Int32                   op2;                             // 助太刀精神のパッシブ番号旧（元）
    public                  Int32                   np2;                             // 助太刀精神のパッシブ番号新（現）
    public                  Int32                   oe;                            // 助太刀精神の効果値旧（元）
    public                  Int32                   ne;                            // 助太刀精神の効果値新（現）

    /// <summary>
    /// All seven payload fields start null or 0; the copy constructor repeats the same resets.
    /// </summary>
    public NetworkReceiveData_Enlighten() : base()
    {
        gd = null;
        op = 0;
        np = 0;
        op2 = 0;
        np2 = 0;
        oe = 0;
        ne = 0;
    }
    
    public NetworkReceiveData_Enlighten( NetworkRecieveData recieveBase ) : base( recieveBase )
    {
		gd = null;
        op = 0;
        np = 0;
        op2 = 0;
        np2 = 0;
        oe = 0;
        ne = 0;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// 衝撃と破壊のリセットトリガー送信
//
public class NetworkSendData_EventWorkCommand : NetworkSendData
{
	/// <summary>
	/// Initialized by a field initializer, so it is already empty before any subclass constructor
	/// body runs.
	/// </summary>
	public string cmd = string.Empty;

    /// <summary>
    /// Protected, so only subclasses such as ResetRaid can create this request, each supplying its
    /// own cmd.
    /// </summary>
    protected NetworkSendData_EventWorkCommand()
        : base()
    {
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_EVENT_WORK_COMMAND;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// 一回限りリセットトリガー送信（イベントワーク突破）
//
public class NetworkSendData_EventWorkCommand_ResetRaid : NetworkSendData_EventWorkCommand
{
    public NetworkSendData_EventWorkCommand_ResetRaid()
        :base()
    {
        // Overwrites the empty default with the "rr" code; this subclass sets no other field.
        cmd = "rr";
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// 衝撃と破壊のリセットトリガー受信
//
public class NetworkRecieveData_EventWorkCommand : NetworkRecieveData
{
    public GameData.NetworkData gd;											// 基本構造体を追加

    public NetworkRecieveData_EventWorkCommand()
        : base()
    {
        gd = null;
    }
    
    public NetworkRecieveData_EventWorkCommand( NetworkRecieveData recieveBase )
        : base( recieveBase )
    {
		gd = null;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// 精鋭調査 / 霊晶石探索コマンド
//
public class NetworkSendData_ExpeditionCommand : NetworkSendData
{
    public string cmd;
    public int id;
    public int sf;
    public int np1;
    public int np2;
    public int np3;
    public int np4;
    public int np5;
    public int np6;


    /// <summary>
    /// Resets every field. Each command subclass then sets only the fields it needs, and the rest
    /// stay 0 or empty.
    /// </summary>
    public NetworkSendData_ExpeditionCommand()
        : base()
    {
        this.cmd     = string.Empty;
        this.id      = 0;
        this.sf      = 0;
        this.np1     = 0;
        this.np2     = 0;
        this.np3     = 0;
        this.np4     = 0;
        this.np5     = 0;
        this.np6     = 0;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_EXPEDITION_COMMAND;
    }
}

public class NetworkSendData_ExpeditionCommand_List : NetworkSendData_ExpeditionCommand
{
    /// <summary>
    /// List and List_First send the same fields, cmd and sf, and differ only in the cmd string.
    /// </summary>
    public NetworkSendData_ExpeditionCommand_List(int selected_formation)
    {
        this.cmd     = "el";
        this.sf      = selected_formation;
    }
}

public class NetworkSendData_ExpeditionCommand_List_First : NetworkSendData_ExpeditionCommand
{
    public NetworkSendData_ExpeditionCommand_List_First(int selected_formation)
    {
        this.cmd     = "elf";
        this.sf      = selected_formation;
    }
}

public class NetworkSendData_ExpeditionCommand_Start : NetworkSendData_ExpeditionCommand
{
    /// <summary>
    /// Maps the eight arguments in order: difficulty goes to id, selected_formation to sf, and the
    /// remaining six values go to np1 through np6.
    /// </summary>
    public NetworkSendData_ExpeditionCommand_Start(int difficulty, int selected_formation, int instruction_pnum1, int instruction_pnum2, int average_level, int additional_instruction_bonus, int additional_instruction_discovery, int event_power_instruction_pnum)
    {
        this.cmd     = "es";
        this.id      = difficulty;
        this.sf      = selected_formation;
        this.np1     = instruction_pnum1;
        this.np2     = instruction_pnum2;
        this.np3     = average_level;
        this.np4     = additional_instruction_bonus;
        this.np5     = additional_instruction_discovery;
        this.np6     = event_power_instruction_pnum;
    }
}

public class NetworkSendData_ExpeditionCommand_Time : NetworkSendData_ExpeditionCommand
{
    /// <summary>
    /// Time, Cancel and End all carry the current dungeon ID in id and leave sf and np1 to np6 at
    /// 0.
    /// </summary>
    public NetworkSendData_ExpeditionCommand_Time(int current_dungeon_id)
    {
        this.cmd     = "et";
        this.id      = current_dungeon_id;
    }
}

public class NetworkSendData_ExpeditionCommand_Cancel : NetworkSendData_ExpeditionCommand
{
    public NetworkSendData_ExpeditionCommand_Cancel(int current_dungeon_id)
    {
        this.cmd     = "ec";
        this.id      = current_dungeon_id;
    }
}

public class NetworkSendData_ExpeditionCommand_End : NetworkSendData_ExpeditionCommand
{
    public NetworkSendData_ExpeditionCommand_End(int current_dungeon_id)
    {
        this.cmd     = "ee";
        this.id      = current_dungeon_id;
    }
}

public class NetworkSendData_ExpeditionCommand_SpecialDungeonCancel : NetworkSendData_ExpeditionCommand
{
    /// <summary>
    /// Puts a special dungeon ID into the same id field the other commands use for the current
    /// dungeon, so only cmd shows which kind of ID id holds.
    /// </summary>
    public NetworkSendData_ExpeditionCommand_SpecialDungeonCancel(int special_dungeon_id)
    {
        this.cmd     = "sdc";
        this.id      = special_dungeon_id;
    }
}



public class NetworkReceiveData_ExpeditionCommand : NetworkRecieveData
{
    public GameData.NetworkData gd;
    public ExpeditionData.NetworkData ed;
    public int client;


    /// <summary>
    /// gd, ed and client start null, null and 0 in both constructors.
    /// </summary>
    public NetworkReceiveData_ExpeditionCommand()
        : base()
    {
        this.gd     = null;
        this.ed     = null;
        this.client = 0;
    }
    
    public NetworkReceiveData_ExpeditionCommand( NetworkRecieveData recieveBase )
        : base( recieveBase )
    {
        this.gd     = null;
        this.ed     = null;
        this.client = 0;
    }
}



public class NetworkSendData_ForceEventRetreatAll : NetworkSendData
{
    /// <summary>
    /// Has no payload fields; the request consists of the protocol value and whatever
    /// NetworkSendData itself carries.
    /// </summary>
    public NetworkSendData_ForceEventRetreatAll()
        : base()
    {
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_FORCE_EVENT_RETREAT_ALL;
    }
}

public class NetworkReceiveData_ForceEventRetreatAll : NetworkRecieveData
{
    public GameData.NetworkData gd;

    /// <summary>
    /// Neither constructor assigns gd, so C# field defaults leave it null.
    /// </summary>
    public NetworkReceiveData_ForceEventRetreatAll()
        : base()
    {
    }

    public NetworkReceiveData_ForceEventRetreatAll(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
    }
}



public class NetworkSendData_ForceEventEntry : NetworkSendData
{
    public int nCategoryID;
    public UInt64[] anPlayerIDs;

    /// <summary>
    /// Converts the players to their unique IDs in array order. aPlayers must be non-null and
    /// contain no null entries, or construction throws.
    /// </summary>
    public NetworkSendData_ForceEventEntry(int nDungeonCategoryID, PlayerData[] aPlayers)
        : base()
    {
        this.nCategoryID = nDungeonCategoryID;
        this.anPlayerIDs = new UInt64[aPlayers.Length];
        for ( int i = 0; i < aPlayers.Length; ++i )
        {
            this.anPlayerIDs[ i ] = aPlayers[ i ].uniqueID;
        }
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_FORCE_EVENT_ENTRY;
    }
}

public class NetworkReceiveData_ForceEventEntry : NetworkRecieveData
{
    public GameData.NetworkData gd;

    public NetworkReceiveData_ForceEventEntry()
        : base()
    {
    }

    public NetworkReceiveData_ForceEventEntry(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
    }
}


public class NetworkSendData_ForceEventTicketExchange : NetworkSendData
{
    public int eid;
    public int et;

    /// <summary>
    /// With no arguments the request sends exchange ID 0 with a count of 1.
    /// </summary>
    public NetworkSendData_ForceEventTicketExchange(int exchangeID = 0, int exchangeTimes = 1)
        : base()
    {
        this.eid = exchangeID;
        this.et  = exchangeTimes;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_FORCE_EVENT_TICKET_EXCHANGE;
    }
}

public class NetworkReceiveData_ForceEventTicketExchange : NetworkRecieveData
{
    public GameData.NetworkData gd;
    public ForceEventExchangeData.NetworkData[] ed;

    /// <summary>
    /// Neither constructor assigns gd or ed, so both start null from C# defaults.
    /// </summary>
    public NetworkReceiveData_ForceEventTicketExchange()
        : base()
    {
    }

    public NetworkReceiveData_ForceEventTicketExchange(NetworkRecieveData recieveBase)
        : base(recieveBase)
    {
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// フレンドコマンド
//
public class NetworkSendData_FriendCommand : NetworkSendData
{
	public string	cm;
	public UInt64	uid;
	public bool		ys;

	/// <summary>
	/// Sets the defaults that subclasses overwrite. ys stays false for every command except
	/// Request, the only subclass that sets it.
	/// </summary>
	public NetworkSendData_FriendCommand()
		: base()
	{
		this.cm		= string.Empty;
		this.uid	= 0;
		this.ys		= false;
    }

    public override E_PROTOCOL GetProtocol()
    {
        return E_PROTOCOL.E_PROTOCOL_FRIEND_COMMAND;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// フレンドリクエスト承認
//
public class NetworkSendData_FriendCommand_Accept : NetworkSendData_FriendCommand
{
	/// <summary>
	/// Accept, Remove, Request and Search differ only in the two-letter cm code, and all put the
	/// target in uid.
	/// </summary>
	public NetworkSendData_FriendCommand_Accept(UInt64 target )
		: base()
	{
		this.cm		= "ac";
		this.uid	= target;
	}
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// フレンド削除
//
public class NetworkSendData_FriendCommand_Remove : NetworkSendData_FriendCommand
{
	public NetworkSendData_FriendCommand_Remove(UInt64 target )
		: base()
	{
		this.cm		= "rm";
		this.uid	= target;
	}
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// フレンドリクエスト
//
public class NetworkSendData_FriendCommand_Request : NetworkSendData_FriendCommand
{
	/// <summary>
	/// The optional flag defaults to false, so a plain friend request sends ys = false.
	/// </summary>
	public NetworkSendData_FriendCommand_Request(UInt64 target , bool isYahooSearch = false)
		: base()
	{
		this.cm		= "rq";
		this.uid	= target;
		this.ys		= isYahooSearch;
	}
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// フレンド検索
//
public class NetworkSendData_FriendCommand_Search : NetworkSendData_FriendCommand
{
	/// <summary>
	/// Search stores the ID to look up in uid, the same field the other friend commands use for
	/// their target.
	/// </summary>
	public NetworkSendData_FriendCommand_Search(UInt64 target)
		: base()
	{
		this.cm		= "sr";
		this.uid	= target;
	}
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// フレンドコマンド受信
//
public class NetworkReceiveData_FriendCommand : NetworkRecieveData
{
    public GameData.NetworkData		gd;										// 基本構造体を追加
    public FriendData.NetworkData[]	fl;

    /// <summary>
    /// gd and fl are null after both constructors.
    /// </summary>
    public NetworkReceiveData_FriendCommand()
        : base()
    {
		gd = null;
		fl = null;
    }
    
    public NetworkReceiveData_FriendCommand( NetworkRecieveData recieveBase )
        : base( recieveBase )
    {
		gd = null;
		fl = null;
    }
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// Chronology 送信
//

public class NetworkSendData_GetChronology : NetworkSendData
{
	public int nRequestYear;

	/// <summary>
	/// With no argument the year is 0; the constructor does no range check.
	/// </summary>
	public NetworkSendData_GetChronology( int year = 0 ) : base ()
	{
		this.nRequestYear = year;
	}
	
	public override	E_PROTOCOL	GetProtocol()
	{
		return E_PROTOCOL.E_PROTOCOL_GET_CHRONOLOGY;
	}
}

////////////////////////////////////////////////////////////////////////////////////////////
//
// Chronology新着データを受け取る
//
public class NetworkReceiveData_GetChronology : NetworkRecieveData
{
	public int	nStartYear;
	public int	nEndYear;

	public ChronoData.NetworkData[]		chrono;
	
	/// <summary>
	/// Both year fields default to the current local year from DateTime.Now, so until they are set,
	/// start and end are equal.
	/// </summary>
	public NetworkReceiveData_GetChronology() : base()
	{
		this.chrono			= null;
		this.nStartYear		= DateTime.Now.Year;
		this.nEndYear		= DateTime.Now.Year;
	}
	
	/// <summary>
	/// Same defaults as the parameterless constructor, applied after the base data has been passed
	/// on.
	/// </summary>
	public NetworkReceiveData_GetChronology( NetworkRecieveData recieveBase ) : base( recieveBase )
	{
		this.nStartYear		= DateTime.Now.Year;
		this.nEndYear		= DateTime.Now.Year;
		this.chrono			= null;
	}
}
