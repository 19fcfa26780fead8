using UnityEngine;

/// <summary>
/// The zone around a placed item where the dog can take it back.
/// </summary>
public class ReturnButtonTrigger : MonoBehaviour
{
    public AbstractItem item;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<PlayerController>() != null)
        {
            ((IReturableToBag)item).OnTriggerOn();
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.GetComponent<PlayerController>() != null)
        {
            ((IReturableToBag)item).OnTriggerOff();
        }
    }
}
