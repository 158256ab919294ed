/*
 * After a random delay of up to 0.5 s, scrolls the texture's V offset up from -0.5 at SPEED units
 * per second of particle system time. The object is destroyed once the offset passes 0.5; with
 * SPEED 2, that happens 0.5 s after the delay ends.
 */
using UnityEngine;

public class QT_UVscroll_C : MonoBehaviour
{
	public float SPEED = 2.0f;

	private float scrollSpeed_V;
	private float offset_U;
	private float offset_V = -0.5f;
	private float delay;

	void Start()
	{
		scrollSpeed_V = SPEED;
		var main = GetComponent<ParticleSystem> ().main;
		main.startLifetime = new ParticleSystem.MinMaxCurve (10.0f);
		delay = Random.Range(0.0f, 0.5f);
	}

	void Update()
	{
		if(GetComponent<ParticleSystem> ().time > delay) {
			offset_V = -0.5f + (GetComponent<ParticleSystem> ().time - delay) * scrollSpeed_V;
			if(offset_V > 0.5f) {
				Destroy(gameObject,0);
			}
		}
		// The offset is applied every frame, so until the delay ends it stays at -0.5.
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offset_U, offset_V);
	}
}
