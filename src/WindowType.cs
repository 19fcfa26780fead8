/// <summary>
/// Window kinds; only a popup kind is defined.
/// </summary>
public enum WindowType
{
    Popup,
}
