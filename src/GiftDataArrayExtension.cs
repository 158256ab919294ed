/*
 * Counts gifts and messages in a GiftData array and collects gift IDs. A null entry or an nID of 0
 * counts as an empty slot and is always skipped. An eGiftType above zero marks a gift and exactly
 * zero marks a message. When a settings object is passed, gift methods also drop entries that
 * GiftListSelectMulti.FilterCheck rejects. The "new" message counts skip IDs held in
 * LocalNewInfoData.Instance.arGiftIDList, and ProcessLocalSave trims that list to the IDs still in
 * the array.
 */
using UnityEngine;

public static class GiftDataArrayExtension
{
	public static int GetGiftNum(this GiftData[] giftList, SelectDlgBase<GiftButtonMulti, GiftData>.SelectDlgSettings typeFilter = null)
	{
		if (giftList == null) return 0;
		int		nCount = 0;
		foreach (GiftData current in giftList) {
			// Types at or below zero are skipped, so messages (type 0) are never counted as gifts.
			if (current == null || current.nID == 0L || (int)current.eGiftType <= 0) continue;
			if (typeFilter != null && GiftListSelectMulti.FilterCheck(current, typeFilter) == false) continue;
			nCount++;
		}
		return nCount;
	}

	public static int GetCollectableGiftNum(this GiftData[] giftList, SelectDlgBase<GiftButtonMulti, GiftData>.SelectDlgSettings typeFilter = null)
	{
		if (giftList == null) return 0;
		int		nCount = 0;
		foreach (GiftData current in giftList) {
			// Also needs isCollectable(), so this count is at most the one from GetGiftNum with
			// the same filter.
			if (current == null || current.nID == 0L || (int)current.eGiftType <= 0 || !current.isCollectable()) continue;
			if (typeFilter != null && GiftListSelectMulti.FilterCheck(current, typeFilter) == false) continue;
			nCount++;
		}
		return nCount;
	}

	public static int GetMsgNum(this GiftData[] giftList)
	{
		if (giftList == null) return 0;
		int		nCount = 0;
		foreach (GiftData current in giftList) {
			if (current == null || current.nID == 0L || (int)current.eGiftType != 0) continue;
			nCount++;
		}
		return nCount;
	}

	public static int GetNewMsgNum(this GiftData[] giftList)
	{
		// A null array returns 0 at once, so pending friend requests are not counted either.
		if (giftList == null) return 0;
		int		nCount = 0;
		foreach (GiftData current in giftList) {
			if (current == null || current.nID == 0L || (int)current.eGiftType != 0) continue;
			// IDs in arGiftIDList are treated as already seen and are not counted as new.
			if (LocalNewInfoData.Instance.arGiftIDList.Contains(current.nID)) continue;
			nCount++;
		}
		// Pending friend requests count as new messages unless their user_id is in arFriendIDList.
		foreach (FriendData current in GameData.Instance.friendData) {
			if (current == null || current.eStatus != E_FRIEND_STATUS.PENDING) continue;
			if (LocalNewInfoData.Instance.arFriendIDList.Contains(current.user_id)) continue;
			nCount++;
		}
		return nCount;
	}

	public static int GetNewMsgNumWithoutFriend(this GiftData[] giftList)
	{
		if (giftList == null) return 0;
		int		nCount = 0;
		foreach (GiftData current in giftList) {
			if (current == null || current.nID == 0L || (int)current.eGiftType != 0) continue;
			if (LocalNewInfoData.Instance.arGiftIDList.Contains(current.nID)) continue;
			nCount++;
		}
		return nCount;
	}

	public static ulong[] GetGiftIDArray(this GiftData[] giftList, SelectDlgBase<GiftButtonMulti, GiftData>.SelectDlgSettings typeFilter = null)
	{
		// A null array yields null, not an empty array; callers must handle both.
		if (giftList == null) return null;
		System.Collections.Generic.List<ulong>	list = new System.Collections.Generic.List<ulong>();
		foreach (GiftData current in giftList) {
			if (current == null || current.nID == 0L || (int)current.eGiftType <= 0) continue;
			if (typeFilter != null && GiftListSelectMulti.FilterCheck(current, typeFilter) == false) continue;
			list.Add(current.nID);
		}
		return list.ToArray();
	}

	public static void ProcessLocalSave(this GiftData[] giftList)
	{
		if (giftList == null) return;
		System.Collections.Generic.List<ulong>	arIDs = new System.Collections.Generic.List<ulong>();
		foreach (GiftData current in giftList) {
			// The message/gift type is not checked here, so IDs of both kinds are kept.
			if (current == null || current.nID == 0L) continue;
			arIDs.Add(current.nID);
		}
		// Drops stored IDs that are no longer in the array, so the saved list cannot grow without
		// bound. For example, stored {5, 7} with array IDs {7, 9} becomes {7}.
		LocalNewInfoData.Instance.arGiftIDList.RemoveAll((ulong item) => {return (arIDs.Contains(item) == false);});
		LocalNewInfoData.Instance.Save();
	}
}
