/*
 * Runs a fired rocket. A panel click is refused while the player is on the surface; otherwise it
 * creates the rocket at the player's cell plus setOffset, facing the player's way. Launch waits,
 * shows an explosion effect, then freezes and hides the body and sends the Move part off at a
 * fixed velocity. The part forwards its hits to OnChildCollision, which blasts the block, enemy,
 * stone or wall it touched and destroys the rocket.
 */
using System.Collections;
using UnityEngine;

public class RocketBehaviour : AbstractItem, IBuyAble, IGuidObject
{
    public RocketPartBehaviour Move;
    public GameObject Explosion;
    public float SpeedX;
    public float SpeedY;

    public Vector2 setOffset;
    private Rigidbody2D _rigidbody2D;
    public Sprite guiItem;

    /// <summary>
    /// Read by OnEnable to mirror the sprite and by Coutdown to choose the sign of SpeedX.
    /// </summary>
    public bool IsFacingRight = true;

    private Rigidbody2D rigidbody2D
    {
        // Fetches the Rigidbody2D on first use and reuses it afterwards.
        get { return _rigidbody2D ?? (_rigidbody2D = GetComponent<Rigidbody2D>()); }
    }

    public override Sprite GetIcon()
    {
        return IconForPanel;
    }

    [System.Serializable]
    public class SerializedRocketBehaviour
    {
        [SerializeField]
        public float X;
        [SerializeField]
        public float Y;
        [SerializeField]
        public string Type;
        [SerializeField]
        public bool IsFacingRight;
    }

    public string ItemGUIDString
    {
        get { return ItemGUID.ToString(); }
    }

    public void Awake()
    {
        if (Move == null)
            throw new System.NullReferenceException("Move");
        if (Move == null)
            throw new System.NullReferenceException("Static");
    }

    private IEnumerator Coutdown()
    {
        yield return new WaitForSeconds(1);
        Explosion.SetActive(true);
        SoundsController.instance.PlaySoundSecondary(AudioTypes.ROCKET_START);
        yield return new WaitForSeconds(0.4f);
        // A kinematic body with zero velocity leaves the launcher parked while only the Move part
        // flies.
        rigidbody2D.isKinematic = true;
        rigidbody2D.velocity = Vector2.zero;
        GetComponent<SpriteRenderer>().enabled = false;
        Move.gameObject.SetActive(true);
        Move.rigidbody2D.velocity = new Vector2(IsFacingRight ? SpeedX : -SpeedX, SpeedY);
    }

    /// <summary>
    /// Runs on every enable, so each enable while facing left negates the x scale again.
    /// OnChildCollision later reads that sign as the facing direction.
    /// </summary>
    void OnEnable()
    {
        if (!IsFacingRight)
        {
            Vector3 v = transform.localScale;
            v.x = -v.x;
            transform.localScale = v;
        }
    }

    public void OnChildCollision(Collider2D other)
    {
        bool isRocketDestroy = false;
        AbstractEnemyBehaviour aeb = null;
        // Checks in this order: filled block, enemy, drop stone, top collider. An enemy hit
        // destroys the rocket and returns at once, which skips the wall check.
        FilledBlockController fbc = other.gameObject.GetComponent<FilledBlockController>();
        if (fbc == null)
        {
            aeb = other.gameObject.GetComponent<AbstractEnemyBehaviour>();
            if (aeb)
            {
                EnemiesController.Instance.OnKillEnemy(aeb);
                MapController.Instance.ExplodeZone(0, aeb.transform.position, true, true, new Vector3(0.5f, 0.5f, 0.5f));
                Destroy(gameObject);
                return;
            }
        }

        if (fbc)
        {
            MapController.Instance.ExplodeZone(0, fbc.Position, true, true, new Vector3(0.5f, 0.5f, 0.5f));
            isRocketDestroy = true;
        }
        else
        {
            DropStoneBehaviour dsb = other.gameObject.GetComponent<DropStoneBehaviour>();
            if (dsb)
            {
                GameObject explode =
                    Instantiate(MapController.Instance.BombExplode, dsb.transform.position,
                        MapController.Instance.BombExplode.transform.rotation);
                // Toggling the new explosion off and on makes its components run their enable
                // logic again before it is shrunk to half size.
                explode.SetActive(false);
                explode.SetActive(true);
                explode.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

                Destroy(dsb.gameObject);
                isRocketDestroy = true;
            }
            else if (MapController.Instance.IsTopCollider(other))
            {
                // Looks up the row-0 block under the first child's rounded x. For example, x 3.4
                // checks column 3; if that is not a filled block and the rocket faces right, x 3.9
                // checks column 4.
                Vector3 position = transform.GetChild(0).position;
                FilledBlockController block =
                    MapController.getBC(Mathf.RoundToInt(position.x), 0) as FilledBlockController;
                if (block == null)
                {
                    if (transform.localScale.x > 0)
                        position.x += 0.5f;
                    else
                        position.x -= 0.5f;
                    block = MapController.getBC(Mathf.RoundToInt(position.x), 0) as FilledBlockController;
                }
                if (block != null)
                {
                    MapController.Instance.ExplodeZone(0, block.Position, true, true, new Vector3(0.5f, 0.5f, 0.5f));
                    isRocketDestroy = true;
                }
            }
        }

        // An object whose name contains Wall adds an explosion at the Move part's position, even
        // when an earlier check already matched.
        if (other.gameObject.name.Contains("Wall"))
        {
            GameObject explode =
                Instantiate(MapController.Instance.BombExplode, Move.transform.position,
                    MapController.Instance.BombExplode.transform.rotation);
            explode.SetActive(false);
            explode.SetActive(true);
            explode.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            isRocketDestroy = true;
        }

        // Without a match nothing is destroyed, and the part keeps flying.
        if (isRocketDestroy)
            Destroy(gameObject);
    }

    public void Launch()
    {
        StartCoroutine(Coutdown());
    }

    public GameObject Object
    {
        get { return this.gameObject; }
    }

    public Sprite IconForPanel
    {
        get { return guiItem; }
    }

    public override bool ClickFromPanel()
    {
        if (Singleton<PlayerController>.Instance.OnSurface())
        {
            return false;
        }
        Singleton<UseableItemController>.Instance
            .CreateRocket(this.gameObject,
            Singleton<PlayerController>.Instance.GetPosOfCell() + (Vector3)setOffset,
                Singleton<PlayerController>.Instance.Movement.IsFacingRight());
        // Counts as a USE_ITEM achievement step only when the rocket was actually created.
        AchievementEvents.OnProgressAddWithItem.Call(AchievementConditionTypes.USE_ITEM, this);
        return true;
    }

    public void Bought()
    {

    }
}
