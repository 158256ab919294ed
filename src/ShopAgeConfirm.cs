/*
 * Shows an age-selection dialog with an explanation, a warning and three buttons, each paired with
 * a spending-limit label. A button whose name contains "Option" yields an option number through
 * SplitNameInt(1), which is sent to receiverObject by SendMessage using callbackFunc; then the
 * dialog exits. The creator must set receiverObject and callbackFunc before any press.
 */
using UnityEngine;

class ShopAgeConfirm : KTUIWindowBase
{
	public GameObject objExplain;
	public GameObject objWarning;
    public KTUIButton[] arButtons;
	public GameObject[]	arTexts;
    public GameObject receiverObject;
	public string     callbackFunc;
    
    GameObject objPartsRoot;

    protected override void OnAwake()
    {
        base.OnAwake();
        objPartsRoot = gameObject.FindFromNameInChild("PartsRoot");
        // Applies this object's layer to all parts under PartsRoot.
        objPartsRoot.SetLayerChildAll( this.gameObject, 0 );
    }

	/// <summary>
	/// 開始通知
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart(); // 継承元のOnStart() 絶対に実行  
        // The parts root is opened here, and OnExit closes it directly.
        objPartsRoot.Open();

		string strText1  = "あなたの年齢を選んでください\n年齢によって貴石を購入可能な金額が異なります".Localize();
		string strWarning = "必ず正しい年齢を選んでください".Localize();
		objExplain.ChangeText(strText1);
		objWarning.ChangeText(strWarning);
		objWarning.SetObjectColor(GameColor.MinusValue);
        
		string strButton1 = "16歳未満".Localize();
		string strButton2 = "16歳以上、20歳未満".Localize();
		string strButton3 = "20歳以上".Localize();
        
		string strTextLimit1 = "1ヶ月 5,000円まで".Localize();
		string strTextLimit2 = "1ヶ月 20,000円まで".Localize();
		string strTextLimit3 = "制限なし".Localize();
		// arButtons and arTexts each need at least three entries; entry i holds button i's age
		// range and limit text.
		arButtons[0].textObject.ChangeText(strButton1);
		arButtons[1].textObject.ChangeText(strButton2);
		arButtons[2].textObject.ChangeText(strButton3);
		arTexts[0].ChangeText(strTextLimit1);
		arTexts[1].ChangeText(strTextLimit2);
		arTexts[2].ChangeText(strTextLimit3);
        
	}
    
	protected override void OnExit()
	{
        // Replaces the base exit handling with a direct close of PartsRoot.
        this.gameObject.CloseDirect(objPartsRoot);
	}

	public void OnPushButton(string name)
	{
        if (name.Contains("Option"))
        {
            int nOption = name.SplitNameInt(1);
            // The receiver gets the number from the button name; for the profile screen this lands
            // in ConfirmAgeDoWindow.
            receiverObject.SendMessage(callbackFunc, nOption);
            Exit();
        }
	}
}
