/*
 * Maps progress from UpdateBase through SubRate with startTime and endTime, then through
 * curveAlpha into the range alphaMin..color.a. For example, a curve value of 0.5 with alphaMin 0.2
 * and color.a 1 gives 0.6. The renderer turns off at 0.001 or below.
 */
using UnityEngine;

public class AnimationCurve_Alpha : AnimationBase
{
	//----- params -----
	
	//----- field -----
	public AnimationCurve curveAlpha = null;
	
	public float alphaMin = 0.0f;
	
	public float startTime = 0.0f;
	
	public Color color = Color.white;
	
	public float endTime = 1.0f;
	
	//----- method -----
	
	protected override void OnUpdate ()
	{
		base.OnUpdate ();
		
		float alpha = UpdateBase ();
		alpha = OtherExtension.SubRate (alpha, startTime, endTime);
		float ret = curveAlpha.Evaluate (alpha) * (color.a - alphaMin) + alphaMin;
		
		//0でないならば表示する
		if ( null != GetComponent<Renderer>() )
		{
			GetComponent<Renderer>().enabled = ret > 0.001f;
		}
		
		gameObject.SetObjectColor (new Color (color.r, color.g, color.b, ret));
	}
}
