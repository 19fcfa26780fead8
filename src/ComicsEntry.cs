[System.Serializable]
public class ComicsEntry
{
    public ComicsImageEntry[] images;
}
