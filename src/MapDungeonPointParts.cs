/*
 * Drives a dungeon point's visuals. On Start it picks the effect sprite from the category's
 * cleared and rank S state for the current world and sets the matching flags on pointScript. Each
 * Update stops the particles when the point turns inactive. category must be set before Start
 * runs.
 */
using UnityEngine;

public class MapDungeonPointParts : MonoBehaviour
{
    public ConstDungeonCategory category
    {
        get;
        set;
    }

	public KTUIDrawFont mapName;

	public GameObject objNew;
	public EffectShuriken particleScript;

	public Sprite spriteEffectNotCleared;
	public Sprite spriteEffectCleared;
	public Sprite spriteEffectRankSCleared;
	public SpriteRenderer spriteRendererEffect;
	public HomeDungeonPointEffect pointScript;

	bool  m_isActive = false;
	/// <summary>
	/// Last state applied to the particles. It is compared with m_isActive so that Update acts only
	/// on changes.
	/// </summary>
	bool  m_isEffectActive = true;

	void Start()
	{
		if(m_isActive == false)
		{
			particleScript.Stop();
			m_isEffectActive = false;
		}

		if (category.IsCleard(ClientUserData.Instance.eWorldType_NoOverride))
		{
			spriteRendererEffect.sprite = spriteEffectCleared;
			pointScript.isCleard = true;
			if (category.IsRankSCleard(ClientUserData.Instance.eWorldType_NoOverride))
			{
				// Rank S replaces the plain cleared sprite.
				spriteRendererEffect.sprite = spriteEffectRankSCleared;
				pointScript.isRankSCleard = true;
			}
		}
		else
		{
			spriteRendererEffect.sprite = spriteEffectNotCleared;
			pointScript.isCleard = false;
		}
	}

	void Update()
	{
		if(m_isActive != m_isEffectActive)
		{
			// Becoming active only records the new state; only becoming inactive stops the
			// particles.
			if( m_isActive ) {
			} else {
				particleScript.Stop();
			}
			m_isEffectActive = m_isActive;
		}
	}

	public void SetActive(bool isActive)
	{
		m_isActive = isActive;
	}
}
