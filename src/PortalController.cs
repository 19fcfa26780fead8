using UnityEngine;

/// <summary>
/// The portal, built from parts found in the location.
/// </summary>
public class PortalController : Singleton<PortalController>
{
    public GameObject sticker;
    public int parts;

    public void EnableSticker()
    {
        sticker.SetActive(true);
    }

    public void CollectPart(ItemBehaviour item)
    {
        parts++;
        Debug.Log("Portal parts: " + parts);
    }
}
