using System.Linq;
using UnityEngine;

/// <summary>
/// A block of ground; the buried items in its cell are contained in it until it is destroyed.
/// </summary>
public class FilledBlockController : BlockController
{
    public Vector3 Position
    {
        get { return transform.position; }
    }

    void Start()
    {
        var cell = MapController.Cell(transform.position);
        foreach (var item in FindObjectsOfType<ItemBehaviour>())
        {
            if (item.state == ItemBehaviour.ItemState.Underground && MapController.Cell(item.transform.position).Equals(cell))
            {
                item.SetIsContainedTrue(this);
            }
        }
    }

    public void Explode(bool freeItems)
    {
        MapController.Unregister(this);
        foreach (var item in FindObjectsOfType<ItemBehaviour>().Where(i => i.inBlock == this))
        {
            if (freeItems)
            {
                item.SetIsContainedFalse(true);
            }
            else
            {
                Destroy(item.gameObject);
            }
        }
        Destroy(gameObject);
    }
}
