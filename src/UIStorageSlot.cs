using UnityEngine;

/// <summary>
/// This script will magically make item slots work as a storage location that simply holds items.
/// Inventory engine's ItemSlot class is abstract, so it can be extended to include some additional
/// functionality such as filtering.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	/// <summary>
	/// With no storage the slot shows nothing, and Replace returns the item unchanged.
	/// </summary>
	public UIItemStorage storage;
	/// <summary>
	/// Index of the storage entry this UI slot mirrors.
	/// </summary>
	public int slot;

	/// <summary>
	/// Get the item being observed. This property is used internally.
	/// </summary>

	override protected InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	/// <summary>
	/// Replace the item. This property is used internally.
	/// </summary>

	override protected InvGameItem Replace (InvGameItem item) { return (storage != null) ? storage.Replace(slot, item) : item; }
}
