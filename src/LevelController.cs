/// <summary>
/// The level being played: the main level (location) and the current level within it.
/// </summary>
public class LevelController
{
    public static int currentMainLevel = 1;
    public static int currentLevel = 1;
}
