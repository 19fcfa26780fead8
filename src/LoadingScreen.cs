using UnityEngine;

/// <summary>
/// Ends the loading of the game scene: loads the bag, tells every listener that the level is
/// loaded, and clears the loading flag that MainMenuWindow set.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    public static bool IS_LOADING_NOW;

    void Start()
    {
        BagController.Instance.OnLoad();
        ExEvent.BaseEvent.Call(new ApplicationEvents.OnLoad());
        IS_LOADING_NOW = false;
        gameObject.SetActive(false);
    }
}
