/*
 * Eases its object back to a stored default position and forwards 2D trigger entries to another
 * object.
 */
using UnityEngine;
public class TrainingTarget : ExMonoBehaviour 
{
	public	GameObject collideReceiver;
	public	Vector3	vDefaultPos;
	public bool isAutoCorrection = true;

	protected override void OnStart()
	{
		base.OnStart();
	}


	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (this.isAutoCorrection) {
			// Moves at most 0.05 times the game speed per frame; at speed 1, a 0.5 offset closes
			// in 10 frames.
			this.gameObject.transform.localPosition = Vector3.MoveTowards (this.gameObject.transform.localPosition, vDefaultPos, 0.05f * GameMath.GetGameSpeed () );
		}
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		if ( this.collideReceiver != null )
		{
			this.collideReceiver.SendMessage ("OnTriggerEnter2D", collider);
		}
	}
}
