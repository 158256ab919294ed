/*
 * Drives a time-limit bar: once isTimeStart is set, Update adds elapsed time up to fLimitTime, and
 * DecreaseByRate takes extra fractions off the bar. Setting fLimitTime resets all progress. With a
 * limit of 0, the bar is visible only when isEnableRate is set.
 */
using UnityEngine;

public class BattleLimitTime : MonoBehaviour
{

	//----- field -----
	private KTUIBar barScript;
	public BattleLimitTimeCountdown countDown; // 既にある場合はこれを使用する

	private float fTimeNow;
	private float fRateDecrease;
	private bool isSE;

	//----- property -----

	// 時間プロパティ
	private float __fLimitTime;
	public float fLimitTime
	{
		get { return __fLimitTime; }
		set
		{
			__fLimitTime = value;
			fTimeNow = 0.0f;
			fRateDecrease = 0.0f;
			isTimeStart = false;
			isSE = false;
			
			UpdateStatus();
		}
	}

	public float fTimeRemain
	{
		get { return isVisible ? GetRate() * fLimitTime : 0.0f; }
	}

	// 有効/無効が外部から設定
	public bool isEnableRate = false;

	// 表示/非表示
	private bool __isVisible;
	public bool isVisible
	{
		set { __isVisible = value; UpdateStatus(); }
		get { return __isVisible && ( isEnableRate || ( fLimitTime > 0.0f ) ); }
	}

	// 時間経過を開始するかどうか
	public bool isTimeStart { get; set; }

	// 時間がリミットに到達したか
	public bool isLimitEnd
	{
		// Ends when elapsed time plus the decreased share of the limit reaches the limit; with no
		// limit, it ends when the decreases total 1.
		get { return isVisible ? ( ( ( fLimitTime > 0.0f ) ? ( fTimeNow + fRateDecrease * fLimitTime >= fLimitTime ) : ( fRateDecrease >= 1.0f ) ? true : false ) ) : false; }
	}


	//----- method -----

	/*--------------------------------------------------------------------*/
	private void Awake()
	{
		// barScript has to be found before the two setters below, since each runs UpdateStatus,
		// which uses it.
		barScript = gameObject.FindFromNameInChild("SpriteBar").GetComponent<KTUIBar>();

		// 初期化
		isVisible = false; 
		fLimitTime = 0.0f;
		isTimeStart = false;
	}

	/*--------------------------------------------------------------------*/
	private void Update()
	{
		if( isTimeStart && fTimeNow < __fLimitTime )
		{

			fTimeNow += Time.deltaTime;
			if ( fTimeNow > __fLimitTime )
			{
				fTimeNow = __fLimitTime;
			}
		}
		if ( isVisible)
		{
			barScript.rate = GetRate();
			// The countdown sound starts once, when less than 3 seconds of elapsed time remain;
			// hiding the bar stops it in UpdateStatus.
			if ( !isSE
			     && __fLimitTime - fTimeNow < 3
			     ) {
				SoundManager.Instance.PlaySE(SE_ID.Battle_Countdown);
				isSE = true;
			}
		}
	}

	private void UpdateStatus()
	{
		if ( isSE && !isVisible) {
			SoundManager.Instance.StopSE(SE_ID.Battle_Countdown);
		}
		gameObject.EnableRendererChildAll( isVisible );
		barScript.isVisible = isVisible;
		
		if( __fLimitTime > 0.0f )
		{
			barScript.rate = ( __fLimitTime - fTimeNow ) / __fLimitTime;
		}
	}

	// 指定分だけ減らす
	public void DecreaseByRate(float fRate)
	{
		fRateDecrease += fRate;
	}

	// 現在の割合
	private float GetRate()
	{
		float fRate = 1.0f;

		if ( __fLimitTime > 0.0f )
		{
			// Example: limit 20, elapsed 5 and decrease 0.25 give 0.75 - 0.25 = 0.5, so
			// fTimeRemain is 10 and GetPassTime returns 10.
			fRate = ( __fLimitTime - fTimeNow ) / __fLimitTime;
		}

		fRate -= fRateDecrease;
		if ( fRate < 0 )
		{
			fRate = 0;
		}

		return fRate;
	}

	// データから経過時間算出
	public float GetPassTime(){
		return (1.0f - GetRate()) * __fLimitTime;
	}
}
