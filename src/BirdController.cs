using UnityEngine;

/// <summary>
/// Holds the animator controller of the loading bird.
/// </summary>
public class BirdController : MonoBehaviour
{
    private static BirdController instance;

    public RuntimeAnimatorController birdAnimator;

    void Awake()
    {
        instance = this;
    }

    public static RuntimeAnimatorController GetAnimator()
    {
        return instance.birdAnimator;
    }
}
