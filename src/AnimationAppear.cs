/*
 * Plays an entry animation for objPlayer. After an optional start delay it flies from vStartPoint
 * to vEndPoint. If isZoomUp is set, it then scales up to fZoomRatio, holds, and scales back to 1
 * before calling Finish and DestroyThis. OnUpdate drives a state machine on eState, and
 * animationTime is reset at every transition so each phase measures its own time from zero.
 */
using UnityEngine;

public class AnimationAppear : AnimationBase
{
	// 動き、座標
	public float fStartDelay;
	public Vector3 vStartPoint = new Vector3();
	public Vector3 vEndPoint = new Vector3();

	// アニメ時間
	public float fFlyinTime = 1.0f;
	public float fZoomInTime = 0.2f;
	public float fFlashTime = 0.5f;
	public float fZoomOutTime = 0.2f;
	public float fZoomRatio = 1.5f;

	public bool isZoomUp = true;

	// アニメオブジェクト
	public GameObject objPlayer;
	public GameObject objReceiver;

	protected STATE eState;

	//-----------------------------------------------
	public enum STATE
	{
		FLYIN,
		ZOOM_IN,
		FLASH,
		ZOOM_OUT,
	}

	//-----------------------------------------------
	protected override void OnStart()
	{
		base.OnStart();
		objPlayer.transform.localPosition = vStartPoint;
	}

	//-----------------------------------------------
	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (fStartDelay > 0.0f)
		{
			fStartDelay -= GameMath.DeltaTime();

			// Timing restarts only once the delay is used up, so the fly-in starts from zero
			// instead of counting the delay.
			if (fStartDelay < 0.0f)
				animationTime.Reset();

			return;
		}

		float fTimePassed = UpdateBase();

		switch (eState)
		{
		case STATE.FLYIN:
			if (fTimePassed > fFlyinTime)
			{
				objPlayer.transform.localPosition = vEndPoint;
				animationTime.Reset();

				if (isZoomUp)
				{
					eState = STATE.ZOOM_IN;
				}
				else
				{
					Finish();
					DestroyThis();
				}
			}
			else
			{
				// Square-root easing moves fast at first and slows near the end: halfway through
				// fFlyinTime the ratio is about 0.71.
				float fFlyinRatio = Mathf.Sqrt(fTimePassed / fFlyinTime);
				Vector3 vNow = Vector3.Lerp(vStartPoint, vEndPoint, fFlyinRatio);
				objPlayer.transform.localPosition = vNow;
			}
			break;
			
		case STATE.ZOOM_IN:
			if (fTimePassed > fZoomInTime)
			{
				animationTime.Reset();
				eState = STATE.FLASH;
			}
			else
			{
				float fZoomInRatio = fTimePassed / fZoomInTime;
				// Scale grows linearly from 1 to fZoomRatio; with 1.5, at half of fZoomInTime it
				// is 1.25.
				float fNow = (fZoomRatio - 1.0f) * fZoomInRatio + 1.0f;
				objPlayer.transform.localScale = new Vector3(fNow,fNow,fNow);
			}
			break;
			
		case STATE.FLASH:
			if (fTimePassed > fFlashTime)
			{
				animationTime.Reset();
				eState = STATE.ZOOM_OUT;
			}
			break;
			
		case STATE.ZOOM_OUT:
			if (fTimePassed > fZoomOutTime)
			{
				animationTime.Reset();
				Finish();
				DestroyThis();
			}
			else
			{
				float fZoomOutRatio = fTimePassed / fZoomOutTime;
				float fNow = (fZoomRatio - 1.0f) * (1.0f - fZoomOutRatio) + 1.0f;
				objPlayer.transform.localScale = new Vector3(fNow, fNow, fNow);
			}
			break;
		}
	}
}
