/*
 * Shows the trophy name and explanation as the title, then copies a centred 592x332 region of the
 * supplied render texture into a new texture. It saves that texture as a PNG in the persistent
 * data folder and displays it as a sprite. torophyData and tvTexture must be set before OnStart
 * runs.
 */
using UnityEngine;
using System.IO;

public class FacebookWindow : KTUIWindowBase
{
	const int nStillWX = 592;
	const int nStillWY = 332;
	const string filePath = "TVStill.png";
	
	protected GameObject objTwitterIcon;
	protected GameObject objUserName;
	
	string tweetMsg;
	Texture2D texture;
	
	public TorophyData		torophyData { get; set; }
	public RenderTexture tvTexture { get; set; }
	
    protected override void OnAwake()
    {
        base.OnAwake();
    }
	
    protected override void OnStart()
    {
        base.OnStart();
		
		//トロフィーのツイート表示
		ConstRewardOneShotTorophy torophy =  torophyData.torophy;
		if(torophy != null){
			tweetMsg = torophy.name + "\n" + torophy.explain;
			gameObject.FindFromNameInChild("Title").ChangeText(tweetMsg);	
		}
		
		//テクスチャを取得
		texture = new Texture2D(nStillWX, nStillWY, TextureFormat.RGB24, false);
	    texture.anisoLevel = 9;
	    texture.wrapMode = TextureWrapMode.Clamp;
	    texture.filterMode = FilterMode.Bilinear;
		
		
		// ReadPixels reads from the active render texture, so it must be set first.
		RenderTexture.active = tvTexture;
		// Centres the crop, e.g. a 1024x512 source gives an origin of (216, 90).
		texture.ReadPixels(new Rect((tvTexture.width - nStillWX)/2, (tvTexture.height - nStillWY)/2, nStillWX,nStillWY), 0, 0);
		// Apply uploads the pixels so the sprite below shows them.
		texture.Apply();
		
		//スクリーンショットを保存
		using (FileStream fs = File.Open(Application.persistentDataPath.ToDirectory() + filePath, FileMode.Create, FileAccess.Write, FileShare.None))
		{
			
			BinaryWriter w = new BinaryWriter(fs);
			
			w.Write(texture.EncodeToPNG()); 
			
			fs.Close();
		}
		
		//テクスチャを設定
		SpriteRenderer tvstill 			= gameObject.FindFromNameInChild("TVStill").GetComponent<SpriteRenderer>();
		tvstill.sprite 					= Sprite.Create(texture, new Rect(0,0,nStillWX,nStillWY), new Vector2(0.5f,0.5f));
		
		//Twitter Icon を取得
		objTwitterIcon = gameObject.FindFromNameInChild("Icon");
		objUserName = gameObject.FindFromNameInChild("UserName");		
		
		//ページジャンプ禁止
		KTUIButton btn = gameObject.FindFromNameInChild("Button_Login").GetComponent<KTUIButton>();
		btn.process_text = true;
		btn = gameObject.FindFromNameInChild("Button_Send").GetComponent<KTUIButton>();
		btn.process_text = true;
		
		//ログイン初期化
		this.ChangeLoginStatus();
		
		//画面を開く
		gameObject.Open(SE_ID.Default);
    }
	
	public void ChangeLoginStatus()
	{
		
	}
}
