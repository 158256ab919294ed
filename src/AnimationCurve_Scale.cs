/*
 * Sets a uniform X/Y local scale of curve value times scaleMul plus scaleAdd, with Z set to 1. For
 * example, 0.5 × 2 + 0.5 gives 1.5.
 */
using UnityEngine;

public class AnimationCurve_Scale : AnimationBase
{
	//----- params -----
	
	//----- field -----
	public AnimationCurve curveScale = null;
	
	public float scaleAdd = 0;
	
	public float startTime = 0;
	
	public float scaleMul = 1;
	
	public float endTime = 1.0f;
	
	//----- method -----
	
	protected override void OnUpdate ()
	{
		base.OnUpdate ();
		
		float alpha = UpdateBase ();
		alpha = OtherExtension.SubRate (alpha, startTime, endTime);
		
		float ret = curveScale.Evaluate (alpha) * scaleMul + scaleAdd;
		transform.localScale = new Vector3 (ret, ret, 1.0f);
	}
}
