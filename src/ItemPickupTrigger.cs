using UnityEngine;

/// <summary>
/// The dog touching a free item picks it up: plain items go to the bag when there is space,
/// the other kinds fly to their stickers.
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
        if (!value || other.GetComponent<PlayerController>() == null)
        {
            return;
        }
        var bag = BagController.Instance;
        bool special = item.isGoldItem || item.isCrystalItem || item.isRollBallItem || item.isPortalItem || item.IsUseableItem ||
                       (item.iteminside != null && item.iteminside.isTaskItem);
        if (!special && !bag.IsEnoughSpace())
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
