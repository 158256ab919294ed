/*
 * Handles the evaluation popup: a "Window" press sends "OnEvaluationSMessageExit" to
 * objMessageReciever, which must be set beforehand.
 */
using UnityEngine;

public class MsgPopup_EvaluationS : ExMonoBehaviour
{
	public GameObject objMessageReciever
	{
		set ;get ;
	}
	
	#region ExMonoBehaviour Functions.
	protected override void OnStart()
	{
		base.OnStart();
	}
	#endregion
	
	public void OnPushButton( string name )
	{
		if( name == "Window" ){
			objMessageReciever.SendMessage( "OnEvaluationSMessageExit" );
		}
	}
}
