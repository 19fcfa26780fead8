/// <summary>
/// Save record of an item lying in the location.
/// </summary>
public class DBDateItem
{
    public string Guid;
    public ItemsTypes ItemType;
    public ItemBehaviour.ItemState State;
    public int Count;
    public float PositionX;
    public float PositionY;
}
