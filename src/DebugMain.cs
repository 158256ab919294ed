/*
 * A debug settings screen. On start it copies the DebugData flags and the move-cost value into
 * three toggle buttons and a slider. On scene change it writes the controls back into DebugData
 * and stores the serialized settings in local data under "DebugSetting".
 */
using UnityEngine;
using System.Collections;

public class DebugMain : CameraBase
{
	protected KTUIButton	btnAutoWeaponUse;
	protected KTUIButton	btnUseWeaponWithSkill;
	protected KTUIButton	btnTimeCost;
	protected KTUISlider	sliderTimeCost;

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_ChangeScene();
	}

	protected override void OnStart()
	{
		base.OnStart();
		btnAutoWeaponUse		= gameObject.FindFromNameInChild( "Btn_AutoWeaponUse" ).GetComponent<KTUIButton>();
		btnAutoWeaponUse.on		= DebugData.Instance.isAutoWeaponUse;

		btnUseWeaponWithSkill	= gameObject.FindFromNameInChild( "Btn_UseWeaponWithSkill" ).GetComponent<KTUIButton>();
		btnUseWeaponWithSkill.on = DebugData.Instance.isWeaponUseWithSkill;

		btnTimeCost				= gameObject.FindFromNameInChild( "Btn_TimeCost" ).GetComponent<KTUIButton>();
		btnTimeCost.on			= DebugData.Instance.isPlayerMoveCost;

		sliderTimeCost			= gameObject.FindFromNameInChild( "Slider_TimeCost" ).GetComponent<KTUISlider>();
		sliderTimeCost.value	= DebugData.Instance.fPlayerMoveCost;
	
		MouseManager_InputPlane.Instance.EnableKey( MouseManager_InputPlane.KeyDisableReason.SwitchScene );
	}

	public IEnumerator OnPushButton( string name )
	{
		if ( name == "Btn_TimeCost" )
		{
			// Toggling the time-cost button sets the cost to 0.2 or 0 at once; on scene change the
			// slider value overwrites it again.
			DebugData.Instance.fPlayerMoveCost = btnTimeCost.on ? 0.2f : 0;
		}
		yield return null;
	}

	public override ChangeSceneResult OnChangeScene()
	{
		DebugData.Instance.isPlayerMoveCost		= this.btnTimeCost.on;
		DebugData.Instance.fPlayerMoveCost		= this.sliderTimeCost.value;
		DebugData.Instance.isAutoWeaponUse		= this.btnAutoWeaponUse.on;
		DebugData.Instance.isWeaponUseWithSkill = this.btnUseWeaponWithSkill.on;

		// debugsettingはローカルにだけ保存
		byte[] data = DebugData.Instance.GetSaveData();
		// Nothing is written when DebugData returns no save data.
		if( data != null )
		{
			GameController.Instance.WriteLocalData("DebugSetting", data);
		}
		// The scene change proceeds whether or not data was written.
		return ChangeSceneResult.OK;
	}
};
