/*
 * Starts or stops every ParticleSystem in this object's child hierarchy, recursively, whenever the
 * parent animation's show flag changes; with m_isSetActive set, their game objects are also
 * activated or deactivated.
 */
using UnityEngine;

public class EffectSpriteStudioParts_Particle : EffectSpriteStudioParts_Base
{
	[HideInInspector]
	public bool m_isSetActive;

	bool m_isEnabled = true;
	
	protected override void OnAwake()
	{
		base.OnAwake();
		
		// m_isEnabled begins true, so this call really stops all particles at awake.
		SetEnable(false);
	}

	void LateUpdate()
	{
		ParentAnimationData parentData = GetAnimationData();
		SetEnable(parentData.isShow);
	}

	void SetEnable(bool isEnabled)
	{
		if (m_isEnabled != isEnabled) {
			ParticlePlay(transform, isEnabled);
			m_isEnabled = isEnabled;
		}
	}

	void ParticlePlay(Transform parent, bool isPlay)
	{
		foreach (Transform child in parent) {

			if (child.GetComponent<ParticleSystem>() != null) {
				if (isPlay) {
				
					if (m_isSetActive && child.gameObject.activeSelf == false) {
						child.gameObject.SetActive(true);
					}

					child.GetComponent<ParticleSystem>().Play();
				}
				else {
				
					// Stopping deactivates unconditionally, while playing reactivates only
					// inactive objects.
					if (m_isSetActive) {
						child.gameObject.SetActive(false);
					}

					child.GetComponent<ParticleSystem>().Stop();
				}
			}

			ParticlePlay(child, isPlay);
		}
	}
}
