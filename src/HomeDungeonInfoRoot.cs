/*
 * Shows one dungeon category's summary. The clear effect sprite is chosen with rank-S over plain
 * clear over not cleared. The clear rate goes to the ring gauge, which is hidden for SwitchExtra
 * categories. The still image's noise is set to zero and the category name is written. category
 * must be set before Start runs.
 */
using UnityEngine;

public class HomeDungeonInfoRoot : HomeUIRoot
{
	public ConstDungeonCategory category { get; set; }

	public HomeDungeonInfo_Still stillScript;
	public HomeDungeonInfo_ClearRate clearRateScript;

	public GameObject objDungeonName;

	public Sprite spriteEffectNotClear;
	public Sprite spriteEffectClear;

	public Sprite spriteEffectRankSClear;

	public UnityEngine.SpriteRenderer spreiteRendererEffect;

	protected override void OnStart()
	{
		base.OnStart();

		if (category.IsCleard(WorldType.Auto))
		{
			spreiteRendererEffect.sprite = spriteEffectClear;
			if (category.IsRankSCleard(WorldType.Auto))
			{
				spreiteRendererEffect.sprite = spriteEffectRankSClear;
			}
		}
		else
		{
			spreiteRendererEffect.sprite = spriteEffectNotClear;
		}

		float fRate = category.GetClearRate(WorldType.Auto);

		stillScript.noiseRate = 0.0f;

		if (category.ePointType == ConstDungeonCategory.PointType.SwitchExtra)
		{
			clearRateScript.gameObject.SetActive(false);
		}
		else
		{
			clearRateScript.rate = fRate;
		}

		objDungeonName.ChangeText(category.name);
	}
}
