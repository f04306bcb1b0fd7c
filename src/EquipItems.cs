using UnityEngine;

/// <summary>
/// Example script showing how to equip random items on the GameObject (can be an NPC).
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// Array of item IDs.
	/// </summary>

	public int[] itemIDs;

	/// <summary>
	/// Runs once. The component removes itself afterwards, whether or not anything was equipped.
	/// </summary>
	void Start ()
	{
		// A null or empty array skips straight to removing the component.
		if (itemIDs != null && itemIDs.Length > 0)
		{
			// Get the InvEquipment component on the player
			InvEquipment equipment = GetComponent<InvEquipment>();

			// If the player has no equipment component, add one
			if (equipment == null) equipment = gameObject.AddComponent<InvEquipment>();

			// Total number of item qualities
			int maxQuality = 12;

			// We want to equip all items, one at a time
			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];

				// Find the specified item
				InvBaseItem baseItem = InvDatabase.FindByID(itemID);

				// Unknown IDs are logged and skipped, and the remaining items are still equipped.
				// Integer Random.Range excludes its upper bound, so quality falls in 0 to 11.
				if (baseItem != null)
				{
					// The Game Item is the *instance* of the item -- with its own item level, stats and quality
					InvGameItem gameItem = new InvGameItem(itemID, baseItem);

					// Let's make it a randomized quality
					gameItem.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);

					// All items are of level 1 right now, so let's randomize the level as well
					gameItem.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

					// Equip the item
					equipment.Equip(gameItem);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + itemID);
			}
		}

		// This script serves no further purpose
		Destroy(this);
	}
}
