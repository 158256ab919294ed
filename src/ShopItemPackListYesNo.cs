/*
 * Pack purchase dialog that shows the contents in a list object instead of as text, and reopens in
 * the same form after charging.
 */
using UnityEngine;

/// <summary>
/// アイテム欄付きのパック購入時選択ダイアログ
/// </summary>
public class ShopItemPackListYesNo : ShopItemPackYesNo
{
	public GameObject listObj;

	public ShopItemPackListYesNo()
	{
		bShowItemAsText = false;
	}

	public override void OpenPaymentAgain()
	{
		if(CheckStone())
		{
			KTUIRoot.ItemPackListYesNo(itemData, recieveObject, yesMethod);
		}
	}
}
