/// <summary>
/// Exposes an item's GUID string, in the same shape as GuidForObject's property.
/// </summary>
public interface IGuidObject
{
    string ItemGUIDString { get; }
}
