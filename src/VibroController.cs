/*
 * Vibrates the handheld device through Unity's Handheld.Vibrate.
 */
using UnityEngine;

public class VibroController
{
    public static void Vibro()
    {
        Handheld.Vibrate();
    }
}
