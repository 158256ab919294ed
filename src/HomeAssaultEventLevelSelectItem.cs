/*
 * Fills one floor row with its name and enemy race icons, and shows a cleared marker when the last
 * attempt level exceeds nNeedClear. For example, with a last attempt of 3, floors needing 2 are
 * marked cleared.
 */
using UnityEngine;

//=============================================
/// <summary>
/// トライアル選択アイテム
/// </summary>
//=============================================
public class HomeAssaultEventLevelSelectItem : SelectDlgItemBase<ConstAssaultDungeonLevel>
{
	public GameObject objName;
	public GameObject objClear;
	public SpriteRenderer[] spriteRaceIcon;

	void Update()
	{

	}

	protected override void OnChangeItemData()
	{
		objName.ChangeText( itemData.szDisplayName );

		// Icon slots beyond nRaceList, or holding an ID of zero or less, are cleared and hidden.
		for ( int i = 0; i < spriteRaceIcon.Length; ++i )
		{
			int nRaceID = 0;
			if ( i < itemData.nRaceList.Length )
			{
				nRaceID = itemData.nRaceList[i];
			}

			if ( nRaceID > 0 )
			{
				spriteRaceIcon[i].sprite = SpriteCorrecter.GetEnemyRaceIcon( nRaceID );
				spriteRaceIcon[i].gameObject.SetActive( true );
			}
			else
			{
				spriteRaceIcon[i].sprite = null;
				spriteRaceIcon[i].gameObject.SetActive( false );
			}
		}

		// 攻略済みチェック
		if ( GameWorkData.Instance.dataAssaultEvent.dbAssaultData != null &&
			 GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nLastAttemptLevel > itemData.nNeedClear )
		{
			objClear.SetActive( true );
		}
		else
		{
			objClear.SetActive( false );
		}
	}
}
