/*
 * Fills one difficulty row with its name, level, move limit, energy cost and drop-rate label. The
 * cost shown comes from LimitEventData. It is coloured red when it exceeds the player's energy,
 * the plus-value colour when a campaign lowers it below nNeedEnergy, and the normal colour
 * otherwise.
 */
using UnityEngine;

//=============================================
/// <summary>
/// トライアル選択アイテム
/// </summary>
//=============================================
public class HomeAssaultEventDifficultySelectItem : SelectDlgItemBase<ConstAssaultDifficulty>
{
	public GameObject objName;
	public GameObject objLevel;
	public GameObject objHand;
	public GameObject objEnergy;
	public GameObject objRate;

	void Update()
	{

	}

	protected override void OnChangeItemData()
	{
		objName.ChangeText( itemData.szDisplayName );
		objLevel.ChangeText( "Lv ".Localize() + itemData.nDisplayLevel.ToString() );
		objHand.ChangeText( itemData.nMove.ToString() + "手まで".Localize() );
		int nEnergy = LimitEventData.GetAssaultNeedEnergy_LimitCampaign( itemData.nNeedEnergy );
		objEnergy.ChangeText( nEnergy.ToString() );

		if ( nEnergy > GameData.Instance.selfData.nEnergy )
		{
			objEnergy.SetObjectColor( Color.red );
		}
		else if( nEnergy < itemData.nNeedEnergy )
		{
			objEnergy.SetObjectColor( GameColor.PlusValue );
		}
		else
		{
			objEnergy.SetObjectColor( GameColor.NormalText );
		}

        // ドロップ率UP表記
        if ( itemData.nDropModifier > 100 )
		{
			objRate.SetActive( true );
            objRate.ChangeText( string.Format("ドロップ率{0:F1}倍".Localize(), itemData.nDropModifier / 100.0f) );
		}
		else
		{
			objRate.SetActive( false );
		}
	}
}
