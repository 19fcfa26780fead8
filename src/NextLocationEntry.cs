/// <summary>
/// Marked serializable for Unity's serializer, though it declares no members.
/// </summary>
[System.Serializable]
public class NextLocationEntry
{
}
