/*
 * Fills one row of the shop's premium-service list from itemData, showing name, explanation,
 * price, expiry date, a reserved mark and an icon. OnStart calls Refresh once. Refresh calls
 * SetEnable to reset the text colors and only then marks the price when the player's stones fall
 * short. SetDisable grays the texts, keeps the price in the warning color and disables only the
 * button.
 */
using UnityEngine;

public class ShopSelectPremiumServiceItem : KTUIListButton
{
    /// <summary>
    /// アイテムデータ
    /// </summary>
	public ConstShopItemData itemData;
	
	 /// <summary>
    /// 親
    /// </summary>
	public ShopSelectMain parent;
	
	
	// Use this for initialization
	protected override void OnStart ()
    {
        base.OnStart ();
        Refresh();
	}
	
	protected override void OnUpdate ()
    {
        base.OnUpdate ();
	}
	
	public void Refresh ()
	{
        enable = true;
		
        // 名前の設定
		GameObjectExtension.ChangeText(gameObject.FindFromNameInChild("Name"), itemData.name);
		
		// 説明の設定
		GameObjectExtension.ChangeText(gameObject.FindFromNameInChild("Explain"), itemData.strExplain);
		
        // 値段の設定
        int itemPrice = itemData.nPrice;
		GameObjectExtension.ChangeText(gameObject.FindFromNameInChild("Price"), itemPrice.ToString("N0"));
        
        // 有効期限の設定
        int serviceIndex = itemData.nValue - 1;
        if (GameData.Instance.selfData.IsPremium(serviceIndex))
        {
            var expire = GameData.Instance.selfData.premiumExpire[serviceIndex];
            // The date pattern is passed through Localize before formatting, so each language can
            // supply its own layout.
            GameObjectExtension.ChangeText(gameObject.FindFromNameInChild("Date"), expire.ToString("yyyy年MM月dd日 H時m分まで".Localize()));
            gameObject.FindFromNameInChild("Date").SetActive(true);
        }
        
        // 予約済みかどうか
        if (GameData.Instance.selfData.premiumContinuationCount[serviceIndex] > 0)
        {
            // A continuation count above zero means the service is already booked to renew, so the
            // reserved mark is shown.
            gameObject.FindFromNameInChild("Yoyaku").SetActive(true);
        }
		
        // サービスアイコンの指定
		gameObject.FindFromNameInChild("Icon").GetComponent<ItemIcon>().iconID = 102 + serviceIndex;
		
        SetEnable();
        
        // This has to run after SetEnable, because SetEnable resets Price to the normal color and
        // would wipe out this warning.
        if (GameData.Instance.selfData.nStone < itemPrice)
        {
            gameObject.FindFromNameInChild("Price").SetObjectColor(GameColor.MinusValue);
        }
    }
	
	public void SetDisable ()
	{
		gameObject.FindFromNameInChild("Name").SetObjectColor(Color.gray);
		gameObject.FindFromNameInChild("Explain").SetObjectColor(Color.gray);
        gameObject.FindFromNameInChild("Date").SetObjectColor(Color.gray);
        gameObject.FindFromNameInChild("Price").SetObjectColor(GameColor.MinusValue);
        
		SetButtonDisableOnly();
	}
	
    public void SetEnable ()
    {
        gameObject.FindFromNameInChild("Name").SetObjectColor(GameColor.NormalText);
		gameObject.FindFromNameInChild("Explain").SetObjectColor(GameColor.NormalText);
        gameObject.FindFromNameInChild("Price").SetObjectColor(GameColor.NormalText);
        gameObject.FindFromNameInChild("Date").SetObjectColor(GameColor.NormalText);
        
        enable = true;
    }
}
