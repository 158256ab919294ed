/*
 * Moves this object each frame, scaled by game speed. While isFlyAway is false it steps at most
 * fSpeed toward vDefaultPos. Otherwise it travels along vFlyDirection and tumbles about an axis at
 * right angles to it and z.
 */
using UnityEngine;

public class SuccessionAssist : ExMonoBehaviour
{
	public Vector3 vDefaultPos { get; set; }
	public float fSpeed { get; set; }
	public Vector3 vFlyDirection { get; set; }
	public bool isFlyAway = false;

	protected override void OnStart()
	{
		base.OnStart();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (!isFlyAway)
		{
			gameObject.transform.localPosition = Vector3.MoveTowards(gameObject.transform.localPosition, vDefaultPos, fSpeed * GameMath.GetGameSpeed());
		}
		else
		{
			gameObject.transform.localPosition += vFlyDirection * fSpeed * GameMath.GetGameSpeed();
			Vector3 vRotAxis = Vector3.Cross(vFlyDirection, new Vector3(0.0f, 0.0f, 1.0f));
			gameObject.transform.Rotate(vRotAxis, 30.0f * GameMath.GetGameSpeed());
		}
	}
}
