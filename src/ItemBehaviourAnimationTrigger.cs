using UnityEngine;

/// <summary>
/// Receives the pickup clip's midpoint animation event on the sprite and hands it to the item.
/// </summary>
public class ItemBehaviourAnimationTrigger : MonoBehaviour
{
    public ItemBehaviour itemBehaviour;

    public void OnCenterFlyAnimation()
    {
        itemBehaviour.OnCenterFlyAnimation();
    }
}
