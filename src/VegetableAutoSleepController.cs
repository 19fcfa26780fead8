using UnityEngine;

/// <summary>
/// Counts how long the dog has been idle since the last registered action, and hands a pending
/// sleep after a meal on to AutoSleepController.
/// </summary>
public class VegetableAutoSleepController : MonoBehaviour
{
    public static VegetableAutoSleepController instance;

    public bool sleepAfterEat;
    public bool actionWasRegistered;

    private float lastActionTime;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        DogBehaviour.instance.OnStateChange += OnDogStateChange;
    }

    void OnDisable()
    {
        DogBehaviour.instance.OnStateChange -= OnDogStateChange;
    }

    private void OnDogStateChange(MovementState state)
    {
        RegisterAction(state != MovementState.Stay);
    }

    /// <summary>
    /// Restarts the idle count; b tells whether the action goes on until the next one.
    /// </summary>
    public void RegisterAction(bool b)
    {
        actionWasRegistered = b;
        lastActionTime = Time.time;
    }

    public double GetVegetableSeconds()
    {
        return Time.time - lastActionTime;
    }

    public double GetVegetableMilliseconds()
    {
        return GetVegetableSeconds() * 1000;
    }

    void Update()
    {
        if (sleepAfterEat)
        {
            sleepAfterEat = false;
            AutoSleepController.Instance.SleepAfterEat();
        }
    }
}
