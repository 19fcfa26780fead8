/// <summary>
/// Names of game sounds, with NONE first so a default value is NONE.
/// </summary>
public enum AudioTypes
{
    NONE,
    CURE,
    DOG_EAT,
    DOG_EAT_MONEY,
    FULL_BAG,
    GOLD_GET,
    NEW_OBJECT_FIND,
    NEW_OBJECT_FLY,
    OBJECT_FIND,
    RADIO_GET,
    ROCKET_START,
}
