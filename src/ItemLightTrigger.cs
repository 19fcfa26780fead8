using UnityEngine;

/// <summary>
/// Puts a buried item under the watch of LightController, which shows it only in the light.
/// </summary>
public class ItemLightTrigger : MonoBehaviour
{
    void Start()
    {
        var item = transform.parent.GetComponent<ItemBehaviour>();
        if (LightController.Instance != null && item.state == ItemBehaviour.ItemState.Underground)
        {
            LightController.Instance.LookOnItem(item);
        }
    }
}
