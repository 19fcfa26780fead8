using UnityEngine;

/// <summary>
/// The roulette: found roll balls give spins.
/// </summary>
public class RollController : MonoBehaviour
{
    public static RollController instance;

    public GameObject sticker;
    public int balls;

    void Awake()
    {
        instance = this;
    }

    public void OnGetBall()
    {
        balls++;
        sticker.SetActive(false);
        Debug.Log("Roll balls: " + balls);
    }
}
