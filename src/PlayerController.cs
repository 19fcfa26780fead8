using UnityEngine;

/// <summary>
/// The player's dog in the map grid: the cell it is in and whether it is on the surface.
/// </summary>
public class PlayerController : Singleton<PlayerController>
{
    public PlayerMovement Movement;

    /// <summary>
    /// The centre of the map cell the dog is in.
    /// </summary>
    public Vector3 GetPosOfCell()
    {
        return new Vector3(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y));
    }

    /// <summary>
    /// The surface is above the top row of blocks, which lies at y 0.
    /// </summary>
    public bool OnSurface()
    {
        return transform.position.y > 0.5f;
    }
}
