// Stand-in for NGUI's inventory example: item templates and databases, item instances, an
// equipment holder with a slot per kind of item, a plain storage, and
// the abstract UI slot that swaps a carried item with its slot on click.
using System.Collections.Generic;
using UnityEngine;

public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket }

	public int id;
	public string name;
	public Slot slot;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

public class InvGameItem
{
	public enum Quality { Broken, Worn, Plain, Sturdy, Fine, Polished, Superior, Masterwork, Rare, Enchanted, Epic, Legendary }

	public int baseItemID;
	public InvBaseItem baseItem;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem baseItem)
	{
		baseItemID = id;
		this.baseItem = baseItem;
	}

	public string name { get { return baseItem != null ? baseItem.name : null; } }
}

public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> sList = new List<InvDatabase>();

	// The enabled databases.
	public static List<InvDatabase> list { get { return sList; } }

	public List<InvBaseItem> items = new List<InvBaseItem>();

	void OnEnable()
	{
		sList.Add(this);
	}

	void OnDisable()
	{
		sList.Remove(this);
	}

	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in sList)
			foreach (InvBaseItem item in db.items)
				if (item != null && item.id == id) return item;
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[8];

	// Puts the item in its base item's slot; returns what was there (or the item, if refused).
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null) return item;
		return Replace(item.baseItem.slot, item);
	}

	// Returns the item that was in the slot. An item made for another slot is handed back.
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None) return item;
		if (item != null && (item.baseItem == null || item.baseItem.slot != slot)) return item;
		InvGameItem previous = mItems[(int)slot];
		mItems[(int)slot] = item;
		return previous;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		return slot == InvBaseItem.Slot.None ? null : mItems[(int)slot];
	}
}

public class UIItemStorage : MonoBehaviour
{
	public int maxItemCount = 8;

	readonly List<InvGameItem> mItems = new List<InvGameItem>();

	public InvGameItem GetItem(int slot)
	{
		return slot >= 0 && slot < mItems.Count ? mItems[slot] : null;
	}

	// Returns the previous item; a slot outside the storage takes nothing and hands the item back.
	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot < 0 || slot >= maxItemCount) return item;
		while (mItems.Count <= slot) mItems.Add(null);
		InvGameItem previous = mItems[slot];
		mItems[slot] = item;
		return previous;
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	// The item picked up by a click and not yet put down.
	static InvGameItem sDragged;

	public UILabel label;

	protected abstract InvGameItem observedItem { get; }

	protected abstract InvGameItem Replace(InvGameItem item);

	// Puts the carried item here and picks up what was here; with nothing carried, picks it up.
	protected virtual void OnClick()
	{
		if (sDragged != null) sDragged = Replace(sDragged);
		else if (observedItem != null) sDragged = Replace(null);
	}

	protected virtual void Update()
	{
		if (label == null) return;
		InvGameItem item = observedItem;
		label.text = item != null ? item.name : "";
	}
}
