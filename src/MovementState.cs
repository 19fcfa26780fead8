/// <summary>
/// Two movement states, Stay and Run; Stay is the default value.
/// </summary>
public enum MovementState
{
    Stay,
    Run,
}
