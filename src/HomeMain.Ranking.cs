/*
 * Maps event dungeons to ranking IDs by searching GameWorkData.Instance.rankingInfoList. It also
 * handles the expedition difficulty choice, storing the selection in GameWorkData before
 * rebuilding the battle-group selection UI.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public partial class HomeMain : CameraBase
{
	/// <summary>
	/// Looks only at Group rankings and returns the first whose eventDungeonID contains dungeon_id,
	/// or -1 when none matches.
	/// </summary>
	int GetDungeonGroupRankingID(int dungeon_id)
	{
		RankingInfo[] rri = GameWorkData.Instance.rankingInfoList;

		for (int i = 0; i < rri.Length; i++)
		{
			if (rri[i].rankingKind != RankingInfo.RankingKind.Group)
			{
				continue;
			}

			foreach (int did in rri[i].eventDungeonID)
			{
				if (did != dungeon_id)
				{
					continue;
				}

				return rri[i].rankingID;
			}
		}

		return -1;
	}

	/// <summary>
	/// Works like GetDungeonGroupRankingID but accepts any ranking kind, so list order decides
	/// which ranking is returned when a dungeon appears in several.
	/// </summary>
	int GetDungeonRankingID(int dungeon_id)
	{
		RankingInfo[] rri = GameWorkData.Instance.rankingInfoList;

		for (int i = 0; i < rri.Length; i++)
		{
			foreach (int did in rri[i].eventDungeonID)
			{
				if (did != dungeon_id)
				{
					continue;
				}

				return rri[i].rankingID;
			}
		}

		return -1;
	}

	public class ConfirmResult
	{
		public bool isOK;
	}


	/// <summary>
	/// cSelectedExpeditionDifficulty is set before SetupExpeditionFormation runs, and the dungeon
	/// and difficulty IDs are also copied into GameWorkData. The coroutine ends without yielding a
	/// frame.
	/// </summary>
	public IEnumerator OnSelectExpeditionDifficulty(SelectDlgBase<HomeExpeditionDifficultySelectItem, ConstExpeditionDifficulty>.Result result)
	{
		cSelectedExpeditionDifficulty = result.item;
		SetupExpeditionFormation();
		
		GameWorkData.Instance.nHome_SelectExpeditionDungeonID = cSelectedExpedition.nDungeonID;
		GameWorkData.Instance.nHome_SelectExpeditionDifficultyID = cSelectedExpeditionDifficulty.id;

		CreateBattleGroupSelectUI(nSelectedCategory, nSelectedStage, true);
		
		yield break;
	}
}
