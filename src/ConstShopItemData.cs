/*
 * Constant-table record for one shop item: its kind, value, description, price, purchase
 * requirements, sale period and sort order. RW moves the fields through DataRW in a fixed
 * sequence. IsInShop decides whether the item may be listed by checking only the required dungeon
 * category.
 */
using UnityEngine;
using System;

public class ConstShopItemData : ConstBaseData
{
    public enum E_KIND : int
    {
        INVALID = 0,
        PLAYER_LIMIT_LEVEL_UP = 1,	//キャラクタ枠拡張(強化費用不足解消)
        ITEM_LIMIT_LEVEL_UP = 2,	//所持アイテム枠拡張
        PAYMENT_PACK = 3,	//課金サービス
        GIFT = 4,	//アイテムパック
        COST_LIMIT_LEVEL_UP = 5,	//強化費用アイテム
        COST_EXPAND_2 = 6,
        SPONSOR_LIMIT_LEVEL_UP_1 = 7,	//スポンサー登録枠拡張1
        SPONSOR_LIMIT_LEVEL_UP_2 = 8,	//スポンサー登録枠拡張2
        SPONSOR_LIMIT_LEVEL_UP_3 = 9,	//スポンサー登録枠拡張3
        COST_LIMIT_LEVEL_UP_HEAVEN = 10,
        COST_LIMIT_LEVEL_UP_SUPERHEAVEN = 11,
    }

    public string name {get;set;}

    public const int PLAYER_EXPAND_ID = 1;
    public const int ITEM_EXPAND_ID = 2;
    public int nKind {get;set;}        //E_KIND
    public int nValue {get;set;}       //商品指定値
    public string strExplain {get;set;}    //説明
    public int nPrice {get;set;}       //売値
    public int nNeedClearDungeonCategory {get;set;}    // 購入に必要なダンジョンクリアの大カテゴリ
    public int nNeedSponsor {get;set;}
    public DateTime dateSellStart {get;set;}
    public DateTime dateSellEnd {get;set;}
    public int nOrder {get;set;} // ソート用の順番
    public bool bPaidStoneOnly {get;set;}   // 有償通貨限定

    protected override bool RW(DataRW data)
    {
		// Each field passes its current value and stores the result, in this fixed sequence, so
		// inserting or reordering a call shifts every later field.
		id = (int)data.RW_MS((uint)id);
		name = data.RW(name);
        nKind = (int)data.RW_MS((uint)nKind);
		nValue = (int)data.RW_MS((uint)nValue);
        strExplain = data.RW(strExplain);
        nPrice = (int)data.RW_MS((uint)nPrice);
        nNeedClearDungeonCategory = (int)data.RW_MS((uint)nNeedClearDungeonCategory);
        nNeedSponsor = (int)data.RW_MS((uint)nNeedSponsor);
        // The sale dates pass through DataRW as strings, made by DateTime.ToString on the way out
        // and read by GameFuncs.DateTimeParse on the way back, so both must agree on the format.
        dateSellStart = GameFuncs.DateTimeParse(data.RW(dateSellStart.ToString()));
        dateSellEnd = GameFuncs.DateTimeParse(data.RW(dateSellEnd.ToString()));
        nOrder = (int)data.RW_MS((uint)nOrder);

        // 有償スピストのみ
        bPaidStoneOnly = data.RW(bPaidStoneOnly);
        return true;
    }

    /// <summary>
    /// 店舗に並べる条件が満たされているか
    /// </summary>
    /// <returns></returns>
    public bool IsInShop()
    {
        // 必要ダンジョン
        if(nNeedClearDungeonCategory > 0)
        {
            // Reached only for a positive category, since zero or less goes straight to true. Sale
            // dates and nNeedSponsor play no part in this check.
            ConstDungeonCategory constDC = ConstData.Instance.dungeonCategory[nNeedClearDungeonCategory];
            if(constDC.IsCleard() == false)
            {
                return false;
            }
        }
        return true;
    }
}
