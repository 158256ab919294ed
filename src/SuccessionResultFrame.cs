/*
 * Shows one passive skill being replaced: the three current passive names are filled in from
 * playerData, the slot at nPassiveIndex is hidden, and the new passive, named from ConstData by
 * nNewPassiveId, is placed at that slot's position and made to blink. OnUpdate waits fStartDelay,
 * then goes to END and sets bEnd for the owner to poll.
 */
using UnityEngine;

public class SuccessionResultFrame : AnimationBase
{
	// パラメータ
	protected float			fStartDelay = 1.0f;
	
	// 飛び出し時間
	protected float			fFlyOutTime = 0.5f;
	// 帰るまでの時間
	protected float			fFlyInTime = 0.3f;
	
	// 衝撃波
	protected float			fImpactTime = 0.1f;
	
	// 飛び出し倍率
	protected Vector3		vFlyoutScale = new Vector3(5, 5, 1.0f);
	
	// 衝撃波移動倍率
	protected Vector3		vImpactMove = new Vector3(0.2f, 0.2f, 0.0f);
	

	
	
	public bool	bEnd;
	
	/// <summary>
	/// These three are read in OnStart, so they must be set before it runs; nPassiveIndex must be 0
	/// to 2, otherwise objOldPassive is still null when it is hidden.
	/// </summary>
	public PlayerData playerData{ get; set; }
	public int nPassiveIndex{ get; set; }
	public int nNewPassiveId{ get; set; }
	
	// 状態
	public enum E_STATE
	{
		START = 0,
		FLYOUT,			// 飛び出し
		FLYIN,			// 戻る
		IMPACT,			// 衝撃波
		
		END,			// 終わり
		
	}
	protected E_STATE		eState;
	
	private GameObject		objOldPassive;
	public GameObject		objNewPassive;
	public GameObject[]		objPassiveList;
	

	protected override void OnStart()
	{
		base.OnStart();
		
		// An empty array is replaced by three null slots so the lookup below has an element to
		// receive each found Passive1 to Passive3 object by reference.
		if (objPassiveList.Length == 0) objPassiveList = new GameObject[3];
		if(objNewPassive == null) objNewPassive = gameObject.FindFromNameInChild("NewPassive", int.MaxValue);		
		for (int i = 0; i < 3; i++)
		{
			GameObject passive = gameObject.FindFromNameInChildWithCache("Passive" + (i + 1), ref objPassiveList[i], int.MaxValue);
			passive.FindTextObject().ChangeText(playerData.passive[i].name);
			if (i == nPassiveIndex)
			{
				objOldPassive = passive;
				objNewPassive.transform.localPosition = passive.transform.localPosition;
			}
		}
		
		objOldPassive.SetActive(false);
		objNewPassive.SetActive(true);
		objNewPassive.GetComponentInChildren<AnimationColorBlink>().Show(true);
		// The new name comes from the constant skill table rather than playerData, so
		// nNewPassiveId must be a valid index there.
		ConstPassiveSkill passiveData = ConstData.Instance.passiveSkill[nNewPassiveId];
		objNewPassive.FindTextObject().ChangeText(passiveData.name);
		
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
		float fTime = UpdateBase();

		switch(eState)
		{
		// 開始
		case E_STATE.START:
			if(fTime > fStartDelay)
			{
				animationTime.Reset();
				eState = E_STATE.END;
			}
			break;
			
		// 終了
		case E_STATE.END:
			bEnd = true;
			
			break;			
		}
		
	}
}
