/*
 * Moves fAlpha toward 1 while isFade is set and toward 0 otherwise, at fadeSpeed per frame step.
 * It writes the color with its alpha scaled by fAlpha to the KTUISimpleColor, and turns off the
 * Renderer once the alpha is near zero.
 */
using UnityEngine;

// 戦闘用の簡易フェード
public class BattleSimpleFade : MonoBehaviour
{
	//----- field -----

	public bool					isFade = false;
	public Color				color;
	public KTUISimpleColor		simpleColor = null;
	private bool				isUpdateStop = false;
	private float				fAlpha = 0.0f;
	/// <summary>
	/// At 4/3 per time unit, a full fade takes 0.75.
	/// </summary>
	public float				fadeSpeed = 4.0f / 3.0f;

	//----- method -----

	/// <summary>フェード中か</summary>
	public bool isAnimate
	{
		get
		{
			// Reports true until fAlpha is within 0.01 of its target.
			return ( isFade && fAlpha < 0.99f ) || ( !isFade && fAlpha > 0.01f );
		}
	}

	void Start()
	{
		if( simpleColor == null )
		{
			simpleColor = gameObject.GetComponent<KTUISimpleColor>();
		}
	}

	void Update()
	{
		if( simpleColor != null )
		{
			if( isUpdateStop )
			{
				// 直接設定された直後は1回だけ更新しない
				isUpdateStop = false;
			}
			else
			{
				fAlpha = GameMath.MoveValue( fAlpha, isFade ? 1.0f : 0.0f, GameMath.DeltaTime() * fadeSpeed );
			}

			if( fAlpha < 0.001f )
			{
				// The color is not rewritten while the renderer is off.
				GetComponent<Renderer>().enabled = false;
			}
			else
			{
				GetComponent<Renderer>().enabled = true;
				simpleColor.color = new Color( color.r, color.g, color.b, color.a * fAlpha );
			}
		}
	}

	/// <summary>
	/// The next Update skips one step of movement, so the value set here is shown for a frame.
	/// </summary>
	public void SetAlpha( float a )
	{
		fAlpha = a;
		isUpdateStop = true;
	}
}
