/*
 * Sets the local rotation to Z = curve value times scale, with X and Y set to 0. A curve value of
 * 0.25 with scale 360 gives 90 degrees.
 */
using UnityEngine;

public class AnimationCurve_Rot : AnimationBase
{
	//----- params -----
	
	//----- field -----
	public AnimationCurve curveRot = null;
	public float startTime = 0;
	public float scale = 360.0f;
	public float endTime = 1.0f;
	
	//----- method -----
	
	protected override void OnUpdate ()
	{
		base.OnUpdate ();
		
		float alpha = UpdateBase ();
		alpha = OtherExtension.SubRate (alpha, startTime, endTime);
		
		float ret = curveRot.Evaluate (alpha);
		transform.localEulerAngles = new Vector3 (0, 0, ret * scale);
	}
}
