/*
 * Fills one row of the friend list from its FriendData. OnStart runs Refresh, which writes the
 * nickname and level, swaps the "Face" placeholder for a new copy of the playerFace prefab set up
 * as a friend frame, turns seconds since last login into a short relative time, and sets a status
 * label from the relationship state. Each child is reached through FindFromNameInChildWithCache,
 * with its matching field passed by ref. For confirmed friends it shares LocalNewInfoData's saved
 * id list with other rows, so the new-friend badge shows only on the first Refresh that sees that
 * user_id.
 */
using UnityEngine;

// フレンドページのボタン
public class FriendButton : KTUIListButton
{
	public FriendData	friendData;	//<フレンドデータ

	public FriendListSelectMain	parent;

	// ページデータ
	public GameObject	playerFace;	//<プレイヤー顔
	// 友人データ
	public GameObject		objName;		//<ニックネームのオブジェクト
	public GameObject		objNameVita;		//<ニックネームのオブジェクト(Vita用)
	public GameObject		objPSN;		//<PSNID
	public GameObject		objPSNHeader;			//<PSNID Header
	public GameObject		objParamLevel;			//<レベル
	public GameObject		objFace;		//<プレイヤー顔1
	SpriteRenderer	 	jobIcon;		//<主人公ジョブアイコン
	public GameObject		objLastLogin;	//<最終ログイン
	public GameObject		objStatus;		//<友人関係
	public GameObject		objNewFriend;	//<新規フレンド通知

	protected override void OnStart()
	{
		base.OnStart();

		Refresh();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	public void Refresh()
	{
		// With no data assigned, Refresh leaves every label as the prefab built it.
		if( friendData == null )	return;

		// 名前
		// nickname
		GameObject objNicknameLabel = GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Name", ref objName, int.MaxValue);
		objNicknameLabel.ChangeText( friendData.name );

		// レベル
		GameObject objLevel = GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Param_Level", ref objParamLevel, int.MaxValue);
		objLevel.ChangeText(friendData.nLevel.ToString());

		// フェイスイメージ
		GameObject data = (GameObject)Instantiate(playerFace);
		GameObject parts = GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Face", ref objFace, int.MaxValue);
		GameObjectExtension.CloneTransform(data, parts);
		Destroy(parts);
		PlayerFrameSN frame = data.GetComponent<PlayerFrameSN>();
		frame.SetBaseParts(true);
		frame.isNotInList = true;
		frame.isFriend = true;
		frame.playerData = friendData.leader;


		// nLastLogin is read as seconds, and integer division truncates. For example, 59 shows as
		// 0 minutes, 5400 is below 86400 so 5400/3600 shows as 1 hour, and 200000 shows as 2 days.
		string strOnline = "";
		{
			if( friendData.nLastLogin < 60*60 )
			{
				strOnline = (friendData.nLastLogin/60).ToString() + StringExtension.Localize("分前");
			}
			else if( friendData.nLastLogin < 24*60*60 )
			{
				strOnline = (friendData.nLastLogin/3600).ToString() + StringExtension.Localize("時間前");
			}
			else
			{
				strOnline = (friendData.nLastLogin/(3600*24)).ToString() + StringExtension.Localize("日前");
			}
		}

		GameObject objLastLoginLabel = GameObjectExtension.FindFromNameInChildWithCache(gameObject, "LastLogin", ref objLastLogin, int.MaxValue);
		objLastLoginLabel.ChangeText( StringExtension.Localize("最終プレイ：") + strOnline);


		// State of the friend relationship
		switch(friendData.eStatus)
		{
		case E_FRIEND_STATUS.PENDING:
			{
				GameObject objStatusLabel = GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Status", ref objStatus, int.MaxValue);
				objStatusLabel.ChangeText( StringExtension.Localize("未承認") );
			}

			break;

		case E_FRIEND_STATUS.FRIEND:
			{
				GameObject objStatusLabel = GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Status", ref objStatus, int.MaxValue);
				objStatusLabel.ChangeText( StringExtension.Localize("友人") );

				// 新しいフレンドがいたら通知
				if (LocalNewInfoData.Instance.arFriendIDList.Contains(friendData.user_id) == false)
				{
					GameObjectExtension.FindFromNameInChildWithCache(gameObject, "NewFriend", ref objNewFriend, int.MaxValue).SetActive(true);

					LocalNewInfoData.Instance.arFriendIDList.Add(friendData.user_id);

					// ローカル情報を保存しておく
					LocalNewInfoData.Instance.Save();
				}
				else
				{
					GameObjectExtension.FindFromNameInChildWithCache(gameObject, "NewFriend", ref objNewFriend, int.MaxValue).SetActive(false);
				}
			}
			break;
			
		case E_FRIEND_STATUS.REQUEST:
			{
				GameObject objStatusLabel = GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Status", ref objStatus, int.MaxValue);
				objStatusLabel.ChangeText( StringExtension.Localize("申請中") );

				// Besides its text, a pending outgoing request also tints the status label with a
				// fixed orange RGB colour.
				GameObjectExtension.SetObjectColor(GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Status", ref objStatus, int.MaxValue), new Color(254/255f, 90/255f, 19/255f));
			}
			break;

		case E_FRIEND_STATUS.INVALID:
			{
				GameObject objStatusLabel = GameObjectExtension.FindFromNameInChildWithCache(gameObject, "Status", ref objStatus, int.MaxValue);
				// INVALID blanks the status text. A status not handled here leaves the label as it
				// was.
				objStatusLabel.ChangeText( "" );
			}
			break;
		}

	}

	// ボタンが押された時の処理
	// This process when you press the button
	public void OnPushButton(string name)
	{
	}
}
