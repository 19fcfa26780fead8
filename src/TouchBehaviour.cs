using UnityEngine;

/// <summary>
/// Whether the player is touching the screen.
/// </summary>
public class TouchBehaviour : MonoBehaviour
{
    public bool downed;

    void Update()
    {
        downed = Input.touchCount > 0;
    }
}
