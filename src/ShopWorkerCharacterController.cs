using UnityEngine;

/// <summary>
/// The shop worker at the trash, who talks when the dog sells.
/// </summary>
public class ShopWorkerCharacterController : MonoBehaviour
{
    public static ShopWorkerCharacterController instance;

    public NPCSounder sounder;

    void Awake()
    {
        instance = this;
    }

    public void PlayRandomSound()
    {
        sounder.StartTalk();
    }
}
