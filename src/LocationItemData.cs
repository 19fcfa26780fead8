using UnityEngine;

/// <summary>
/// What an item found in the location is: its identity, icon, price and collection.
/// </summary>
public class LocationItemData : MonoBehaviour
{
    public Collection collection;
    public bool isTaskItem;
    public Version2DependensFloatValue Price;
    public Sprite icon;

    public GuidForObject GuidForObject
    {
        get { return GetComponent<GuidForObject>(); }
    }

    public string ItemGUIDString
    {
        get { return GuidForObject.ItemGUIDString; }
    }
}
