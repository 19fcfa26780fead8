/*
 * Runs a placed light source. StartLight scales the flicker settings by a curve, registers the
 * lighter with the light controller and starts a position watch. Update then lets Range wander
 * between 70 and 100 percent of its starting value and publishes that ratio as FactRange. Once the
 * lighter has settled, moving it puts the fire out, and DisableFire unregisters it, queues its
 * record for deletion and fades the sprite before destroying the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class LighterBehaviour : AbstractItem, IBuyAble, IGuidObject
{
    public int enemyType;
    public float Range;
    public float FactRange;
    public float MaxFactRange;
    [SerializeField]
    public List<GameObject> fireEffect;
    public AudioDistanceSource Audio;
    public LightFault LightFault;
    public SpriteRenderer Renderer;
    /// <summary>
    /// Set by CheckPosition after the lighter stays still. From then on, any movement extinguishes
    /// it.
    /// </summary>
    private bool isGrounded;
    private bool isActive = true;
    private bool isFlickering = false;
    private float flickeringTarget;
    public float maxRange;
    public Sprite GUIIcon;

    public float rangeUpSpeed = 2f;
    private float leftFlickBorder = -0.22f;
    private float rightFlickBorder = 0.33f;
    private float currentChangeFlick = 1f;
    private float maxFlick = 5f;
    private float minFlick = 1f;
    private float flickJumpback = 0.3f;

    public override Sprite GetIcon()
    {
        return GUIIcon;
    }

    [Serializable]
    public class SerializedLighterBehaviour
    {
        [SerializeField]
        public float X;
        [SerializeField]
        public float Y;
        [SerializeField]
        public string Guid;
        [SerializeField]
        public bool isActive;
    }
    /// <summary>
    /// Clearing isActive makes Update and StartLight return early. The record goes on the deletable
    /// list only when one is assigned.
    /// </summary>
    public void DisableFire()
    {
        if (fireEffect != null)
            fireEffect.ForEach(o => o.SetActive(false));
        this.isActive = false;
        if(Audio!=null)
        {
            Audio.Stop();
            Audio.gameObject.GetComponent<AudioDistanceSource>().enabled = false;
            Audio.enabled = false;
        }
        if (LightFault != null)
            this.LightFault.StopAllCoroutines();
        Singleton<UseableItemController>.Instance.DeleteLighter(this);
        if(data!=null)
            DBController.Instance.AddToDeletableList(data);
        // DisableFire starts the fade after CheckPosition's StopAllCoroutines call, so that stop
        // does not cancel it.
        StartCoroutine(DestroyCoroutine());
    }

    IEnumerator DestroyCoroutine()
    {
        // Waits 3 seconds before fading. Mathf.Lerp clamps t, so alpha reaches 0 after about one
        // second, and the loop runs about two more seconds before Destroy.
        yield return new WaitForSeconds(3);
        float time = 3;
        float t = 0;
        Color srColor = Renderer.color;
        while (t <= time)
        {
            srColor.a = Mathf.Lerp(1, 0, t);
            Renderer.color = srColor;
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject);
    }
    
    public string ItemGUIDString
    {
        get { return GetComponent<GuidForObject>().ItemGUIDString; }
    }

    public void StartLight()
    {
        if (!isActive)
            return;
        // Samples the curve at maxRange / 10 and multiplies by 10, so a maxRange of 5 uses ten
        // times the curve value at 0.5. The fields are multiplied in place, so every further call
        // scales them again.
        float factLight = Singleton<UseableItemController>.Instance.LighterCurve.Evaluate(maxRange / 10)*10f;
        rangeUpSpeed *= factLight;
        leftFlickBorder *= factLight;
        rightFlickBorder *= factLight;
        maxFlick *= factLight * 1.5f;
        minFlick *= factLight * 1.5f;
        LightController.Instance.AddLight(this);
        StartCoroutine(CheckPosition());
        if (LightFault !=null)
        this.LightFault.StartFault(this);
        if (Audio != null)
            Audio.StartPlay();
    }
    private void Awake()
    {
        // Captures the inspector Range before Update starts moving it. All clamps and FactRange
        // are relative to this value.
        maxRange = Range;
        // An empty GUID throws here, so a prefab without a generated id cannot be spawned.
        if (string.IsNullOrEmpty(ItemGUIDString))
        {
            throw new System.Exception("Generate GUID for prefab!");
        }
    }

    public bool IsLightActive()
    {
        return isActive;
    }
    
    private float GetFlickering()
    {
        return Random.Range(maxRange*0.75f, maxRange*0.95f);
    }

    void Update () {
        if (!isActive)
            return;
        currentChangeFlick += Random.Range(leftFlickBorder, rightFlickBorder);
        if (currentChangeFlick < minFlick)
            currentChangeFlick = minFlick;
        if (currentChangeFlick > maxFlick)
            currentChangeFlick = maxFlick;
        // Range changes each frame by deltaTime times (currentChangeFlick - rangeUpSpeed). With
        // maxRange 10, Range is held between 7 and 10. Each time a bound is hit,
        // currentChangeFlick is pushed by flickJumpback back toward the middle.
        Range -= Time.deltaTime*rangeUpSpeed;
        Range += Time.deltaTime*currentChangeFlick;
        if (Range < maxRange*0.7f)
        {
            Range = 0.7f * maxRange;
            currentChangeFlick += flickJumpback;
        }
        if (Range > maxRange)
        {
            Range = maxRange;
            currentChangeFlick -= flickJumpback;
        }

        // For example, Range 8.5 with maxRange 10 gives FactRange = 0.85 * MaxFactRange.
        FactRange = Range/maxRange*MaxFactRange;
    }

    IEnumerator CheckPosition()
    {
        // Samples every 0.1 seconds. The sample taken at once only clears firstCheck, and any
        // later sample with no movement marks the lighter grounded.
        Vector3 position = transform.position;
        bool firstCheck = true;
        while (true)
        {
            if (!Mathf.Approximately(position.x, transform.position.x) ||
                !Mathf.Approximately(position.y, transform.position.y))
            {
                // Before grounding, movement such as falling only refreshes the lights.
                if (isGrounded)
                {
                    LightController.Instance.RemoveLight(this);

                    // This ends the watch loop at its next yield. DisableFire runs afterwards, so
                    // the fade it starts is not stopped.
                    StopAllCoroutines();

                    this.DisableFire();
                }
                LightController.Instance.UpdateLights();
            }
            else
            {
                if (!firstCheck && !isGrounded)
                {
                    isGrounded = true;
                }

                if (firstCheck)
                {
                    firstCheck = false;
                }
            }

            position = transform.position;
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void Save()
    {
        // Skips the database write when position and active flag already match the stored record.
        if (data.PositionX == transform.position.x &&
            data.PositionY == transform.position.y &&
            data.BoolValue == isActive
        ) {
            return;
        }
        data.PositionX = transform.position.x;
        data.PositionY = transform.position.y;
        data.BoolValue = isActive;
        DBController.Instance.AddObject(data);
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
        // Builds a new LIGHTER record for the current level with this item's GUID and places the
        // lighter at the player's cell.
        Singleton<UseableItemController>.Instance.CreateLighter(this.gameObject,
        Singleton<PlayerController>.Instance.GetPosOfCell(), true, new DBDataUseableItem(LevelController.currentLevel)
        {
            level=LevelController.currentLevel,
            Guid=ItemGUIDString,
            Type=UseableItemsTypes.LIGHTER
        });
        return true;
    }

    public void Bought()
    {
    }
}
