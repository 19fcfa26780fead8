/*
 * Health starts at the upgrade's maximum, and each change is clamped between zero and that
 * maximum; reaching zero calls Die on the death controller.
 */
using UnityEngine;

/// <summary>
/// The dog's health; at zero the dog dies.
/// </summary>
public class HealthController : Singleton<HealthController>
{
    public UpgradeWindowPanel Upgrader;
    public DeathContoller deathController;

    public float Value { get; private set; }

    void Start()
    {
        Value = Upgrader.GetMaxValue();
    }

    public void AddHealth(float value)
    {
        Value = Mathf.Clamp(Value + value, 0, Upgrader.GetMaxValue());
        if (Value <= 0)
        {
            deathController.Die();
        }
    }
}
