/*
 * Wraps one of four item data kinds with a tag naming which kind it holds, so mixed items can be
 * handled as one type. Each constructor sets the tag, and the typed accessors cast the stored
 * object only when the tag matches, returning null otherwise. The == operator compares the wrapped
 * objects of the same kind. Equals and GetHashCode also depend on the wrapper's own identity.
 */
using System;

public class JointItemData
{
	public enum ItemType
	{
		None,
		Equip,
		Weapon,
		Sengoku,
		Consumable
	}

	/// <summary>
	/// Each constructor sets this to a kind other than None.
	/// </summary>
	private JointItemData.ItemType iType;

	private GameDataBase itemData;

	/// <summary>
	/// Only the Equip constructor changes this, so other kinds keep true.
	/// </summary>
	public bool bProtect = true;

	public EquipItemData equipData
	{
		get
		{
			// Returns null for any other kind instead of attempting the cast.
			return (this.iType != JointItemData.ItemType.Equip) ? null : ((EquipItemData)this.itemData);
		}
	}

	public ConstWeaponData weaponData
	{
		get
		{
			return (this.iType != JointItemData.ItemType.Weapon) ? null : ((ConstWeaponData)this.itemData);
		}
	}

	public ConstSengokuEquipData sengokuData
	{
		get
		{
			return (this.iType != JointItemData.ItemType.Sengoku) ? null : ((ConstSengokuEquipData)this.itemData);
		}
	}

	public ConstConsumablesData consumableData
	{
		get
		{
			return (this.iType != JointItemData.ItemType.Consumable) ? null : ((ConstConsumablesData)this.itemData);
		}
	}

	public JointItemData(EquipItemData data, bool protect = true)
	{
		this.iType = JointItemData.ItemType.Equip;
		this.itemData = data;
		this.bProtect = protect;
	}

	public JointItemData(ConstWeaponData data)
	{
		this.iType = JointItemData.ItemType.Weapon;
		this.itemData = data;
	}

	public JointItemData(ConstSengokuEquipData data)
	{
		this.iType = JointItemData.ItemType.Sengoku;
		this.itemData = data;
	}

	public JointItemData(ConstConsumablesData data)
	{
		this.iType = JointItemData.ItemType.Consumable;
		this.itemData = data;
	}

	public JointItemData.ItemType GetItemType()
	{
		return this.iType;
	}

	public override bool Equals(object obj)
	{
		JointItemData jointItemData = obj as JointItemData;
		if ((object)jointItemData == null)
		{
			return false;
		}
		if (this.GetItemType() != jointItemData.GetItemType())
		{
			return false;
		}
		// base.Equals is object's reference check, so this passes only when obj is this same
		// instance; two wrappers around the same data are unequal here although == calls them
		// equal.
		if (base.Equals(obj))
		{
			switch (this.GetItemType())
			{
			case JointItemData.ItemType.Equip:
				return this.equipData == jointItemData.equipData;
			case JointItemData.ItemType.Weapon:
				return this.weaponData == jointItemData.weaponData;
			case JointItemData.ItemType.Sengoku:
				return this.sengokuData == jointItemData.sengokuData;
			case JointItemData.ItemType.Consumable:
				return this.consumableData == jointItemData.consumableData;
			}
		}
		return false;
	}

	public static bool operator ==(JointItemData a, JointItemData b)
	{
		// The same instance, or two nulls, count as equal. Otherwise both must be non-null and of
		// one kind, and then the wrapped objects are compared with that kind's == operator.
		if (object.ReferenceEquals(a, b))
		{
			return true;
		}
		if ((object)a == null || (object)b == null)
		{
			return false;
		}
		if (a.GetItemType() != b.GetItemType())
		{
			return false;
		}
		switch (a.GetItemType())
		{
		case JointItemData.ItemType.Equip:
			return a.equipData == b.equipData;
		case JointItemData.ItemType.Weapon:
			return a.weaponData == b.weaponData;
		case JointItemData.ItemType.Sengoku:
			return a.sengokuData == b.sengokuData;
		case JointItemData.ItemType.Consumable:
			return a.consumableData == b.consumableData;
		}
		// Reached only for kind None, so two distinct None wrappers are never equal.
		return false;
	}

	public static bool operator !=(JointItemData a, JointItemData b)
	{
		return !(a == b);
	}

	public override int GetHashCode()
	{
		// Stays 0 for kind None.
		int nHash = 0;
		switch (this.GetItemType())
		{
		case JointItemData.ItemType.Equip:
			nHash = this.equipData.GetHashCode();
			break;
		case JointItemData.ItemType.Weapon:
			nHash = this.weaponData.GetHashCode();
			break;
		case JointItemData.ItemType.Sengoku:
			nHash = this.sengokuData.GetHashCode();
			break;
		case JointItemData.ItemType.Consumable:
			nHash = this.consumableData.GetHashCode();
			break;
		}
		// Mixes object's reference-based hash with the wrapped data's hash, in line with Equals,
		// which also requires the same instance.
		return base.GetHashCode() ^ nHash;
	}
}
