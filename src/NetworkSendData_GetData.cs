using UnityEngine;

/// <summary>
/// 個人情報取得
/// </summary>
public class NetworkSendData_GetData_SelfData : NetworkSendData_GetData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public NetworkSendData_GetData_SelfData()
	{
		//リフレッシュするデータを取得
		SetGetList(new string[] {getCommand});
	}

	/// <summary>
	///コマンド
	/// </summary>
	public static string getCommand = "sl";
}

/// <summary>
/// 個人情報取得
/// </summary>
public class NetworkSendData_GetData_PlayerData : NetworkSendData_GetData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public NetworkSendData_GetData_PlayerData()
	{
		//リフレッシュするデータを取得
		SetGetList(new string[] {getCommand});
	}

	/// <summary>
	///コマンド
	/// </summary>
	public static string getCommand = "pl";
}


/// <summary>
/// 編成情報取得
/// </summary>
public class NetworkSendData_GetData_FormationData : NetworkSendData_GetData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public NetworkSendData_GetData_FormationData()
	{
		//リフレッシュするデータを取得
		SetGetList(new string[] {getCommand});
	}

	/// <summary>
	///コマンド
	/// </summary>
	public static string getCommand = "fm";
}

/// <summary>
/// データ取得
/// </summary>
public class NetworkSendData_GetDataMulti : NetworkSendData_GetData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public NetworkSendData_GetDataMulti(params string[] commands)
	{
		//リフレッシュするデータを取得
		SetGetList(commands);
	}
}
