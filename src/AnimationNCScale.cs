/*
 * Sets this child's scale to the reciprocal of the combined core scale, so the child keeps its
 * natural size while the rest squashes or stretches.
 */
using UnityEngine;

public class AnimationNCScale : AnimationCombineChild
{
	protected override void OnUpdate()
	{
		base.OnUpdate();

		// ネガポジ

		Vector3 coreScale = animationCombine.GetScale();
		float fX = 1;
		float fY = 1;

		// Axes at or below 0.001 stay at 1 rather than exploding. A core x of 0.5 gives 2.
		if( coreScale.x > .001f )
		{
			fX = 1f / coreScale.x;
		}
		if( coreScale.y > .001f )
		{
			fY = 1f / coreScale.y;
		}

		scale = new Vector3( fX, fY, 1);
	}
}
