/*
 * Creates bowl and soup objects at given positions, mirrored to match a facing. Both public
 * overloads go through Spawn.
 */
using UnityEngine;

/// <summary>
/// Leaves the empty bowl (and the soup) where the dog has eaten.
/// </summary>
public class BowlSpawner : MonoBehaviour
{
    public static BowlSpawner instance;

    public GameObject bowlPrefab;
    public GameObject soupPrefab;

    void Awake()
    {
        instance = this;
    }

    public void SpawnBowl(Vector3 pos, bool flipped, Quaternion rot)
    {
        Spawn(bowlPrefab, pos, flipped, rot);
    }

    public void SpawnBowl(Vector3 pos, Vector3 soupPos, bool flipped, Quaternion rot, Quaternion soupRot)
    {
        Spawn(bowlPrefab, pos, flipped, rot);
        Spawn(soupPrefab, soupPos, flipped, soupRot);
    }

    private void Spawn(GameObject prefab, Vector3 pos, bool flipped, Quaternion rot)
    {
        var go = Instantiate(prefab, pos, rot);
        var scale = go.transform.localScale;
        // Sets the sign of the X scale rather than negating it, so a prefab already scaled
        // negative still faces as asked.
        scale.x = flipped ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
        go.transform.localScale = scale;
        Debug.Log("Spawned " + prefab.name + " at " + pos);
    }
}
