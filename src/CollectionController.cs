using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The collections: which collection items the player has put on the shelf.
/// </summary>
public class CollectionController : Singleton<CollectionController>
{
    public CollectionShelf shelf;

    private readonly List<string> collected = new List<string>();

    public bool IsItemCollected(string guid)
    {
        return collected.Contains(guid);
    }

    public void AddCollected(string guid)
    {
        if (!collected.Contains(guid))
        {
            collected.Add(guid);
            Debug.Log("Collected " + guid);
        }
    }

    public CollectionShelf GetCollectionShelf()
    {
        return shelf;
    }
}
