using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Example script showing how to equip a random item.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		// Clicking does nothing until an equipment target is assigned.
		if (equipment == null) return;

		// The only database all this time
		List<InvBaseItem> items = InvDatabase.list[0].items;

		// Random.Range(0, 0) returns 0, so without this check items[0] would throw on an empty
		// list.
		if (items.Count == 0) return;

		// Total number of item qualities
		int maxQuality = 12;

		// Pick an item at random
		int index = Random.Range(0, items.Count);
		// Integer Random.Range excludes Count, so the index is always in range.
		InvBaseItem baseItem = items[index];

		// The Game Item is the *instance* of the item -- with its own item level, stats and quality
		InvGameItem gameItem = new InvGameItem(index, baseItem);

		// Let's make it a randomized quality
		gameItem.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);

		// All items are of level 1 right now, so let's randomize the level as well
		gameItem.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip the item
		equipment.Equip(gameItem);
	}
}
