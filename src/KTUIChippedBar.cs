/*
 * Shows a bar's rate as a row of numChip sprite chips. Start creates them once as children, spaced
 * at sprite width times space, with optional empty-chip sprites placed behind at z 0.1. Each
 * Update colors the first whole rate*numChip chips with a color interpolated from the barColor
 * stops. It then fades the next chip by the fractional remainder and hides the rest.
 */
using UnityEngine;

public class KTUIChippedBar : KTUIBar
{
	public float	space = 1.0F;	// チップの間隔
	
	public int 		numChip = 10;		// チップの数
	public Sprite	spriteChip;			// 表示スプライト
	public Sprite	spriteEmptyChip;	// 空表示スプライト
	
	private GameObject[] chipObj;		// 表示チップオブジェクト
	private GameObject[] chipEmptyObj;	// 表示空チップオブジェクト
	
	[System.Serializable]
	public struct BarColor
	{
		public float	rate;
		public Color	color;
	}
	public BarColor[]	barColor = new BarColor[1];		// バーの色
	
	/// <summary>
	/// Seeds one white stop at rate 0, so GetBarColor always has an element to start from.
	/// </summary>
	public KTUIChippedBar()
	{
		barColor[0].rate = 0.0F;
		barColor[0].color = Color.white;
	}
	
	private void Start()
	{
		// 作成
		chipObj = new GameObject[numChip];
		chipEmptyObj = new GameObject[numChip];
		chipEmptyObj.Clear();
		
		float	width = spriteChip.bounds.size.x;
		float	posx = 0.0F;
	
		for(int i = 0; i < numChip; i++)
		{
			chipObj[i] = CreateChip("Chip", spriteChip, new Vector3(posx, 0.0F, 0.0F) );
			if(spriteEmptyChip != null)
			{
				chipEmptyObj[i] = CreateChip("ChipEmpty", spriteEmptyChip, new Vector3(posx, 0.0F, 0.1F) );
			}
			posx += width * space;
		}
		gameObject.SetLayerChildAll(gameObject, 0);
		
	}
	
	// チップ作成共通
	private GameObject CreateChip(string name, Sprite s, Vector3 pos)
	{
		GameObject	objChip = new GameObject(name);
		objChip.transform.parent = transform;
		SpriteRenderer	spriteRendererChip = objChip.AddSpriteRenderer();
		spriteRendererChip.sprite = s;
		objChip.transform.localPosition = pos;
		
		return objChip;
	}
	
	// バーの色を取得
	private Color GetBarColor()
	{
		// Finds the nearest stop at or below rate and the nearest stop above it, then lerps
		// between them. With stops red at 0 and yellow at 0.5, rate 0.25 gives a half blend. If no
		// stop lies above, col1 keeps rate 9999.9 and the result stays near col0.
		BarColor	col0 = barColor[0];
		BarColor	col1 = barColor[0];
		col0.rate = -9999.9F;
		col1.rate = 9999.9F;
		for(int i = 0; i < barColor.Length; i++)
		{
			if(barColor[i].rate <= rate )
			{
				if(barColor[i].rate > col0.rate )
				{
					col0 = barColor[i];
				}
			}
			else if(barColor[i].rate < col1.rate )
			{
				col1 = barColor[i];
			}
		}
		float	fRate = 0.0F;
		if(col1.rate - col0.rate > 0.0001F )
		{
			fRate = (rate - col0.rate)/(col1.rate - col0.rate);
		}
		return Color.Lerp(col0.color, col1.color, fRate);
	}
	
	private void Update()
	{
		int		i;
		// Counts whole chips. For example, rate 0.35 with 10 chips gives n = 3, and chip 3 is
		// drawn at alpha 0.5.
		int		n = (int)(rate*numChip);
		Color	col = GetBarColor();
		for(i = 0; i < n; i++)
		{
			(chipObj[i].GetComponent<Renderer>() as SpriteRenderer).color = col;
			chipObj[i].transform.localScale = Vector3.one;
			chipObj[i].GetComponent<Renderer>().enabled = isVisible;
			if(chipEmptyObj[i] != null)
			{
				chipEmptyObj[i].transform.localScale = Vector3.one;
				chipEmptyObj[i].GetComponent<Renderer>().enabled = isVisible;
			}
		}
		// 余りがある
		if(n < numChip)
		{
			float	fRate = rate*numChip - n;
			(chipObj[i].GetComponent<Renderer>() as SpriteRenderer).color = col*(new Color(1.0F, 1.0F, 1.0F, fRate));
			chipObj[i].GetComponent<Renderer>().enabled = isVisible;
		}
		// 余り
		for(i = n+1; i < numChip; i++)
		{
			chipObj[i].GetComponent<Renderer>().enabled = false;
		}
	}
}
