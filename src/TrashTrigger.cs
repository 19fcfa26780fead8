using UnityEngine;

/// <summary>
/// The selling place: the dog arriving with items in the bag brings up the sell button.
/// </summary>
public class TrashTrigger : MonoBehaviour
{
    public static TrashTrigger instance;

    public bool wasTriggered;
    public ProgressBarController progressBar;

    void Awake()
    {
        instance = this;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<PlayerController>() == null || wasTriggered || !BagController.Instance.HaveItems())
        {
            return;
        }
        wasTriggered = true;
        TrashButtonTrigger.instance.wasTriggered = true;
        TrashButtonTrigger.instance.ShowButton();
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.GetComponent<PlayerController>() == null)
        {
            return;
        }
        wasTriggered = false;
        TrashButtonTrigger.instance.wasTriggered = false;
        TrashButtonTrigger.instance.HideButton();
    }
}
