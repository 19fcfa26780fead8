// Stand-in for the Unbiased Time plugin (the game's copy with a static UtcNow): the device's
// clock, i.e. the system time when the player started plus the real (unscaled) time it has run
// since, so that it moves with the frames as it would on a device.
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
    private static readonly DateTime start = DateTime.UtcNow;

    public static DateTime UtcNow()
    {
        return start.AddSeconds(Time.unscaledTime);
    }
}
