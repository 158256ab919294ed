/*
 * Shows the result of a class change by laying each changed part's new display over its old one.
 * OnStart finds paired "_Now" and "_New" child objects and writes the before values into the old
 * objects. It then swaps the job part. For HP, attack, speed and the three line actions, it swaps
 * only when the before and after values differ: it moves the new object onto the old one's
 * position, fills it with the after value, hides the old object and starts the new one's colour
 * blink. The before and after properties must be assigned before OnStart runs, because it reads
 * them there. OnUpdate waits out a start delay, then switches to END, where bEnd is set.
 */
using UnityEngine;

public class ClassChangeResultFrame : AnimationBase
{
	/// <summary>
	/// Each member's ordinal is the bAnimeParts slot that OnStart sets for that part, from 0 for
	/// the job to 6 for the back line; Num_AnimeParts equals 7, the array's length.
	/// </summary>
	public enum AnimeParts
	{
		AnimeParts_Job,
		AnimeParts_Hp,
		AnimeParts_Atk,
		AnimeParts_Spd,
		AnimeParts_Line0F,
		AnimeParts_Line1M,
		AnimeParts_Line2B,
		Num_AnimeParts
	}

	/// <summary>
	/// OnUpdate acts on START and END only, moving straight from START to END once the start delay
	/// has passed.
	/// </summary>
	public enum E_STATE
	{
		START,
		FLYOUT,
		FLYIN,
		IMPACT,
		END
	}

	/// <summary>
	/// Set by OnUpdate on the first update that finds the state at END, which is one update after
	/// the START-to-END switch.
	/// </summary>
	public bool bEnd;

	protected ClassChangeResultFrame.E_STATE eState;

	public PlayerData playerData
	{
		get;
		set;
	}

	public int nPassiveIndex
	{
		get;
		set;
	}

	public int nNewPassiveId
	{
		get;
		set;
	}

	/// <summary>
	/// Used as an index into ConstData.Instance.jobData, as is nAfterJob, so both must be valid
	/// indexes before OnStart runs.
	/// </summary>
	public int nBeforeJob
	{
		get;
		set;
	}

	public int nBeforeJobRank
	{
		get;
		set;
	}

	/// <summary>
	/// Each before value is compared with its after value in OnStart, and the part is swapped only
	/// when the two differ.
	/// </summary>
	public int nBeforeMaxHP
	{
		get;
		set;
	}

	public int nBeforeAttack
	{
		get;
		set;
	}

	public int nBeforeSpeed
	{
		get;
		set;
	}

	public int nAfterJob
	{
		get;
		set;
	}

	public int nAfterJobRank
	{
		get;
		set;
	}

	public int nAfterMaxHP
	{
		get;
		set;
	}

	public int nAfterAttack
	{
		get;
		set;
	}

	public int nAfterSpeed
	{
		get;
		set;
	}

	/// <summary>
	/// The _Now objects show the values before the change, and each one pairs with the _New object
	/// of the same part below.
	/// </summary>
	private GameObject objOldJob;

	private GameObject objOldMaxHP;

	private GameObject objOldAttack;

	private GameObject objOldSpeed;

	private GameObject objOldLine0F;

	private GameObject objOldLine1M;

	private GameObject objOldLine2B;

	private GameObject objNewJob;

	private GameObject objNewMaxHP;

	private GameObject objNewAttack;

	private GameObject objNewSpeed;

	private GameObject objNewLine0F;

	private GameObject objNewLine1M;

	private GameObject objNewLine2B;

	/// <summary>
	/// Counts the parts swapped in OnStart: at least 1 for the job, and up to 7 when every part
	/// changed.
	/// </summary>
	private int nAnimeNum;

	/// <summary>
	/// One flag per AnimeParts member, set for each part whose new object replaced the old one.
	/// </summary>
	private bool[] bAnimeParts = new bool[7];

	/// <summary>
	/// Elapsed-time threshold compared with UpdateBase's result while in START.
	/// </summary>
	protected float fStartDelay = 1f;

	protected float fFlyOutTime = 0.5f;

	protected float fFlyInTime = 0.3f;

	protected float fImpactTime = 0.1f;

	protected Vector3 vFlyoutScale = new Vector3(8f, 8f, 1f);

	protected Vector3 vImpactMove = new Vector3(0.3f, 0.3f, 0f);

