/*
 * Holds the login reply: user and session IDs plus server flags for terms dialogs, features and
 * banners, on top of the shared reply fields. The default constructor serves JSON parsing. The
 * copying constructor builds one from a generic reply, setting bSuccess when its errorCode is 0
 * and leaving every login field at its default. ProcessMethod's NOT_LOGIN path passes a parsed one
 * to NetConf.ReciveData.
 */
using UnityEngine;

public class NetworkReceiveData_Login : NetworkRecieveData
{
	public string user_id;
	public string inquiry_user_id;
	public string session_id;
	public bool bt;
	public uint bid;
	public uint bc;
	/// <summary>
	/// Only the copying constructor sets this from errorCode; a parsed reply keeps false unless its
	/// JSON carries the key.
	/// </summary>
	public bool bSuccess;
	public bool open;		// 大回廊をオープンするかどうか

	public bool            p_srv;			// trueならゲームサービス利用規約を出す运営お知らせフラバ
	public int             agree_ver;		// 運営に登録されている同意バージョン
	public int             user_agree_ver;	// ユーザーが同意しているバージョン
	public string          d_root;
	public bool            p_srv_new;	// trueならゲームサービス利用規約を未同意ダイアログを出す
	public bool            y_collab;		// 壁紙やマイルームにホーム画像がコラボ専用のものか否か
	public bool            f_inv;		// フレンド一括機能のON/OFF
	public bool            s_code;		// コードを使うかどうか
	public bool            is_code;		// 視聴者用コードを使うかどうか
	public bool            w_custom;	// 壁紙ガチャコラボ設定フラバ
	public int             rr_banner;	// レアガチャの限定運営お知らせフラバを、リセットマラソン用に指定するフラバ
	public bool			   enlighten;	// エリクシール統合案件の為、limitgauge_guide運営お知らせフラバを流用
	public bool			   commonjob;	// コモンジョブ実装の為、commonjob運営お知らせフラバを流用
	public bool			   mixi_preclose_term;	// mixiの親御さん向けフッターボタン制御フラバを流用

	public NetworkReceiveData_Login()
	{
		this.user_id = null;
		this.inquiry_user_id = null;
		this.bt = false;
		this.bc = 0;
		this.bid = 0;
		this.bSuccess = false;
		this.open = false;
		this.p_srv = false;
		this.p_srv_new = false;
		this.agree_ver = 0;
		this.user_agree_ver = 0;
		this.d_root = null;
		this.y_collab = false;
		this.f_inv = false;
		this.s_code = false;
		this.is_code = false;
		this.w_custom = false;
		// Both constructors start this at -1, unlike the other numeric fields, which start at 0.
		this.rr_banner = -1;
		this.enlighten = false;
		this.commonjob = false;
		this.mixi_preclose_term = false;
	}
	
	public NetworkReceiveData_Login(NetworkRecieveData recieveBase)
		: base(recieveBase)
	{
		if (recieveBase.errorCode == 0) {
			this.bSuccess = true;
		}
		
		this.user_id = null;
		this.inquiry_user_id = null;
		this.bt = false;
		this.bc = 0;
		this.bid = 0;
		this.open = false;
		this.p_srv = false;
		this.p_srv_new = false;
		this.agree_ver = 0;
		this.user_agree_ver = 0;
		this.d_root = null;
		this.y_collab = false;
		this.f_inv = false;
		this.s_code = false;
		this.is_code = false;
		this.w_custom = false;
		this.rr_banner = -1;
		this.enlighten = false;
		this.commonjob = false;
		this.mixi_preclose_term = false;
	}

}
