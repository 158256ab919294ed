/*
 * Drives one food character against a base character as a frame-by-frame state machine: fly in,
 * idle, alternate short charge back-offs with collisions a set number of times, then one full
 * charge, a last collision and a deflection to an exit point. OnStart derives the collide point
 * from the base position and approach direction. OnUpdate moves the objects in each state, and
 * OnCollide, reached by distance or by a broadcast "OnCollision", counts clashes and picks the
 * next state. When finished it sends "ClashAnimationFinish" with its object name to objReceiver.
 * LateUpdate zooms the shared camera while game speed equals the slow-motion rate.
 */
using UnityEngine;

public class TrainingAnimationClash : AnimationBase
{
	public enum STATE
	{
		FLYIN,
		IDLE,
		CHARGE,
		COLLIDE,
		DEFLECT
	}

	public GameObject objBasePlayer;

	public GameObject objFoodPlayer;

	public GameObject objReceiver;

	public Camera mainCamera;

	/// <summary>
	/// Copied into eState in OnStart, so setting it lets a caller skip the fly-in and idle stages.
	/// </summary>
	public TrainingAnimationClash.STATE eStartState;

	protected TrainingAnimationClash.STATE eState;

	protected int nClashCount;

	public float fChargeDistance = 1.7f;

	public float fShortChargeDistance = 1f;

	public int nClashTimes = 6;

	public float fFlyinTime = 1f;

	public float fFlyoutTime = 0.3f;

	public float fChargeTime = 1f;

	public float fShortChargeTime = 0.3f;

	public float fIdleTime = 1f;

	public float fSlowMoTime = 0.05f;

	public float fSlowMoRate = 0.03f;

	public float fSlowMoZoomRate = 0.7f;

	/// <summary>
	/// How far short of the base, along vDirection, the food stops after flying in.
	/// </summary>
	public float fTargetDistance = 2.5f;

	public Vector3 vStartPosition = default(Vector3);

	public Vector3 vEndPosition = default(Vector3);

	public Vector3 vDirection = default(Vector3);

	public float fStartDelay;

	public bool isBaseCharge = true;

	public bool hasKnockBack = true;

	public bool isFlipAway;

	public bool isBigSuccess;

	public bool isClashOnly;

	public bool isFinalHit;

	private float fObjectSize;

	protected Vector3 vTarget = default(Vector3);

	protected Vector3 vBaseCollidePoint = default(Vector3);

	protected Vector3 vFoodCollidePoint = default(Vector3);

	protected Vector3 vFoodChargePoint = default(Vector3);

	protected Vector3 vBaseChargePoint = default(Vector3);

	protected Vector3 vFoodShortChargePoint = default(Vector3);

	protected Vector3 vBaseShortChargePoint = default(Vector3);

	/// <summary>
	/// Orthographic size stepped by LateUpdate; 4.8 is the resting size.
	/// </summary>
	protected float fCameraZoom = 4.8f;

