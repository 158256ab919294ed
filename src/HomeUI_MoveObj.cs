/*
 * Animates a home UI element from an offset "from" pose to its placed pose as the base rate goes
 * from 0 to 1. OnAwake records the placed transform and applies rate 0, so the element starts at
 * the offset position, rotation, scale and alpha. Each update re-applies the pose for the current
 * rate.
 */
using UnityEngine;

public class HomeUI_MoveObj : HomeUI_BaseParts<HomeUIRoot> {
	Vector3 posOrg;
	Vector3 rotOrg;
	Vector3 scaleOrg;

	public Vector2 posFrom = Vector2.zero;
	public Vector2 scaleFrom = Vector2.one;
	public Vector3 rotFrom = Vector3.zero;
	public float alphaFrom = 1f;

	protected override void OnAwake() {
		base.OnAwake();

		posOrg = transform.localPosition;
		rotOrg = transform.localEulerAngles;
		scaleOrg = transform.localScale;

		SetTrans(0f);
	}

	protected override void OnUpdate() {
		base.OnUpdate();

		float fRate = GetRate();
		SetTrans(fRate);
	}

	void SetTrans(float fRate) {
		// アニメーションは移動・回転・拡縮を 開始速度 -> 終了速度 でかける
		// 終始速度は0
		float fRateRev = 1f - fRate;
		// Squaring gives an ease-out: at rate 0.5 the factor is 0.25, so a quarter of the offset
		// remains.
		fRateRev = fRateRev * fRateRev;
		transform.localPosition = posOrg + new Vector3(posFrom.x * fRateRev, posFrom.y * fRateRev, 0f);
		transform.localEulerAngles = rotOrg + new Vector3(rotFrom.x * fRateRev, rotFrom.y * fRateRev, rotFrom.z * fRateRev);
		transform.localScale = new Vector3(Mathf.Lerp(scaleOrg.x, scaleFrom.x,  fRateRev), Mathf.Lerp(scaleOrg.y, scaleFrom.y, fRateRev), scaleOrg.z);
		// Alpha moves linearly, not eased, from alphaFrom at rate 0 to 1 at rate 1.
		gameObject.SetObjectAlpha(alphaFrom + (1f - alphaFrom) * fRate);
	}
}
