/*
 * Fills a job detail window for one player when it starts. It looks up the job entry by the
 * player's job index, shows the job's icon or clears it, writes the rank name and the three
 * per-line action names into named child text objects, and then opens the window container.
 * playerData must be assigned before OnStart runs. The "Back" button exits, and OnExit closes the
 * same container that OnStart opened.
 */
using UnityEngine;

public class JobDetail : KTUIWindowBase
{
	public GameObject messageReciever;
	public GameObject objParamLine1M;
	public GameObject objParamLine2B;
	public GameObject objParamLine0F;

	public GameObject objIconJob;
	public GameObject objNameJob;

	public GameObject objWindowParent;

	/// <summary>
	/// Must be set by the creator before OnStart, because every lookup in OnStart reads
	/// playerData.playerData without a null check.
	/// </summary>
	public BattlePlayerData	playerData{get; set;}

	protected override void OnStart()
	{
		base.OnStart ();
		// The icon ID comes from jobData indexed by nJob. An ID of zero or less means the job has
		// no icon, and the sprite is cleared instead.
		int no = ConstData.Instance.jobData [this.playerData.playerData.nJob].nIconID;
		this.gameObject.FindFromNameInChildWithCache ("Icon_Job", ref objIconJob);
		SpriteRenderer sr = objIconJob.GetComponent<SpriteRenderer> ();
		if (no > 0) {
			sr.sprite = SpriteCorrecter.GetJobIcon (no);
		} else {
			sr.sprite = null;
		}

		// The rank name depends on both the job index and nJobRank, so the same job shows
		// different names at different ranks.
		this.SetParam ("Name_Job", ConstData.Instance.jobData [this.playerData.playerData.nJob].GetRankName(this.playerData.playerData.nJobRank), ref objNameJob);//Name_Job TEXT
		this.SetParam ("Param_Line0F", this.playerData.playerData.job.actionName(PlayerLine.Front), ref objParamLine0F);//Param_Line0F TEXT
		this.SetParam ("Param_Line1M", this.playerData.playerData.job.actionName(PlayerLine.Middle), ref objParamLine1M);//Param_Line1M TEXT
		this.SetParam ("Param_Line2B", this.playerData.playerData.job.actionName(PlayerLine.Back), ref objParamLine2B);//Param_Line2B TEXT

		this.gameObject.FindFromNameInChildWithCache ("WindowParent", ref objWindowParent);
		objWindowParent.Open ();
	}

	public void OnPushButton(string name)
	{
		switch (name) 
		{
		case "Back"://閉じる
			{
				this.Exit ();
			}
			break;
		}
	}

	/// <summary>
	/// Resolves the named child through the ref cache field, then writes the value as text. The
	/// string overload below does the same without the number conversion.
	/// </summary>
	private void SetParam(string name,int nValue,ref GameObject cache)
	{
		GameObject obj = this.gameObject.FindFromNameInChildWithCache (name,ref cache);
		obj.ChangeText(nValue.ToString());
	}

	private void SetParam(string name,string value,ref GameObject cache)
	{
		GameObject obj = this.gameObject.FindFromNameInChildWithCache (name,ref cache);
		obj.ChangeText(value);
	}

	protected override void OnExit()
	{
		// Resolves the container through the same cache field that OnStart used, so the window
		// that closes is the one that was opened.
		this.gameObject.FindFromNameInChildWithCache ("WindowParent", ref objWindowParent);
		this.gameObject.CloseDirect (objWindowParent);
	}
}
