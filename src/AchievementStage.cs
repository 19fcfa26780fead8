[System.Serializable]
public class AchievementStage
{
    public int index;
}
