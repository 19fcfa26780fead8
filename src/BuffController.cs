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
        return bagMaxModify + DogWearParamsController.Instance.Bag;
    }

    /// <summary>
    /// Each eye point of the wears adds a tenth to the dog's light.
    /// </summary>
    public float GetDogLightModify()
    {
        return 1f + DogWearParamsController.Instance.Eye / 10f;
    }

    public float GetSellItemGoldModify()
    {
        return sellItemGoldModify;
    }
}
