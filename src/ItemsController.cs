using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The items of the location: the ones lying in it, the data of every item kind, and spawning
/// items from their GUIDs.
/// </summary>
public class ItemsController : Singleton<ItemsController>
{
    public List<ItemBehaviour> Items = new List<ItemBehaviour>();
    public List<LocationItemData> items = new List<LocationItemData>();
    public List<ItemBehaviour> useableItemsBehaviour = new List<ItemBehaviour>();
    public Transform ItemsInBag;
    public ItemBehaviour itemPrefab;

    public GameObject specialTeleport;
    public GameObject specialTeleportTop;
    public GameObject specialCollection;
    public GameObject specialCollectionTop;
    public GameObject specialCollectionTopText;
    public GameObject specialQuest;
    public GameObject specialQuestTop;
    public GameObject specialQuestTopText;

    public AnimationClip hideByLightAnim;
    public AnimationClip showByLightAnim;

    /// <summary>
    /// Takes in the items placed in the location; those lying free are not contained.
    /// </summary>
    void Start()
    {
        foreach (var item in FindObjectsOfType<ItemBehaviour>())
        {
            if (!Items.Contains(item))
            {
                Items.Add(item);
            }
            if (item.state == ItemBehaviour.ItemState.Free)
            {
                item.SetIsContainedFalse(false);
            }
        }
    }

    /// <summary>
    /// Creates the item of that GUID; without a location record it is not placed in the world.
    /// </summary>
    public ItemBehaviour SpawnItem(DBDateItem data, string guid)
    {
        var item = Instantiate(itemPrefab);
        item.Init(items.FirstOrDefault(d => d.ItemGUIDString == guid));
        item.DbData = data;
        if (data != null)
        {
            item.transform.position = new Vector3(data.PositionX, data.PositionY);
            item.SetCount(data.Count);
        }
        else
        {
            item.gameObject.SetActive(false);
        }
        Items.Add(item);
        return item;
    }

    /// <summary>
    /// Creates a free item lying at the position, ready to be picked up.
    /// </summary>
    public GameObject SpawnFreeItem(string guid, Vector3 pos, int count)
    {
        var item = SpawnItem(null, guid);
        item.gameObject.SetActive(true);
        item.transform.position = pos;
        item.SetCount(count);
        item.SetIsContainedFalse(true);
        return item.gameObject;
    }

    /// <summary>
    /// Creates a free item that holds the useable item of that GUID.
    /// </summary>
    public void SpawnFreeUseableItems(string guid, float x, float y)
    {
        var item = Instantiate(itemPrefab);
        item.IsUseableItem = true;
        item.transform.position = new Vector3(x, y);
        item.InitAsUseable(guid);
        item.SetIsContainedFalse(true);
        useableItemsBehaviour.Add(item);
        Items.Add(item);
    }
}
