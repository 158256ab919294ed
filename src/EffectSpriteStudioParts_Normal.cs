/*
 * Every LateUpdate makes all child renderers follow the parent animation's visibility and
 * multiplies the color captured at start by the parent's color.
 */
using UnityEngine;

public class EffectSpriteStudioParts_Normal : EffectSpriteStudioParts_Base
{
	Color colorOrg;

	protected override void OnStart()
	{
		base.OnStart();
		
		colorOrg = gameObject.GetObjectColor();
	}
	
	void LateUpdate()
	{
		ParentAnimationData parentData = GetAnimationData();
		gameObject.EnableRendererChildAll(parentData.isShow);
		gameObject.SetObjectColor( colorOrg * parentData.color );
	}
}
