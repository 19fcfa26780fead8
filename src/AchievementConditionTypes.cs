/// <summary>
/// Two named achievement condition kinds, with default values zero and one.
/// </summary>
public enum AchievementConditionTypes
{
    MISK_EAT,
    USE_ITEM,
}
