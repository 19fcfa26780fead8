using UnityEngine;

/// <summary>
/// The item panel: its buttons use the items that the inventory slots hold.
/// </summary>
public class ItemPanelController
{
    /// <summary>
    /// Set while an item is dragged from the panel; windows do not open meanwhile.
    /// </summary>
    public static bool blockAnything;

    /// <summary>
    /// Uses the item of a slot; its slot is freed only when the item is used, so an item that
    /// refuses (a rocket on the surface) stays in it.
    /// </summary>
    public static bool UseFromSlot(GameObject slot)
    {
        if (!slot.GetComponent<ICanBeAddedToPanel>().ClickFromPanel())
        {
            return false;
        }
        InventoryItemsController.Instance.slots.Remove(slot);
        return true;
    }
}
