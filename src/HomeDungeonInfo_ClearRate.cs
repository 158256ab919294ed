/*
 * Drives a two-layer ring gauge from the parent's animation rate. The base ring uses the 0 to 0.5
 * window of that rate and the bar the 0.25 to 1 window, with the bar scaled by rate, which
 * HomeDungeonInfoRoot sets to the clear rate. Renderers stay hidden until the rate first exceeds
 * 0.0001. Cleared categories tint the bar cyan and recolor the title.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeDungeonInfo_ClearRate : HomeUI_BaseParts<HomeDungeonInfoRoot>
{
	public KTUICircleSprite baseScript;
	public KTUICircleSprite barScript;

	public KTUIDrawFont titleText;

	public bool isSE = false;

	public float rate = 1f;

	protected override void OnAwake()
	{
		base.OnAwake();

		baseScript.GetComponent<Renderer>().enabled = false;
		barScript.GetComponent<Renderer>().enabled = false;

		Set(0f);
	}

	protected override void OnStart()
	{
		base.OnStart();

		if (rootScript.category.IsCleard(WorldType.Auto))
		{
			barScript.color = new Color(0f, 1f, 1f, 1f);
			titleText.cTextColor = new Color(0x89 / 255f, 0xFB / 255f, 1f ,   0f);
			titleText.cTextFrameColor = new Color(0x08 / 255f, 0x3D / 255f, 0xBD / 255f ,   0f);
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		Set(GetRate());
	}

	private void Set(float fRate)
	{
		// Renderers are only switched on here, never off, so once shown they stay visible.
		if (fRate > 0.0001f)
		{
			baseScript.GetComponent<Renderer>().enabled = true;
			barScript.GetComponent<Renderer>().enabled = true;
		}

		float fBaseRate = OtherExtension.SubRate(fRate, 0.0f, 0.50f);
		float fBarRate = OtherExtension.SubRate(fRate, 0.250f, 1.0f);
		
		baseScript.rate = fBaseRate;
		// Once fBarRate reaches 1, a clear rate of 0.6 leaves the bar at 0.6.
		barScript.rate = rate * fBarRate;

		if (isSE == false && rate * fBarRate > 0.001f)
		{
			isSE = true;
		}
	}
}
