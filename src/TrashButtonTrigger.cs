using UnityEngine;

/// <summary>
/// The sell button shown at the selling place.
/// </summary>
public class TrashButtonTrigger : MonoBehaviour
{
    public static TrashButtonTrigger instance;

    public bool wasTriggered;
    public GameObject button;

    void Awake()
    {
        instance = this;
    }

    public void ShowButton()
    {
        button.SetActive(true);
    }

    public void HideButton()
    {
        button.SetActive(false);
    }
}
