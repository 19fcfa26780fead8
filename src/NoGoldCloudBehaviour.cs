using UnityEngine;

/// <summary>
/// The cloud over the dog that says there are not enough coins.
/// </summary>
public class NoGoldCloudBehaviour : MonoBehaviour
{
    public void Show(bool b)
    {
        gameObject.SetActive(true);
        Debug.Log("Not enough coins");
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
