/*
 * Base for bar widgets: rate reads back remapped into rateMin to 1, so rateMin 0.2 and a stored
 * 0.5 give 0.6. OnUpdateRate runs only when a new value differs, and OnChangeVisible runs on every
 * set.
 */
using UnityEngine;

// UIのバー表示用基底クラス
public class KTUIBar : MonoBehaviour
{
	// 値の最小値 MAXは常に１固定
	public float rateMin = 0.0f;

	// バーの割合
	private float __rate = 1.0f;
	public float rate
	{
		get { return __rate * (1.0f - rateMin) + rateMin; }
		set
		{
			if ( __rate != value )
			{
				__rate = value;

				OnUpdateRate();
			}
		}
	}

	// 表示/非表示のフラグ
	private bool __isVisible = true;
	public bool isVisible {
		get{return __isVisible;}
		set{
			__isVisible = value;
			OnChangeVisible();
		}
	}

	// 割合変更時の処理
	protected virtual void OnUpdateRate()
	{
	}

	protected virtual void OnChangeVisible()
	{
	}
}
