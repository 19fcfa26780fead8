/*
 * Keeps running totals of the food, HP, eye and bag bonuses from the wear items the dog has on. It
 * listens to WearController changes, and only when the saved game version is 2256 or higher. A
 * change into the Used state adds a wear's modifiers and a change out of it subtracts the same
 * amounts, so the totals match the worn set. Bag changes also raise a BAG_MAX buff notification.
 */
using UnityEngine;

public class DogWearParamsController : Singleton<DogWearParamsController>
{
    public DogWearParamsController()
    {
        Singleton<DogWearParamsController>.Instance = this;
    }

    public int Food { get; private set; }
    public int HP { get; private set; }
    public int Eye { get; private set; }
    public int Bag { get; private set; }

    private void OnEnable()
    {
        if (Singleton<DBController>.Instance.GetGameVersion() >= 2256)
        {
            Singleton<WearController>.Instance.OnWearChange += InstanceOnOnWearChange;
        }
    }

    /// <summary>
    /// Only crossings into or out of Used count. A Used-to-Used change or a change between two
    /// non-Used states leaves the totals alone.
    /// </summary>
    private void InstanceOnOnWearChange(string wearGuid, WearState oldState, WearState newState)
    {
        if (oldState != WearState.Used && newState == WearState.Used)
        {
            OnPutonWear(wearGuid);
        }
        else if (oldState == WearState.Used && newState != WearState.Used)
        {
            OnPutoffWear(wearGuid);
        }
    }

    private void OnPutonWear(string wearGuid)
    {
        var wear = Singleton<WearController>.Instance.GetWearBehaviour(wearGuid);
        // Food and HP modifiers are scaled by 10, so a FoodModify of 3 adds 30. OnPutoffWear
        // subtracts the same scaled amounts.
        Food += wear.FoodModify * 10;
        Bag += wear.BagModify;
        Eye += wear.EyeModify;
        HP += wear.HPModify * 10;

        if (wear.BagModify != 0 && BuffController.onChangeBuff != null)
        {
            BuffController.onChangeBuff(BuffType.BAG_MAX);
        }
    }

    private void OnPutoffWear(string wearGuid)
    {
        var wear = Singleton<WearController>.Instance.GetWearBehaviour(wearGuid);
        Food -= wear.FoodModify * 10;
        Bag -= wear.BagModify;
        Eye -= wear.EyeModify;
        HP -= wear.HPModify * 10;

        if (wear.BagModify != 0)
        {
            if (BuffController.onChangeBuff != null)
            {
                BuffController.onChangeBuff(BuffType.BAG_MAX);
            }
        }
    }

    private void OnDisable()
    {
        if (Singleton<DBController>.Instance.GetGameVersion() >= 2256)
        {
            Singleton<WearController>.Instance.OnWearChange -= InstanceOnOnWearChange;
        }
    }
}
