using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The inventory: a few slots for useable items, and the keys found.
/// </summary>
public class InventoryItemsController : Singleton<InventoryItemsController>
{
    public int slotsCount = 4;
    public List<GameObject> slots = new List<GameObject>();
    public List<string> keys = new List<string>();

    /// <summary>
    /// The key flies out of the location into the inventory; entering its trigger again does
    /// nothing once it is taken.
    /// </summary>
    public void AddKeyInBag(KeyBehaviour key)
    {
        if (!key.PickupAndDisableTrigger())
        {
            return;
        }
        keys.Add(key.ItemGUIDString);
        key.PickupAsItem(key.transform.position, key.transform.position, BagController.Instance, 0);
    }

    public GameObject GetItemPrefab(string guid)
    {
        return UseableItemController.Instance.GetItem(guid);
    }

    public bool HasEmptySlot()
    {
        return slots.Count < slotsCount;
    }

    /// <summary>
    /// Puts the item in a free slot; found, returned and bought items alike pass b as true.
    /// </summary>
    public void SetItemToSlot(GameObject prefab, bool b)
    {
        if (!HasEmptySlot())
        {
            throw new NotEnoughEmptySlotsException();
        }
        slots.Add(prefab);
        Debug.Log(prefab.name + " goes into the inventory");
    }
}
