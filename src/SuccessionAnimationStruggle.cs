/*
 * Stages a repeated clash between objBasePlayer and objFoodPlayer: both pull back, rush past each
 * other and are knocked apart with an effect and sound, then drift back while the base player
 * rocks to a stop. OnStart fixes the start, charge and direction vectors. OnUpdate steps eState
 * through CHARGE, COLLIDE, KNOCKBACK and RECOVER, and OnCollide starts the knockback and counts
 * the clash. LoopFinish repeats the cycle with shorter times until nClashTimes clashes have
 * happened, then notifies objReceiver and destroys itself.
 */
using UnityEngine;

/// <summary>
/// 継承(引き継ぎ)演出
/// </summary>
public class SuccessionAnimationStruggle : AnimationBase
{
	public GameObject objBasePlayer;
	public GameObject objFoodPlayer;
	public GameObject objReceiver;
	public Camera mainCamera;

	// 動き、座標
	public float fChargeDistance = 1.0f;
	public float fFoodKnockBackDistance = 2.0f;
	public float fBaseKnockBackDistance = 4.0f;
	public int nClashTimes = 6;

	// アニメ時間
	public float fChargeTime = 1.0f;
	public float fKnockBackTime = 0.2f;
	public float fRecoverTime = 1.0f;

	public float fStruggleAngle = 45.0f;
	public float fStruggleSpeed = 3.0f;

	public Vector3[] vKnockOutTargets;

	protected STATE eState;
	protected Vector3 vFoodStartPoint = new Vector3();
	protected Vector3 vFoodCollidePoint = new Vector3();
	protected Vector3 vFoodChargePoint = new Vector3();
	protected Vector3 vFoodKnockBackPoint = new Vector3();
	protected Vector3 vBaseChargePoint = new Vector3();
	protected Vector3 vBaseStartPoint = new Vector3();
	protected Vector3 vBaseCollidePoint = new Vector3();
	protected Vector3 vBaseKnockBackPoint = new Vector3();

	protected Vector3 vBaseDirection;
	protected Vector3 vFoodDirection;
	
	protected int nClashCount;

	public float fStartDelay;
	public STATE eStartState;

	/// <summary>
	/// Direction and current limits of the rocking in RECOVER; the limits are reloaded from
	/// fStruggleAngle and fStruggleSpeed each time RECOVER begins.
	/// </summary>
	private int rotationDirection = 1;
	private float fDiminishingAngle = 60.0f;
	private float fDiminishingStruggleSpeed = 3.0f;


	//-----------------------------------------------
	public enum STATE
	{
		CHARGE,
		COLLIDE,
		KNOCKBACK,
		RECOVER,
	}

	//-----------------------------------------------
	protected override void OnStart()
	{
		base.OnStart();

		eState = eStartState;
		vBaseStartPoint = objBasePlayer.transform.localPosition;
		vFoodStartPoint = objFoodPlayer.transform.localPosition;
		vBaseCollidePoint = vBaseStartPoint;
		vFoodCollidePoint = vFoodStartPoint;

		vBaseDirection = (vFoodStartPoint - vBaseStartPoint).normalized;
		vFoodDirection = (vBaseStartPoint - vFoodStartPoint).normalized;
		// Charge points lie fChargeDistance behind each start point, away from the opponent: base
		// at (0,0) and food at (4,0) give charge points (-1,0) and (5,0).
		vBaseChargePoint = vBaseStartPoint - vBaseDirection * fChargeDistance;
		vFoodChargePoint = vFoodStartPoint - vFoodDirection * fChargeDistance;

		objFoodPlayer.SetActive(true);
		objBasePlayer.SetActive(true);
	}

	//-----------------------------------------------
	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (fStartDelay > 0.0f)
		{
			fStartDelay -= GameMath.DeltaTime();

			if (fStartDelay < 0.0f)
				animationTime.Reset();

			return;
		}

		float fTimePassed = UpdateBase();

