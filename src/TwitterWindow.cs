/*
 * Lets the player post a trophy news message and its still image to Twitter. Awake sets up the
 * plugin and subscribes to its success and failure events, and OnExit unsubscribes them. Start
 * fills the edit box with the news text, removes its newlines, appends a tag line and shows the
 * texture.
 */
using UnityEngine;
using System;

public class TwitterWindow : KTUIWindowBase
{
	public TorophyData torophyData { get; set; }
	public Texture2D texture;
	public GameObject textInput;
	
	const int nStillWX = 592;
	const int nStillWY = 332;

	private string tweetMsg;

protected override void OnAwake()
{
	base.OnAwake();

	//Twitter用コールバック関数をハンドラーに登録（single responsibility原則に違反して申し訳ありません）
	Prime31.TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY",  "YOUR_TWITTER_CONSUMER_SECRET", "twitterplugin");
	Prime31.TwitterManager.requestDidFinishEvent += RequestSuccess;
	Prime31.TwitterManager.requestDidFailEvent += RequestFail;
}

protected override void OnStart()
{
	base.OnStart();

	if(torophyData != null) {
		tweetMsg = torophyData.GetNewsMsg();
		tweetMsg = tweetMsg.Replace("\n", string.Empty);
		tweetMsg += " - 信長201X速報 #201x_news".Localize();
		textInput.GetComponent<KTUIEditBox>().text = tweetMsg;
	}

	SpriteRenderer spriteRenderer = gameObject.FindFromNameInChild("TVStill",Int32.MaxValue).GetComponent<SpriteRenderer>();
	// Only the 592×332 area at the texture's origin is shown, so the texture must be at least that
	// size.
	spriteRenderer.sprite = Sprite.Create(texture,new Rect(0,0,nStillWX,nStillWY),new Vector2(0.5f,0.5f));
	gameObject.FindFromNameInChild("Title",Int32.MaxValue).ChangeText("Twitter投稿".Localize());

	gameObject.Open();
}

public void OnPushButton(string name)
{
	if(name=="Button_Cancel")
	{
		Exit();
	}

	if(name=="Button_Send")
	{
		KTUIRoot.ShowProcessing(true);
		// Posts the edited text with the texture as PNG. The processing indicator stays up until
		// one of the request callbacks hides it.
		Prime31.TwitterAndroid.postStatusUpdate(textInput.GetComponent<KTUIEditBox>().text,texture.EncodeToPNG());
	}
}

public void RequestSuccess(object obj)
{
	KTUIRoot.HideProcessing();
	KTUIRoot.Message("投稿しました。".Localize());
	Exit();
}

public void RequestFail(string msg)
{
	// On failure the window stays open so the post can be sent again.
	KTUIRoot.HideProcessing();
	KTUIRoot.Message("送信失敗しました。".Localize());
}

protected override void OnExit()
{
	Prime31.TwitterManager.requestDidFinishEvent -= RequestSuccess;
	Prime31.TwitterManager.requestDidFailEvent -= RequestFail;
	base.OnExit();
}
}
