/*
 * Heals the player once when the item object starts and then destroys it. A panel click hands this
 * prefab to the useable-item controller as a boost, and shop and panel code read its icon, GUID
 * and object.
 */
using UnityEngine;

public class HPBehaviour : AbstractItem, IBuyAble, IGuidObject
{

    [SerializeField]
    private Version2DependensFloatValue _hpRegen;

    [Tooltip("For 2256-2273 versions")]
    public float HPRegenPercent;

    public Sprite GUIIcon;

    private void Awake()
    {
        // Fails fast when GuidForObject is missing, because ItemGUIDString reads that component.
        guid = GetComponent<GuidForObject>();
        if (guid == null)
            throw new System.NullReferenceException("GuidForObject is not attached.");
    }

    void Start()
    {
        SoundsController.instance.PlaySoundUI(AudioTypes.CURE);
        // Versions from 2256 up to but not including 2274 heal a percent of max health, so 20
        // percent of a max of 150 adds 30. Other versions add the flat serialized value.
        if (DBController.Instance.GetGameVersion() >= 2256 &&
            DBController.Instance.GetGameVersion() < 2274)
        {
            HealthController.Instance.AddHealth(HPRegenPercent*HealthController.Instance.Upgrader.GetMaxValue() / 100);
        }
        else
        {
            HealthController.Instance.AddHealth(_hpRegen.Value);
        }
        StatsController.instance.ShowHPAnim(true);
        // Destroying the object inside Start means the item exists for only one frame after it is
        // spawned.
        Destroy(gameObject);
    }

    public override Sprite GetIcon()
    {
        return GUIIcon;
    }

    public string ItemGUIDString
    {
        get { return GetComponent<GuidForObject>().ItemGUIDString; }
    }

    public GameObject Object
    {
        get { return this.gameObject; }
    }

    public Sprite IconForPanel
    {
        get { return GUIIcon; }
    }

    public override bool ClickFromPanel()
    {
        Singleton<UseableItemController>.Instance.CreateBoost(this.gameObject);
        return true;
    }
}
