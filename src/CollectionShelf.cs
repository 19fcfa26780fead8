using UnityEngine;

/// <summary>
/// The shelf where a newly found collection item is shown.
/// </summary>
public class CollectionShelf : MonoBehaviour
{
    public void ShowCollect(ItemBehaviour item)
    {
        CollectionController.Instance.AddCollected(item.ItemGUIDString);
        item.transform.position = transform.position;
        item.EndMoveToShelf();
    }
}
