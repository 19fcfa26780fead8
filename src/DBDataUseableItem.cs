/// <summary>
/// Save record of a useable item placed in a level (lighter, pointer, TNT).
/// </summary>
public class DBDataUseableItem
{
    public int level;
    public string Guid;
    public UseableItemsTypes Type;
    public float PositionX;
    public float PositionY;
    public bool BoolValue;
    public int IntValue;

    public DBDataUseableItem(int level)
    {
        this.level = level;
    }
}