	protected override void OnStart()
	{
		base.OnStart();
		this.objOldJob = base.gameObject.FindFromNameInChild("Job_Now", int.MaxValue);
		this.objOldMaxHP = base.gameObject.FindFromNameInChild("HP_Now", int.MaxValue);
		this.objOldAttack = base.gameObject.FindFromNameInChild("Atk_Now", int.MaxValue);
		this.objOldSpeed = base.gameObject.FindFromNameInChild("Spd_Now", int.MaxValue);
		this.objOldLine0F = base.gameObject.FindFromNameInChild("Line0F_Now", int.MaxValue);
		this.objOldLine1M = base.gameObject.FindFromNameInChild("Line1M_Now", int.MaxValue);
		this.objOldLine2B = base.gameObject.FindFromNameInChild("Line2B_Now", int.MaxValue);
		this.objNewJob = base.gameObject.FindFromNameInChild("Job_New", int.MaxValue);
		this.objNewMaxHP = base.gameObject.FindFromNameInChild("HP_New", int.MaxValue);
		this.objNewAttack = base.gameObject.FindFromNameInChild("Atk_New", int.MaxValue);
		this.objNewSpeed = base.gameObject.FindFromNameInChild("Spd_New", int.MaxValue);
		this.objNewLine0F = base.gameObject.FindFromNameInChild("Line0F_New", int.MaxValue);
		this.objNewLine1M = base.gameObject.FindFromNameInChild("Line1M_New", int.MaxValue);
		this.objNewLine2B = base.gameObject.FindFromNameInChild("Line2B_New", int.MaxValue);
		// The old objects are filled for every part, changed or not, so unchanged parts keep
		// showing their before values.
		this.objOldJob.FindFromNameInChild("Param_Job", int.MaxValue).ChangeText(ConstData.Instance.jobData[this.nBeforeJob].GetRankName(this.nBeforeJobRank));
		this.objOldMaxHP.FindFromNameInChild("Param_Hp", int.MaxValue).ChangeText(this.nBeforeMaxHP.ToString());
		this.objOldAttack.FindFromNameInChild("Param_Attack", int.MaxValue).ChangeText(this.nBeforeAttack.ToString());
		this.objOldSpeed.FindFromNameInChild("Param_Speed", int.MaxValue).ChangeText(this.nBeforeSpeed.ToString());
		this.objOldLine0F.FindFromNameInChild("Param_Line0F", int.MaxValue).ChangeText(ConstData.Instance.jobData[this.nBeforeJob].actionExplain(PlayerLine.Front));
		this.objOldLine1M.FindFromNameInChild("Param_Line1M", int.MaxValue).ChangeText(ConstData.Instance.jobData[this.nBeforeJob].actionExplain(PlayerLine.Middle));
		this.objOldLine2B.FindFromNameInChild("Param_Line2B", int.MaxValue).ChangeText(ConstData.Instance.jobData[this.nBeforeJob].actionExplain(PlayerLine.Back));
		// The job part is swapped without any comparison, so it is replaced even when nBeforeJob
		// equals nAfterJob.
		this.bAnimeParts[0] = true;
		// Copying the old object's local position lays the new object exactly over the one it
		// replaces.
		this.objNewJob.transform.localPosition = this.objOldJob.transform.localPosition;
		this.objNewJob.SetActive(true);
		int nIconID = ConstData.Instance.jobData[this.nAfterJob].nIconID;
		GameObject objIcon = this.objNewJob.FindFromNameInChild("Icon_Job", int.MaxValue);
		SpriteRenderer iconRenderer = objIcon.GetComponent<SpriteRenderer>();
		// An icon ID of zero or below clears the sprite instead of loading one.
		if (nIconID > 0)
		{
			iconRenderer.sprite = SpriteCorrecter.GetJobIcon(nIconID, false);
		}
		else
		{
			iconRenderer.sprite = null;
		}
		this.objNewJob.FindFromNameInChild("Param_Job", int.MaxValue).ChangeText(ConstData.Instance.jobData[this.nAfterJob].GetRankName(this.nAfterJobRank));
		this.objOldJob.SetActive(false);
		this.objNewJob.GetComponentInChildren<AnimationColorBlink>().Show(true);
		this.nAnimeNum++;
		// A stat is swapped only when its value changed; for example, 120 HP before and after
		// leaves the old HP object visible and nAnimeNum unchanged.
		if (this.nBeforeMaxHP != this.nAfterMaxHP)
		{
			this.bAnimeParts[1] = true;
			this.objNewMaxHP.transform.localPosition = this.objOldMaxHP.transform.localPosition;
			this.objNewMaxHP.SetActive(true);
			this.objNewMaxHP.FindFromNameInChild("Param_Hp", int.MaxValue).ChangeText(this.nAfterMaxHP.ToString());
			this.objOldMaxHP.SetActive(false);
			this.objNewMaxHP.GetComponentInChildren<AnimationColorBlink>().Show(true);
			this.nAnimeNum++;
		}
		if (this.nBeforeAttack != this.nAfterAttack)
		{
			this.bAnimeParts[2] = true;
			this.objNewAttack.transform.localPosition = this.objOldAttack.transform.localPosition;
			this.objNewAttack.SetActive(true);
			this.objNewAttack.FindFromNameInChild("Param_Attack", int.MaxValue).ChangeText(this.nAfterAttack.ToString());
			this.objOldAttack.SetActive(false);
			this.objNewAttack.GetComponentInChildren<AnimationColorBlink>().Show(true);
			this.nAnimeNum++;
		}
		if (this.nBeforeSpeed != this.nAfterSpeed)
		{
			this.bAnimeParts[3] = true;
			this.objNewSpeed.transform.localPosition = this.objOldSpeed.transform.localPosition;
			this.objNewSpeed.SetActive(true);
			this.objNewSpeed.FindFromNameInChild("Param_Speed", int.MaxValue).ChangeText(this.nAfterSpeed.ToString());
			this.objOldSpeed.SetActive(false);
			this.objNewSpeed.GetComponentInChildren<AnimationColorBlink>().Show(true);
			this.nAnimeNum++;
		}
		// The action slots are read in reverse order: actionID[2] decides the front line,
		// actionID[1] the middle line and actionID[0] the back line, matching the PlayerLine
		// passed to actionExplain in each block.
		if (ConstData.Instance.jobData[this.nBeforeJob].actionID[2] != ConstData.Instance.jobData[this.nAfterJob].actionID[2])
		{
			this.bAnimeParts[4] = true;
			this.objNewLine0F.transform.localPosition = this.objOldLine0F.transform.localPosition;
			this.objNewLine0F.SetActive(true);
			this.objNewLine0F.FindFromNameInChild("Param_Line0F", int.MaxValue).ChangeText(ConstData.Instance.jobData[this.nAfterJob].actionExplain(PlayerLine.Front));
			this.objOldLine0F.SetActive(false);
			this.objNewLine0F.GetComponentInChildren<AnimationColorBlink>().Show(true);
			this.nAnimeNum++;
		}
		if (ConstData.Instance.jobData[this.nBeforeJob].actionID[1] != ConstData.Instance.jobData[this.nAfterJob].actionID[1])
		{
			this.bAnimeParts[5] = true;
			this.objNewLine1M.transform.localPosition = this.objOldLine1M.transform.localPosition;
			this.objNewLine1M.SetActive(true);
			this.objNewLine1M.FindFromNameInChild("Param_Line1M", int.MaxValue).ChangeText(ConstData.Instance.jobData[this.nAfterJob].actionExplain(PlayerLine.Middle));
			this.objOldLine1M.SetActive(false);
			this.objNewLine1M.GetComponentInChildren<AnimationColorBlink>().Show(true);
			this.nAnimeNum++;
		}
		if (ConstData.Instance.jobData[this.nBeforeJob].actionID[0] != ConstData.Instance.jobData[this.nAfterJob].actionID[0])
		{
			this.bAnimeParts[6] = true;
			this.objNewLine2B.transform.localPosition = this.objOldLine2B.transform.localPosition;
			this.objNewLine2B.SetActive(true);
			this.objNewLine2B.FindFromNameInChild("Param_Line2B", int.MaxValue).ChangeText(ConstData.Instance.jobData[this.nAfterJob].actionExplain(PlayerLine.Back));
			this.objOldLine2B.SetActive(false);
			this.objNewLine2B.GetComponentInChildren<AnimationColorBlink>().Show(true);
			this.nAnimeNum++;
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		// UpdateBase is called on every update, whatever the state, but its result is used only
		// while in START.
		float fTime = this.UpdateBase();
		ClassChangeResultFrame.E_STATE e_STATE = this.eState;
		if (e_STATE != ClassChangeResultFrame.E_STATE.START)
		{
			if (e_STATE == ClassChangeResultFrame.E_STATE.END)
			{
				this.bEnd = true;
			}
		}
		else if (fTime > this.fStartDelay)
		{
			this.animationTime.Reset();
			this.eState = ClassChangeResultFrame.E_STATE.END;
		}
	}
}
