/// <summary>
/// Serializable class with no members, so it carries no data itself.
/// </summary>
[System.Serializable]
public class AchievementStage
{
}
