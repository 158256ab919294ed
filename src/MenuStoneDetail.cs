/*
 * Shows a window with the paid, free and total stone counts read from GameData when it starts.
 * Cancel and Back both close it through Exit.
 */
using UnityEngine;

public class MenuStoneDetail : KTUIWindowBase
{
    // オブジェクト設定
    public GameObject objPayStoneValue = null;
    public GameObject objFreeStoneValue = null;
    public GameObject objTotalStoneValue = null;
    public GameObject objMessageReciever = null;

    protected override void OnAwake()
    {
        base.OnAwake();
    }
    
    protected override void OnStart()
    {
        base.OnStart();         // 継承元のOnStart() 絶対に実行  
        
        // The values are written once with plain ToString, without separators, and are not updated
        // while the window stays open.
        objPayStoneValue.ChangeText( GameData.Instance.selfData.nStonePay.ToString() );
        objFreeStoneValue.ChangeText( GameData.Instance.selfData.nStoneFree.ToString() );
        objTotalStoneValue.ChangeText( GameData.Instance.selfData.nStone.ToString() );
    }

	/// <summary>
	/// ボタン選択処理
	/// </summary>
	public void OnPushButton(string name)
    {
        if (name == "Cancel")
        {
			Exit();
        }
        else if (name == "Back")
        {
            Exit();
        }
    }
}
