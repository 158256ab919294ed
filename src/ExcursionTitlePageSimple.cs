/*
 * Single-page title window. It looks up the selected campaign's TitleID, shows the title's small
 * banner and its A intro as a medium stage banner, and opens the title URL when Decide is pressed.
 */
using UnityEngine;

// バナータップ時遷移先
// - 概要ページ
public class ExcursionTitlePageSimple : KTUIWindowBase
{

	// タイトルバナー
	public ExcursionBannerIcon titleBanner;
	// タイトルイントロ
	public ExcursionBannerIcon titleIntro;

	/// <summary>
	/// 0 means no campaign matched, which skips both images and makes Decide do nothing.
	/// </summary>
	private int nTitleID = 0;

	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_HelpMessage();
	}
	
	protected override void OnStart()
	{
		base.OnStart();

		// 表示中キャンペーンバナー
		int nSelectID=GameWorkData.Instance.nExcursionCampaignSelectID;
		foreach(var test in GameWorkData.Instance.excursionCampaignData)
		{
			if(test != null && test.ID == nSelectID)
			{
				nTitleID = (int)test.TitleID;
				break;
			}
		}
		if(nTitleID != 0)
		{
			titleBanner.SetBanner_S(ConstData.Instance.excursionTitle[nTitleID].bannerS);
			titleIntro.SetSTL_M(ConstData.Instance.excursionTitle[nTitleID].descStlA);
		}
	}
		
	// ボタン処理
	public void	OnPushButton(string name)
	{
		// 本編ゲームへ
		if(name=="Decide" && nTitleID != 0)
		{
			string url = ConstData.Instance.excursionTitle[nTitleID].url;
			Application.OpenURL(url);	// ブラウザで開く
		}
	}

	// ヘルプメッセージ
	public override string GetHelpMessage()
	{
		return StringExtension.Localize("キャンペーン中のゲームを遊ぶことができます。");
	}
}
