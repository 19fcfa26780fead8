[System.Serializable]
public class NextLocationEntry
{
    public int level;
}
