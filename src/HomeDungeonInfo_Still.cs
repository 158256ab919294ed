/*
 * Shows the category's map still through a noise sprite effect. OnStart requests the image,
 * cleared or not, from DungeonStillReader, and each update polls the same request until it
 * finishes, then assigns the sprite. Over the parent rate, the first 0.3 fades alpha in and the
 * rest winds noise, screen tint and line noise down from full to their resting values. The object
 * stays at zero scale until the sprite has loaded.
 */
using UnityEngine;


public class HomeDungeonInfo_Still : HomeUI_BaseParts<HomeDungeonInfoRoot>
{
	const float noiseRateMax = 0.6f;
	const float noiseRateAnimeMax = 1f;

	public float noiseRate = 1f;

	private KTUIEffectedSprite_Noise noiseScript;

	private bool		isSE = false;
	private bool		isCleard = false;

	protected override void OnAwake()
	{
		base.OnAwake();

		noiseScript = GetComponent<KTUIEffectedSprite_Noise>();
		// A null sprite marks the image as not yet loaded, which OnUpdate polls for.
		noiseScript.sprite = null;
		noiseScript.color.a = 0f;

		transform.localScale = Vector3.zero;
	}

	protected override void OnStart()
	{
		base.OnStart();

		isCleard = rootScript.category.IsCleard(WorldType.Auto);

		DungeonStillReader.Instance.Get(rootScript.category.nMapStillID, isCleard);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (noiseScript.sprite == null)
		{
			ResourceManager<Texture2D, Sprite>.ResourceReadAsync data = DungeonStillReader.Instance.Get(rootScript.category.nMapStillID, isCleard);
			if (data.isFinish == true)
			{
				noiseScript.sprite = data.resource;
			}
		}

		float fRate = GetRate();
		if (fRate < 0.0001f)
		{
			return;
		}

		if (isSE == false)
		{
			isSE = true;
		}

		float fFadeInRate = OtherExtension.SubRate(fRate, 0.0f, 0.30f);
		float fAnimeRate = OtherExtension.SubRate(fRate, 0.3f, 1.0f);
		
		// Inverted so the animation value runs from 1 down to 0 as the rate goes from 0.3 to 1.
		fAnimeRate = 1.0f - fAnimeRate;

		if (noiseScript.sprite != null)
		{
			transform.localScale = Vector3.one;
			noiseScript.color.a = fFadeInRate;
		}

		// The resting noise is 0.6 × noiseRate²: noiseRate 0.5 gives 0.15, so noise falls from 1
		// to 0.15. HomeDungeonInfoRoot sets noiseRate to 0, so the noise ends at 0.
		float fNoiseValue = noiseRateMax * noiseRate * noiseRate;
		noiseScript.m_fNoiseRate = fNoiseValue + (1f - fNoiseValue) * fAnimeRate;

		noiseScript.colorScreen2 = Color.Lerp(Color.white, Color.gray, fAnimeRate);
		noiseScript.m_fNoiseLineRate = 0.2f * fAnimeRate;
	}
}
