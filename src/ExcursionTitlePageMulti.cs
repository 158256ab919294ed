/*
 * One page of the multi-page title window. It finds the selected campaign's TitleID, then fills
 * the small banner, the intro image and the text for its page number from the title constants. The
 * Decide button opens the title's URL in the browser.
 */
using UnityEngine;

// タイトル
// - 概要ページ
public class ExcursionTitlePageMulti : KTUIWindowBase
{
	// タイトルバナー
	public ExcursionBannerIcon titleBanner;
	// タイトルイントロ
	public ExcursionBannerIcon titleIntro;
	// 説明
	public KTUIDrawFont explain;

	/// <summary>
	/// Stays 0 when no campaign matches the selected ID. In that case no images or text are set and
	/// Decide does nothing.
	/// </summary>
	private int nTitleID = 0;
	public int nPage;	//キャンペーンのページ番号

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
		// 画像設定
		if(nTitleID != 0)
		{
			titleBanner.SetBanner_S(ConstData.Instance.excursionTitle[nTitleID].bannerS);
			// nPage 1 to 3 picks the A, B or C intro and description; any other value leaves them
			// unchanged. Intro IDs come from SetSTL_S; for example, descStlB 7 on page 2 gives
			// 30072.
			switch(nPage)
			{
			case 1:
				titleIntro.SetSTL_S(ConstData.Instance.excursionTitle[nTitleID].descStlA, nPage);
				explain.Text = ConstData.Instance.excursionTitle[nTitleID].descriptionA;
				break;
			case 2:
				titleIntro.SetSTL_S(ConstData.Instance.excursionTitle[nTitleID].descStlB, nPage);
				explain.Text = ConstData.Instance.excursionTitle[nTitleID].descriptionB;
				break;
			case 3:
				titleIntro.SetSTL_S(ConstData.Instance.excursionTitle[nTitleID].descStlC, nPage);
				explain.Text = ConstData.Instance.excursionTitle[nTitleID].descriptionC;
				break;
			}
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
