/*
 * Fades a black overlay with the object's world area. An x*y scale of 0.3 to 0.8 maps to a factor
 * of 0 to 1, which is scaled by fadeAlpha. When isBokashi is set, the same factor goes to the
 * nearest ancestor KTUIEffectedCamera, found once in OnStart.
 */
using UnityEngine;

public class KTUIDetectOutputTap_Fade : KTUIFadeMesh
{
	public float fadeAlpha = 0.75F;
	public bool isBokashi = true;
	
	private KTUIEffectedCamera effect;
	
	protected override void OnStart()
	{
		base.OnStart();
		
		for (Transform t = transform.parent; t != null; t = t.parent) {
			if (t.GetComponent<KTUIEffectedCamera>() != null) {
				effect = t.GetComponent<KTUIEffectedCamera>();
				break;
			}
		}
	}
	
	protected override void OnUpdate()
	{
		float a = 1.0f;
		{
			Vector3 worldScale = transform.lossyScale;
			float f1 = worldScale.x * worldScale.y;
			float f_min = 0.3f;
			float f_max = 0.8f;
			if (f1 <= f_min) {
				a = 0.0f;
			} else if (f1 >= f_max) {
				a = 1.0f;
			} else {
				// For example, an area of 0.55 gives a = 0.5.
				a = (f1 - f_min) / (f_max - f_min);
			}
		}
		color = new Color(0.0F, 0.0F, 0.0F, fadeAlpha * a);
		if (isBokashi && effect != null) {
			effect.SetAlpha(a);
		}
		
		// Runs after color is assigned, so the base update sees this frame's value.
		base.OnUpdate();
	}
}
