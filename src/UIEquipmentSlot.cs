using UnityEngine;

/// <summary>
/// This script will magically make item slots work as a storage location that simply holds items.
/// Inventory engine's ItemSlot class is abstract, so it can be extended to include some additional
/// functionality such as filtering.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	/// <summary>
	/// With no equipment the slot shows nothing, and Replace hands the item back, so a drop is
	/// refused.
	/// </summary>
	public InvEquipment equipment;
	/// <summary>
	/// The equipment slot this UI slot reads and writes.
	/// </summary>
	public InvBaseItem.Slot slot;

	/// <summary>
	/// Get the item being observed. This property is used internally.
	/// </summary>

	override protected InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	/// <summary>
	/// Replace the item. This property is used internally.
	/// </summary>

	override protected InvGameItem Replace (InvGameItem item) { return (equipment != null) ? equipment.Replace(slot, item) : item; }
}
