/*
 * Wraps a stored key record. Save copies the key's position and GUID into the record and queues it
 * with the database controller only when something changed. Load puts the key back at a saved
 * position.
 */
using UnityEngine;

public class KeyBehaviour : ItemBehaviour
{
    private DBDataKey _data;

    private Animator animator;
    public Sprite stickerSprite;

    public DBDataKey data
    {
        get {
            return _data;
        }
        set {
            _data = value;
        }
    }
    private void Awake()
    {
    }


    public override bool IsKey
    {
        get { return true; }
    }

    /// <summary>
    /// Returns true only for a non-null collider whose object carries a PlayerController.
    /// </summary>
    private bool CheckPlayer(Collider2D other)
    {
        if (!other)
            return false;
        PlayerController p = other.GetComponent<PlayerController>();
        if (!p)
            return false;
        return true;
    }

    /// <summary>
    /// The data record must be assigned before Save is called, because its fields are read here.
    /// </summary>
    public virtual void Save()
    {
        if (data.PositionX == transform.position.x && 
            data.PositionY == transform.position.y &&
            data.Guid == ItemGUIDString
        ) {
            return;
        }
        data.PositionX = transform.position.x;
        data.PositionY = transform.position.y;
        data.Guid = ItemGUIDString;
        DBController.Instance.AddObject(data);
    }

    public void Load(Vector2 pos)
    {
        transform.position = pos;
    }

    private void OnDestroy()
    {
    }
}
