/*
 * Keeps the list of items the player carries, shows the fill on a circular bar, and stores the
 * list as item GUIDs. OnLoad loads the upgrade level and the saved items, then subscribes to
 * upgrade, buff and dog-state events. Total combines the upgrade max with a buff bonus. Selling
 * runs as a coroutine that converts items one at a time and stops through the static CancelSell
 * flag. The save field marks unsaved changes so Save can skip work unless fullSave is requested.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class BagController : Singleton<BagController> {

	public CircleBarBehaviour BagBar;
	public UpgradeWindowPanel Upgrader;

	private const int BAG_U_KEY_ID = 1;

	/// <summary>
	/// The list is ordered: selling and death spawning take from the front, and buff overflow
	/// removes from the back.
	/// </summary>
	public List<ItemBehaviour> _itemsInBag = new List<ItemBehaviour>();

	public int _Total = 0;

    public Transform ItemTargetTransform;

    private Coroutine checkCoroutine;
    private DBParametrData bagData;
    private DBBagData deserializedBagData;

    /// <summary>
    /// Set when the bag has unsaved changes, to reduce save actions
    /// </summary>
    private bool save;

    public BagController()
    {
        Singleton<BagController>.Instance = this;
    }

    /// <summary>
    /// Spawns each item at the player's position with a random upward velocity, skipping null
    /// entries. The finally block empties the list even if spawning throws, then null entries are
    /// dropped from the global item list and the bar is reset.
    /// </summary>
    [ExEvent.ExEventHandler(typeof(DogEvents.OnDeath))]
	public void SpawnAllBag(DogEvents.OnDeath e)
	{
		var pos = PlayerController.Instance.transform.position;
		try {
            while (_itemsInBag.Any())
            {
                var first = _itemsInBag.FirstOrDefault();
                _itemsInBag.RemoveAt(0);
                if (first == null) continue;
                var item =
                    ItemsController.Instance.SpawnFreeItem(first.ItemGUIDString, pos, first.GetCount())
                        .GetComponent<Rigidbody2D>();
                item.velocity = new Vector2(Random.Range(-3.5f, 3f), Random.Range(2.5f, 4f));
				save = true;
			}
		}
		finally {
			_itemsInBag.Clear();
		}

		ItemsController.Instance.Items.RemoveAll(behaviour => behaviour == null);
		
        SetBag(0, true);
    }

    /// <summary>
    /// Drops the last item out of the bag. A null last entry is simply removed, so each call
    /// shrinks the list by one, which the buff check loop relies on.
    /// </summary>
    private void SpawnLastItemInBag()
    {
        Debug.LogError("SpawnLastItem");
        var item = _itemsInBag.LastOrDefault();
        if (item == null)
        {
            _itemsInBag.RemoveAt(_itemsInBag.Count - 1);
            return;
        }

        var frees = ItemsController.Instance.SpawnFreeItem(item.ItemGUIDString, PlayerController.Instance.transform.position, item.GetCount())
                        .GetComponent<Rigidbody2D>();
        frees.velocity = new Vector2(Random.Range(-3.5f, 3f), Random.Range(2.5f, 4f));
        _itemsInBag.Remove(item);
        save = true;
    }

	public bool HaveItems()
	{
		// Items already being sold do not count.
		return _itemsInBag.Any(behaviour => behaviour.state != ItemBehaviour.ItemState.IsSelling);
	}

	/// <summary>
	/// Capacity is the upgrade max truncated to int plus the buff bonus, e.g. 20.0 + 5 = 25.
	/// </summary>
	public int Total { get {
			return (int) Upgrader.GetMaxValue() + BuffController.Instance.GetBagMaxMofidy();
		} 
	}

	public bool IsEnoughSpace()
	{
		return _itemsInBag.Count < Total;
	}

	/// <summary>
	/// Throws at startup when the required inspector references are unassigned.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if( BagBar == null ) {
			throw new System.NullReferenceException("BagBar");
		}

		if( Upgrader == null ) {
			throw new System.NullReferenceException("Upgrader");
		}
	}

	/// <summary>
	/// The upgrader must load before Load, because Total reads its max value for the fill ratio.
	/// </summary>
	public void OnLoad()
	{
		Upgrader.Load(BAG_U_KEY_ID);
		Load();

		SetBag(((float) _itemsInBag.Count / Total), true);
		Upgrader.OnUpgrade += OnUpgradeBag;
		BuffController.onChangeBuff += OnChangeBuff;
        DogBehaviour.instance.OnStateChange += DogBehaviourOnOnStateChange;
    }

    private void DogBehaviourOnOnStateChange(MovementState movementState)
    {
        if(movementState == MovementState.Stay)
        {
            return;
        }

        if (_isRemoving)
        {
            CancelSell = true;
        }
    }

	/// <summary>
	/// When a bag-max buff leaves Total below the item count, any earlier check is cancelled and a
	/// new one started. Meanwhile the bar is capped at full: 30 items in a bag of 25 shows min(30,
	/// 25) / 25 = 1.
	/// </summary>
	void OnChangeBuff(BuffType buffType) {
		if( buffType != BuffType.BAG_MAX ) {
			return;
		}	

		if( checkCoroutine != null ) {
			StopCoroutine( checkCoroutine );
			checkCoroutine = null;
		}

		if( Total < _itemsInBag.Count ) {
			
            checkCoroutine = StartCoroutine( CheckBagAfterChangeBuffCoroutine() );
		}

        SetBag( Mathf.Min( (float) _itemsInBag.Count, Total ) / Total, false );

	}

	/// <summary>
	/// Waits one frame, then spills items from the back until the count fits Total.
	/// </summary>
	IEnumerator CheckBagAfterChangeBuffCoroutine()
	{
		yield return null;
		
		while( Total < _itemsInBag.Count ) {
			SpawnLastItemInBag();
		}

		SetBag( ( (float) _itemsInBag.Count ) / Total, false );
	}

	private void OnDisable()
	{
		Upgrader.OnUpgrade -= OnUpgradeBag;
		BuffController.onChangeBuff -= OnChangeBuff;
        DogBehaviour.instance.OnStateChange -= DogBehaviourOnOnStateChange;
    }

	private void OnUpgradeBag()
	{
		SetBag( ((float) _itemsInBag.Count / Total ), true );
	}

	#region [SAVE LOGIC]

	/// <summary>
	/// With no stored record the bar is reset to empty. Otherwise each saved GUID is restored
	/// through PlaceToBag with fromLoad set, and the bar is set from the new count.
	/// </summary>
	public void Load()
	{
        bagData = DBController.Instance.GetParamData(4600, LevelController.currentMainLevel); // 4600 bag items guid

        if (bagData == null)
		{
			SetBag(0, true);
			return;
		} else {

            deserializedBagData = bagData.ObjectValue as DBBagData;

			for( int i = deserializedBagData.ItemsInBag.Length - 1; i >= 0; i-- ) {
				PlaceToBag( deserializedBagData.ItemsInBag[i], true );
			}

			SetBag( ((float) _itemsInBag.Count / Total ), true );
		}

		SetBag( ((float) _itemsInBag.Count / Total ), false );
	}

	/// <summary>
	/// Once past the dirty check, the upgrader is always saved, and null items are left out of the
	/// GUID list.
	/// </summary>
	public void Save(bool fullSave)
	{
		if( !save && !fullSave ) {
			return;
		}

		save = false;

		Upgrader.Save();



        // build serialized object

        if ( _itemsInBag == null ){
			Debug.LogException( new System.NullReferenceException("_itemsInBag null" ) );
			_itemsInBag = new List<ItemBehaviour>();
		}


		List<string> guids = new List<string>();

		// The list is written last to first and Load reverses it back.
		for(int i = _itemsInBag.Count-1; i >= 0; i--) {
			if( _itemsInBag[i] != null ) {
				guids.Add( _itemsInBag[i].ItemGUIDString );
			}
		}


        // The record and its deserialized object are kept between saves and created on the first
        // save.
        if (bagData == null)
        {
            // A new record uses currentMainLevel, the level Load reads.
            bagData = new DBParametrData( 4600, LevelController.currentMainLevel);

            deserializedBagData = new DBBagData();

        }

        if (deserializedBagData == null)
        {
            deserializedBagData = new DBBagData();
        }

        deserializedBagData.ItemsInBag = guids.ToArray(); // build ItemGuid array


        bagData.SetObjectContinedObject(deserializedBagData, deserializedBagData.GetType().ToString()); // serialize here

        DBController.Instance.AddObject(bagData, false);
	}

    #endregion

    /// <summary>
    /// Spawns a fresh item object for the GUID, marks it InBag and adds it without animation. The
    /// inner overload also sets save.
    /// </summary>
    public void PlaceToBag(string guid, bool fromLoad)
    {
        if (!fromLoad)
        {
            save = true;
        }
		
		ItemBehaviour item = ItemsController.Instance.SpawnItem(null, guid);
		item.state = ItemBehaviour.ItemState.InBag;
		
        PlaceToBag(item, true);
    }

    public void PlaceToBag(System.Guid guid)
	{
        PlaceToBag(guid.ToString(), false);
	}

    /// <summary>
    /// Reparents the item under the bag container and appends it. With animation, the item flies to
    /// the bar and the bar moves to the new ratio.
    /// </summary>
    public void PlaceToBag(ItemBehaviour item, bool noAnimation = false)
	{
	    save = true;
		item.transform.parent = ItemsController.Instance.ItemsInBag;
		_itemsInBag.Add(item);
		if (noAnimation) {
			return;
		}
		item.PickupAsItem(item.transform.position, BagBar.transform.position, this, (float)_itemsInBag.Count / Total );
        
        UpdateBag();
	}

	/// <summary>
	/// Glows only when the count equals Total exactly.
	/// </summary>
	public void SetBag(float value, bool instant = false)
	{
		BagBar.SetValue( value, instant );
		BagBar.Glow( _itemsInBag.Count == Total );
        save = true;
	}

	/// <summary>
	/// Opens the bag stats when the bar reaches 1.
	/// </summary>
	public void UpdateBag()
	{
		BagBar.SetValue(((float) _itemsInBag.Count / Total), false);

		if( BagBar.Value >= 1) {
			StatsController.instance.ShowBag();
		}

		BagBar.Glow( _itemsInBag.Count == Total );
	}

    /// <summary>
    /// Adds a raw delta to the bar value instead of recomputing it from the item count.
    /// </summary>
    public void AddBag(float value, bool instant = false)
    {
        save = true;
        BagBar.SetValue(BagBar.Value + value, instant);
        BagBar.Glow(_itemsInBag.Count == Total);
        if (BagBar.Value >= 1)
        {
            StatsController.instance.ShowBag();
        }
    }

    /// <summary>
    /// Static so DogBehaviourOnOnStateChange and StopRemoveAll can stop the sell loop. It is reset
    /// at the start of each sell.
    /// </summary>
    public static bool CancelSell = false;

	#region [SELL_CONTROLLING]

	/// <summary>
	/// Each step registers player activity, waits for the front item's gold conversion, then
	/// removes the front entry and updates the bar. Afterwards, the trash triggers reset when no
	/// unsold items remain; otherwise the trash button is shown again if its trigger was active.
	/// </summary>
	private IEnumerator RemoveAllFromBagCoroutine()
	{
		if( cloud != null ) {
			cloud.HideAndDisable();
		}

		CancelSell = false;

        if (ShopWorkerCharacterController.instance != null)
        ShopWorkerCharacterController.instance.PlayRandomSound();

        while (_isRemoving && _itemsInBag.Count > 0)
        {
            if (CancelSell)
            {
                break;
            }

            VegetableAutoSleepController.instance.RegisterAction( false );
            ItemBehaviour go = _itemsInBag.FirstOrDefault();
			yield return StartCoroutine(go.ToGoldAsCoroutine());
            if (_itemsInBag.Any())
            {
                _itemsInBag.RemoveAt( 0 );
            }
			SetBag( ( (float) _itemsInBag.Count ) / Total, false );
			save = true;
		}

		save = true;
		SetBag( ( (float) _itemsInBag.Count ) / Total, false );

		if( !HaveItems() ) {
			TrashTrigger.instance.wasTriggered = false;
			TrashButtonTrigger.instance.wasTriggered = false;
		}
		else if( TrashButtonTrigger.instance.wasTriggered ) {
			TrashButtonTrigger.instance.ShowButton();
		}

    }

	private bool _isRemoving;

	public ItemSellCloudBehaviour cloud;

	/// <summary>
	/// Marks selling active and hides the trash button and progress bar before starting the sell
	/// coroutine.
	/// </summary>
	public void RemoveAllFromBag()
	{
        save = true;
        VegetableAutoSleepController.instance.RegisterAction(false);
        _isRemoving = true;
        TrashButtonTrigger.instance.HideButton();
        TrashTrigger.instance.progressBar.SetProgressBarActive(false);
        StartCoroutine(RemoveAllFromBagCoroutine());
    }

    /// <summary>
    /// The loop stops at its next check, so the item being converted finishes first.
    /// </summary>
    public void StopRemoveAll()
    {
        _isRemoving = false;
        CancelSell = true;
    }

	#endregion

	/// <summary>
	/// Returns the live list, so changes made by callers affect the bag directly.
	/// </summary>
	public List<ItemBehaviour> GetItemsList()
	{
		return _itemsInBag;
	}

	/// <summary>
	/// Destroys every item object and removes it from the global list before emptying the bag.
	/// </summary>
	public void Clear()
	{
        save = true;
        foreach (ItemBehaviour behaviour in _itemsInBag)
		{
			ItemsController.Instance.Items.Remove(behaviour);
			Destroy(behaviour.gameObject);
		}

		_itemsInBag.Clear();
		UpdateBag();
	}
}
