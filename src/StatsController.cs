using UnityEngine;

/// <summary>
/// The stats panel: draws attention to the bag or to health.
/// </summary>
public class StatsController : MonoBehaviour
{
    public static StatsController instance;

    public Animation statsAnimation;

    void Awake()
    {
        instance = this;
    }

    public void ShowBag()
    {
        Debug.Log("Stats: bag is full");
        statsAnimation.Play("ShowBag");
    }

    public void ShowHPAnim(bool b)
    {
        Debug.Log("Stats: health changed");
        statsAnimation.Play("ShowHP");
    }
}