	protected override void OnStart()
	{
		base.OnStart();
		this.eState = this.eStartState;
		this.vTarget = this.objBasePlayer.transform.localPosition;
		this.objFoodPlayer.transform.localPosition = this.vStartPosition;
		// The stop point lies fTargetDistance back from the base against the approach direction,
		// kept at the food's own depth.
		this.vFoodCollidePoint = this.objBasePlayer.transform.localPosition - this.vDirection * this.fTargetDistance;
		this.vFoodCollidePoint.z = this.objFoodPlayer.transform.localPosition.z;
		this.vBaseCollidePoint = this.objBasePlayer.transform.localPosition;
		this.objFoodPlayer.SetActive(true);
		this.objBasePlayer.SetActive(true);
		// A quarter of this collider height is the contact radius used by the COLLIDE state's
		// distance check.
		this.fObjectSize = this.objFoodPlayer.GetComponent<BoxCollider2D>().size.y;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		if (this.fStartDelay > 0f)
		{
			this.fStartDelay -= GameMath.DeltaTime();
			if (this.fStartDelay < 0f)
			{
				// Resetting when the delay runs out makes stage timing start at zero instead of
				// including the wait.
				this.animationTime.Reset();
			}
			return;
		}
		float elapsed = base.UpdateBase();
		TrainingAnimationClash.STATE state = this.eState;
		switch (state)
		{
		case TrainingAnimationClash.STATE.FLYIN:
			if (elapsed > this.fFlyinTime)
			{
				this.animationTime.Reset();
				this.eState = TrainingAnimationClash.STATE.IDLE;
			}
			else
			{
				// The square root eases out: at half the fly-in time the food is already about 71%
				// of the way.
				float t = Mathf.Sqrt(elapsed / this.fFlyinTime);
				Vector3 localPosition = Vector3.Lerp(this.vStartPosition, this.vFoodCollidePoint, t);
				this.objFoodPlayer.transform.localPosition = localPosition;
			}
			break;
		case TrainingAnimationClash.STATE.IDLE:
			if (elapsed > this.fIdleTime)
			{
				this.animationTime.Reset();
				this.eState = TrainingAnimationClash.STATE.CHARGE;
				// Charge points move the food back against vDirection and the base forward along
				// it, pulling the two apart before each clash.
				this.vFoodChargePoint = this.objFoodPlayer.transform.localPosition - this.vDirection * this.fChargeDistance;
				this.vBaseChargePoint = this.objBasePlayer.transform.localPosition + this.vDirection * this.fChargeDistance;
				this.vFoodShortChargePoint = this.objFoodPlayer.transform.localPosition - this.vDirection * this.fShortChargeDistance;
				this.vBaseShortChargePoint = this.objBasePlayer.transform.localPosition + this.vDirection * this.fShortChargeDistance;
				this.vFoodCollidePoint = this.objFoodPlayer.transform.localPosition;
			}
			break;
		case TrainingAnimationClash.STATE.CHARGE:
			// Until nClashTimes clashes are counted, each back-off uses the short distance and
			// time; after that, one full charge precedes the last collision.
			if (this.nClashCount < this.nClashTimes)
			{
				if (elapsed > this.fShortChargeTime)
				{
					this.objFoodPlayer.transform.localPosition = this.vFoodShortChargePoint;
					if (this.isBaseCharge)
					{
						this.objBasePlayer.transform.localPosition = this.vBaseShortChargePoint;
					}
					// With isClashOnly the driver reports and ends at the last back-off, so the
					// final collision and deflection never run.
					if (this.nClashCount + 1 >= this.nClashTimes && this.isClashOnly)
					{
						this.objReceiver.SendMessage("ClashAnimationFinish", base.gameObject.name, SendMessageOptions.DontRequireReceiver);
						base.Finish();
						this.DestroyThis(false);
						break;
					}
					this.animationTime.Reset();
					this.eState = TrainingAnimationClash.STATE.COLLIDE;
					this.vFoodCollidePoint = this.objFoodPlayer.transform.localPosition;
					this.vBaseCollidePoint = this.objBasePlayer.transform.localPosition;
				}
				else
				{
					float rate = Mathf.Sqrt(elapsed / this.fShortChargeTime);
					this.objFoodPlayer.transform.localPosition = Vector3.Lerp(this.vFoodCollidePoint, this.vFoodShortChargePoint, rate);
					if (this.isBaseCharge)
					{
						this.objBasePlayer.transform.localPosition = Vector3.Lerp(this.vBaseCollidePoint, this.vBaseShortChargePoint, rate);
					}
				}
			}
			else if (elapsed > this.fChargeTime)
			{
				this.objFoodPlayer.transform.localPosition = this.vFoodChargePoint;
				if (this.isBaseCharge)
				{
					this.objBasePlayer.transform.localPosition = this.vBaseChargePoint;
				}
				this.animationTime.Reset();
				this.eState = TrainingAnimationClash.STATE.COLLIDE;
				this.vFoodCollidePoint = this.objFoodPlayer.transform.localPosition;
				this.vBaseCollidePoint = this.objBasePlayer.transform.localPosition;
			}
			else
			{
				float rate = Mathf.Sqrt(elapsed / this.fChargeTime);
				this.objFoodPlayer.transform.localPosition = Vector3.Lerp(this.vFoodCollidePoint, this.vFoodChargePoint, rate);
				if (this.isBaseCharge)
				{
					this.objBasePlayer.transform.localPosition = Vector3.Lerp(this.vBaseCollidePoint, this.vBaseChargePoint, rate);
				}
			}
			break;
		case TrainingAnimationClash.STATE.COLLIDE:
		{
			// Both objects are pulled to the midpoint of their collide points over 0.05 s, and the
			// easing is clamped at 1. Contact is declared once the food is within an eighth of its
			// collider height of that midpoint.
			Vector3 center = (this.vFoodCollidePoint + this.vBaseCollidePoint) / 2f;
			Vector3 position = this.objFoodPlayer.transform.localPosition;
			center.z = position.z;
			float rate = Mathf.Sqrt(elapsed / 0.05f);
			if (rate > 1f)
			{
				rate = 1f;
			}
			this.objFoodPlayer.transform.localPosition = Vector3.Lerp(this.vFoodCollidePoint, new Vector3(center.x, center.y, this.objFoodPlayer.transform.localPosition.z), rate);
			if (this.isBaseCharge)
			{
				this.objBasePlayer.transform.localPosition = Vector3.Lerp(this.vBaseCollidePoint, new Vector3(center.x, center.y, this.objBasePlayer.transform.localPosition.z), rate);
			}
			if (Vector3.Distance(this.objFoodPlayer.transform.localPosition, center) <= this.fObjectSize / 8f)
			{
				this.OnCollide();
			}
			break;
		}
		case TrainingAnimationClash.STATE.DEFLECT:
			if (elapsed > this.fFlyoutTime)
			{
				this.objReceiver.SendMessage("ClashAnimationFinish", base.gameObject.name, SendMessageOptions.DontRequireReceiver);
				this.objFoodPlayer.SetActive(false);
				base.Finish();
				this.DestroyThis(false);
			}
			else
			{
				float rate = elapsed / this.fFlyoutTime;
				Vector3 flyPosition = Vector3.Lerp(this.vFoodCollidePoint, this.vEndPosition, rate);
				this.objFoodPlayer.transform.localPosition = flyPosition;
				if (this.isBigSuccess)
				{
					// A big success grows the food as it leaves, reaching three times its size at
					// the exit point.
					this.objFoodPlayer.transform.localScale = new Vector3(1f + 2f * rate, 1f + 2f * rate, 1f);
				}
				if (this.isFlipAway)
				{
					// Spins the food 20 degrees times game speed each frame, about an axis
					// perpendicular to both its position and z.
					Vector3 axis = Vector3.Cross(flyPosition, new Vector3(0f, 0f, 1f));
					this.objFoodPlayer.transform.Rotate(axis, 20f * GameMath.GetGameSpeed());
				}
			}
			break;
		}
	}

