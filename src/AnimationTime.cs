/*
 * Per-frame timer. UpdateTime adds one frame's delta and ReverseTime subtracts one. Each is
 * guarded by its own flag, so it runs at most once until UpdateTimeValid re-arms both flags;
 * AnimationBase does this in LateUpdate. The delta is Time.deltaTime once AbsoluteTime has been
 * called, and GameMath.DeltaTime otherwise. isPause freezes both directions.
 */
using UnityEngine;

/// <summary>
/// アニメーションの進行管理
///
/// [UpdateTime()]は一度のみ メソッドが動く設定となっている為、
/// 此方は「1FPS毎」の処理となる。
/// </summary>
public class AnimationTime
{
	/// <summary>
	/// True means the forward step is spent for this frame; isReverseTime works the same way for
	/// the backward step.
	/// </summary>
	private bool isUpdateTime;
	private bool isReverseTime;
	private bool isAbsoluteTime;
	
	///////////////////////////////////////////////
	// コンストラクタ
	public AnimationTime()
	{
		fNowTime = 0.0f;
		isAbsoluteTime = false;
		isPause = false;
		flag = Flag.None;
		// Reset arms both guards as spent, so nothing moves until the first UpdateTimeValid.
		Reset();
	}

	
	///////////////////////////////////////////////
	// パブリックメンバー
	public float 	fNowTime	{ get ; private set ; }	// 状態の開示用.
	public float 	fTime		{ get ; set ; }			// 制御により最大値を操作
	public bool		isPause		{ get ; set ; }			// 時間を止めたい時に.
	
	// 操作するのは継承先のクラスだが、取得を要するので.
	protected Flag 	flag		{ get ; set ; }
	
	///////////////////////////////////////////////
    // アニメ開始時に初期化.
	public void		Reset()
	{
		// Clears fTime but not fNowTime, which keeps its old value until the next step.
		fTime = 0.0f;
		
		isUpdateTime 	= true;
		isReverseTime	= true;
		
		flag = Flag.None;
	}
	
	
	// フラグを参照し合って使わないといけない時用
	public bool IsSet(Flag f) { return ((flag & f)!=0); }
	/// <summary>
	/// Bits are only ever added here; only Reset clears them.
	/// </summary>
	public void SetFlag(Flag f) {
		var temp = (int)flag;
		temp |= (int)f;
		flag = (Flag)(temp);
	}
	
	
	///////////////////////////////////////////////
	// ステート用メソッド群
    // 1FPS毎に継続してアニメさせたい時に動かす。
	public void		UpdateTime()
	{
		// While paused, time does not move and the guard is not consumed.
		if(!isPause){
			if(!isUpdateTime)
			{// 再生
				if(isAbsoluteTime)
				{
					fTime += Time.deltaTime;
				}
				else
				{
					fTime += GameMath.DeltaTime();
				}
				// fNowTime is refreshed only on a step, so a direct write to fTime is not visible
				// until then.
				fNowTime = fTime;
				
				isUpdateTime = true;
			}
		}
	}
	
    /// 1FPS毎に継続してアニメさせたい時に動かす。
	public void		ReverseTime()
	{
		if(!isPause){
			// Reverse runs at most once per frame.
			if(!isReverseTime)
			{// 再生
				if(isAbsoluteTime)
				{
					fTime -= Time.deltaTime;
				}
				else
				{
					fTime -= GameMath.DeltaTime();
				}
				fNowTime = fTime;
				
				isReverseTime = true;
			}
		}
	}

	
	public void		UpdateTimeValid()
	{
		isUpdateTime = false;
		isReverseTime= false;
	}
	
	// リアルタイムさせたい時に.
	public void		AbsoluteTime()
	{
		isAbsoluteTime 	= true;
	}
	
	
	public enum Flag
	{
		None = 0,
		Skip = 1
	}
}
