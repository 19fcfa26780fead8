/// <summary>
/// Two item kinds, Simple and Energy, with values zero and one.
/// </summary>
public enum ItemsTypes
{
    Simple,
    Energy,
}
