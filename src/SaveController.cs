using System.Linq;
using UnityEngine;

/// <summary>
/// Saves the game when the app is paused: the bag, the items lying in the location, the keys
/// and the placed useable items.
/// </summary>
public class SaveController : MonoBehaviour
{
    public const int CHOISED_DOG = 1500;
    public const int BOUGHT_DOG = 1501;

    private void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            return;
        }

        var db = DBController.Instance;
        db.StartTransaction();
        BagController.Instance.Save(true);
        var bag = BagController.Instance.GetItemsList();
        foreach (var item in ItemsController.Instance.Items.Where(i => i != null && !bag.Contains(i)).ToList())
        {
            var key = item as KeyBehaviour;
            if (key != null)
            {
                if (key.data == null)
                {
                    key.data = new DBDataKey();
                }
                key.Save();
            }
            else
            {
                item.Save();
            }
        }
        UseableItemController.Instance.Save();
        db.FinishTransactionForce();
    }
}
