using UnityEngine;

/// <summary>
/// An enemy living in the underground.
/// </summary>
public class AbstractEnemyBehaviour : MonoBehaviour
{
}
