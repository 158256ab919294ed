/*
 * Stages a training hit sequence: food characters fly in one by one at a target, bounce off, and
 * then one large food clashes with the target repeatedly before a final hit. CreateAnimation
 * places the target and food and gives each food a TrainingAnimationClash driver. Each driver
 * calls ClashAnimationFinish when it is done; once every fly-in has reported, a delayed finisher
 * clash is started. That finisher's report ends the whole animation. Trigger hits on this object
 * are rebroadcast as "OnCollision" so the drivers on child objects can react.
 */
using System.Collections;
using UnityEngine;

public class TrainingAnimation : AnimationBase
{
	public Camera sceneCamera;

	/// <summary>
	/// Face data for the target; OnAwake sets it up with id 1.
	/// </summary>
	public PlayerData targetPlayer;

	/// <summary>
	/// Ten slots. Slot 0 feeds the big food, and each non-null slot from 1 up becomes one fly-in
	/// food.
	/// </summary>
	public PlayerData[] foodPlayer;

	public bool isBigSuccess;

	public GameObject objTarget;

	/// <summary>
	/// Edge the next fly-in comes from, cycling 0..3: 0 left, 1 top, 2 bottom, 3 right.
	/// </summary>
	protected int nDirection;

	protected int nColliderFinishCount;

	/// <summary>
	/// Number of fly-ins created, compared against nColliderFinishCount to decide when the finisher
	/// may start.
	/// </summary>
	protected int nFlyinCount;

	public GameObject objTargetFace;

	public GameObject objBigFood;

	public GameObject objFood;

	protected GameObject[] food = new GameObject[10];

	protected override void OnAwake()
	{
		base.OnAwake();
		// OnAwake fills slots 0 to 5 with this same target data and leaves slots 6 to 9 null, so
		// five fly-ins are built by default.
		this.targetPlayer = new PlayerData
		{
			id = 1
		};
		this.foodPlayer = new PlayerData[10];
		for (int i = 0; i < 6; i++)
		{
			this.foodPlayer[i] = this.targetPlayer;
		}
		if (this.objTarget == null)
		{
			this.objTarget = base.gameObject.FindFromNameInChild("Target", int.MaxValue);
		}
		this.objTarget.GetComponent<TrainingTarget>().vDefaultPos = this.objTarget.transform.localPosition;
		// The added Rigidbody2D has zero gravity so the target does not fall, while it can still
		// take part in the 2D trigger events handled below.
		Rigidbody2D rigidbody2D = this.objTarget.AddComponent<Rigidbody2D>();
		rigidbody2D.gravityScale = 0f;
	}

	protected override void OnStart()
	{
		base.OnStart();
	}

	public void CreateAnimation()
	{
		base.gameObject.FindFromNameInChildWithCache("TargetFace", ref this.objTargetFace, int.MaxValue).GetComponent<PlayerFace>().playerData = this.targetPlayer;
		GameObject bigFood = base.gameObject.FindFromNameInChildWithCache("BigFood", ref this.objBigFood, int.MaxValue);
		bigFood.GetComponentInChildren<PlayerFace>().playerData = this.foodPlayer[0];
		// When only one food is counted, the finisher is started at once instead of waiting for
		// fly-ins to report.
		if (OtherExtension.ValidCount(this.foodPlayer) == 1)
		{
			this.CreateClashAnimation();
		}
		for (int i = 1; i < this.foodPlayer.Length; i++)
		{
			if (this.foodPlayer[i] != null)
			{
				// Each fly-in is a copy of the "Food" template, parented under this object beside
				// an empty "Flyin_i" holder that carries its driver; the holder's name is what
				// ClashAnimationFinish matches on.
				this.food[i] = UnityEngine.Object.Instantiate<GameObject>(base.gameObject.FindFromNameInChildWithCache("Food", ref this.objFood, int.MaxValue));
				this.food[i].name = "Food" + i;
				this.food[i].GetComponentInChildren<PlayerFace>().playerData = this.foodPlayer[i];
				GameObject flyinObject = new GameObject("Flyin_" + i);
				flyinObject.transform.parent = base.gameObject.transform;
				this.food[i].transform.parent = base.gameObject.transform;
				float x = 0f;
				float y = 0f;
				int direction = this.nDirection;
				if (direction != 0)
				{
					if (direction != 1)
					{
						if (direction != 2)
						{
							if (direction == 3)
							{
								x = 5f;
								// Random.Range with ints excludes the maximum, so y is a whole
								// number from -5 to 4 (and x below from -3 to 2).
								y = (float)UnityEngine.Random.Range(-5, 5);
							}
						}
						else
						{
							y = -8f;
							x = (float)UnityEngine.Random.Range(-3, 3);
						}
					}
					else
					{
						y = 8f;
						x = (float)UnityEngine.Random.Range(-3, 3);
					}
				}
				else
				{
					x = -5f;
					y = (float)UnityEngine.Random.Range(-5, 5);
				}
				// Later foods get a smaller speed rate but a later start. For i = 1 the rate is
				// 5/6, the delay 1.0 s and the fly-in 0.67 s; for i = 5 the rate is 0.5, the delay
				// 3.0 s and the fly-in 0.4 s.
				float speedRate = 5f / (5f + i);
				TrainingAnimationClash trainingAnimationClash = flyinObject.AddComponent<TrainingAnimationClash>();
				trainingAnimationClash.objFoodPlayer = this.food[i];
				trainingAnimationClash.objBasePlayer = base.gameObject.FindFromNameInChildWithCache("Target", ref this.objTarget, int.MaxValue);
				trainingAnimationClash.objReceiver = base.gameObject;
				trainingAnimationClash.fStartDelay = 1.2f * (float)i * speedRate;
				// Adding i to z gives each food its own depth.
				trainingAnimationClash.vStartPosition = new Vector3(x, y, this.food[i].transform.localPosition.z + (float)i);
				// The exit point mirrors the entry across one axis: top and bottom entries flip x,
				// while left and right entries flip y.
				float endX = (this.nDirection == 1 || this.nDirection == 2) ? (-x) : x;
				float endY = (this.nDirection == 0 || this.nDirection == 3) ? (-y) : y;
				trainingAnimationClash.vEndPosition = new Vector3(endX, endY, this.food[i].transform.localPosition.z + (float)i);
				// Unit vector from the entry point toward the origin, used by the driver to place
				// the collide and charge points.
				trainingAnimationClash.vDirection = (new Vector3(0f, 0f) - new Vector3(x, y)).normalized;
				// Zero clash times with a COLLIDE start state means the first contact goes
				// straight to the deflect, so each fly-in is a single bounce.
				trainingAnimationClash.nClashTimes = 0;
				trainingAnimationClash.mainCamera = this.sceneCamera;
				trainingAnimationClash.fChargeTime = 0f;
				trainingAnimationClash.fIdleTime = 0f;
				trainingAnimationClash.eStartState = TrainingAnimationClash.STATE.COLLIDE;
				trainingAnimationClash.fFlyinTime = 0.8f * speedRate;
				trainingAnimationClash.fFlyoutTime = 0.3f * speedRate;
				trainingAnimationClash.isFlipAway = true;
				trainingAnimationClash.isBaseCharge = false;
				trainingAnimationClash.fTargetDistance = UnityEngine.Random.Range(2.5f, 3f);
				this.nDirection++;
				if (this.nDirection > 3)
				{
					this.nDirection = 0;
				}
				this.nFlyinCount++;
			}
		}
	}

