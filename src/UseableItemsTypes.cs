/// <summary>
/// The saved item kinds that OnLoad switches on to rebuild each record.
/// </summary>
public enum UseableItemsTypes
{
    LIGHTER,
    POINTER,
    TNT,
}
