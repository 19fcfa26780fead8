using UnityEngine;

/// <summary>
/// The dog's death: stops a meal and tells every listener.
/// </summary>
public class DeathContoller : MonoBehaviour
{
    public bool IsAlive { get; private set; }

    void Awake()
    {
        IsAlive = true;
    }

    public void Die()
    {
        if (!IsAlive)
        {
            return;
        }
        IsAlive = false;
        Debug.Log("The dog died");
        AutoEatController.Instance.OnDeath();
        ExEvent.BaseEvent.Call(new DogEvents.OnDeath());
    }
}
