/*
 * Drives a sprite shader each frame through a MaterialPropertyBlock. UpdateMPB rebuilds textures,
 * colors and normalized UV rects from the renderer's sprite and the optional spriteMarge, and
 * Update then writes a looping position into _Param. One cycle lasts timeLength + timeInterval.
 * With isSynchroTime set, the time comes from a KTUISynchroTime taken from a static list shared by
 * all instances; otherwise a local accumulator keeps it. A static flag lets only the first
 * LateUpdate after any Update call ResetProcess on the shared list.
 */
using UnityEngine;

public class KTSpriteMarge : MonoBehaviour
{
	public	Sprite		spriteMarge;
	public	float		timeInterval;
	public	float		timeOffset;
	public	bool		isReverseAnime;

	public 	Color 		colorUse 	= new Color(1.0F, 0.0F ,0.0F, 0.0F);
	public	Color		color 		= Color.white;
	public	float		timeLength 	= 1.0F;
	public	float		alphaRange	= 0.3F;
	public	float		animePow2	= 1.0F;
	public	float		animePow	= 1.0F;
	public 	bool 		isSynchroTime	= true;
	
	private KTUISynchroTime synchroTime;
	
	private static KTUISynchroTimeList syncroTimeList = new KTUISynchroTimeList();
	private static bool isSyncroTimeResetProcess = false; 
	
    MaterialPropertyBlock m_mpb;
	private float fTime;
	
	private void Start()
	{
		UpdateMPB();
	}
	
	private void OnValidate()
	{
		UpdateMPB();
	}
	
	private void Update()
	{
		// A period near zero skips everything, which also keeps the modulo below from dividing by
		// zero.
		if(timeLength+timeInterval > 0.001F)
		{
			UpdateMPB();
			if (isSynchroTime) {
				synchroTime = syncroTimeList.Get(timeLength + timeInterval, synchroTime);
				fTime = synchroTime.GetTime();
			} else {
				synchroTime = null;
				fTime += Time.deltaTime;
				fTime %= timeLength+timeInterval;
			}
			
			// timeOffset shifts the phase. For example, timeLength 1, interval 0.5, fTime 1.2 and
			// offset 0.5 give 1.7 % 1.5 = 0.2.
			float fTemp = (fTime + timeOffset) % (timeLength+timeInterval);
			
			float fAlphaRangeInverse = 1.0F;
			if(alphaRange > 0.001F)
			{
				// _Param.y carries 1/alphaRange and _Param.z carries that value minus one. If
				// alphaRange is below 0.001, they fall back to 1 and 0.
				fAlphaRangeInverse = 1.0F/alphaRange;
			}
			
			// During the interval after timeLength, the position is parked at -1.
			if(fTemp > timeLength)
			{
				m_mpb.SetVector("_Param", new Vector4(-1.0F, fAlphaRangeInverse, fAlphaRangeInverse-1.0F, 0.0F));
			}
			else
			{
				float fAnimatePos = fTemp / timeLength;
				float fAnimatePowPos = Mathf.Pow(fAnimatePos, animePow);
				// Blends the linear and the power-curved progress by animePow2, then maps the
				// result from 0..1 onto -1..1. For example, progress 0.5 with animePow 2 and
				// animePow2 1 gives 0.25, which maps to -0.5.
				float fPos = (-1.0F+(fAnimatePos*(1.0F-animePow2)+fAnimatePowPos*animePow2) * 2.0F);
				if(isReverseAnime)
				{
					fPos = 1.0F-fPos;
				}
				
				m_mpb.SetVector("_Param", new Vector4(fPos, fAlphaRangeInverse, fAlphaRangeInverse-1.0F, 0.0F));
			}
			
			GetComponent<Renderer>().SetPropertyBlock(m_mpb);
		}
		// Cleared every Update so that the next LateUpdate pass resets the shared list exactly
		// once.
		isSyncroTimeResetProcess = false;
	}
	
	private void LateUpdate()
	{
	    if (isSyncroTimeResetProcess == false) {
	    	syncroTimeList.ResetProcess();
	    	isSyncroTimeResetProcess = true;
	    }
	}
	
	private void UpdateMPB()
	{
        if (m_mpb == null) {
            m_mpb = new MaterialPropertyBlock();
        } else {
            m_mpb.Clear();
        }
		
        // The renderer must be a SpriteRenderer with a sprite assigned, or this dereference fails.
        Sprite s = (GetComponent<Renderer>() as SpriteRenderer).sprite;
		m_mpb.SetTexture("_MainTex", s.texture);
		
		if(spriteMarge != null)
		{
			m_mpb.SetTexture("_MargeTex", spriteMarge.texture);
			// _DstRect holds the merge sprite's rect corner and size as fractions of its texture.
			m_mpb.SetVector("_DstRect",  new Vector4(spriteMarge.textureRect.xMin/spriteMarge.texture.width, spriteMarge.textureRect.yMin/spriteMarge.texture.height,  (float)spriteMarge.textureRect.width/spriteMarge.texture.width, (float)spriteMarge.textureRect.height/spriteMarge.texture.height));
		}
		
		m_mpb.SetColor("_Color", (GetComponent<Renderer>() as SpriteRenderer).color);
		m_mpb.SetColor("_Color2", color);
		m_mpb.SetColor("_ColorUse", colorUse);
		// Unlike _DstRect, z and w here are texture size divided by rect size. For a 512-wide
		// texture with a rect at x 128 and width 64, this gives 0.25 and 8.
		m_mpb.SetVector("_SrcRect",  new Vector4(s.textureRect.xMin/s.texture.width, s.textureRect.yMin/s.texture.height,  s.texture.width/(float)s.textureRect.width, s.texture.height/(float)s.textureRect.height));
        GetComponent<Renderer>().SetPropertyBlock(m_mpb);
	}
	
	/// <summary>
	/// Drops out of synchronized timing and restarts the local clock from zero.
	/// </summary>
	public void ResetTime()
	{
		isSynchroTime = false;
		fTime = 0.0F;
	}
}
