using UnityEngine;

/// <summary>
/// The dog's food: its value, the bar that shows it and the upgrade that sets its maximum.
/// </summary>
public class FoodController : Singleton<FoodController>
{
    public CircleBarBehaviour Bar;
    public UpgradeWindowPanel Upgrader;

    [SerializeField] private float startValue;

    public float Value { get; private set; }

    void Start()
    {
        Value = startValue;
        Bar.SetValue(Value / Upgrader.GetMaxValue(), true);
    }

    /// <summary>
    /// Adds food up to the maximum; updateBar shows the new value on the bar, instant without
    /// animation.
    /// </summary>
    public void AddFood(float value, bool updateBar, bool instant)
    {
        Value = Mathf.Clamp(Value + value, 0, Upgrader.GetMaxValue());
        if (updateBar)
        {
            Bar.SetValue(Value / Upgrader.GetMaxValue(), instant);
        }
    }
}
