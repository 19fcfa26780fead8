using UnityEngine;

/// <summary>
/// The dog touching a free item picks it up: plain items go to the bag when there is space,
/// useable items to the inventory when a slot is free, the other kinds fly to their stickers. A dead
/// dog picks nothing up.
/// </summary>
public class ItemPickupTrigger : MonoBehaviour
{
    public ItemBehaviour item;

    private bool value = true;

    public void SetValue(bool value)
    {
        this.value = value;
    }

    public bool OnTriggerBool()
    {
        return value;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!value || other.GetComponent<PlayerController>() == null || !other.GetComponent<DeathContoller>().IsAlive)
        {
            return;
        }
        var bag = BagController.Instance;
        bool special = item.isGoldItem || item.isCrystalItem || item.isRollBallItem || item.isPortalItem || item.IsUseableItem ||
                       (item.iteminside != null && item.iteminside.isTaskItem);
        if (item.IsUseableItem ? !InventoryItemsController.Instance.HasEmptySlot() : !special && !bag.IsEnoughSpace())
        {
            item.NoSpaceInBag();
            return;
        }
        if (!item.PickupAndDisableTrigger())
        {
            return;
        }
        if (special)
        {
            item.PickupAsItem(item.transform.position, bag.BagBar.transform.position, bag, 0);
        }
        else
        {
            bag.PlaceToBag(item);
        }
    }
}
