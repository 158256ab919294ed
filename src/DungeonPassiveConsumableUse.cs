/*
 * Lets the player pick how many of one consumable to spend, from zero up to the smaller of the
 * owned stock and 10. SetConsumable fills the labels and the stock, then calls RefreshNum. Every
 * count button press also calls RefreshNum, which clamps the count and toggles the buttons. A
 * Decide press exits with the chosen count, while Cancel or Back exits without it, and OnExit then
 * reports one or the other to messageReceiver.
 */
using UnityEngine;

//Zealotが消費アイテムを回復に使えるようにアイテム数を指定するウィンドウ
public class DungeonPassiveConsumableUse : KTUIWindowBase
{
	public 	GameObject	messageReceiver = null;
	public 	GameObject	objTitle = null;
	public 	ItemIcon objItemIcon;
	public 	GameObject	objExplain = null;
	public 	GameObject	objCountParam = null;
	public 	GameObject	objNumParam = null;
	
	public 	KTUIButton	buttonPlus;
	public 	KTUIButton	buttonMinus;
	public 	KTUIButton	buttonMax;
	public 	KTUIButton	buttonMin;
	
	int nStock;
	int nSelectedNum;
	/// <summary>
	/// Set just before Exit, so OnExit can tell a decision from a cancel.
	/// </summary>
	bool nDecided;
	
	public void SetConsumable(ConstConsumablesData consumablesData)
	{
		if( consumablesData != null && this.objItemIcon != null )
		{
			objItemIcon.iconID = consumablesData.nKind;
			this.objItemIcon.isLarge = true;
		}
		
		objTitle.ChangeText(consumablesData.name);
		objExplain.ChangeText(consumablesData.strExplain2);
		
		this.nStock = GameData.Instance.consumableData.GetConsumableCount(consumablesData.id);
		
		objCountParam.ChangeText(nStock.ToString() + "/" + consumablesData.nEnableStackNum);
		
		RefreshNum();
	}
	
	/// <summary>
	/// Clamps the count to 0..min(nStock, 10) and disables the buttons that would leave that range.
	/// With no stock both limits are 0, so all four buttons end up disabled.
	/// </summary>
	public void RefreshNum()
	{
		
		//ButtonExtensionは引数に渡すコンポーネントがMonoBehaviorか判別してから処理を行う為、ボタンコンポーネントを直接渡すとエラー
		buttonPlus.enable = true;
		buttonMinus.enable = true;
		if(buttonMax != null) buttonMax.enable = true;
		if(buttonMin != null) buttonMin.enable = true;
		
		//０であればマイナスを押せない
		if(nSelectedNum <= 0)
		{
			nSelectedNum = 0;
			buttonMinus.enable = false;
			if(buttonMin != null) buttonMin.enable = false;
		}
		
		//使用している補助アイテムにあわせて変更
		int max = Mathf.Min(nStock,10);
		//現時点分の個数を超えていたならば現時点の個数まで、キャップを超えてるならば理論個数まで
		if(nSelectedNum >= max)
		{
			nSelectedNum = max;
			buttonPlus.enable = false;
			if(buttonMax != null) buttonMax.enable = false;
		}
		
		objNumParam.ChangeText(nSelectedNum.ToString());
	}
	
	public void OnPushButton( string name )
	{
		if( name == "Decide" ) {
			this.nDecided	= true;
			this.Exit();
			return;
		}
		
		if( name == "Cancel" || name == "Back" ) {
			this.nDecided	= false;
			this.Exit();
			return;
		}
		
		if(name == "Button_Plus")
		{
			nSelectedNum++;
		}
		else if(name == "Button_Minus")
		{
			nSelectedNum--;
		}
		else if(name == "Button_Max")
		{
			// RefreshNum clamps this afterwards, so with a stock of 4 it becomes 4 and Plus and
			// Max turn off.
			nSelectedNum = 10;
		}
		else if(name == "Button_Min")
		{
			nSelectedNum = 0;
		} else {
			return;
		}
		
		RefreshNum();
	}
	
	protected override void OnExit()
	{
		if( this.nDecided ) {
			this.messageReceiver.SendMessage("OnSelectDungeonPassiveConsumable", this.nSelectedNum, SendMessageOptions.DontRequireReceiver);
		} else {
			this.messageReceiver.SendMessage("OnCancelDungeonPassiveConsumable", SendMessageOptions.DontRequireReceiver);
		}
		
		base.OnExit();
	}
	public override string GetHelpMessage() { return "使う個数を選択してください。".Localize(); }
}
