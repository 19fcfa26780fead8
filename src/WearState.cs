/// <summary>
/// A wear's saved state: bought, or bought and worn.
/// </summary>
public enum WearState
{
    Bought,
    Used,
}