		switch (eState)
		{
		case STATE.CHARGE:
			if (fTimePassed > fChargeTime)
			{
				animationTime.Reset();
				eState = STATE.COLLIDE;
			}
			else
			{
				float fRatio = Mathf.Sqrt(fTimePassed / fChargeTime);
				objFoodPlayer.transform.localPosition = Vector3.Lerp(vFoodStartPoint, vFoodChargePoint, fRatio);
				objBasePlayer.transform.localPosition = Vector3.Lerp(vBaseStartPoint, vBaseChargePoint, fRatio);
			}
			break;

		case STATE.COLLIDE:
			{
				// The rush lasts a fixed 0.2 of animation time. Each player heads for the other's
				// charge point but keeps its own z, and Vector3.Lerp clamps the ratio so both stop
				// there.
				float fRatio = fTimePassed / 0.2f;

				objFoodPlayer.transform.localPosition = Vector3.Lerp(vFoodChargePoint, new Vector3(vBaseChargePoint.x, vBaseChargePoint.y, objFoodPlayer.transform.localPosition.z), fRatio);
				objBasePlayer.transform.localPosition = Vector3.Lerp(vBaseChargePoint, new Vector3(vFoodChargePoint.x, vFoodChargePoint.y, objBasePlayer.transform.localPosition.z), fRatio);

				// The clash fires once the base has passed the food along vFoodDirection: in the
				// example, base at x 3 and food at x 1 give a dot product of -2.
				if (Vector3.Dot(objBasePlayer.transform.localPosition - objFoodPlayer.transform.localPosition, vFoodDirection) < 0.0f)
					OnCollide();
			}
			break;

		case STATE.KNOCKBACK:
			if (fTimePassed > fKnockBackTime)
			{
				animationTime.Reset();
				eState = STATE.RECOVER;
				fDiminishingAngle = fStruggleAngle;
				fDiminishingStruggleSpeed = fStruggleSpeed;
				objBasePlayer.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			}
			else
			{
				float fRatioLogarithm = Mathf.Sqrt(fTimePassed / fKnockBackTime);
				objBasePlayer.transform.localPosition = Vector3.Lerp(vBaseCollidePoint, vBaseKnockBackPoint, fRatioLogarithm);
				objFoodPlayer.transform.localPosition = Vector3.Lerp(vFoodCollidePoint, vFoodKnockBackPoint, fRatioLogarithm);
				objBasePlayer.transform.Rotate(new Vector3(0.0f, 0.0f, 1.0f), 30.0f * GameMath.GetGameSpeed());
			}
			break;

		case STATE.RECOVER:
			if (fTimePassed > fRecoverTime)
			{
				objBasePlayer.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
				LoopFinish();
			}
			else
			{
				float fRatioLogarithm = Mathf.Sqrt(fTimePassed / fRecoverTime);
				objBasePlayer.transform.localPosition = Vector3.Lerp(vBaseKnockBackPoint, vBaseStartPoint, fRatioLogarithm);
				objFoodPlayer.transform.localPosition = Vector3.Lerp(vFoodKnockBackPoint, vFoodStartPoint, fRatioLogarithm);

				// Euler z comes back in the range 0 to 360, so it is mapped to -180 to 180 for
				// comparison with the symmetric limit.
				float angleDeg = objBasePlayer.transform.localEulerAngles.z;

				if (angleDeg > 180.0f)
					angleDeg -= 360.0f;

				// Each turn at the limit narrows the swing by 4 degrees and slows it by 0.1, so 45
				// and 3 become 41 and 2.9 after the first turn; both stop shrinking at zero.
				if (rotationDirection > 0 && angleDeg > fDiminishingAngle)
				{
					rotationDirection = -1;
					fDiminishingAngle -= 4.0f;
					fDiminishingStruggleSpeed -= 0.1f;
				}
				if (rotationDirection < 0 && angleDeg < -fDiminishingAngle)
				{
					rotationDirection = 1;
					fDiminishingAngle -= 4.0f;
					fDiminishingStruggleSpeed -= 0.1f;
				}

				if (fDiminishingAngle <= 0.0f)
					fDiminishingAngle = 0.0f;

				if (fDiminishingStruggleSpeed <= 0.0f)
					fDiminishingStruggleSpeed = 0.0f;
				objBasePlayer.transform.Rotate(new Vector3(0.0f, 0.0f, 1.0f), rotationDirection * fDiminishingStruggleSpeed * GameMath.GetGameSpeed());
			}
			break;
		}
	}

	//-----------------------------------------------
	private void LoopFinish()
	{
		// nClashCount is raised in OnCollide, so with nClashTimes 6 the cycle ends after the sixth
		// clash.
		if (nClashCount >= nClashTimes)
		{
			objReceiver.SendMessage("OnStruggleFinish", SendMessageOptions.DontRequireReceiver);
			Finish();
			DestroyThis();
		}
		else
		{
			objReceiver.SendMessage("OnFastClashFinish", SendMessageOptions.DontRequireReceiver);
			eState = STATE.CHARGE;
			// Each repeat shortens the phases; with the defaults, after five repeats charge and
			// recover take 0.75 and knockback 0.15.
			fChargeTime -= 0.05f;
			fKnockBackTime -= 0.01f;
			fRecoverTime -= 0.05f;
			animationTime.Reset();
			animationTime.UpdateTimeValid();
		}
	}

	//-----------------------------------------------
	private void OnCollide()
	{
		// Both the position test in OnUpdate and OnCollision can call this, and the state check
		// counts only the first call of each rush.
		if (eState == STATE.COLLIDE)
		{
			eState = STATE.KNOCKBACK;

			vFoodCollidePoint = objFoodPlayer.transform.localPosition;
			vBaseCollidePoint = objBasePlayer.transform.localPosition;

			float fFoodBoxSizeX = objBasePlayer.GetComponent<BoxCollider2D>().size.x;
			float fBaseBoxSizeX = objFoodPlayer.GetComponent<BoxCollider2D>().size.x;
			float fRatio = fFoodBoxSizeX / (fFoodBoxSizeX + fBaseBoxSizeX);

			// The effect is placed fRatio units from the base player toward the food player, not a
			// fraction of the gap between them. Two colliders of equal width put it 0.5 units
			// away, at z 1.
			Vector3 vEffectPoint = vBaseCollidePoint + fRatio * (vFoodCollidePoint - vBaseCollidePoint).normalized;
			vEffectPoint = new Vector3(vEffectPoint.x, vEffectPoint.y, 1.0f);

			string sEffectName = "eff_p_0057";

			StartCoroutine(DispEffect(sEffectName, vEffectPoint, gameObject, 0.0f));
			SoundManager.Instance.PlaySE(SE_ID.SwordFight, 1.0f + Random.Range(-0.02f, 0.02f));

			// Per-clash knockback targets are used in order while they last; after that the base
			// is pushed back along its own direction.
			if (vKnockOutTargets != null && nClashCount < vKnockOutTargets.Length)
				vBaseKnockBackPoint = vKnockOutTargets[nClashCount];
			else
				vBaseKnockBackPoint = vBaseCollidePoint - vBaseDirection * fBaseKnockBackDistance;

			vFoodKnockBackPoint = vFoodCollidePoint - vFoodDirection * fFoodKnockBackDistance;

			float fMoveForward = 0.3f;
			float fMoveForward2 = 0.2f;

			// All four points move toward the base side along vFoodDirection, the food by 0.3 and
			// the base by 0.2, so each clash shrinks the gap by 0.1 and shifts the fight.
			vFoodStartPoint += vFoodDirection * fMoveForward;
			vBaseStartPoint += vFoodDirection * fMoveForward2;
			vFoodChargePoint += vFoodDirection * fMoveForward;
			vBaseChargePoint += vFoodDirection * fMoveForward2;

			animationTime.Reset();
			animationTime.UpdateTimeValid();
			nClashCount++;
		}
	}

	//-----------------------------------------------
	private void OnCollision(Collider2D collider)
	{
		if (collider.name == objFoodPlayer.name)
			OnCollide();
	}
}
