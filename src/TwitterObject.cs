/*
 * Holds the same still-image size, file name, trophy data and render texture as the Facebook
 * window, with no behaviour.
 */
using UnityEngine;

public class TwitterObject : ExMonoBehaviour {
    const int nStillWX = 592;
    const int nStillWY = 332;
	const string filePath = "TVStill.png";
	
	protected GameObject objTwitterIcon;
	protected GameObject objUserName;
	
	string tweetMsg;
	Texture2D texture;
	
	public TorophyData			torophyData{
		get;
		set;
	}
	public RenderTexture		tvTexture{
		get;
		set;
	}
}
