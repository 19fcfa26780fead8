using System;

/// <summary>
/// Modifiers on the dog's parameters from its wears and boosts.
/// </summary>
public class BuffController : Singleton<BuffController>
{
    public static Action<BuffType> onChangeBuff;

    public int bagMaxModify;
    public float sellItemGoldModify = 1;

    public int GetBagMaxMofidy()
    {
        var wears = DogWearParamsController.Instance;
        return bagMaxModify + (wears != null ? wears.Bag : 0);
    }

    /// <summary>
    /// Each eye point of the wears adds a tenth to the dog's light.
    /// </summary>
    public float GetDogLightModify()
    {
        var wears = DogWearParamsController.Instance;
        return 1f + (wears != null ? wears.Eye : 0) / 10f;
    }

    public float GetSellItemGoldModify()
    {
        return sellItemGoldModify;
    }
}
