using UnityEngine;

/// <summary>
/// The small timer until the energy is full, shown while the energy window is closed.
/// </summary>
public class EnergyTimerRespBehaviour : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
