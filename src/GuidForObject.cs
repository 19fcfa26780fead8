using System;
using UnityEngine;

/// <summary>
/// The item's identity, a GUID string given to the prefab.
/// </summary>
public class GuidForObject : MonoBehaviour
{
    public string itemGuid;

    public string ItemGUIDString
    {
        get { return itemGuid; }
    }

    public Guid ItemGUID
    {
        get { return new Guid(itemGuid); }
    }
}
