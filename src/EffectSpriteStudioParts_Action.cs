/*
 * Each LateUpdate reads the parent animation's show flag and sends the action string to the
 * receiver when the flag changes to shown, provided both are set.
 */
using UnityEngine;

public class EffectSpriteStudioParts_Action : EffectSpriteStudioParts_Base
{
	public string action = string.Empty;

	public GameObject actionReciever;

	bool m_isAction;
	
	void LateUpdate()
	{
		ParentAnimationData parentData = GetAnimationData();
		Play(parentData.isShow);
	}

	void Play(bool isAction)
	{
		if (m_isAction != isAction) {
			if (action != string.Empty) {
				if (isAction && actionReciever != null) {
					actionReciever.SendMessage("OnEffectSpriteStudioAction", action, SendMessageOptions.DontRequireReceiver);
				}
			}
			
			// The flag updates even when nothing is sent, so each hide-then-show cycle can fire
			// again.
			m_isAction = isAction;
		}
	}
}
