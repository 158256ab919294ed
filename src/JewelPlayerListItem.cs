/*
 * Draws one row of the jewel-exchange list and builds the player frame shown in it only when
 * needed. The row's item data carries a player ID in detail. The playerData property turns that ID
 * into a PlayerData wrapper by scanning the shop's jewel entries, and it caches the result until
 * the item data changes. The frame is created from prefabFrame the first time the row becomes
 * visible; after that it is only hidden and shown, and its player data is refreshed on every data
 * change.
 */
using UnityEngine;

public class JewelPlayerListItem : SelectDlgItemBase<KTUIGiftSelect_Item.ListData>
{
	public GameObject prefabFrame;
	
	public GameObject objDeselectText;

	public GameObject objText;

	public GameObject objPlayerFrame;

	protected GameObject objFrame;        // 選択中フレームオブジェクト

	// 数値プロパティ
	private PlayerData _playerData = null;
	public PlayerData playerData
	{
		get
		{
			// The cache is rebuilt only while it is null, and OnChangeItemData clears it. The loop
			// does not stop at a match, so when several entries share the player ID the last one
			// wins. With no match the result stays null, and the scan repeats on the next read.
			if (_playerData == null)
			{
				for ( int i = 0; i < GameData.Instance.shopData.arJewel.Length; ++i )
				{
					ConstJewelPlayerData jewelPlayer = ConstData.Instance.jewelPlayer[GameData.Instance.shopData.arJewel[i]];
					if (itemData.detail == jewelPlayer.playerID)
					{
						ConstPlayerData constPlayerData = ConstData.Instance.playerData[jewelPlayer.playerID];
						
						PlayerData setPlayerData = new PlayerData();
						setPlayerData.playerData = constPlayerData;
						
						_playerData = setPlayerData;
					}
				}
			}
			
			return _playerData;
		}
	}

	/// <summary>
	/// Start is called just before any of the Update methods is called the first time.
	/// </summary>
	void Start()
	{
	}

	/// <summary>
	/// Update is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	void Update()
	{
	}

	protected override void OnChangeItemData()
	{
		// The cache is cleared before the push so that the frame receives data for the new item.
		_playerData = null;
		UpdatePlayerFrameSort();
	}

	private void UpdatePlayerFrameSort()
	{
		// Before the row first becomes visible no frame exists, so nothing is updated; when the
		// frame is created it reads playerData itself.
		if ( objFrame != null )
		{
			var frame = objFrame.GetComponent<PlayerFrameSN>();
			if (frame != null)
			{
				frame.playerData = playerData;
			}
		}
	}

	public GameObject GetFrame()
	{
		return objFrame;
	}

	private void OnBecameInvisibleRenderCheckItem()
	{
		// Rows without a matching player only hide the deselect text and leave the frame and text
		// as they are.
		if (playerData == null)
		{
			if (objDeselectText != null)
			{
				objDeselectText.SetActive(false);
			}
			return;
		}
		
		if ( objFrame != null ) { objFrame.SetActive(false); }
		if ( objText != null ) { objText.SetActive(false); }
	}


	private void OnBecameVisibleRenderCheckItem()
	{
		if (objFrame == null)
		{
			GameObject frame = gameObject.FindFromNameInChildWithCache("PlayerFrame", ref objPlayerFrame);
			// The new frame copies the transform of the "PlayerFrame" placeholder and is moved to
			// sibling index 0, so it comes first among the row's children.
			objFrame = Instantiate(prefabFrame) as GameObject;
			objFrame.CloneTransform(frame);
			objFrame.transform.SetSiblingIndex(0);

			PlayerFrameSN frameSn = objFrame.GetComponent<PlayerFrameSN>();
			frameSn.playerData = playerData;
			frameSn.SetBaseAddRockParts(true);
			frameSn.UpdateItem();
		}
		else
		{
			objFrame.SetActive(true);
		}
	}
}
