/*
 * Scene that shows queued trophies from GameWorkData.torophyData one after another, advancing the
 * shared nTorophyProcessIndex. Next runs once on awake and again for each later trophy. Each shown
 * trophy opens a fresh prefab, plays a sound effect and mutes BGM for three seconds. When nothing
 * is shown, BGM is unmuted and GameController is told the trophy scene has ended. The scene keeps
 * itself in GameController.COMPONENTS while it is alive.
 */
using UnityEngine;

public class TorophyMain : SceneMainBase {
	public GameObject objTorophyPrefab;

	public AudioClip seTorophy;

	private GameObject objTorophyRoot;
	private TorophyData torophyData;

	protected override void OnAwake()
	{
		base.OnAwake();
		_AddSelfToCOMPONENTS();

		Next();
	}

	public void OnDestroy()
	{
		_RemoveSelfFromCOMPONENTS();
		base.OnDestroy();
	}

	protected override void OnStart()
	{
		base.OnStart();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	protected override void OnDestroyCalled()
	{
		//ミュート解除
		CancelInvoke("FinishBGMMute");
		SoundManager.Instance.MuteBGM(false, 0f);

		base.OnDestroyCalled();
	}

	public void Next() {
		if (GameWorkData.Instance.torophyData != null &&
			GameWorkData.Instance.nTorophyProcessIndex < GameWorkData.Instance.torophyData.Length) {
			this.torophyData = GameWorkData.Instance.torophyData[GameWorkData.Instance.nTorophyProcessIndex];
			GameWorkData.Instance.nTorophyProcessIndex++;
		}

		// Any previous trophy window is closed before the next opens.
		if (objTorophyRoot != null) {
			objTorophyRoot.Close();
			objTorophyRoot = null;
		}

		// 表示するトロフィーがある
		if (this.torophyData != null && TorophyReader.Instance != null) {
			objTorophyRoot = GameObject.Instantiate(objTorophyPrefab) as GameObject;
			TorophyRoot scriptRoot = objTorophyRoot.GetComponent<TorophyRoot>();
			scriptRoot.torophyData = this.torophyData;
			objTorophyRoot.Open ();

			SoundManager.Instance.PlaySE(seTorophy);
			//3秒後にミュート解除
			SoundManager.Instance.MuteBGM(true, 0f);
			// Cancelling first keeps a single pending unmute, three seconds after the latest
			// trophy.
			CancelInvoke("FinishBGMMute");
			Invoke("FinishBGMMute", 3f);
		}
		else {
			CancelInvoke("FinishBGMMute");
			SoundManager.Instance.MuteBGM(false, 0f);
			//トロフィー終了
			GameController.Instance.SceneReply_Torophy_End();
		}
	}

	public void FinishBGMMute() {
		SoundManager.Instance.MuteBGM(false, 0f);
	}

	private void _AddSelfToCOMPONENTS() {
		GameController.COMPONENTS.Add(this);
	}

	private void _RemoveSelfFromCOMPONENTS() {
		GameController.COMPONENTS.Remove(this);
	}
}
