/*
 * Runs a placeable pointer item. A panel click creates it at the player's cell with a new POINTER
 * record. Save stores its position only when it has moved. ReturnToBag puts it back in the
 * inventory and destroys both this object and its trigger object.
 */
using UnityEngine;

public class PointerBehaviour : AbstractItem, IBuyAble, IReturableToBag
{
    public ReturnToBagButtonBehaviour button;
    public ReturnButtonTrigger trigger;
    public Sprite UIIcon;

    private void Awake()
    {
        // Caches the GuidForObject into the inherited guid field and throws when it is absent.
        guid = GetComponent<GuidForObject>();
        if (guid == null)
            throw new System.NullReferenceException("GuidForObject");
    }
    
    public void Save()
    {
        if (data.PositionX == transform.position.x &&
            data.PositionY == transform.position.y
        ) {
            return;
        }
        data.PositionX = transform.position.x;
        data.PositionY = transform.position.y;
        DBController.Instance.AddObject(data);
    }

    public void OnMouseDown()
    {
        
    }

    public static void RemoveClicked()
    {
        
    }

    public GameObject Object
    {
        get { return this.gameObject; }
    }

    public Sprite IconForPanel
    {
        get { return UIIcon; }
    }

    public override bool ClickFromPanel()
    {
        Singleton<UseableItemController>.Instance.CreatePointer(this.gameObject,
            Singleton<PlayerController>.Instance.GetPosOfCell(),
            new DBDataUseableItem(LevelController.currentLevel)
            {
                Guid = ItemGUIDString,
                Type = UseableItemsTypes.POINTER
            }
        );
        return true;
    }

    public override Sprite GetIcon()
    {
        return UIIcon;
    }

    public override void OnBuy(bool b)
    {
        try
        {
            InventoryItemsController.Instance.SetItemToSlot(InventoryItemsController.Instance.GetItemPrefab(ItemGUIDString), b);
        }
        catch (NotEnoughEmptySlotsException)
        {
            // When every inventory slot is taken, the bought item is spawned as a free useable
            // item at the dog's current rigidbody position.
            Vector3 pos = DogBehaviour.instance.rigidbody2D.position;
            ItemsController.Instance.SpawnFreeUseableItems(ItemGUID.ToString(), pos.x, pos.y);
        }
    }

    public void ReturnToBag()
    {
        // Plays the pickup sound and unregisters from the controller before both objects are
        // destroyed.
        OnGetByRoll(1, true);
        SoundsController.instance.PlaySound(AudioTypes.RADIO_GET);
        Singleton<UseableItemController>.Instance.RemovePointer(this);
        Destroy(this.gameObject);
        Destroy(trigger.gameObject);
    }

    public void OnTriggerOn()
    {
        button.Show();
    }

    public void OnTriggerOff()
    {
        button.Hide();
    }
}
