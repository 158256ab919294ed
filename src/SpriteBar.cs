/*
 * Bar that each Update scales a child bar sprite's x by rate, tints it with color, and shifts
 * every direct child left by fPivotX times the sprite's pixel width * 0.01. Awake looks up a child
 * named "Bar" if none is assigned and caches its sprite rect. SetRate keeps rateNow and rate
 * equal.
 */
using UnityEngine;

public class SpriteBar : KTUIBar
{
	public GameObject	bar;
	public float 		fPivotX { set; get; }
	public Color 		color;
	
	public float rateNow;
	
	
	// 取得用
	public Rect		rectSpriteBar;
	private SpriteRenderer barRenderer;
	
	public SpriteBar()
	{
		fPivotX = 0.0F;
	}

	private void Awake()
	{
		rateNow = 1.0F;
		if(bar == null)
		{
			// The search is not depth limited.
			bar = gameObject.FindFromNameInChild("Bar", int.MaxValue);
		}

		if(bar != null)
		{
			barRenderer = bar.GetComponent<Renderer>() as SpriteRenderer;
			if(barRenderer != null)
			{
				// UVデータを取得しておく
				rectSpriteBar = new Rect(barRenderer.sprite.rect.xMin, barRenderer.sprite.rect.yMin, barRenderer.sprite.rect.width, barRenderer.sprite.rect.height);
			}
		}
	}
	
	private void Update()
	{
		if(barRenderer != null)
		{
			barRenderer.color = color;
		}
		bar.transform.localScale = new Vector3(rate, 1.0F, 1.0F);
		foreach(Transform t in transform)
		{
			// For example, a 200-pixel-wide sprite with pivot 0.5 moves each child to x = -1.0,
			// keeping its own z.
			t.localPosition = new Vector3(-rectSpriteBar.width*0.01F*fPivotX, 0.0F, t.localPosition.z);
		}
	}
	
	public void SetRate(float fRate)
	{
		rateNow = fRate;
		rate = fRate;
	}

	
	protected override void OnChangeVisible()
	{
		gameObject.EnableRendererChildAll(isVisible);
	}	
}