	public void LateUpdate()
	{
		base.LateUpdateBase();
		// During slow motion the view zooms in by 0.1 per frame until the size passes 4.8 × 0.7 =
		// 3.36; otherwise it steps back toward 4.8.
		if (GameMath.GetGameSpeed() == this.fSlowMoRate)
		{
			if (this.fCameraZoom > 4.8f * this.fSlowMoZoomRate)
			{
				this.fCameraZoom -= 0.1f;
			}
			this.mainCamera.orthographicSize = this.fCameraZoom;
		}
		else if (this.fCameraZoom < 4.8f)
		{
			this.fCameraZoom += 0.1f;
			this.mainCamera.orthographicSize = this.fCameraZoom;
		}
	}

	private void OnCollide()
	{
		// Both the distance check and the broadcast can fire in the same collision; only the first
		// is counted while the state is still COLLIDE.
		if (this.eState == TrainingAnimationClash.STATE.COLLIDE)
		{
			this.vFoodCollidePoint = this.objFoodPlayer.transform.localPosition;
			this.vBaseCollidePoint = this.objBasePlayer.transform.localPosition;
			float baseWidth = this.objBasePlayer.GetComponent<BoxCollider2D>().size.x;
			float foodWidth = this.objFoodPlayer.GetComponent<BoxCollider2D>().size.x;
			float ratio = baseWidth / (baseWidth + foodWidth);
			// ratio multiplies a unit vector, so the effect sits ratio units from the base toward
			// the food. With equal widths that is 0.5 units.
			Vector3 effectPos = this.vBaseCollidePoint + ratio * (this.vFoodCollidePoint - this.vBaseCollidePoint).normalized;
			effectPos = new Vector3(effectPos.x, effectPos.y, 1f);
			string effectName = "eff_p_0057";
			if (this.nClashCount >= this.nClashTimes)
			{
				effectName = "eff_p_0056";
				effectPos = new Vector3(effectPos.x, effectPos.y, 20f);
			}
			base.StartCoroutine(base.DispEffect(effectName, effectPos, base.gameObject, 0f, false, null, null));
			if (this.nClashCount < this.nClashTimes)
			{
				// The int Range gives -1 or 0, so the pitch is 0.9 or 1.0.
				SoundManager.Instance.PlaySE(SE_ID.SwordFight, 1f + (float)UnityEngine.Random.Range(-1, 1) * 0.1f, false, 0f);
				this.nClashCount++;
				this.eState = TrainingAnimationClash.STATE.CHARGE;
				// After each clash the charge points drift down: the short points drop by offset
				// plus 0.1 for the food and offset minus 0.1 for the base, and the full points
				// drop by offset.
				float offset = UnityEngine.Random.Range(0.1f, 0.2f);
				float foodShift = offset + 0.1f;
				float baseShift = offset - 0.1f;
				if (this.isClashOnly)
				{
					foodShift = 0.1f;
					baseShift = 0.05f;
				}
				Vector3 down = new Vector3(0f, -1f, 0f);
				this.vFoodShortChargePoint += down * foodShift;
				this.vBaseShortChargePoint += down * baseShift;
				this.vFoodChargePoint += down * offset;
				this.vBaseChargePoint += down * offset;
				// The back-off quickens with each clash. From the default 0.3 s, the ten short
				// charges take 0.3, 0.27, … 0.03 s.
				this.fShortChargeTime -= 0.03f;
			}
			else
			{
				if (this.isFinalHit)
				{
					SoundManager.Instance.PlaySE(SE_ID.BlowOff, 1f, false, 0f);
				}
				else
				{
					SoundManager.Instance.PlaySE(SE_ID.FlickOff, 1f, false, 0f);
				}
				this.eState = TrainingAnimationClash.STATE.DEFLECT;
				if (this.hasKnockBack)
				{
					// The base is pushed 0.5 units along the approach direction by the final hit.
					this.objBasePlayer.transform.localPosition += this.vDirection * 0.5f;
				}
			}
			this.animationTime.Reset();
			this.animationTime.UpdateTimeValid();
		}
	}

	private void OnCollision(Collider2D collider)
	{
		// Food is matched by object name, so each food needs a distinct name.
		if (collider.name == this.objFoodPlayer.name)
		{
			this.OnCollide();
		}
	}
}
