using UnityEngine;

/// <summary>
/// Base of the game's controllers: the last constructed or woken instance is the one reached
/// through Instance.
/// </summary>
public class Singleton<T> : MonoBehaviour
{
    public static T Instance { get; set; }

    protected virtual void Awake()
    {
        Instance = (T)(object)this;
    }
}
