/*
 * Manages the battle player status window and lets it slide between players when more than one is
 * listed. A single player gets a plain window; otherwise Init opens the window for the matching
 * player under a tap-detecting fade layer, OnPlayerSlideEnd swaps to the neighbouring player, and
 * each window's Close call lowers displayCount until the fade is removed.
 */
using UnityEngine;

public class PlayerStatusBattleList
{
    public BattlePlayerData playerData;
    public BattlePlayerData[] playerList;
    public PlayerStatusBattle playerStatus;

    int activeIndex;
	GameObject fadeObj;

	int displayCount;
	/// <summary>
	/// Slide distance: one percent of the screen width, read from CameraMain when this object is
	/// constructed.
	/// </summary>
	float displacement = CameraMain.Instance.wxScreen * 0.01f;

    public void Init()
    {
        if (playerList == null || playerList.Length <= 1)
        {
            playerStatus = KTUIRoot.PlayerStatusBattle(playerData);
            return;
        }

        for (int i = 0; i < playerList.Length; i++)
        {
            // Matches on the inner playerData; with no match activeIndex stays 0.
            if (playerList[i].playerData == playerData.playerData)
            {
                activeIndex = i;
                break;
            }
        }

		fadeObj = new GameObject("PlayerListFade");
		fadeObj.AddComponent<KTUIDetectOutputTap>();
		LayerID l = LayerID.Effect;
		// Puts the fade camera just above every existing camera depth.
		fadeObj.AddCameraComponent<KTUIEffectedCamera>(l, CameraBase.GetMaxDepth() + 0.1f, true);

        playerStatus = KTUIRoot.PlayerStatusBattle(playerList[activeIndex]);
        playerStatus.parentList = this;
        playerStatus.noFade = true;
		displayCount = 1;
    }

	public void OnPlayerSlideEnd( bool isRight )
	{
		// Ignored while more than one window is on screen, so a new slide waits until Close brings
		// the count back to 1.
		if(playerList == null || playerList.Length <= 1 || displayCount > 1)
		{
			return;
		}
		
		// Sliding left (isRight false) moves the old window to -displacement and brings the next
		// index in from +displacement; sliding right mirrors this.
		playerStatus.SetMoveDestination(!isRight ? -displacement : displacement);
		// 前のデータのボタンを削除
		Object.Destroy(playerStatus.GetComponent<KTUIMostTopWindow>());
		
		// currentIndexの調整
		activeIndex = !isRight ? GetRightIndex() : GetLeftIndex();
		
		// 次のプレイヤーのデータからUI生成
		playerStatus = KTUIRoot.PlayerStatusBattle(playerList[activeIndex]);
		playerStatus.parentList = this;
		playerStatus.noFade = true;
		playerStatus.isNoAnime = true;
		playerStatus.Reposition(!isRight ? displacement : -displacement);
		playerStatus.SetMoveDestination(0);
		displayCount++;
	}

    int GetLeftIndex()
    {
        // Wraps around: with 3 players, left of 0 is 2 and right of 2 is 0.
        return (activeIndex > 0) ? activeIndex - 1 : playerList.Length - 1;
    }

    int GetRightIndex()
    {
        return (activeIndex < playerList.Length - 1) ? activeIndex + 1 : 0;
    }

    public void Close()
    {
		// 全員消えたらフェード外す
		if ((--displayCount) <= 0)
		{
	        fadeObj.Close();
		}
    }
}
