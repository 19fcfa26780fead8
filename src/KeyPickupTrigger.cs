/*
 * Adds the linked key to the inventory bag each time an object with a PlayerController enters this
 * trigger.
 */
using UnityEngine;

public class KeyPickupTrigger : ItemPickupTrigger
{
    public KeyBehaviour key;

    public void OnTriggerEnter2D(Collider2D other)
    {
        PlayerController p = other.gameObject.GetComponent<PlayerController>();
        if (p)
        {
            InventoryItemsController.Instance.AddKeyInBag(key);
        }
    }
}
