using UnityEngine;

/// <summary>
/// The button that puts a placed item back into the inventory.
/// </summary>
public class ReturnToBagButtonBehaviour : MonoBehaviour
{
    public AbstractItem item;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClick()
    {
        ((IReturableToBag)item).ReturnToBag();
    }
}
