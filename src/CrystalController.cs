/*
 * Keeps the crystal total, which AddCrystals raises and logs; a negative count lowers it.
 */
using UnityEngine;

public class CrystalController : Singleton<CrystalController>
{
    public Transform FlyCrystalTarget;
    public int crystals;

    public void AddCrystals(int count)
    {
        crystals += count;
        Debug.Log("Crystals: " + crystals);
    }
}
