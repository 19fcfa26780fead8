/// <summary>
/// Buff kind passed to BuffController.onChangeBuff; BAG_MAX is its only member and its default.
/// </summary>
public enum BuffType
{
    BAG_MAX,
}
