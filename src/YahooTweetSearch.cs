/*
 * Static helpers for sharing on social media and searching the web. EncryptSearchID and
 * DecryptSearchID turn a numeric search code into a code made of letters and digits and back
 * again; FriendSearchMain uses the decoder on typed input. The other methods build a tweet or
 * search URL from the fixed hashtags, escape their text and open it through OpenURL.
 */
using System;
using System.Text;
using UnityEngine;

public class YahooTweetSearch
{
    public static string LeaderHashTag
    {
        get
        {
            return "信201Xリーダー";
        }
    }

    public static string ReplayHashTag
    {
        get
        {
            return "信201Xリプレイ";
        }
    }

    // 数字を２６進数に変換して、１文字のアルファベットを割振
    public static string EncryptSearchID(string searchID)
    {
        if (searchID.isNumber() == false)
        {
            return searchID;
        }

        string encryption = string.Empty;

        for (int i = 0; i < searchID.Length; i += 3)
        {
            string strNum;
            int nDigit = 0; // 桁数
            int n;
            if (i + 3 > searchID.Length)
            {
                n = searchID.Length - i;
                strNum = searchID.Substring(i, n);
                nDigit = n * 40;
            }
            else
            {
                strNum = searchID.Substring(i, 3);
            }

            int num = int.Parse(strNum);
            encryption += (char)('A' + num % 26);

            // A full chunk of at most 999 gives a value of at most 38, so 40 and above can only
            // mean a short final chunk. This lets the decoder recover leading zeros and chunk
            // length.
            int o = (num / 26) + nDigit;

            encryption += o.ToString("D2");
        }

        return encryption;
    }

    // 桁数  xxx
    public static string DecryptSearchID(string encryption)
    {
        // Every group is three characters, so other lengths come back unchanged. So does a group
        // whose last two characters do not parse as an int, and callers rely on this unchanged
        // return to detect text that is not a code.
        if (encryption.Length % 3 != 0)
        {
            return encryption;
        }

        string deciphering = string.Empty;
        for (int i = 0; i < encryption.Length; i += 3)
        {
            char a = encryption[i];

            int numberLength;

            try
            {
                numberLength = Int32.Parse(encryption.Substring(i + 1, 2));
            }
            catch
            {
                return encryption;
            }

            int n = 3;
            // Continuing the example, "T81" gives n = 81 / 40 = 2 and a remainder of 1, so 1 × 26
            // + 19 = 45 is padded to "45". "T04" gives 4 × 26 + 19 = 123 at the default width of
            // 3.
            if (numberLength >= 40)
            {
                n = numberLength / 40;
                numberLength = numberLength % 40;
            }

            deciphering += (numberLength * 26 + (a - 'A')).ToString("D" + n.ToString());
        }

        return deciphering;
    }

    /// <summary>
    /// Builds a tweet-intent URL from the text, an escaped scheme link that carries the replay
    /// search code, and the replay hashtag.
    /// </summary>
    public static void OpenReplayTweet(string dungeonName, string searchID)
    {
        string tweetComment = string.Format("【リプレイ】「{0}」より「{1}」部隊から戦闘報告！ 検索コード：{2} ", dungeonName, GameData.Instance.selfData.name, searchID);

        // text
        tweetComment = GameFuncs.EscapeURL(tweetComment, Encoding.UTF8);

        // url
        string strText = "https://game-server.example/Server/html/scheme.php?rpl=" + searchID;
        strText = GameFuncs.EscapeURL(strText, Encoding.UTF8);

        // url
        string url = string.Format("https://twitter.com/intent/tweet?text={0}&url={1}&hashtags={2}", tweetComment, strText, GameFuncs.EscapeURL(ReplayHashTag));
        YahooTweetSearch.OpenURL(url);
    }

    public static void OpenLeaderTweet(string uid, string lid, string searchID)
    {
        // Both the share page and its post callback are built by replacing the controller path in
        // SSL_URL. They are passed as query parameters together with the user, leader and search
        // IDs.
        string snsURL = NetConf.Instance.SSL_URL.Replace("controllers/network_server.php", "portal/sns/twitter/index.php");
        string phpURL = NetConf.Instance.SSL_URL.Replace("controllers/network_server.php", "portal/sns/twitter/post.php");
        string url = snsURL + string.Format("?uid={0}&lid={1}&sid={2}&plt={3}&cb_url={4}", uid, lid, searchID, "and", phpURL);

        YahooTweetSearch.OpenURL(url);
    }

    // yahooでnobu201xをサーチ
    public static void Search(string query)
    {
        string url = string.Format("http://search.yahoo.co.jp/search?p={0}&ei=UTF-8&rkf=1&fr=nobunaga201x", GameFuncs.EscapeURL(query, Encoding.UTF8));
        OpenURL(url);
    }

    // yahooリアルタイム検索 信201Xリプレイ
    public static void SearchReplay()
    {
        string url = "http://realtime.search.yahoo.co.jp/search?ei=UTF-8&rkf=1&fr=rts_sg_201x&p=";

        string text = "#" + ReplayHashTag;
        text = GameFuncs.EscapeURL(text, Encoding.UTF8);

        url = url + text;

        OpenURL(url);
    }

    // yahooリアルタイム検索 信201Xリーダー
    public static void SearchLeader(int player, int power, int job, int level, int passive)
    {
        string url = "http://realtime.search.yahoo.co.jp/search?ei=UTF-8&rkf=1&utype=img&fr=rts_sg_201x&p=";

        string text = "#" + LeaderHashTag;

        if (player > 0)
        {
            text += string.Format(" \"{0}\"", ConstData.Instance.playerData[player].name);
        }
        else
        {
            //家名
            if (power > 0)
            {
                text += string.Format(" \"家名：{0}\"", ConstData.Instance.powerList[power].name);
            }

            // 職業
            if (job > 0)
            {
                text += string.Format(" \"職業：{0}\"", ConstData.Instance.jobData[(job - 1) * 50 + 1].name);
            }
        }
        

        // レベル
        if (level > 0)
        {
            text += string.Format(" レベル {0} {1}", level - 9, level);
        }

        // パッシブスキル
        if (passive > 0)
        {
            text += string.Format(" \"{0}\"", ConstData.Instance.passiveSkill[passive].name);
        }


        text = GameFuncs.EscapeURL(text, Encoding.UTF8);

        url = url + text;

        OpenURL(url);
    }

    /// <summary>
    /// Single place where every URL from this class is opened, through Unity's Application.OpenURL.
    /// </summary>
    public static void OpenURL(string url)
    {
        Application.OpenURL(url);
    }
}
