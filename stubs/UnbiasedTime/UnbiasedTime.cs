// Stand-in for the Unbiased Time plugin (the game's copy with a static UtcNow): the system clock.
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
    public static DateTime UtcNow()
    {
        return DateTime.UtcNow;
    }
}
