/*
 * Scrolls an object along x by one sprite width (pixel width * 0.01) over timeLength seconds in
 * moveDir's direction, then wraps back. Meanwhile it pulses the alpha of its direct children with
 * period timeBlink.
 */
using UnityEngine;

public class TalkBGLine : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;
	
	public float timeLength = 40.0F;
	public float moveDir = 1.0F;
	public float timeBlink = 4.0F;
	public float blinkPower = 0.75F;
	public float timeBlinkShift;
	public float alpha = 0.5F;
	
	private float	fLength;
	private float	fTime;
	private float	fTimeBlink;
	
	private void Start()
	{
		fLength = spriteRenderer.sprite.rect.width*0.01F;
		// timeBlinkShift is a phase given as a fraction of the blink period.
		fTimeBlink = timeBlinkShift * timeBlink;
	}
	
	private void Update()
	{
		fTime += Time.deltaTime;
		// A loop rather than one subtraction, so a long frame still wraps into range.
		while(fTime >= timeLength)
		{
			fTime -= timeLength;
		}
		
		fTimeBlink += Time.deltaTime;
		while(fTimeBlink >= timeBlink)
		{
			fTimeBlink -= timeBlink;
		}
		
		transform.localPosition = new Vector3(fLength*moveDir*fTime/timeLength, transform.localPosition.y, transform.localPosition.z);
		{
			// blinkPower is the pulsing share of alpha. With alpha 0.5 and power 0.75, the fixed
			// part is 0.5*0.25 = 0.125.
			float fBlinkAlpha = alpha * ( (1.0F - blinkPower) + blinkPower * GameMath.LineCos01(fTimeBlink/timeBlink) );
			foreach(Transform t in transform)
			{
				t.gameObject.SetObjectAlpha(fBlinkAlpha);
			}
		}
	}
}
