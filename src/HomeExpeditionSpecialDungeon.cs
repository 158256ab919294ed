/*
 * Window shown for the current expedition's special dungeon. OnStart converts its time limit from
 * minutes to seconds and adds a Formation bottom button, then fills the remaining time, mission
 * name, rule name and enemy race icons. When isExpeditionSpecialDungeonDiscovered is set, it also
 * plays the discovery sound and a face message. Back, Start and Cancel presses are forwarded to
 * messageReciever by SendMessage. The rule button shows the rule's explanation in a blocking
 * message, and Formation switches to corps formation setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HomeExpeditionSpecialDungeon : KTUIWindowBase
{
	public	GameObject	objRoot = null;
	/// <summary>
	/// Target of the SendMessage calls; DontRequireReceiver keeps a missing handler from raising an
	/// error.
	/// </summary>
	public	GameObject	messageReciever = null;
	public	GameObject	objType = null;
	public	GameObject	objName = null;
	public	GameObject	objTime = null;
	public	GameObject	objDiscoverReportParent = null;
	public	GameObject	objDiscoverReportAnim = null;

	public	AudioClip	seDiscover = null;
	public	GameObject	prefKaoMessage = null;		// 顔付きメッセージ

	public	SpriteRenderer[]	spriteRaceIcon = null;

	/// <summary>
	/// Cached rule explanation; the lookup in OnPushButton runs only while this is still empty.
	/// </summary>
	private string rule = string.Empty;
	// 攻略制限の秒数
	private	int		nTotalSeconds = 0;

	/// <summary>
	/// Must be set before OnStart runs for the discovery sound and face message to play.
	/// </summary>
	public	bool			isExpeditionSpecialDungeonDiscovered = false;

	public KTUIButton[]	aBottomButtons = null;
	/// <summary>
	/// Index of the next free slot in aBottomButtons; AddBottomButton fills the slots in order.
	/// </summary>
	private int			nBottomButtons = 0;


    public HomeExpeditionSpecialDungeon()
    {
    }

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		
		GameWorkData.Instance.isExpeditionFormation = true;

		// 攻略制限の秒数を取得
		nTotalSeconds = 0;

		objType.SetObjectColor(GameColor.PlusValue);

		int		specialDungeonID = GameWorkData.Instance.expedition.GetSpecialDungeonID();
		if ( specialDungeonID > 0 )
		{
			ConstExpeditionSpecialDungeon	specialDungeon = ConstData.Instance.expeditionSpecialDungeon[specialDungeonID];
			if ( specialDungeon != null )
				nTotalSeconds = specialDungeon.nTimeLimit * 60;
		}
		
		AddBottomButton("Formation", "編成".Localize() );

		// Refresh must follow the nTotalSeconds assignment above, since it counts down from that
		// total.
		Refresh();
		ParamSet();
		
		if ( isExpeditionSpecialDungeonDiscovered )
			StartCoroutine (ShowDiscoverReportAnim ());
	}

	public IEnumerator OnPushButton(string name)
	{
		if ( name == "Back" )
		{
			// 親に「戻る」ボタンを押されたことを知らせます。
			messageReciever.SendMessage("OnCancelExpedition",
			                            SendMessageOptions.DontRequireReceiver);
		}
		else
		if ( name == "StartButton" )
		{
			messageReciever.SendMessage( "OnStartExpeditionSpecialDungeon", SendMessageOptions.DontRequireReceiver );
		}
		else
		if ( name == "CancelButton" )
		{
			messageReciever.SendMessage( "OnCancelExpeditionSpecialDungeon", SendMessageOptions.DontRequireReceiver );
		}
		else
		if ( name == "Button_Detail_Rule" )
		{
			// 説明文を表示して、攻略制限を教える
			// 攻略制限のルールを取得
			if(rule == string.Empty)
			{
				// ユーザーには隠されてる情報なので、全部取得する必要がない。
				// GameWorkData.Instanceから攻略制限を取得。
				int		specialDungeonID = GameWorkData.Instance.expedition.GetSpecialDungeonID();
				
				if ( specialDungeonID > 0 )
				{
					ConstExpeditionSpecialDungeon	specialDungeon = ConstData.Instance.expeditionSpecialDungeon[specialDungeonID];
					if ( specialDungeon != null )
					{
						ConstExpeditionSpecialDungeonRule	specialDungeonRule = ConstData.Instance.expeditionSpecialDungeonRule[specialDungeon.nRule];
						if ( specialDungeonRule != null )
							rule = specialDungeonRule.Explanation;
					}
				}
			}

			// はいいいえテキスト設定
			KTUIYesNo.Blocked	msg = new KTUIYesNo.Blocked();
			// The coroutine waits here until the message window is dismissed.
			yield return StartCoroutine(msg.Message( string.Format(rule), null, false, 0f));
		}
		else
		if ( name == "Formation" )
		{
			//遠征編成
			GameWorkData.Instance.bExpeditionViewFormation = true;
			// The flag is set before the scene reply so the formation setup can read it.
			GameController.Instance.SceneReply_SetupCorps_Formation();
		}
	}

	private IEnumerator ShowDiscoverReportAnim()
	{
		//SE
		SoundManager.Instance.PlaySE( seDiscover );

		//顔付きメッセージ
		if ( prefKaoMessage != null )
		{
			int			nFormationIndex = GameWorkData.Instance.expedition.GetFormation();
			// Picks a formation member at random to name as the discoverer.
			int			nRand = GameMath.rand( GameData.Instance.formationData[nFormationIndex].allMemberValidCount()-1 );	

			PlayerData 	pd = GameData.Instance.formationData[nFormationIndex].formation[nRand].player;
			
			string		msg = string.Format(
			                                "{0}が特殊魔境を発見！\n攻略し、さまざまな報酬を\n獲得しましょう！".Localize(), pd.name );
			
			GameObject	objKaoMessage = GameObject.Instantiate(prefKaoMessage) as GameObject;
			objKaoMessage.GetComponent<KaoMessage>().SetKaoMessage( pd, msg );
			
			objKaoMessage.Open();
			
			//顔などの描画が完了するまで待機
			while ( objKaoMessage.GetComponent<KaoMessage>().isFinish == false )
			{
				yield return null;
			}
			
			objKaoMessage.Close ();
		}
	}

	public void ParamSet()
	{
		string		szName = string.Empty;
		string		szType = string.Empty;

		int		specialDungeonID = GameWorkData.Instance.expedition.GetSpecialDungeonID();
		if ( specialDungeonID > 0 )
		{
			ConstExpeditionSpecialDungeon	specialDungeon = ConstData.Instance.expeditionSpecialDungeon[specialDungeonID];
			if ( specialDungeon != null )
			{
				szName = specialDungeon.missionName;

				ConstExpeditionSpecialDungeonRule	rule = ConstData.Instance.expeditionSpecialDungeonRule[specialDungeon.nRule];
				if ( rule != null )
					szType = rule.name;
			}

			// Race icons use the same slot rule as the difficulty rows: slot i shows nRaceList[i]
			// and hides when the race is 0 or the list ends.
			ConstDungeonDetail	dungeonDetail = ConstData.Instance.dungeonDetail[specialDungeon.nDungeonID];
			for ( int i = 0; i < spriteRaceIcon.Length; i++ )
			{
				int nRace = 0;
				if ( i < dungeonDetail.nRaceList.Length )
					nRace = dungeonDetail.nRaceList[i];
				
				if ( nRace > 0 )
				{
					spriteRaceIcon[i].sprite = SpriteCorrecter.GetEnemyRaceIcon(nRace);
					spriteRaceIcon[i].gameObject.SetActive(true);
				}
				else
				{
					spriteRaceIcon[i].sprite = null;
					spriteRaceIcon[i].gameObject.SetActive(false);
				}
			}
		}
		
		objName.ChangeText( szName );
		objType.ChangeText( szType );

	}
	public void Refresh()
	{
		// Remaining seconds equal the total minus the time since discovery. For 5400 total and
		// 3725 elapsed, 1675 remain and display as 00:27:55.
		int		diffTime = nTotalSeconds - (int)(System.DateTime.Now - GameWorkData.Instance.expedition.GetDiscoveryTime()).TotalSeconds;
		
		if ( diffTime >= 0 )
		{
			int			diffHour = diffTime / 3600;
			int			diffMinute = (diffTime%3600) / 60;
			int			diffSec = diffTime % 60;
			
			objTime.ChangeText ( string.Format("{0}{1}:{2}{3}:{4}{5}", diffHour/10, diffHour%10, diffMinute/10, diffMinute%10, diffSec/10, diffSec%10) );
		}
		else
		{
			// Once the limit has passed, the timer shows zeros instead of a negative time.
			objTime.ChangeText ( string.Format("{0}{1}:{2}{3}:{4}{5}", 0,0,0,0,0,0) );
		}
	}

    public override string GetHelpMessage()
    {
        string text = string.Empty;

		text = "特殊魔境を発見しました！".Localize ();

        return text;
    }

	private KTUIButton AddBottomButton( string name, string text )
	{
		KTUIButton button = null;
		// A slot is consumed only when it exists and is non-null. The method returns null when the
		// slots are used up or the slot is null.
		if ( nBottomButtons < aBottomButtons.Length )
		{
			button = aBottomButtons[nBottomButtons];
			if ( button != null )
			{
				button.SetButtonText ( text );
				// Renames the button to the same string that OnPushButton compares against.
				button.name = name;
				button.gameObject.SetActive( true );
				nBottomButtons++;
			}
		}

		return button;
	}

}
