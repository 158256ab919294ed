/*
 * Plays a one-shot slide-in cut-in on this object's renderer. After an optional delay, it eases in
 * from the side while growing and fading in, drifts slowly during a hold, then speeds out while
 * growing and fading, and finally destroys itself. OnStart snapshots the original pose, and each
 * OnUpdate rebuilds the pose from those snapshots and the elapsed time, so nothing accumulates
 * between frames.
 */
using UnityEngine;

public class AnimationCutin : AnimationBase {

	protected override void OnStart(){
		base.OnStart();
		posOrg = transform.localPosition;
		scaleOrg = transform.localScale;
		colorOrg = this.gameObject.GetObjectColor();
		this.GetComponent<Renderer>().enabled = false;
	}

	protected override void OnUpdate(){
		base.OnUpdate();
		float t = UpdateBase();

		// Kept hidden while waiting, so the first visible frame is already at the start of the
		// fade-in.
		if(t < timeDelay) {
			this.GetComponent<Renderer>().enabled = false;
			return ;
		}
		this.GetComponent<Renderer>().enabled = true;
		t -= timeDelay;

		float distInTemp = distFadeIn;
		float distStopTemp = distStop;
		float distOutTemp = distFadeOut;
		// Negating all three distances mirrors the whole motion.
		if(isRight2Left){
			distInTemp = -distInTemp;
			distStopTemp = -distStopTemp;
			distOutTemp = -distOutTemp;
		}
		if(t < timeFadeIn){
			float rate = t / timeFadeIn;
			float rate2 = 1.0f - rate;
			rate2 = rate2 * rate2;
			rate2 = 1.0f - rate2;
			// rate2 is the ease-out 1-(1-rate)^2. The last term extends the hold drift backwards
			// in time, so the join with the hold has no jump. With the defaults, x goes from
			// org-2.015 at rate 0 to org at rate 1.
			transform.localPosition = new Vector3(posOrg.x + distInTemp * (rate2 - 1.0f) + distStopTemp / timeStop * timeFadeIn * (rate - 1.0f), posOrg.y, posOrg.z);
			float scale = 0.5f + 0.5f * rate2;
			transform.localScale = new Vector3(scaleOrg.x * scale, scaleOrg.y * scale, scaleOrg.z);
			float alpha = rate;
			this.gameObject.SetObjectColor(colorOrg * new Color(1.0f, 1.0f, 1.0f, alpha));
		} else {
			t -= timeFadeIn;
			if(t < timeStop){
				float rate = t / timeStop;
				transform.localPosition = new Vector3(posOrg.x + distStopTemp * rate, posOrg.y, posOrg.z);
				transform.localScale = scaleOrg;
				this.gameObject.SetObjectColor(colorOrg);
			} else {
				t -= timeStop;
				if(t < timeFadeOut){
					float rate = t / timeFadeOut;
					float rate2 = rate * rate;
					// The rate^2 term pulls away from the hold end point, and the linear term
					// keeps the hold drift speed, so the seam is smooth.
					transform.localPosition = new Vector3(posOrg.x + distStopTemp + distOutTemp * rate2 + distStopTemp / timeStop * timeFadeOut * rate, posOrg.y, posOrg.z);
					float scale = 1.0f + 1.0f * rate2;
					transform.localScale = new Vector3(scaleOrg.x * scale, scaleOrg.y * scale, scaleOrg.z);
					float alpha = 1.0f - rate;
					this.gameObject.SetObjectColor(colorOrg * new Color(1.0f, 1.0f, 1.0f, alpha));
				} else {
					// With the defaults this happens 2.8 s after the delay.
					this.DestroyThis(false);
				}
			}
		}
	}

	private Vector3 posOrg;
	private Vector3 scaleOrg;
	private Color colorOrg;

	public float timeFadeIn = 0.3f;
	public float timeStop = 2.0f;
	public float timeFadeOut = 0.5f;

	public float distFadeIn = 2.0f;
	public float distStop = 0.1f;
	public float distFadeOut = 1.0f;

	public bool isRight2Left = false;

	public float timeDelay = 0.0f;
}
