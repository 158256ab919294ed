/*
 * Holds a stage label's title, number and cleared marker, and recolours both texts together.
 */
using UnityEngine;

public class HomeDungeonSelectNew_Stage : MonoBehaviour
{
    public GameObject stageTitle;
    public GameObject stageNum;
    public GameObject objCleared;

    public void SetColor( Color color )
    {
        stageTitle.SetObjectColor( color );
        stageNum.SetObjectColor( color );
    }

    public void SetStageNum( int nStage )
    {
        stageNum.ChangeText( nStage.ToString() );
    }
}
