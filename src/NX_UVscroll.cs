/*
 * Scrolls the renderer's main texture vertically, cycling the V offset from 0 to 1 SPEED times per
 * second.
 */
using UnityEngine;

public class NX_UVscroll : MonoBehaviour 
{
		private float delay;
		public  float SPEED = 2.0f;		

		void  Start ()
		{
		}
			

		void Update ()
		{
			float offset_V = Mathf.Repeat(Time.time * SPEED, 1);
			GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, offset_V);
		}
}
