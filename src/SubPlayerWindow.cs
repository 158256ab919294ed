/*
 * Window showing the formation's up to three sub members as player frames and opening a status
 * list for them. formationData and rankingBonusPlayerDataList come from
 * GroupWindow.CreateSubPlayerWindowUI, and messageReciever points back to that GroupWindow.
 * OnStart hides the SubPlayer container when no member exists. Otherwise it fills each frame with
 * the same expedition and forced-event labels that GroupWindow uses, plus the bonus flag.
 * playerStatus holds the open status list, and OnPlayerStatusExit clears it. CoutionWindowNumOver
 * marks the group window to reopen this window, then closes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SubPlayerWindow : KTUIWindowBase
{
	/// <summary>
	/// 自身のメッセージを送るオブジェクト
	/// </summary>
	public GameObject messageReciever;

	/// <summary>
	/// 編成情報.
	/// </summary>
	public FormationData formationData { get; set; }

	/// <summary>
	/// Non-null while a status list opened from here is showing. Further taps are ignored until
	/// OnPlayerStatusExit clears it.
	/// </summary>
	private PlayerStatusList playerStatus;

	/// <summary>
	/// イベントボーナス対応武将データのリスト
	/// </summary>
	public RankingBonusPlayerData[] rankingBonusPlayerDataList { get; set; }

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	protected override void OnStart()
	{
		base.OnStart();

		gameObject.FindFromNameInChild( "WindowParent" ).Open();

		// サモナーが編成されているか
		bool isMemberExist = false;
		// A first pass only checks whether any sub member exists.
		for ( int i = 0; i < 3; i++ )
		{
			PlayerData data = formationData.getSubMember( i );
			if ( data != null )
			{
				isMemberExist = true;
				break;
			}
		}

		if ( isMemberExist == true )
		{
			GameObject[] objects = new GameObject[3];
			PlayerFrameSN[] scriptPlayerFrame = new PlayerFrameSN[3];

			bool isExpedition = (GameWorkData.Instance.expedition != null) &&
								(GameWorkData.Instance.expedition.onExpedition() &&
								 !GameWorkData.Instance.isExpeditionFormation);


			for ( int i = 0; i < 3; i++ )
			{
				objects[i] = gameObject.FindFromNameInChild( "PlayerFrameSN" + i );
				PlayerData data = formationData.getSubMember( i );

				if ( data != null )
				{
					objects[i].SetActive( true );
					scriptPlayerFrame[i] = objects[i].GetComponent<PlayerFrameSN>();
					scriptPlayerFrame[i].SetBattleStartItemParts( true );
					scriptPlayerFrame[i].playerData = data;
					scriptPlayerFrame[i].ChangeNormalFrame();
					// The selection marker and its text are turned off for every shown member.
					scriptPlayerFrame[i].objSelectedText.SetActive(false);
					scriptPlayerFrame[i].objSelected.SetActive(false);

					bool needFade = false;

					if ( isExpedition && GameWorkData.Instance.expedition.isExpeditionPlayer( data ) )
					{
						scriptPlayerFrame[i].DisableIgnoreButton( "遠征中".Localize() );
						needFade = true;
					}

					if ( GameWorkData.Instance.isForceEventFormation )
					{
						// 強制イベントの場合
						switch ( data.GetForceEventDungeonState( GameData.Instance.forceEventData.selectedDungeon ) )
						{
						case PlayerData.ForceDungeonEntry.Ahead:
							scriptPlayerFrame[i].DisableIgnoreButton( "先行中".Localize() );
							needFade = true;
							break;

						case PlayerData.ForceDungeonEntry.OtherRoute:
							scriptPlayerFrame[i].DisableIgnoreButton( "別ルート".Localize() );
							needFade = true;
							break;
						}
					}

					// With no disabled state, the disable text and overlay are explicitly hidden.
					if ( !needFade )
					{
						scriptPlayerFrame[i].objDisableText.SetActive( false );
						scriptPlayerFrame[i].objDisabler.SetActive( false );
					}

                    if ( rankingBonusPlayerDataList != null )
                    {
                        foreach ( var bonusData in rankingBonusPlayerDataList )
                        {
                            if ( bonusData.IsTarget( data.playerData ) )
                            {
								// 対象武将であればボーナス表記をONにする
								scriptPlayerFrame[i].SetEventBonus( true );
                            }
                        }
                    }
				}
				else
				{
					objects[i].SetActive( false );
				}
			}
		}
		else
		{
			GameObject obj = gameObject.FindFromNameInChild( "SubPlayer" );
			if( obj != null )
			{
				obj.SetActive( false );
			}
		}
	}
	
	/// <summary>
	/// 武将の詳細を呼び出すメソッド
	/// </summary>
	/// <param name="name">Name of the object.</param>
	private void ShowPlayerStatus( string name )
	{
		if ( playerStatus != null )
		{
			return;
		}

		PlayerData selectedPlayer = null;
		List<PlayerData> playerDatas = new List<PlayerData>();

		// The list keeps slot order 0 to 2 and skips empty slots. Members in slots 0 and 2, for
		// example, give a two-element list.
		for ( int i = 0; i < 3; i++ )
		{
			GameObject obj			= gameObject.FindFromNameInChild( string.Format( "PlayerFrameSN{0}", i ) );
			PlayerFrameSN script	= obj.GetComponent<PlayerFrameSN>();

			// PlayerがNULLでない時.
			if ( script.playerData != null )
			{
				playerDatas.Add( script.playerData );

				// 選択対象のplayerを取得します.
				if ( name == string.Format( "PlayerFrameSN{0}", i ) )
				{
					selectedPlayer = script.playerData;
				}
			}
		}

		// ステータスを表示
		if ( selectedPlayer != null )
		{
			playerStatus = KTUIRoot.PlayerStatusList( playerDatas.ToArray(), selectedPlayer, false, false, 1, gameObject);
		}
	}

	public void OnPushButton( string name )
	{
		// "Back" closes the window, and any other name tries to open the status list.
		if ( name == "Back" )
		{
			Exit();
		}
		else
		{
			ShowPlayerStatus( name );
		}
	}

	public void OnPushButtonLong( string name )
	{
		ShowPlayerStatus( name );
	}

	public void OnPlayerStatusExit()
	{
		playerStatus = null;
	}

	public void CoutionWindowNumOver()
	{
		if ( messageReciever != null )
		{
			// The open status list is retargeted to the group window before this window exits, and
			// bOpenSubPlayer is set so GroupWindow.ClearWindowNumOver can create it again.
			if ( playerStatus != null )
			{
				playerStatus.messageReciever = messageReciever;
			}
			GroupWindow script = messageReciever.GetComponent<GroupWindow>();
			script.bOpenSubPlayer = true;
			messageReciever.SendMessage( "CoutionWindowNumOver", SendMessageOptions.DontRequireReceiver );
			Exit();
		}
	}
}
