/// <summary>
/// One tutorial step, serializable so the steps list can hold it.
/// </summary>
[System.Serializable]
public class TutorialSceneEntry
{
    public TutorialSceneTypes type;
}
