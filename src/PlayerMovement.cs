using UnityEngine;

/// <summary>
/// The dog's movement; the dog faces right unless it is mirrored.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    public bool IsFacingRight()
    {
        return transform.localScale.x >= 0;
    }
}
