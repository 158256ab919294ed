/*
 * Draws a category header whose background window stretches down over the rows laid out beneath
 * it. For example, Set(-1) stores and returns -1.35; Finish(-2.35) gives d = 1.12, grows the
 * window by 1.12, moves it down 0.56 so it extends downward, and returns -2.85.
 */
using UnityEngine;

public class LoginBonus_Category : MonoBehaviour {
	public KTUIDrawWindow	window;
	public KTUIDrawFont		title;
	float	y;

	public float fYStart = -0.35f;
	public float fYWindowAdd = 0.12f;
	public float fYFinish = -0.50f;
	public float Set( string titleText,  float fY ) {
		fY += fYStart;
		this.y = fY;
		title.Text = titleText;
		return fY;
	}	
	public float Finish( float fY ) {
		float d = y - fY + fYWindowAdd;
		window.size = new Vector2( window.size.x, window.size.y + d );
		Vector3 v = window.transform.localPosition;
		v.y -= d * 0.5f;
		window.transform.localPosition = v;
		return fY + fYFinish;
	}
}
