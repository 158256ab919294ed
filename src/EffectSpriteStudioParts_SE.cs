/*
 * Plays the clip once through SoundManager each time the parent animation switches from hidden to
 * shown; staying shown does not replay it.
 */
using UnityEngine;

public class EffectSpriteStudioParts_SE : EffectSpriteStudioParts_Base
{
	public AudioClip se;

	bool m_isPlay;
	
	void LateUpdate()
	{
		ParentAnimationData parentData = GetAnimationData();
		Play(parentData.isShow);
	}

	void Play(bool isPlay)
	{
		if (m_isPlay != isPlay) {
			if (se != null) {
				if (isPlay) {
					SoundManager.Instance.PlaySE( se, 1f, false, 0f );
				}
			}
			
			m_isPlay = isPlay;
		}
	}
}
