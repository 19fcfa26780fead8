public class DogEvents
{
    /// <summary>
    /// Raised by DeathContoller when the dog dies.
    /// </summary>
    public sealed class OnDeath : ExEvent.BaseEvent
    {
    }
}