	public void CreateClashAnimation()
	{
		GameObject finisher = new GameObject("finisher");
		finisher.transform.parent = base.gameObject.transform;
		GameObject bigFood = base.gameObject.FindFromNameInChildWithCache("BigFood", ref this.objBigFood, int.MaxValue);
		TrainingAnimationClash trainingAnimationClash = finisher.AddComponent<TrainingAnimationClash>();
		trainingAnimationClash.objFoodPlayer = bigFood;
		trainingAnimationClash.objBasePlayer = base.gameObject.FindFromNameInChildWithCache("Target", ref this.objTarget, int.MaxValue);
		trainingAnimationClash.objReceiver = base.gameObject;
		trainingAnimationClash.mainCamera = this.sceneCamera;
		// The big food enters from (0, 8) straight down and flies back out to that same point. It
		// clashes 10 times, and since eStartState is left at its default it begins in FLYIN.
		trainingAnimationClash.vStartPosition = new Vector3(0f, 8f, bigFood.transform.localPosition.z);
		trainingAnimationClash.vEndPosition = trainingAnimationClash.vStartPosition;
		trainingAnimationClash.vDirection = new Vector3(0f, -1f);
		trainingAnimationClash.fFlyinTime = 0.5f;
		trainingAnimationClash.fIdleTime = 0.2f;
		trainingAnimationClash.nClashTimes = 10;
		trainingAnimationClash.fFlyoutTime = 0.5f;
		trainingAnimationClash.isBigSuccess = this.isBigSuccess;
		trainingAnimationClash.isFlipAway = true;
		trainingAnimationClash.isFinalHit = true;
	}

	public void FlyinAnimationFinish(string name)
	{
	}

	/// <summary>
	/// Drivers report with their own object name. "Flyin_" holders are counted, and the finisher
	/// starts 0.5 s after the last one reports. "finisher" ends this animation.
	/// </summary>
	public void ClashAnimationFinish(string name)
	{
		if (name.Contains("Flyin"))
		{
			this.nColliderFinishCount++;
			if (this.nFlyinCount == this.nColliderFinishCount)
			{
				base.StartCoroutine(this.DelayStartClash(0.5f));
			}
		}
		if (name == "finisher")
		{
			base.Finish();
			base.DestroyThisScript();
		}
	}

	public void EndAnimation()
	{
		// Every child except "Target" is destroyed; Unity defers Object.Destroy to the end of the
		// frame, so the loop over the children is not disturbed.
		foreach (Transform child in base.gameObject.transform)
		{
			GameObject childObject = child.gameObject;
			if (childObject.name != "Target")
			{
				UnityEngine.Object.Destroy(childObject);
			}
		}
		// Re-centres the target but keeps its depth.
		this.objTarget.transform.localPosition = new Vector3(0f, 0f, this.objTarget.transform.localPosition.z);
		base.Finish();
		base.DestroyThisScript();
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		// Sends the contact to this object and all its children, where each driver compares the
		// collider name with its own food.
		base.gameObject.BroadcastMessage("OnCollision", collider);
	}

	public IEnumerator DelayStartClash(float fSec)
	{
		yield return base.StartCoroutine(GameFuncs.WaitForSeconds(fSec));
		this.CreateClashAnimation();
		yield break;
	}
}
