using UnityEngine;

/// <summary>
/// The dog's sleep. A blocked sleep is one the dog falls into by itself in the kennel.
/// </summary>
public class SleepController : Singleton<SleepController>
{
    public bool IsSleeping { get; private set; }

    public void StartBlockedSleep()
    {
        IsSleeping = true;
        Debug.Log("The dog falls asleep");
    }

    public void WakeUp()
    {
        if (!IsSleeping)
        {
            return;
        }
        IsSleeping = false;
        Debug.Log("The dog wakes up");
    }
}
