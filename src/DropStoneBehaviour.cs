using UnityEngine;

/// <summary>
/// A stone that falls when the ground under it is dug away.
/// </summary>
public class DropStoneBehaviour : MonoBehaviour
{
}
