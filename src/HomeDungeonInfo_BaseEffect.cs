/*
 * Grows its object from zero scale in step with the parent root's animation rate, then keeps it
 * pulsing. While the rate rises, the size follows a sine ease plus a bump scaled by timeAdd. From
 * 0.99 it holds at 1, and a sine with period timeCycle varies it by ±cycleAdd.
 */
using UnityEngine;


public class HomeDungeonInfo_BaseEffect : HomeUIRoot_Child<HomeDungeonInfoRoot>
{
	/// <summary>
	/// 点滅秒数.
	/// </summary>
	public float timeCycle = 2f;
	public float cycleAdd = 0.2f;

	public float timePow = 2f;
	public float timeAdd = 0.2f;

	float fTime = 0f;

	protected override void OnAwake()
	{
		base.OnAwake();
		transform.localScale = Vector3.zero;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		float fRate = GetRate();
		if (fRate < 0.0001f)
		{
			// At zero rate the object keeps the zero scale set in OnAwake, and the pulse clock
			// does not advance.
			return;
		}

		// 秒数を更新
		fTime += Time.deltaTime;

		// タイムテーブルを繰り返しループ
		while(fTime > timeCycle)
		{
			fTime -= timeCycle;
		}

		float fAnimeRate;
		if (fRate < 0.99f)
		{
			fAnimeRate = Mathf.Sin(fRate * Mathf.PI * 0.50f) + ( 1 - Mathf.Cos(Mathf.Pow(fRate, timePow) * Mathf.PI * 2 )) * timeAdd;
		}
		else
		{
			fAnimeRate = 1f;
		}

		float fScale = fAnimeRate * (1f +  Mathf.Sin(fTime/timeCycle * Mathf.PI * 2f) * cycleAdd);
		transform.localScale = new Vector3(fScale, fScale, 1f);
	}
}
