/*
 * Scrolls the renderer's texture vertically in step with the particle system's playback time. V
 * starts at -1 and moves SPEED units per second once the time passes delay.
 */
using UnityEngine;

public class NX_UVscroll_C : MonoBehaviour 
{
		private float scrollSpeed_V;
		private float offset_U;
		private float offset_V;
		private float delay;
		public  float SPEED = 2.0f;		

		void  Start ()
		{
				scrollSpeed_V = SPEED;
				ParticleSystem.MainModule ma = GetComponent<ParticleSystem>().main;
				// Forces a particle start lifetime of 0.3 seconds.
				ma.startLifetime = 0.3f;
				delay = UnityEngine.Random.Range( 0f , 0f );

		}
			

		void Update ()
		{
				if (GetComponent<ParticleSystem>().time > delay) {
						offset_V = -1.0f + (GetComponent<ParticleSystem>().time - delay) * scrollSpeed_V;
				}
				GetComponent<Renderer>().material.mainTextureOffset = new Vector2 (offset_U, offset_V);
		}
}
