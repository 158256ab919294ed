using UnityEngine;

/// <summary>
/// HomeUIRootを参照するUIの基底クラス.
/// </summary>
public class HomeUIRoot_Child<RootUIType> : HomeUIRoot where RootUIType : HomeUIRoot
{
	/// <summary>
	/// 親の参照.
	/// </summary>
	protected RootUIType rootScript;

	public float startRate = 0f;
	public float endRate = 1f;

	protected override void OnAwake()
	{
		// Finds the nearest ancestor of the root type before base Awake runs, so subclasses can
		// use rootScript in their own setup. Without such an ancestor rootScript stays null and
		// GetRate throws.
		for (Transform parent = transform.parent; parent != null; parent = parent.parent)
		{
			rootScript = parent.gameObject.GetComponent<RootUIType>();
			if (rootScript != null)
			{
				break;
			}
		}

		base.OnAwake();
	}

	/// <summary>
	/// 親のレートを取得.
	/// </summary>
	protected float GetRate()
	{
		return rootScript.GetAnimeRate( startRate, endRate );
	}

	/// <summary>
	/// アニメーションレート取得
	/// </summary>
	/// <returns>The anime rate.</returns>
	/// <param name="fStartRate">F start rate.</param>
	/// <param name="fEndRate">F end rate.</param>
	public override float GetAnimeRate(float fStartRate = 0f, float fEndRate = 1f)
	{
		float fRate = GetRate();
		return OtherExtension.SubRate(fRate, fStartRate, fEndRate);
	}

}
