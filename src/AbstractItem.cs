using System;
using UnityEngine;

/// <summary>
/// Base of everything the player can own: store items, dogs, wears and the useable items.
/// </summary>
public class AbstractItem : MonoBehaviour, ICanBeAddedToPanel
{
    public string storeID;

    protected GuidForObject guid;

    protected DBDataUseableItem data;

    public string ItemGUIDString
    {
        get { return GuidForObject.ItemGUIDString; }
    }

    public Guid ItemGUID
    {
        get { return GuidForObject.ItemGUID; }
    }

    public GuidForObject GuidForObject
    {
        get
        {
            if (guid == null)
            {
                guid = GetComponent<GuidForObject>();
            }
            return guid;
        }
    }

    /// <summary>
    /// The save record of a placed item, handed over by UseableItemController.
    /// </summary>
    public DBDataUseableItem Data
    {
        get { return data; }
        set { data = value; }
    }

    public virtual Sprite GetIcon()
    {
        return null;
    }

    public virtual bool ClickFromPanel()
    {
        return false;
    }

    /// <summary>
    /// A bought or found item goes to a free inventory slot.
    /// </summary>
    public virtual void OnBuy(bool b)
    {
        InventoryItemsController.Instance.SetItemToSlot(InventoryItemsController.Instance.GetItemPrefab(ItemGUIDString), b);
    }

    protected void OnGetByRoll(int count, bool b)
    {
        for (int i = 0; i < count; i++)
        {
            OnBuy(b);
        }
    }
}
