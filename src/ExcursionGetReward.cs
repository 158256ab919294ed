/*
 * Popup shown after a reward is received. Start builds the message from
 * ExcursionSubjectDetail.SetRewardInfo, and the Back button closes the popup.
 */
using UnityEngine;

// 探索報酬 - 達成報告
public class ExcursionGetReward : MonoBehaviour
{
	// 説明
	public GameObject		objExplain;
	

	// 報酬額
	public GameObject		objRewardNum;

	// プレイヤー顔用ペアレント
	public GameObject		objPlayerFacePos;
	// 顔用プレファブ
	public GameObject		prefabPlayerFace;

	// アイテム画像用
	public ItemIcon			itemIcon;

	// 報酬情報
	public ExcursionSubjectData subject{get;set;}

	/// <summary>
	/// subject must be set before Start runs; ExcursionSubjectMain assigns it right after
	/// Instantiate. A zero count, which SetRewardInfo returns for single items, drops the number
	/// from the message.
	/// </summary>
	void Start( )
	{
		string strRewardName;
		int nRewardNum;
		string strRewardUnit;
		ExcursionSubjectDetail.SetRewardInfo(subject,itemIcon,objPlayerFacePos,prefabPlayerFace,out strRewardName,out nRewardNum,out strRewardUnit);

		string strMessage;
		if(nRewardNum>0)
		{
			strMessage=string.Format(StringExtension.Localize("{0} {1}{2}を\n受け取りました。"),strRewardName,nRewardNum.ToString("N0"),strRewardUnit);
		}
		else
		{
			strMessage=string.Format(StringExtension.Localize("{0}を\n受け取りました。"),strRewardName);
		}

		objExplain.ChangeText( strMessage );
	}

	public void	OnPushButton(string name)
	{
		if(name=="Back")
		{
			gameObject.Close();
		}
	}
}
