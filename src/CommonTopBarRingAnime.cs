/*
 * Moves this object around a circle of radius dist, one full clockwise turn every totalTime
 * seconds, starting at the top. It turns with its position, so its up side always points away from
 * the centre.
 */
using System;
using UnityEngine;

public class CommonTopBarRingAnime : MonoBehaviour
{
	public int frame;

	private float fTime;

	public int frameMax = 360;

	public float dist = 0.84f;

	public float totalTime = 30f;

	private void OnValidate()
	{
		UpdatePos();
	}

	private void Update()
	{
		fTime += Time.deltaTime;
		if (fTime >= totalTime)
		{
			fTime -= totalTime;
		}
		frame = (int)(fTime / totalTime * (float)frameMax);
		UpdatePos();
	}

	private void UpdatePos()
	{
		// The angle is stepped by frame: frame 90 of 360 gives 90 degrees, which places the object
		// at (dist, 0) turned -90 degrees.
		float f = (float)frame * (360f / (float)frameMax);
		base.transform.localEulerAngles = new Vector3(0f, 0f, 0f - f);
		base.transform.localPosition = new Vector3(dist * Mathf.Sin(f * ((float)Math.PI / 180f)), dist * Mathf.Cos(f * ((float)Math.PI / 180f)), base.transform.localPosition.z);
	}
}
