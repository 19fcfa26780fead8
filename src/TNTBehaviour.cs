/*
 * Runs a thrown or reloaded TNT charge. A panel click, refused on the surface, creates the charge
 * and throws it upward from just below the player's cell. Coutdown ticks a floating number about
 * once a second, then Explode blasts the map zone and removes the charge. Save stores the elapsed
 * seconds, and StartCountdownFromLoad takes them back to resume the count. Tutorial hooks fire on
 * use, buy and explosion, and tutorial state can hold the count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TNTBehaviour : AbstractItem, ICanBeAddedToPanel, IBuyAble, IGuidObject
{
    public Text NumberText;
    public SpriteRenderer Renderer;

    public int prepareTime = 3;
    public int ExplodeSize;

    public GameObject explodeGO;

    private Vector3 startText;

    private Rigidbody2D rigidbody2D;

    public bool isTutotoralTnt;

    private bool stopTimer;

    /// <summary>
    /// Holds seconds already elapsed, not seconds remaining; this is the value Save stores.
    /// </summary>
    private int leftSeconds;

    private const float COUTDOWN_TIME = 0.15f;
    private const float COUTDOWN_UP_DELTA = 0.3f;

    private bool waitExplode;

    public Sprite guiItem;

    public string ItemGUIDString
    {
        get { return GetComponent<GuidForObject>().ItemGUIDString; }
    }

    private void Awake()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        if (string.IsNullOrEmpty(ItemGUIDString))
        {
            throw new System.Exception("Generate GUID for prefab!");
        }
        if (TutorialSceneController.Instance)
        {
            TutorialSceneController.Instance.OnTntUse();
        }
        // Needs an AudioSource on the same object. The clip plays as soon as the charge wakes.
        AudioSource source = GetComponent<AudioSource>();
        source.clip = SoundsController.instance.GetSoundClip(AudioTypes.ROCKET_START);
        source.Play();
    }

    public void Save()
    {
        // Writes to the database on every call, without comparing against the stored values.
        data.PositionX = transform.position.x;
        data.PositionY = transform.position.y;
        data.IntValue = leftSeconds;
        DBController.Instance.AddObject(data);
    }

    public override void OnBuy(bool b)
    {
        base.OnBuy(b);
        if (TutorialSceneController.Instance)
        {
            TutorialSceneController.Instance.OnTntBuy();
        }
    }

    public bool IsPlayerInExplodeZone()
    {
        return isTutotoralTnt && MapController.Instance.DogInExplodeZone(ExplodeSize, transform.position);
    }

    private IEnumerator Coutdown(int seconds, int deltaSeconds = 0)
    {
        // A fresh throw waits half a second before showing the number; a resumed count starts at
        // once.
        if (deltaSeconds == 0)
        {
            yield return new WaitForSeconds(0.5f);
        }

        NumberText.gameObject.SetActive(true);

        // Reparenting to the world canvas detaches the text from the charge, which is why Explode
        // hides it explicitly.
        NumberText.transform.SetParent(InterfaceController.instance.worldCanvas);
        NumberText.transform.localScale = Vector3.one * 0.01f;
        // For example, prepareTime 3 resumed with 1 second elapsed shows 2, then 1, then explodes.
        int currentSecond = seconds - deltaSeconds;
        while (currentSecond > 0)
        {
            stopTimer = false;
            if (currentSecond <= 1 && IsPlayerInExplodeZone() && isTutotoralTnt)
            {
                stopTimer = IsPlayerInExplodeZone();
            }
            // Any running tutorial step whose type is not EXPLODE also holds the count.
            stopTimer |= TutorialSceneController.Instance!=null &&
                         TutorialSceneController.Instance._currentTutorial != null &&
                         TutorialSceneController.Instance._currentTutorial.type!= TutorialSceneTypes.EXPLODE;

            if (!waitExplode && stopTimer)
            {
                StartCoroutine(IngameTNTExplode());
            }

            NumberText.transform.position = startText + transform.position;
            NumberText.text = currentSecond.ToString();
            // A fresh count shows 3, 2, 1 while leftSeconds goes 0, 1, 2.
            leftSeconds = seconds - currentSecond;

            float timer = Time.time;
            float end = timer + COUTDOWN_TIME;

            while (Time.time < end)
            {
                // Each number rises for 0.15 seconds at 0.3 units per second, pauses 0.7 seconds,
                // then rises again, so one tick lasts about a second.
                NumberText.transform.position = startText + new Vector3(0, COUTDOWN_UP_DELTA * (Time.time - timer), 0)
                                                + transform.position;
                yield return null;
            }

            yield return new WaitForSeconds(0.7f);

            Vector3 currentPos = NumberText.transform.position - transform.position;
            timer = Time.time;
            end = timer + COUTDOWN_TIME;

            while (Time.time < end)
            {
                NumberText.transform.position = currentPos + new Vector3(0, COUTDOWN_UP_DELTA * (Time.time - timer), 0)
                                                + transform.position;
                yield return null;
            }

            // Adding one here cancels the decrement below, so the same number repeats while
            // stopTimer holds. A tutorial charge stays at 1 while the player is in its blast zone.
            if (stopTimer || (currentSecond <= 1 && IsPlayerInExplodeZone()))
            {
                stopTimer = true;
                currentSecond += 1;
            }

            if (!waitExplode && stopTimer)
            {
                StartCoroutine(IngameTNTExplode());
            }

            currentSecond--;
        }

        // The loop ends when currentSecond reaches 0. The effect then shows for 0.4 seconds before
        // the blast.
        NumberText.gameObject.SetActive(false);

        explodeGO.SetActive(true);
        yield return new WaitForSeconds(0.4f);
        Explode();
    }

    IEnumerator IngameTNTExplode()
    {
        yield break;
    }

    private bool exploded = false;

    public void Explode()
    {
        // The exploded flag makes later calls do nothing. StopAllCoroutines ends a running
        // countdown when Explode is called from elsewhere.
        if (exploded)
            return;
        NumberText.gameObject.SetActive(false);
        exploded = true;
        StopAllCoroutines();
        VibroController.Vibro();
        MapController.Instance.ExplodeZone(ExplodeSize, gameObject.transform.position);
        Singleton<UseableItemController>.Instance.RemoveTnt(this);
        // Destroy takes effect after the current frame, so the tutorial notification below still
        // runs.
        Destroy(this.gameObject);
        if (TutorialSceneController.Instance)
        {
            TutorialSceneController.Instance.OnExplodeTNT();
        }
    }

    public void Throw(Vector3 startPosition, bool facingRight)
    {
        gameObject.transform.position = startPosition;
        // Gives an upward velocity of 2 units per second before the countdown starts.
        rigidbody2D.velocity = new Vector2(0, 2);
        StartCoroutine(Coutdown(prepareTime));
    }

    public void StartCountdownFromLoad(Vector2 position, int start)
    {
        gameObject.transform.position = position;
        StartCoroutine(Coutdown(prepareTime, start));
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
        TNTBehaviour tnt = Singleton<UseableItemController>.Instance.CreateTNT(this.gameObject, new DBDataUseableItem(LevelController.currentLevel)
        {
            Guid=ItemGUIDString,
            Type=UseableItemsTypes.TNT
        });
        // Thrown from 0.35 units below the player's cell.
        tnt.Throw(Singleton<PlayerController>.Instance.GetPosOfCell() + new Vector3(0, -0.35f),
            Singleton<PlayerController>.Instance.Movement.IsFacingRight());
        return true;
    }

    public void Bought()
    {

    }

    public override Sprite GetIcon()
    {
        return IconForPanel;
    }

    [System.Serializable]
    public class SerializedTNTBehaviour
    {
        [SerializeField]
        public float X;
        [SerializeField]
        public float Y;
        [SerializeField]
        public string Guid;
        [SerializeField]
        public int Seconds;
    }
}
