/*
 * Counts down the seconds until energy is full on each frame and runs a timed unlimited-energy
 * mode. SetUnlimEnergy sets the remaining unlimited time and raises OnUnlimEnergyChange only when
 * the flag actually changes. Update turns the mode off once its time runs out.
 */
using System;
using UnityEngine;

/// <summary>
/// The dog's energy: the time until it is full again, and unlimited energy bought in the store.
/// </summary>
public class EnergyController : Singleton<EnergyController>
{
    public static bool IsUnlimEnergyEnabled;
    public static event Action<bool> OnUnlimEnergyChange;

    public AbstractItem iapObject;
    public EnergyTimerRespBehaviour timerResp;

    public float secondsToFull;
    public float unlimEnergySeconds = 3600;

    private float unlimEnergyLeft;

    public void AddEnergyByTime(int value)
    {
        secondsToFull = Mathf.Max(0, secondsToFull - value);
    }

    public float GetSecondsForTimer()
    {
        return secondsToFull;
    }

    public void SetUnlimEnergy(bool enabled)
    {
        // Enabling again while the mode is active restarts the full duration, for example 3600
        // seconds, without raising the event.
        unlimEnergyLeft = enabled ? unlimEnergySeconds : 0;
        if (IsUnlimEnergyEnabled == enabled)
        {
            return;
        }
        IsUnlimEnergyEnabled = enabled;
        if (OnUnlimEnergyChange != null)
        {
            OnUnlimEnergyChange(enabled);
        }
    }

    void Update()
    {
        secondsToFull = Mathf.Max(0, secondsToFull - Time.deltaTime);
        if (IsUnlimEnergyEnabled)
        {
            unlimEnergyLeft -= Time.deltaTime;
            if (unlimEnergyLeft <= 0)
            {
                SetUnlimEnergy(false);
            }
        }
    }
}
