/*
 * Shows a value up to 99 as tens and ones digit sprites and redraws on every nValue set. bSmall
 * picks the sprite set, and the tens sprite is hidden unless bPadZero is set or the value is 10 or
 * more.
 */
using System;
using UnityEngine;

/// <summary>
/// スプライトを2桁数字で表示する。
/// </summary>
public class TwoDigitRenderer : ExMonoBehaviour
{
	private int _nValue;

	public int nValue
	{
		get
		{ return _nValue; }

		set
		{
			_nValue = Math.Min( 99, value );
            UpdateDisplay();
        }
	}

	public bool bPadZero = false;

	public bool bSmall = false;

	/// <summary>
	/// Layout code reads this to advance two digit widths instead of one.
	/// </summary>
	public bool bDoubleDigit { get { return (bPadZero || _nValue >= 10); } private set{} }

	public SpriteRenderer	objTenths;

	public SpriteRenderer	objOnes;

	private void UpdateDisplay()
	{
		if( objTenths != null )
		{
			int nTenths = _nValue / 10;
			objTenths.gameObject.SetActive(bPadZero || nTenths > 0);
			objTenths.sprite = (!this.bSmall ? SpriteCorrecter.GetMBannerNumber(nTenths) : SpriteCorrecter.GetSBannerNumber( nTenths ));
		}

		if( objOnes != null )
		{
			int nOnes = _nValue % 10;
			objOnes.sprite = (!this.bSmall ? SpriteCorrecter.GetMBannerNumber(nOnes) : SpriteCorrecter.GetSBannerNumber( nOnes ));
		}
	}
}
