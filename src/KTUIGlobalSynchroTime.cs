/*
 * Exposes the latest-awoken instance's shared timer list and resets its per-frame processing in
 * LateUpdate.
 */
using UnityEngine;

public class KTUIGlobalSynchroTime : MonoBehaviour
{
	public KTUISynchroTimeList buttonAnime = new KTUISynchroTimeList();

	public static KTUIGlobalSynchroTime Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void LateUpdate()
	{
		buttonAnime.ResetProcess();
	}
}
