/// <summary>
/// MultipleTrigger casts its listed windows to this and calls Show one at a time.
/// </summary>
public interface IWindow
{
    void Show();
}
