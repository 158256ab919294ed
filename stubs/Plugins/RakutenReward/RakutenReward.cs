// Stands in for the Rakuten Reward SDK. A sign-in service that answers "not signed in": no points are
// waiting to be claimed and the portal does not open; logged actions are recorded.
using System.Collections.Generic;

public class RakutenReward
{
	static readonly RakutenReward s_Instance = new RakutenReward();
	public readonly List<string> loggedActions = new List<string>();

	public static RakutenReward GetInstance() { return s_Instance; }

	public int GetUnclaimedCount() { return 0; }
	public void LogAction(string actionCode) { loggedActions.Add(actionCode); }
	public void OpenPortal() { UnityEngine.Debug.Log("RakutenReward: not signed in, portal not opened"); }
}
