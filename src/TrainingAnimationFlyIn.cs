/*
 * Moves a food character in a straight line at a base character from one of four screen edges,
 * knocks the base back on contact, and sends the food on to a mirrored exit point. OnStart picks
 * the entry and exit points, and OnUpdate runs the FLYIN, COLLIDE and DEFLECT states in turn.
 * Contact comes from a broadcast "OnCollision" or from the fly-in time running out. When done it
 * sends "FlyinAnimationFinish" with its object name to objReceiver and hides the food.
 */
using UnityEngine;

public class TrainingAnimationFlyin : AnimationBase
{
	public enum DIRECTION
	{
		UP,
		RIGHT,
		DOWN,
		LEFT
	}

	public enum STATE
	{
		FLYIN,
		COLLIDE,
		DEFLECT
	}

	public GameObject objBasePlayer;

	public GameObject objFoodPlayer;

	public GameObject objReceiver;

	/// <summary>
	/// Cast to DIRECTION, so 0 is UP, 1 RIGHT, 2 DOWN and 3 LEFT.
	/// </summary>
	public int nDirection;

	public float fStartDelay;

	protected TrainingAnimationFlyin.STATE eState;

	protected float fFlyinTime = 0.5f;

	protected float fFlyoutTime = 0.2f;

	protected Vector3 vFrom = default(Vector3);

	protected Vector3 vTo = default(Vector3);

	protected Vector3 vTarget = default(Vector3);

	protected Vector3 vCollidePoint = default(Vector3);

	/// <summary>
	/// Holds the food's last interpolated position during FLYIN, not a velocity; COLLIDE uses it
	/// for the knock-back.
	/// </summary>
	protected Vector3 vMomentum = default(Vector3);

	protected override void OnStart()
	{
		base.OnStart();
		this.vTarget = new Vector3(this.objBasePlayer.transform.localPosition.x, this.objBasePlayer.transform.localPosition.y, this.objFoodPlayer.transform.localPosition.z);
		TrainingAnimationFlyin.DIRECTION direction = (TrainingAnimationFlyin.DIRECTION)this.nDirection;
		float x = 0f;
		float y = 0f;
		switch (direction)
		{
		case TrainingAnimationFlyin.DIRECTION.UP:
			y = 8f;
			// Random.Range with ints excludes the maximum, so the offset is a whole number from -3
			// to 2 (or -5 to 4 for the side entries).
			x = (float)UnityEngine.Random.Range(-3, 3);
			break;
		case TrainingAnimationFlyin.DIRECTION.DOWN:
			y = -8f;
			x = (float)UnityEngine.Random.Range(-3, 3);
			break;
		case TrainingAnimationFlyin.DIRECTION.LEFT:
			x = -5f;
			y = (float)UnityEngine.Random.Range(-5, 5);
			break;
		case TrainingAnimationFlyin.DIRECTION.RIGHT:
			x = 5f;
			y = (float)UnityEngine.Random.Range(-5, 5);
			break;
		}
		this.objFoodPlayer.transform.localPosition = new Vector3(x, y, this.objFoodPlayer.transform.localPosition.z);
		this.vFrom = this.objFoodPlayer.transform.localPosition;
		// Top and bottom entries exit at the mirrored x on the same side; side entries exit at the
		// mirrored y.
		if (direction == TrainingAnimationFlyin.DIRECTION.UP || direction == TrainingAnimationFlyin.DIRECTION.DOWN)
		{
			this.vTo = new Vector3(-x, y, this.objFoodPlayer.transform.localPosition.z);
		}
		else
		{
			this.vTo = new Vector3(x, -y, this.objFoodPlayer.transform.localPosition.z);
		}
		this.objFoodPlayer.SetActive(true);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		if (this.fStartDelay > 0f)
		{
			this.fStartDelay -= GameMath.DeltaTime();
			if (this.fStartDelay < 0f)
			{
				this.animationTime.Reset();
			}
			return;
		}
		float elapsed = base.UpdateBase();
		TrainingAnimationFlyin.STATE state = this.eState;
		if (state != TrainingAnimationFlyin.STATE.FLYIN)
		{
			if (state != TrainingAnimationFlyin.STATE.COLLIDE)
			{
				if (state == TrainingAnimationFlyin.STATE.DEFLECT)
				{
					if (elapsed > this.fFlyoutTime)
					{
						this.objReceiver.SendMessage("FlyinAnimationFinish", base.gameObject.name, SendMessageOptions.DontRequireReceiver);
						this.objFoodPlayer.SetActive(false);
						this.DestroyThis(false);
					}
					else
					{
						float t = elapsed / this.fFlyoutTime;
						Vector3 localPosition = Vector3.Lerp(this.vCollidePoint, this.vTo, t);
						this.objFoodPlayer.transform.localPosition = localPosition;
					}
				}
			}
			else
			{
				this.eState = TrainingAnimationFlyin.STATE.DEFLECT;
				this.vCollidePoint = this.objFoodPlayer.transform.localPosition;
				// The base is moved by minus a quarter of the food's last position; a food at (1,
				// 2) moves the base by (-0.25, -0.5).
				this.objBasePlayer.transform.localPosition -= new Vector3(this.vMomentum.x / 4f, this.vMomentum.y / 4f, 0f);
			}
		}
		else if (elapsed > this.fFlyinTime)
		{
			this.eState = TrainingAnimationFlyin.STATE.COLLIDE;
		}
		else
		{
			float t2 = elapsed / this.fFlyinTime;
			this.vMomentum = Vector3.Lerp(this.vFrom, this.vTarget, t2);
			this.objFoodPlayer.transform.localPosition = this.vMomentum;
		}
	}

	private void OnCollision(Collider2D collider)
	{
		// Only a contact during FLYIN counts, and it resets the timer so the deflect stage starts
		// timing from zero.
		if (collider.name == this.objFoodPlayer.name && this.eState == TrainingAnimationFlyin.STATE.FLYIN)
		{
			this.eState = TrainingAnimationFlyin.STATE.COLLIDE;
			this.animationTime.Reset();
		}
	}
}
