using System.Collections.Generic;

/// <summary>
/// Item counts by item id, e.g. "coins". A missing item counts as 0.
/// </summary>
public class Inventory
{
    public Dictionary<string, int> contents;

    public Inventory() : this(null)
    {
    }

    /// <summary>
    /// Wraps the given dictionary, so updates change it; null starts empty.
    /// </summary>
    public Inventory(Dictionary<string, int> contents)
    {
        this.contents = contents ?? new Dictionary<string, int>();
    }

    public int GetCount(string itemId)
    {
        int count;
        return contents.TryGetValue(itemId, out count) ? count : 0;
    }

    /// <summary>
    /// Adds the amount to the item's count (a negative amount takes away), or sets the count to it
    /// when replace is true.
    /// </summary>
    public void UpdateInventoryItem(string itemId, int amount, bool replace = false)
    {
        contents[itemId] = replace ? amount : GetCount(itemId) + amount;
    }

    /// <summary>
    /// Adds each count of the change, negative counts taking away.
    /// </summary>
    public void UpdateInventory(Inventory change)
    {
        foreach (var item in change.contents)
        {
            UpdateInventoryItem(item.Key, item.Value);
        }
    }
}
