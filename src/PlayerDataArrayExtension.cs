using UnityEngine;

/// <summary>
/// プレイヤー配列の拡張メソッドを処理します.
/// </summary>
public static class PlayerDataArrayExtension
{
	/// <summary>
	/// 渡された装備をプレイヤーが装着している際の
	/// 装着した指揮官のインデックスを取得します. 
	/// </summary>
	/// <returns>The equiped index.</returns>
	/// <param name="playerList">calling instance</param>
	/// <param name="item">Item.</param>
	public static int GetEquipedIndex(this PlayerData[] playerList, EquipItemData item)
	{
		if (playerList == null)
			return -1;
		
		for (int i = 0; i < playerList.Length; ++i) {
			if (playerList[i] != null && playerList[i].equipedWeapon != null &&
				playerList[i].equipedWeapon.uniqueID == item.uniqueID)
				return i;

			if (playerList[i] != null && playerList[i].equipedSWeapon1 != null &&
				playerList[i].equipedSWeapon1.uniqueID == item.uniqueID)
				return i;

			if (playerList[i] != null && playerList[i].equipedSWeapon2 != null &&
				playerList[i].equipedSWeapon2.uniqueID == item.uniqueID)
				return i;
		}
		
		return -1;
	}

	/// <summary>
	/// <see cref="PlayerDataArrayExtension.GetEquipedIndex(PlayerData[], EquipItemData)"/>
	/// を利用し取得したインデックスから指揮官を取得し返します.
	/// </summary>
	/// <returns>The equiped data.</returns>
	/// <param name="playerList">calling instance</param>
	/// <param name="item">Item.</param>
	public static PlayerData GetEquipedData(this PlayerData[] playerList, EquipItemData item)
	{
		int index = playerList.GetEquipedIndex(item);
		
		if (index >= 0)
			return playerList[index];
		
		return null;
	}

	/// <summary>
	/// Uniqueな値から引数に渡した指揮官配列から該当する指揮官を返します.
	/// </summary>
	/// <returns>The player from unique I.</returns>
	/// <param name="playerList">Player list.</param>
	/// <param name="uniqueID">Unique I.</param>
	public static PlayerData GetPlayerFromUniqueID(this PlayerData[] playerList, ulong uniqueID)
	{
		if (playerList == null)
			return null;
		
		for (int i = 0; i < playerList.Length; ++i) {
			if (playerList[i] != null &&
				playerList[i].uniqueID == uniqueID)
				return playerList[i];
		}
		
		return null;
	}

	/// <summary>
	/// 入力された提督の一覧から採用した際に得られるクレジットを返します.<br />
	/// 申告者を含みます. 
	/// </summary>
	/// <returns>The player sell reward.</returns>
	/// <param name="playerList">
	/// 指揮官の配列. 採用した際に得られる提督の一覧を入力しますが申告者は含まないように注意してください.
	/// </param>
	/// <param name="bCaution">
	/// 注意喚起フラグのポインタ. 入力された指揮官の中にR以上指揮官が含まれていた場合フラグがたつがすでにたっていた場合
	/// たたないようにします.
	/// </param>
	public static int GetPlayerSellReward(this PlayerData[] playerList, ref bool bCaution)
	{
		if (playerList == null)
			return 0;
		
		int i = 0;
		int work = 0;
		
		for (i = 0; i < playerList.Length; ++i) {
			if (playerList[i] != null) {
				// Only ever sets the flag; a flag already true stays true. Note this uses nRare >=
				// 2 while CheckSellingRarePlayers uses > 2.
				if (playerList[i].nRare >= 2)
					bCaution = true;

				// A positive passive credit bonus replaces the base price instead of adding to it.
				int PassiveReward = ConstPassiveSkill.GetTotalEffect(playerList[i].GetPassiveEffectList(PassiveSkillEffectID.IncreaseGivenCredit));
				if( PassiveReward > 0 )
				{
					work += PassiveReward;
				}
				else
				{
					// Base price by rarity and level. Rarity 2, level 10: (2*2-1)^2*200 + 300 +
					// 9*2*200 = 1800+300+3600 = 5700.
					work += Mathf.FloorToInt(Mathf.Pow((playerList[i].nRare * 2) - 1, 2) * 200f + 300f + ((playerList[i].nLevel - 1) * playerList[i].nRare * 200));
				}
			}
		}
		
		return work;
	}

	/// <summary>
	/// <see cref="PlayerDataArrayExtension.GetPlayerSellReward(PlayerData[], ref bool)"/>
	/// で渡した配列で注意喚起フラグがたつかどうかを調べます.
	/// </summary>
	/// <returns>The selling rare players.</returns>
	/// <param name="playerList">Player list.</param>
	public static bool CheckSellingRarePlayers(this PlayerData[] playerList)
	{
		if (playerList == null)
			return false;
		
		int i = 0;
		for (i = 0; i < playerList.Length; ++i) {
			if (playerList[i] != null && playerList[i].nRare > 2)
				return true;
		}
		
		return false;
	}

    /// <summary>
    /// 入力された指揮官の一覧から徴用成功で得られる徴用チケット数を調べて返します
    /// </summary>
    /// <returns>The employ ticket number.</returns>
    /// <param name="playerList">Player list.</param>
    public static int GetEmployTicketNum(this PlayerData[] playerList)
    {
        if (playerList == null)
            return 0;

        int i = 0;
        int TotalTicket = 0;

        for (i = 0; i < playerList.Length; ++i)
        {
            if (playerList[i] != null)
            {
                TotalTicket += playerList[i].GetEmployTicketNum();
            }
        }

        return TotalTicket;
    }

    /// <summary>
    /// 入力された指揮官の一覧から実際に所持している指揮官の数を数えて返します
    /// </summary>
    /// <returns>The his player number.</returns>
    public static int GetHavePlayerNum(this PlayerData[] playerList)
    {
        int HaveNum = 0;
        int i = 0;

        for (i = 0; i < playerList.Length; ++i)
        {
            if (playerList[i] != null)
            {
                HaveNum++;
            }
        }

        return HaveNum;
    }

    /// <summary>
    /// 入力された指揮官の一覧から指定指揮官継承確立の合計を計算して返します
    /// </summary>
    /// <returns>The succession assist chance rate.</returns>
    /// <param name="playerList">Player list.</param>
    /// <param name="TargetSkill">発動確立を調べる指揮官パッシブのID</param>
    public static int GetSuccessionAssistChanceRate(this PlayerData[] playerList, ConstPassiveSkill TargetSkill)
    {
        int TotalChance = 0;

        foreach (PlayerData SuccessionPlayer in playerList)
        {
            if (SuccessionPlayer == null)
                continue;
            int PassiveChance = SuccessionPlayer.GetAssistChanceRate();

            for (int i = 0; i < SuccessionPlayer.nMaxPassive; i++)
            {
                // Each matching passive slot doubles the chance accumulated so far.
                if (SuccessionPlayer.passive[i] == TargetSkill)
                {
                    PassiveChance *= 2;
                }
            }

            PassiveChance += ConstPassiveSkill.GetTotalEffect(SuccessionPlayer.GetPassiveEffectList(PassiveSkillEffectID.IncreaseSucceedPassiveRate));

            TotalChance += PassiveChance;
        }

        return TotalChance;
    }
}
