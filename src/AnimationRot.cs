/*
 * Spins the object about z, one full turn per m_fCycle seconds, by setting rotation. With
 * isSynchroTime the time comes from a shared KTUISynchroTimeList entry for the cycle, so instances
 * with the same cycle stay in step. The static flag lets the first LateUpdate of each frame call
 * ResetProcess only once.
 */
using UnityEngine;

public class AnimationRot : AnimationCombineChild
{
	public float m_fCycle = 1f;
	public bool isPlusRotate = true;
	private float m_fTime;
	public bool isSynchroTime = true;
	private KTUISynchroTime synchroTime;
    private static KTUISynchroTimeList syncroTimeList = new KTUISynchroTimeList();
	private static bool isSyncroTimeResetProcess = false;
	protected override void OnUpdate()
	{
		base.OnUpdate();
		if (this.isSynchroTime)
		{
			this.synchroTime = AnimationRot.syncroTimeList.Get(this.m_fCycle, this.synchroTime);
			this.m_fTime = this.synchroTime.GetTime();
		}
		else
		{
			this.synchroTime = null;
			this.m_fTime += Time.deltaTime;
			this.m_fTime %= this.m_fCycle;
		}
		float fRate = this.m_fTime / this.m_fCycle;
		// Example: cycle 2 and time 0.5 give 90°, or -90° when isPlusRotate is false.
		this.rotation = new Vector3(0f, 0f, fRate * ((!this.isPlusRotate) ? -360f : 360f));
		// Clearing the flag lets the next LateUpdate run the list reset.
		AnimationRot.isSyncroTimeResetProcess = false;
	}
	private void LateUpdate()
	{
		if (!AnimationRot.isSyncroTimeResetProcess)
		{
			AnimationRot.syncroTimeList.ResetProcess();
			AnimationRot.isSyncroTimeResetProcess = true;
		}
	}
}
