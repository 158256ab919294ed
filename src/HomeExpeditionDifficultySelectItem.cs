/*
 * Fills one difficulty row with its name and time limit. For difficulties 1, 2 and 3 it follows
 * nAdvance1ID, nAdvance2ID or nAdvance3ID of HomeMain.Instance.cSelectedExpedition to a special
 * dungeon and then to its dungeon detail. It shows that detail's enemy races as icons.
 */
using UnityEngine;

public class HomeExpeditionDifficultySelectItem : SelectDlgItemBase<ConstExpeditionDifficulty>
{
	public GameObject		objTextName = null;
	public GameObject		objTextTimeLimit = null;
	public	SpriteRenderer[]	spriteRaceIcon = null;

	/// <summary>
	/// 項目データの変更通知
	/// </summary>
	protected override void OnChangeItemData()
	{
		objTextName.ChangeText( itemData.name );
		objTextTimeLimit.ChangeText( itemData.nTimeLimit.ToString() );

		// The expedition comes from HomeMain rather than from the dialog's own cSelectedExpedition
		// field.
		ExpeditionDataOne	expedition = HomeMain.Instance.cSelectedExpedition;
		if ( expedition != null )
		{
			if ( itemData != null )
			{
				ConstExpeditionSpecialDungeon	specialDungeon = null;
				ConstDungeonDetail	dungeonDetail = null;
				// Each difficulty level picks its own advance ID, and an ID of 0 or less means no
				// special dungeon. Any other difficulty value leaves dungeonDetail null.
				if ( itemData.nDifficulty == 1 )
				{
					if ( expedition.nAdvance1ID > 0 )
					{
						specialDungeon = ConstData.Instance.expeditionSpecialDungeon[expedition.nAdvance1ID];
						if ( specialDungeon != null )
							dungeonDetail = ConstData.Instance.dungeonDetail[specialDungeon.nDungeonID];
					}
				}
				else
				if ( itemData.nDifficulty == 2 )
				{
					if ( expedition.nAdvance2ID > 0 )
					{
						specialDungeon = ConstData.Instance.expeditionSpecialDungeon[expedition.nAdvance2ID];
						if ( specialDungeon != null )
							dungeonDetail = ConstData.Instance.dungeonDetail[specialDungeon.nDungeonID];
					}
				}
				else
				if ( itemData.nDifficulty == 3 )
				{
					if ( expedition.nAdvance3ID > 0 )
					{
						specialDungeon = ConstData.Instance.expeditionSpecialDungeon[expedition.nAdvance3ID];
						if ( specialDungeon != null )
							dungeonDetail = ConstData.Instance.dungeonDetail[specialDungeon.nDungeonID];
					}
				}

				// Without a dungeon detail the race icons are not touched at all.
				if ( dungeonDetail != null )
				{
					// Slot i shows nRaceList[i]. A slot past the end of the list or holding race 0
					// is hidden, so a list {3, 0} with four slots shows only slot 0.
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
			}
		}
	}
}
