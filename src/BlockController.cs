using UnityEngine;

/// <summary>
/// A cell of the map.
/// </summary>
public class BlockController : MonoBehaviour
{
    protected virtual void Awake()
    {
        MapController.Register(this);
    }

    protected virtual void OnDestroy()
    {
        MapController.Unregister(this);
    }
}
