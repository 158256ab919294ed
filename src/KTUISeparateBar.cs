// 分離バー
//
using UnityEngine;

public class KTUISeparateBar : KTUIBar
{
	public KTUIBar[] bars = null;
	
	/// <summary>
	/// Each of the n bars fills its own 1/n slice in order; with 4 bars and a rate of 0.6 they get
	/// 1, 1, 0.4 and 0.
	/// </summary>
	protected override void OnUpdateRate ()
	{
		int i;
		float fNumOne = 1.0f / this.bars.Length;
		for(i = 0; i < this.bars.Length; ++i){
			this.bars[i].rate = GameMath.MinMax((rate - fNumOne * i) / fNumOne, 0.0f, 1.0f);
		}
	}
	protected override void OnChangeVisible ()
	{
		foreach(KTUIBar bar in this.bars){
			bar.isVisible = this.isVisible;
		}
	}
}
