/// <summary>
/// A collection that items can belong to; its items are shown on the collection shelf.
/// </summary>
[System.Serializable]
public class Collection
{
}
