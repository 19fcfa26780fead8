/// <summary>
/// The step types that FinishTutorial compares with the current step.
/// </summary>
public enum TutorialSceneTypes
{
    LOW_FOOD,
    EXPLODE,
}
