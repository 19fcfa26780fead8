/// <summary>
/// Save record with a 2D position and a Guid string; DBController stores it in its Keys list.
/// </summary>
public class DBDataKey
{
    public float PositionX;
    public float PositionY;
    public string Guid;
}
