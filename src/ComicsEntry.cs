/// <summary>
/// Serializable class with no fields, so it holds no data itself.
/// </summary>
[System.Serializable]
public class ComicsEntry
{
}
