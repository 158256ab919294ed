/*
 * Fills the child text objects YearMonth, Date and Day from `date` when the component starts. The
 * year and month are zero-padded to "yyyy/MM/", the day to two digits, and the weekday is written
 * in Japanese. All three are then tinted with one color on Sundays and another on Saturdays; other
 * days keep their existing color.
 */
using UnityEngine;

using System;
using System.Globalization;

public class ChronoDate : ExMonoBehaviour
{
	/** 表示する時間。 */
	public DateTime date { get; set; }

	protected override void OnStart()
	{
		base.OnStart();

		// `date` must be set before OnStart runs, since it is read only once here.
		gameObject.FindFromNameInChild( "YearMonth" ).ChangeText( string.Format( "{0:D4}/{1:D2}/", date.Year, date.Month ) );
		gameObject.FindFromNameInChild( "Date" ).ChangeText( date.Day.ToString( "D2" ) );
		gameObject.FindFromNameInChild( "Day" ).ChangeText( date.ToString( "dddd", new CultureInfo( "ja-JP" ) ) );

		if ( date.DayOfWeek == DayOfWeek.Sunday )
		{
			gameObject.FindFromNameInChild( "YearMonth" ).SetObjectColor( GameColor.MinusValue );
			gameObject.FindFromNameInChild( "Date" ).SetObjectColor( GameColor.MinusValue );
			gameObject.FindFromNameInChild( "Day" ).SetObjectColor( GameColor.MinusValue );
		}
		else if ( date.DayOfWeek == DayOfWeek.Saturday )
		{
			gameObject.FindFromNameInChild( "YearMonth" ).SetObjectColor( GameColor.PlusValue );
			gameObject.FindFromNameInChild( "Date" ).SetObjectColor( GameColor.PlusValue );
			gameObject.FindFromNameInChild( "Day" ).SetObjectColor( GameColor.PlusValue );
		}
	}
}
