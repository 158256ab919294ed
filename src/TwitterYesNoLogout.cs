/*
 * Yes/No dialog that asks before tweeting a trophy, a leader or a replay, and offers an extra
 * Logout button. Setting mode swaps in the matching localized text, and OnStart applies that text
 * again before the base start.
 */
using UnityEngine;
using System.Collections;

class TwitterYesNoLogout : KTUIYesNo
{
	public const string TrophyText = "報道をTwitterに投稿します\nよろしいですか？\n\n※投稿は「報道履歴」から\n いつでも行うことができます";
	public const string LeaderText = "リーダー武将をTwitterに投稿します。よろしいですか？\n\n※現在設定しているリーダー武将を変更しても、今回のツイート内容はタイムラインに残ります";
	public const string ReplayText = "リプレイをTwitterに投稿します。よろしいですか？";

	private TweetMode _mode;

	public TweetMode mode
	{
		get {return this._mode;}
		set
		{
			this._mode = value;
			SetTextFromMode();
		}
	}

	public enum TweetMode
	{
		Trophy,
		Leader,
		Replay
	}

	void SetTextFromMode()
	{
		switch(_mode)
		{
			case TweetMode.Trophy:
				text = TrophyText.Localize();
				break;
			case TweetMode.Leader:
				text = LeaderText.Localize();
				break;
			case TweetMode.Replay:
				text = ReplayText.Localize();
				break;
		}
	}

protected override void OnStart()
{
	SetTextFromMode();
	base.OnStart();
}

public override void OnPushButton(string name)
{
	// Logout is handled here and never reaches the base Yes/No handling.
	if(name=="Logout")
	{
		StartCoroutine(LogoutConfirmation());

		return;
	}

	base.OnPushButton(name);
}


/// <summary>
/// After a confirmed logout, the result receiver is marked as answered No and the dialog exits.
/// Declining the confirmation keeps the dialog open.
/// </summary>
public  IEnumerator LogoutConfirmation()
{
	//アラートウィンドをだす
	KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();
	yield return StartCoroutine(yesNo.YesNo("Twitterからログアウトします\nよろしいですか？".Localize(),null,ButtonID.Yes));

	if(!yesNo.isYes) yield break;

	Prime31.TwitterAndroid.logout();

	if(resultReciever != null)
		{
			resultReciever.isYes = false;
			resultReciever.isSelect = true;
	
		}

	Exit();
}

}
