/*
 * Plays a one-shot fade on this object and then destroys it. Update advances the elapsed time and,
 * depending on type, fades a white tint (Light), fades a black tint while growing the scale
 * (FlashOver), or does both. The renderer stays hidden until timeDelay has passed, and the object
 * is destroyed once timeLength has elapsed after that. The tint goes to a SpriteRenderer if there
 * is one, otherwise to a KTUIDrawWindow.
 */
using System;
using UnityEngine;

public class KTUIButtonAnime : MonoBehaviour
{
	public enum Type {
		Light,
		FlashOver,
		Both,
	}
	
	public Type type;
	public float timeDelay;
	public float timeLength = 0.5f;
	public float scaleX = 1;
	public float scaleY = 1;
	public float power = 1;
	
	
	float fTime;
	
	
	Renderer r;
	SpriteRenderer sr;
	KTUIDrawWindow w;
	
	// Use this for initialization
	void Awake ()
	{
		r = GetComponent<Renderer>();
		sr = (GetComponent<Renderer>() as SpriteRenderer);
		w = GetComponent<KTUIDrawWindow>();
		
		// Starts fully transparent, so nothing shows before the first Update sets a tint.
		SetColor(new Color(0,0,0,0));
	}
	
	// Update is called once per frame
	void Update ()
	{
		fTime += Time.deltaTime;
		switch(type){
		case Type.Light:		UpdateLight();			break;
		// Both runs the Light and FlashOver updates in turn.
		case Type.Both:			UpdateLight();	UpdateFlashOver();	break;
		case Type.FlashOver:	UpdateFlashOver();		break;
		}
	}

	void UpdateLight()
	{
		// This is normalised progress. With timeDelay 0.2 and timeLength 0.5, an fTime of 0.45
		// gives t = 0.5, so alpha is 0.5 * power.
		float t = (fTime - timeDelay) / timeLength;
		if(t <= 0.0f){
			EnableRenderer(false);
		} else if(t >= 1.0f){
			EnableRenderer(false);
			Destroy(gameObject);
		} else {
			EnableRenderer(true);
			SetColor(new Color(1,1,1,(1-t) * power));
		}
	}

	void UpdateFlashOver()
	{
		float t = (fTime - timeDelay) / timeLength;
		if(t <= 0.0f){
			EnableRenderer(false);
		} else if(t >= 1.0f){
			EnableRenderer(false);
			Destroy(gameObject);
		} else {
			EnableRenderer(true);
			SetColor(new Color(0,0,0,(1-t) * power));

			// ちょっと大きくなる
			float sc = t;
			// The scale is rebuilt from 1 each frame rather than accumulated. At t = 0.5 with
			// scaleX 1, the x scale is 1.5.
			transform.localScale = new Vector3(1.0f + sc * scaleX, 1.0f + sc * scaleY, 1.0f);
		}
	}


	void SetColor(Color color)
	{
		if(sr != null){
			sr.color = color;
		} else if(w != null){
			w.color = color;
		}
	}
	
	void EnableRenderer(bool isEnable)
	{
		if(r != null){
			r.enabled = isEnable;
		}
	}
}
