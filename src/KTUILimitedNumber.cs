/*
 * Shows an integer as text on its game object and, while that value is above nMax, pulses the text
 * color every frame on a one-second cycle; otherwise it restores the color captured in OnStart.
 * Setting nNow rewrites the text at once, while nMax is only stored and read by OnUpdate.
 */
using UnityEngine;

/// <summary>
/// 整数の指定数値を越えた時の表示を変更する.
/// </summary>
public class KTUILimitedNumber : ExMonoBehaviour {
	/// <summary>
	/// 指定数値.
	/// </summary>
	int __nNow;
	public int nNow{
		// Every assignment rewrites the text, even if the value is unchanged.
		set { __nNow = value; this.UpdateNumber(); }
		get { return __nNow; }
	}

	/// <summary>
	/// 数値(作られた時から更新予定なし).
	/// </summary>
	public int nMax
	{
		set;
		get;
	}

	/// <summary>
	/// 変更された時に表示を変える.
	/// </summary>
	void UpdateNumber()
	{
		base.gameObject.ChangeText(__nNow.ToString());
	}


	/// <summary>
	/// 点滅時間.
	/// </summary>
	private const float		fTimeTotal = 1.0f;	// 点滅時間(一周).
	private float			fTime;				// 経過時間.
	private Color			colorOrg;			// フォントの色.
	/// <summary>
	/// Awake
	/// </summary>
	protected override void OnAwake () {
		base.OnAwake();

	}

	/// <summary>
	/// Start
	/// </summary>
	protected override void OnStart ()
	{
		base.OnStart();
		// 最初の色を取得する.
		this.colorOrg = base.gameObject.GetObjectColor().Duplicate();

	}

	/// <summary>
	/// Update
	/// </summary>
	protected override void OnUpdate ()
	{
		base.OnUpdate();

		if(this.nNow > this.nMax){	// 表示が越えていたらアニメーション.

			this.fTime += Time.deltaTime;
			// Wrapping fTime keeps warpValue between 0 and 1 even after a long frame.
			while(this.fTime > KTUILimitedNumber.fTimeTotal){
				this.fTime -= KTUILimitedNumber.fTimeTotal;
			}
			float warpValue = this.fTime / KTUILimitedNumber.fTimeTotal;	// 0～1.
			float alpha = (1.0f - Mathf.Cos(warpValue * Mathf.PI * 2.0f)) * 0.5f;	// 1→0→1.
			alpha *= alpha;		// 色が落ち着く時間を増やす.
			// At warpValue 0 this gives 1, so green and blue drop to zero; at 0.5 it gives 0.25,
			// keeping 75% of them.
			alpha = 1.0f - alpha * 0.75f;
			base.gameObject.SetObjectColor(new Color(this.colorOrg.r, this.colorOrg.g * (1.0f - alpha), this.colorOrg.b * (1.0f - alpha), this.colorOrg.a));


		}else{
			// Restores the start color each frame the value is within the limit.
			base.gameObject.SetObjectColor(this.colorOrg);
		}
	}
}
