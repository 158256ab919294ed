/*
 * Sets a window's width, alpha and offset from the bar's rate, measured against the size captured
 * in Awake.
 */
using UnityEngine;

public class KTUIWindowBar : KTUIBar
{
	public KTUIDrawWindow window;
	public float frameRate;
	
	private Vector2 sizeOrg;
	
	void Awake()
	{
		sizeOrg = window.size;
	}
	
	protected override void OnUpdateRate()
	{
		float wt = ( window.sizeLT.x + window.sizeRB.x ) * 0.01f;
		// rb maps a rate above frameRate onto 0 to 1. For example, frameRate 0.2 and rate 0.6 give
		// 0.5.
		float rb = Mathf.Max( ( rate - frameRate ) / ( 1.0f - frameRate ), 0.0f );
		float rc = 1.0f;
		if( frameRate > 0.0001f )
		{
			rc = Mathf.Min( rate / 0.01f, 1.0f );
		} 
		window.size = new Vector2( ( sizeOrg.x - wt ) * rb + wt * rc, sizeOrg.y );
		window.color = new Color( 1, 1, 1, rc );
		// This shifts the window left by half the width removed by rb.
		window.posOffset = new Vector2( ( rb - 1 ) * ( sizeOrg.x - wt ) * 0.5f, 0 );
	}

	protected override void OnChangeVisible()
	{
		gameObject.EnableRendererChildAll( isVisible );
	}	
}
