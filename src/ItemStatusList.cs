/*
 * Opens a status window for one item and, when a list of two or more items is given, lets the user
 * swipe through that list in a loop. Init builds the first window, OnItemSlideEnd replaces the
 * current window with a neighbouring entry's window, and Close tears down the shared fade object
 * once no window is left. displayCount counts the windows alive at the same time. A swipe adds one
 * while the old window slides away, each Close removes one, and further swipes are dropped until
 * the count is back to 1.
 */
using System;
using UnityEngine;

public class ItemStatusList
{
	public JointItemData itemData;

	public JointItemData[] itemList;

	public ItemStatus itemStatus;

	public bool isHave;

	private GameObject __messageReciever;

	private int activeIndex;

	private int displayCount;

	public GameObject fadeObj;

	/// <summary>
	/// Offset a window is moved by during a swipe, one hundredth of wxScreen, read when the object
	/// is built.
	/// </summary>
	private float displacement = CameraMain.Instance.wxScreen * 0.01f;

	public GameObject messageReciever
	{
		get
		{
			// Prefers the current window's receiver, so a change made on the window is seen here;
			// the private field is used only while no window exists.
			return (!(this.itemStatus != null)) ? this.__messageReciever : this.itemStatus.messageReciever;
		}
		set
		{
			this.__messageReciever = value;
			if (this.itemStatus != null)
			{
				this.itemStatus.messageReciever = value;
			}
		}
	}

	public void Init()
	{
		// A missing or one-entry list shows itemData alone, with no fade object, and
		// OnItemSlideEnd later ignores swipes for it.
		if (this.itemList == null || this.itemList.Length <= 1)
		{
			switch (this.itemData.GetItemType())
			{
			case JointItemData.ItemType.Equip:
				this.itemStatus = KTUIRoot.ItemStatus(this.itemData.equipData, this.messageReciever, this.itemData.bProtect, true);
				break;
			case JointItemData.ItemType.Weapon:
				this.itemStatus = KTUIRoot.ItemStatusConstData(this.itemData.weaponData, this.messageReciever);
				break;
			case JointItemData.ItemType.Sengoku:
				this.itemStatus = KTUIRoot.ItemStatusConstData(this.itemData.sengokuData, this.messageReciever);
				break;
			case JointItemData.ItemType.Consumable:
				this.itemStatus = KTUIRoot.ItemStatusConstData(this.itemData.consumableData, this.messageReciever, this.isHave);
				break;
			}
		}
		else
		{
			// Starts at the entry equal to itemData under JointItemData's == operator, which
			// compares wrapped data; if none matches, activeIndex keeps its current value, 0 on a
			// fresh object.
			for (int i = 0; i < this.itemList.Length; i++)
			{
				if (this.itemList[i] == this.itemData)
				{
					this.activeIndex = i;
					break;
				}
			}
			// One fade object, with tap detection and a camera at a depth 0.1 above the current
			// maximum, is shared by every window this list shows.
			this.fadeObj = new GameObject("ItemListFade");
			this.fadeObj.AddComponent<KTUIDetectOutputTap>();
			LayerID layerID = LayerID.Effect;
			this.fadeObj.AddCameraComponent<KTUIEffectedCamera>(layerID, CameraBase.GetMaxDepth() + 0.1f, true);
			this.itemStatus = this.CreateItemStatus(this.activeIndex, false, this.isHave);
			if (this.itemStatus == null)
			{
				// An entry of type None gives no window; Close then takes displayCount from 0 to
				// -1, which closes the fade object and sends OnItemStatusExit.
				this.Close();
			}
			else
			{
				this.itemStatus.parentList = this;
				this.itemStatus.noFade = true;
				this.itemStatus.messageReciever = this.__messageReciever;
				this.displayCount = 1;
			}
		}
	}

