/// <summary>
/// Declares a single boolean query, CanFloorFall, for the implementing type.
/// </summary>
public interface IFloorFaller
{
    bool CanFloorFall();
}
