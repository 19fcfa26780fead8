/*
 * Its only action is deactivating its own game object.
 */
using UnityEngine;

public class ItemSellCloudBehaviour : MonoBehaviour
{
    public void HideAndDisable()
    {
        gameObject.SetActive(false);
    }
}