	private ItemStatus CreateItemStatus(int index, bool isNoAnime = true, bool isHave = false)
	{
		// Uses the same type dispatch as Init's single-item path, applied to the list entry at
		// index, and returns null for ItemType.None so callers can detect it.
		JointItemData.ItemType itemType = this.itemList[index].GetItemType();
		ItemStatus itemStatus;
		switch (itemType)
		{
		case JointItemData.ItemType.Equip:
			itemStatus = KTUIRoot.ItemStatus(this.itemList[index].equipData, this.messageReciever, this.itemList[index].bProtect, true);
			break;
		case JointItemData.ItemType.Weapon:
			itemStatus = KTUIRoot.ItemStatusConstData(this.itemList[index].weaponData, this.messageReciever);
			break;
		case JointItemData.ItemType.Sengoku:
			itemStatus = KTUIRoot.ItemStatusConstData(this.itemList[index].sengokuData, this.messageReciever);
			break;
		case JointItemData.ItemType.Consumable:
			itemStatus = KTUIRoot.ItemStatusConstData(this.itemList[index].consumableData, this.messageReciever, isHave);
			break;
		default:
			return null;
		}
		itemStatus.isNoAnime = isNoAnime;
		return itemStatus;
	}

	public void OnItemSlideEnd(bool isRight)
	{
		// A displayCount above 1 means the previous swipe's outgoing window is still alive, so a
		// new swipe is dropped.
		if (this.itemStatus == null || this.itemList == null || this.itemList.Length <= 1 || this.displayCount > 1)
		{
			return;
		}
		// A right swipe moves to the previous entry and a left swipe to the next, both wrapping:
		// with 3 entries and activeIndex 0, a right swipe picks 2.
		int nextIndex = ((!isRight) ? this.GetRightIndex() : this.GetLeftIndex());
		// A None entry refuses the swipe and leaves the current window in place.
		if (this.itemList[nextIndex].GetItemType() == JointItemData.ItemType.None)
		{
			return;
		}
		// The old window slides out in the swipe's direction and loses its KTUIMostTopWindow
		// component, while the new one starts at the opposite offset and moves to 0, so the two
		// travel side by side.
		this.itemStatus.SetMoveDestination((!isRight) ? (-this.displacement) : this.displacement);
		UnityEngine.Object.Destroy(this.itemStatus.GetComponent<KTUIMostTopWindow>());
		this.activeIndex = nextIndex;
		this.itemStatus = this.CreateItemStatus(this.activeIndex, true, this.isHave);
		this.itemStatus.parentList = this;
		this.itemStatus.noFade = true;
		this.itemStatus.isNoAnime = true;
		this.itemStatus.messageReciever = this.__messageReciever;
		this.itemStatus.Reposition((!isRight) ? this.displacement : (-this.displacement));
		this.itemStatus.SetMoveDestination(0f);
		// Counts the outgoing window as still open alongside the new one.
		this.displayCount++;
		if (this.messageReciever != null)
		{
			this.messageReciever.SendMessage("OnItemStatusSwipe", isRight, SendMessageOptions.DontRequireReceiver);
		}
	}

	private int GetLeftIndex()
	{
		// Wraps from the first entry to the last: activeIndex 0 in a list of 4 gives 3.
		return (this.activeIndex <= 0) ? (this.itemList.Length - 1) : (this.activeIndex - 1);
	}

	private int GetRightIndex()
	{
		return (this.activeIndex >= this.itemList.Length - 1) ? 0 : (this.activeIndex + 1);
	}

	public void Close()
	{
		// Decrements before comparing, so with two windows open the first Close only lowers the
		// count to 1 and the shared fade object stays.
		if ((this.displayCount -= 1) <= 0)
		{
			this.fadeObj.Close(null);
			if (this.messageReciever != null)
			{
				this.messageReciever.SendMessage("OnItemStatusExit", SendMessageOptions.DontRequireReceiver);
			}
			this.itemStatus = null;
		}
	}

	public void Exit()
	{
		if (this.itemStatus != null)
		{
			this.itemStatus.Exit();
		}
	}
}
