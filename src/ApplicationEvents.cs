public class ApplicationEvents
{
    /// <summary>
    /// Raised by LoadingScreen once the level is loaded.
    /// </summary>
    public sealed class OnLoad : ExEvent.BaseEvent
    {
    }
}
