/// <summary>
/// A value that changed with the second version of the game: saves made by version 2256 or later
/// use newValue, older saves keep oldValue.
/// </summary>
[System.Serializable]
public class Version2DependensFloatValue
{
    public float oldValue;
    public float newValue;

    public float Value
    {
        get { return DBController.Instance.GetGameVersion() >= 2256 ? newValue : oldValue; }
    }
}
