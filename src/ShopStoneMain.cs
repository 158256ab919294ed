/*
 * Runs the stone shop scene. On start it points a ShopSelectMain list at the STONE list type,
 * builds it, shows its first page and records the visit time. The list is refreshed whenever the
 * player's stone count changes, after the charge window closes, and after a purchase succeeds or
 * is cancelled. Buy sends a chosen item to a confirmation dialog picked by its kind, passing this
 * scene's object along.
 */
using System.Collections;
using UnityEngine;

public class ShopStoneMain : SceneMainBase
{
    public GameObject shopList;
    public GameObject yesNoWindow;

    private int nStone;

    protected override void OnStart()
    {
        base.OnStart();

        MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);

        shopList.GetComponent<ShopSelectMain>().parent = this.gameObject;

        shopList.GetComponent<ShopSelectMain>().arListType =
            new ShopSelectMain.E_LIST_TYPE[] { ShopSelectMain.E_LIST_TYPE.STONE, };

        shopList.GetComponent<ShopSelectMain>().MakeShopList();
        shopList.GetComponent<ShopSelectMain>().ChangePage(0);

        // The cached count is the baseline that OnUpdate compares against every frame.
        nStone = GameData.Instance.selfData.nStone;

        ClientSettingData.Instance.dLastShopVisitTime = System.DateTime.Now;
        ClientSettingData.Instance.Save();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // 課金したら、リストを更新する
        if (nStone != GameData.Instance.selfData.nStone)
        {
            nStone = GameData.Instance.selfData.nStone;
            RefreshList();
        }
    }


    public void RefreshList()
    {
        shopList.GetComponent<ShopSelectMain>().RefreshList();
    }

    /// <summary>
    /// SceneMenuRootの、送信された時点で時間の掛かる操作
    /// レスポンスで直接的なシーン遷移はしないように
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public IEnumerator OnPushButton(string name)
    {
        if (name == "Back")
        {
            GameController.Instance.SceneReply_BackStoneShop();
        }

        if (name == "Button_Stone")
        {
            ShopChargeMain.Blocked shopCharge = new ShopChargeMain.Blocked();

            StartCoroutine(shopCharge.ChargeWindow());

            // The coroutine yields one frame at a time until the charge window reports it has
            // closed, then redraws the list with the new balance.
            while (!shopCharge.isClosed)
            {
                yield return null;
            }

            RefreshList();
        }
    }

    //購入
    public void Buy(ConstBaseData itemData)
    {
        ConstShopItemData shopItemData = itemData as ConstShopItemData;

        // 効果宝箱の場合
        if (shopItemData.nKind == 4)
        {
            ShopItemPackData shopItemPackData = shopItemData as ShopItemPackData;

            KTUIRoot.ItemPackListYesNo(shopItemPackData, gameObject);
        }
        else if (shopItemData.nKind == 3)    // プレミアムサービス
        {
            //購入出来るかどうか調べる
            KTUIRoot.PremiumServiceYesNo(shopItemData, gameObject);
        }
        else
        {
            // エラーチェック
            string errorMsg = ShopBillingYesNo.GetErrorMsg(shopItemData);
            // A non-null message means the item cannot be bought now, so it is shown with the
            // error sound and no payment dialog opens.
            if (errorMsg != null)
            {
                KTUIRoot.Message(errorMsg, null, null, SE_ID.ButtonError);
                return;
            }

            KTUIRoot.PaymentYesNo(ShopData.E_PAYMENT_TYPE.SHOP_ITEM, shopItemData, gameObject);
        }
    }

    // 購入完了時に呼び出される
    public void PurchaseSuccess()
    {
        RefreshList();
    }

    // 購入をキャンセルした時に呼び出される
    public void PurchaseCanceled()
    {
        RefreshList();
    }
}
