/// <summary>
/// Holds the bag's contents as an array of strings, null until assigned.
/// </summary>
public class DBBagData
{
    public string[] ItemsInBag;
}
