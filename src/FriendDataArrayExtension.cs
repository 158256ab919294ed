/*
 * Counts the entries of a FriendData array by status and keeps the locally stored friend ID list
 * in step with that array. Every counter returns 0 for a null array and skips null entries in a
 * single pass. GetNewNum and GetNewPendingNum count an entry as new when its user_id is absent
 * from LocalNewInfoData.Instance.arFriendIDList. ProcessLocalSave trims that same shared list to
 * the IDs still present in the array and then saves it.
 */
using System.Collections.Generic;

/// <summary>
/// FriendDataの配列拡張用クラス
/// </summary>
public static class FriendDataArrayExtension
{

    /// <summary>
    /// フレンドリクエスト数を取得する
    /// </summary>
    public static int GetRequestNum(this FriendData[] friendList)
    {
        // Counts PENDING entries, which is the same test that GetPendingNum makes.
        if (friendList == null) return 0;
        int nCount = 0;
        foreach (var player in friendList)
        {
            if (player == null) continue;
            if (player.eStatus == E_FRIEND_STATUS.PENDING)
                nCount++;
        }

        return nCount;
    }

    /// <summary>
    /// フレンド数を取得する
    /// </summary>
    public static int GetFriendNum(this FriendData[] friendList)
    {
        if (friendList == null) return 0;
        int nCount = 0;
        foreach (var player in friendList)
        {
            if (player == null) continue;
            if (player.eStatus == E_FRIEND_STATUS.FRIEND)
                nCount++;
        }

        return nCount;
    }

    /// <summary>
    /// フレンド + リクエストの数を取得する
    /// </summary>
    public static int GetFriendAndRequestNum(this FriendData[] friendList)
    {
        if (friendList == null) return 0;
        int nCount = 0;
        foreach (var player in friendList)
        {
            if (player == null) continue;
            // Counts FRIEND and REQUEST entries but not PENDING ones. For example, statuses
            // FRIEND, PENDING and REQUEST give 2.
            if (player.eStatus == E_FRIEND_STATUS.FRIEND || player.eStatus == E_FRIEND_STATUS.REQUEST)
                nCount++;
        }

        return nCount;
    }

    /// <summary>
    /// フレンドの新規の数を取得する
    /// </summary>
    public static int GetNewNum(this FriendData[] friendList)
    {
        if (friendList == null) return 0;
        int nCount = 0;
        foreach(var player in friendList)
        {
            if (player == null) continue;
            // Reading LocalNewInfoData.Instance loads the list from local storage on first use.
            // For example, a stored list {5} with FRIEND IDs 5 and 7 gives 1.
            if(player.eStatus == E_FRIEND_STATUS.FRIEND && LocalNewInfoData.Instance.arFriendIDList.Contains(player.user_id) == false)
                nCount++;
        }

        return nCount;
    }

    /// <summary>
    /// フレンド依頼の新規の数を取得する
    /// </summary>
    public static int GetNewPendingNum(this FriendData[] friendList)
    {
        if (friendList == null) return 0;
        int nCount = 0;
        foreach (var player in friendList)
        {
            if (player == null) continue;
            // Makes the same test as GetNewNum, but for PENDING entries.
            if (player.eStatus == E_FRIEND_STATUS.PENDING && LocalNewInfoData.Instance.arFriendIDList.Contains(player.user_id) == false)
                nCount++;
        }

        return nCount;
    }

    /// <summary>
    /// フレンド依頼の数を取得する
    /// </summary>
    public static int GetPendingNum(this FriendData[] friendList)
    {
        if (friendList == null) return 0;
        int nCount = 0;
        foreach (var player in friendList)
        {
            if (player == null) continue;
            if (player.eStatus == E_FRIEND_STATUS.PENDING)
                nCount++;
        }

        return nCount;
    }

    /// <summary>
    /// ローカルに保存しているフレンドデータの更新
    /// </summary>
    public static void ProcessLocalSave(this FriendData[] friendList)
    {
        if (friendList == null) return;

        List<ulong> arIDs = new List<ulong>();
        foreach (var player in friendList)
        {
            if (player == null) continue;
            // user_id is unsigned, so this drops only entries whose ID is 0.
            if(player.user_id > 0)
            {
                arIDs.Add(player.user_id);
            }
        }

        // Only removes IDs and never adds the current ones. For example, stored {3, 9} with array
        // IDs {3, 4} leaves {3}.
        LocalNewInfoData.Instance.arFriendIDList.RemoveAll((item)=> { return arIDs.Contains(item) == false;});
        // Saves directly even when nothing was removed, because RemoveAll changes the list in
        // place and does not set the flag that SaveRequest checks.
        LocalNewInfoData.Instance.Save();
    }
}
