/*
 * Builds the addresses of web pages the game opens. Most are NetConf.Instance.INFO_URL plus a page
 * path and query parameters, such as the app version and a fixed android platform value. A few are
 * constant addresses, and LawTxt is empty.
 */
using UnityEngine;

/// <summary>
/// リンク先や外部サイトのアドレスを返す
/// </summary>
public class WebAddress
{
	/// <summary>
	/// リクエスト時発行する日付部分の生成
	/// </summary>
	private static string DateAdd
	{
		get
		{
			// Local time to the second in twelve digits, recomputed on every read, so each address
			// built from it differs per request.
			return "tm=" + System.DateTime.Now.ToString("yyMMddHHmmss");
		}
	}
	
	/// <summary>
	/// 最新情報のURLを返す
	/// </summary>
	public static string Notice
	{
		get
		{
            // Read again on each access, so a change to INFO_URL or VERSION shows up immediately.
            return NetConf.Instance.INFO_URL + "news/sp_news.php?version=" + NetConf.Instance.VERSION + "&platform=android";
        }
	}

    /// <summary>
    /// サーバー情報のURLを返す
    /// </summary>
    public static string ServerInfo
    {
        get
        {
			return NetConf.Instance.INFO_URL + "maintenance/maintenance.php?version=" + NetConf.Instance.VERSION + "&platform=android";

        }
    }

	/// <summary>
	/// 引き継ぎシリアル発行画面のアドレス
	/// </summary>
	public static string IssueSerial
	{
		get
		{
			// Carries the user ID and the timestamp, so each read yields a different address.
			return NetConf.Instance.INFO_URL + "issue_serial/issue_serial.php?user_id=" + NetConf.UserID + "&" + DateAdd;
		}
	}

	/// <summary>
	/// ヘルプ画面の表示（表示アドレス）
	/// </summary>
	public static string Help
	{
		get
		{
			// Passes the screen size plus a view 20 pixels narrower and 130 shorter; for example,
			// 1080x1920 gives wvrw 1060 and wvrh 1790.
			return string.Format(NetConf.Instance.INFO_URL + "help/page/sp_help_top.php?dw={0}&dh={1}&wvrw={2}&wvrh={3}", Screen.width, Screen.height, Screen.width - 20, Screen.height - 130);
		}
	}

	/// <summary>
	/// FAQ画面の表示（表示アドレス）
	/// </summary>
	public static string Faq
	{
		get
		{
			return string.Format(NetConf.Instance.INFO_URL + "help/page/sp_faq_top.php?dw={0}&dh={1}&wvrw={2}&wvrh={3}", Screen.width, Screen.height, Screen.width - 20, Screen.height - 130);
		}
	}

	/// <summary>
	/// ガチャ画面の表示（表示アドレス）
	/// </summary>
	public static string Search
	{
		get
		{
			// Ends with a bare '?' and carries no parameters.
			return NetConf.Instance.INFO_URL + "gacha/gacha_top.php?";
		}
	}

    /// <summary>
    /// 表記情報
    /// </summary>
    public static string LawTxt
    {
        get
        {
            return string.Empty;
        }
    }

	/// <summary>
	/// ニュース詳細URL
	/// </summary>
	public static string News(int nID,int nNo = 0)
	{
        // nNo defaults to 0, so News(12) asks for id 12 with no 0.
        return NetConf.Instance.INFO_URL + "news/sp_news.php?id=" + nID + "&no=" + nNo + "&version=" + NetConf.Instance.VERSION + "&platform=android";
    }

    	/// <summary>
    	/// A fixed address that is not built from INFO_URL, as are the two properties below.
    	/// </summary>
    	public static string ApplicationDownloadPage
	{
		get
        {
            return "https://play.google.com/store/apps/details?id=jp.co.example.app";
        }
	}
	
	public static string OfficialSite
	{
		get
		{
			return "http://www.publisher-portal.example/201x/";	
		}
	}
	
	public static string OfficialTwitter
	{
		get
		{
            return "https://twitter.com/official_account";
        }
	}

}
