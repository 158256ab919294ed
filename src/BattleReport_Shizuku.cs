/*
 * Shows the battle report's Shizuku panel. OnStart writes the total and fills up to four breakdown
 * rows from brdOverride, then plays the window-open sound. OnUpdate waits fStartWait seconds, then
 * spawns the effect prefab and plays the bonus sound, once. A "Cancel" press is forwarded to
 * objMessageReciever as "OnStartButtonNext".
 */
using UnityEngine;

public class BattleReport_Shizuku : ExMonoBehaviour
{
	public GameObject objMessageReciever
	{
		set ;get ;
	}
	public BattleReportData brdOverride;
	public GameObject ObjTotal;
	
	public GameObject PrefabEffect;
	private GameObject objectEffect; 
	public AudioClip SE_ClearBonusOpenWindow;
	public AudioClip SE_ClearBonus;
	/// <summary>
	/// Set once the delayed effect has been spawned, so ShowEffect runs only one time per panel.
	/// </summary>
	private bool isOpeningEffectShown = false;

	private const float fStartWait = 0.4f;
	private float m_fTime;
	/// <summary>
	/// Four slots, one per possible breakdown source; rows are filled from index 0 in source order,
	/// so the active rows stay packed at the top.
	/// </summary>
	public GameObject[] aObjReward = new GameObject[4];
	public GameObject[] aObjRewardName = new GameObject[4];
	public GameObject[] aObjRewardParam = new GameObject[4];
	
	#region ExMonoBehaviour Functions.
	protected override void OnAwake()
	{
		base.OnAwake();
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		
		int nCnt = 0;
		// With a zero or negative total, no row is activated and the total text keeps its prefab
		// value; the open sound still plays.
		if (brdOverride.nShizuku>0) {
			ObjTotal.ChangeText(brdOverride.nShizuku.ToString());
			if (brdOverride.nShizukuDrop > 0) {
				aObjReward[nCnt].SetActive(true);
				aObjRewardName[nCnt].ChangeText("ドロップ".Localize());
				aObjRewardParam[nCnt].ChangeText(brdOverride.nShizukuDrop.ToString());
				// nCnt advances only for a shown row. With Drop 0, Order1 5 and Reward 3, slot 0
				// gets Order1 and slot 1 gets Reward.
				nCnt ++;
			}
			if (brdOverride.nShizukuOrder1 > 0) {
				aObjReward[nCnt].SetActive(true);
				aObjRewardName[nCnt].ChangeText("オーダー1達成".Localize());
				aObjRewardParam[nCnt].ChangeText(brdOverride.nShizukuOrder1.ToString());
				nCnt ++;
			}
			if (brdOverride.nShizukuOrder2 > 0) {
				aObjReward[nCnt].SetActive(true);
				aObjRewardName[nCnt].ChangeText("オーダー2達成".Localize());
				aObjRewardParam[nCnt].ChangeText(brdOverride.nShizukuOrder2.ToString());
				nCnt ++;
			}
			if (brdOverride.nShizukuReward > 0) {
				aObjReward[nCnt].SetActive(true);
				aObjRewardName[nCnt].ChangeText("クリアボーナス".Localize());
				aObjRewardParam[nCnt].ChangeText(brdOverride.nShizukuReward.ToString());
				nCnt ++;
			}
		}
		
		SoundManager.Instance.PlaySE( SE_ClearBonusOpenWindow );
	}
	#endregion
	
	private void ShowEffect()
	{
		objectEffect = Instantiate(PrefabEffect) as GameObject;
		objectEffect.transform.parent = transform;
		objectEffect.transform.localPosition = new Vector3(0.0f, 5.0f, 1.0f);
		objectEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
		// The effect is parented under this panel before the layer call, so it moves with the
		// panel.
		objectEffect.SetLayerChildAll (gameObject, 0);

		SoundManager.Instance.PlaySE( SE_ClearBonus );
	}
	
	// MonoBehaviour Functions.
	protected override void OnUpdate(){
		base.OnUpdate();
		
		if (!isOpeningEffectShown) {
			m_fTime += GameMath.DeltaTime();
			// Time is accumulated only until the threshold passes; after that the flag stops both
			// counting and spawning.
			if (m_fTime > fStartWait) {
				isOpeningEffectShown = true;
				ShowEffect();
			}
		}
	}
	
	//---------
	//UIファンクション
	public void OnPushButton( string name )
	{
		if( name == "Cancel" ){
			// objMessageReciever must be assigned by the opener first; SendMessage without options
			// expects a receiver for the message.
			objMessageReciever.SendMessage( "OnStartButtonNext" );
		}
	}
	
}
