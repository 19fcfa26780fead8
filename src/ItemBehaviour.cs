/*
 * Runs one collectible item in the scene: its physics while held in a block, its visibility under
 * light and the unlimited-energy skill, its save record, and its pickup and sell animations. Awake
 * starts every item contained (kinematic, no gravity, pickup trigger off), and Init or
 * InitAsUseable then fills in its data, icon and sorting. The public Pickup methods stop the
 * running coroutines and start FlyOutCoroutine. That coroutine picks a background and sound, runs
 * UniversalFlyCoroutine until the OnCenterFlyAnimation and EndMoveToShelf flags let it finish,
 * flies the item to a HUD sticker or the bag, and then PostFlyOut pays out and destroys or hides
 * the object. The fields _readyMove, _moveToBag and wasCenterAnimation are shared between those
 * coroutines and the public callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class ItemBehaviour : MonoBehaviour, IFloorFaller, IGuidObject {
	/// <summary>
	/// Save creates this record on its first call if it is null; every collect path in PostFlyOut
	/// and the useable branch hand it to DBController's deletable list.
	/// </summary>
	protected DBDateItem dbData;

	public GameObject SellAnimationCost;
	public SpriteRenderer SpriteRenderer;
	public GameObject PickupTrigger;
	public bool IsUseableItem;
	public AbstractItem useableItem;
	public TextMesh countText;
	/// <summary>
	/// Assigned by SetIsContainedTrue; nothing in this class clears it when the item is released.
	/// </summary>
	public FilledBlockController inBlock;
	/// <summary>
	/// When true, the state setter moves the sprite to the "Map" layer while Underground and to
	/// "Items" otherwise; InitAsUseable turns it on for action scrolls.
	/// </summary>
	public bool setItemLayerWhenDig = false;

	/// <summary>
	/// Location data set by Init; when present it wins over every other source of GUID, collection
	/// and sell price.
	/// </summary>
	public LocationItemData iteminside { get; protected set; }

	/// <summary>
	/// Shared by all instances: each InitAsUseable call takes the current value and increments it,
	/// so useable items draw in initialization order (40, 41, 42 and so on).
	/// </summary>
	private static int orderInLayer = 40;

	/// <summary>
	/// Stack size: Save writes it to the record, PostFlyOut adds it as crystals or gold, and
	/// EnableText shows it only when it is above 1.
	/// </summary>
	private int Count = 1;

	public DBDateItem DbData {
		get { return dbData; }
		set { dbData = value; }
	}

	/// <summary>
	/// Looks first at the location data, then at the useable item, then at a GuidForObject
	/// component on this object; only that last lookup is cached.
	/// </summary>
	public GuidForObject GuidForObject {
		get {
			if (iteminside != null) {
				return (iteminside.GuidForObject);
			}
			if (useableItem != null) {
				return (useableItem.GuidForObject);
			}
			if (cachedGuid == null) {
				cachedGuid = GetComponent<GuidForObject>();
			}
			return (cachedGuid);
		}
	}

	/// <summary>
	/// Animation may already be set here, because InitAsUseable fetches it when the item must be
	/// hidden at once.
	/// </summary>
	void Start()
	{
		this.Animation = this.SpriteRenderer.GetComponent<Animation>();

		this.trigger = SpriteRenderer.gameObject.AddComponent<ItemLightTrigger>();

	}

	/// <summary>
	/// If UseableItemController has no object for the guid, the item is left uninitialized and no
	/// error is raised.
	/// </summary>
	public void InitAsUseable (string guid)
	{
		var inscene = Singleton<UseableItemController>.Instance.GetItem (guid);
		if (inscene == null) {
			return;
		}
		this.InitAsUseable (inscene.GetComponent<AbstractItem> ());
	}

	public void SetCount(int count)
	{
		this.Count = count;
	}
 
	/// <summary>
	/// Never hides the label, so a count that drops to 1 keeps showing whatever text was last set.
	/// </summary>
	public void EnableText()
	{
		if(countText!=null && Count>1)
		{
			countText.gameObject.SetActive(true);
			countText.text = Count.ToString();
		}
	}
	/// <summary>
	/// Sets the icon, name, sorting, the link to the energy skill and the collider shape, using the
	/// kind of the given item.
	/// </summary>
	public void InitAsUseable (AbstractItem item)
	{
		this.useableItem = item;
		this.SpriteRenderer.sprite = item.GetIcon();
		this.gameObject.name = item.name;

		// Scrolls always go on "Items"; other items use "Items" above y = 0 and "Player" at or
		// below it. For example, an item at y = -3 goes on "Player".
		if (item is ActionScrollBehaviour) {
			SpriteRenderer.sortingLayerName = "Items";
		} else {
			SpriteRenderer.sortingLayerName = transform.position.y > 0f ? "Items" : "Player";
		}
		SpriteRenderer.sortingOrder = orderInLayer++;

		if (item != null) {
			ActionScrollBehaviour scroll = item as ActionScrollBehaviour;
			// Bitwise test: true when the ENERGY flag is among the scroll's type flags, even if
			// other flags are set too.
			if (scroll != null && (scroll.type & ActionScrollBehaviour.ActionScrollTypes.ENERGY) == ActionScrollBehaviour.ActionScrollTypes.ENERGY) {
				this.UnlimEnergyDepend = true;

				// If unlimited energy is already on, the scroll is hidden at once with force,
				// which zeroes the sprite scale; Animation is fetched here because HideUniversal
				// does nothing while it is null.
				if (EnergyController.IsUnlimEnergyEnabled) {
					this.ShowedByEnergy = false;
					Animation = this.SpriteRenderer.GetComponent<Animation>();
					this.HideUniversal (true);
				}

				// This subscribes to a static event; OnDestroy removes the handler, guarded by
				// UnlimEnergyDepend.
				EnergyController.OnUnlimEnergyChange += this.OnUnlimEnergyChange;
			} else {
				this.UnlimEnergyDepend = true;
			}
		}

		// Reshapes the box that Awake sized to 0.5 × 0.1: scrolls keep that height with the offset
		// lowered to -0.04, and other items become a thin 0.02-high strip centred on the object.
		var collider = GetComponent<BoxCollider2D>();
		if (item is ActionScrollBehaviour) {
			collider.offset = new Vector2(collider.offset.x, -0.04f);
			setItemLayerWhenDig = true;
		} else {
			collider.size = new Vector2(collider.size.x, 0.02f);
			collider.offset = new Vector2(collider.offset.x, -0f);
		}
	}

	public Guid ItemGUID {
		get {
			if (iteminside != null) return iteminside.GuidForObject.ItemGUID;
			return GuidForObject.ItemGUID;
		}
	}

	/// <summary>
	/// Unlike GuidForObject, this ignores useableItem and reads the component directly each time,
	/// without the cache.
	/// </summary>
	public string ItemGUIDString {
		get {
			if (iteminside != null) return iteminside.ItemGUIDString;
			return GetComponent<GuidForObject>().ItemGUIDString;
		}
	}

	public virtual bool IsSimple {
		get { return true; }
	}

	public virtual bool IsKey {
		get { return false; }
	}

	/// <summary>
	/// Public, so Unity serializes it; assigning the field directly skips the physics and
	/// visibility side effects of the state setter.
	/// </summary>
	public ItemState _state = ItemState.Underground;

	/// <summary>
	/// Leaving Underground wakes the body, reveals the item if the light had hidden it, and stops
	/// LightController tracking it. This fires only on the edge out of Underground, so Free to
	/// InBag does none of it, and entering Underground puts the body to sleep.
	/// </summary>
	public ItemState state {
		get { return (_state); }
		set {
			if (_state == ItemState.Underground && value != ItemState.Underground) {

				RigidBody.WakeUp();

				if (!ShowedByLight) {
					this.ShowByVisible();
				}

				if (Singleton<LightController>.Instance != null) {
					Singleton<LightController>.Instance.StopLookOnItem(this);
				}

			}

			_state = value;

			// Reads the new value, because _state has already been assigned.
			if (setItemLayerWhenDig) {
				SpriteRenderer.sortingLayerName = (state == ItemState.Underground) ? "Map" : "Items";
			}

			if (_state == ItemState.Underground) {
				RigidBody.Sleep();
			}
		}
	}

	/// <summary>
	/// PostFlyOut raises this only for bag items whose location data has a collection.
	/// </summary>
	protected event EventHandler CheckAchievment;

	protected void RaiseCheckAchievment()
	{
		if (CheckAchievment != null) {
			CheckAchievment.Invoke(this, null);
		}
	}

	private Rigidbody2D _rigidBody ;

	private Rigidbody2D RigidBody
	{
		// Fetched and cached lazily, because the state and IsContainded setters can run from Awake
		// before any other setup.
		get { return _rigidBody ?? (_rigidBody = GetComponent<Rigidbody2D>()); }
	}

	/// <summary>
	/// The body's kinematic flag is the stored truth, so any other code that toggles isKinematic
	/// also changes this property. Setting it to true freezes the body and turns off the pickup
	/// trigger so the item cannot be taken while held; setting it to false reverses all four
	/// changes.
	/// </summary>
	public bool IsContainded {
		get { 
			return RigidBody.isKinematic;
		}
		private set {
			if (value) {
				RigidBody.Sleep();
				RigidBody.gravityScale = 0f;
				RigidBody.isKinematic = true;
				PickupTrigger.SetActive(false);
			} else {
				RigidBody.WakeUp();
				RigidBody.gravityScale = 1f;
				RigidBody.isKinematic = false;
				PickupTrigger.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Null for useable items and for items without location data; UniversalFlyCoroutine uses a
	/// non-null value to send the item to the collection shelf instead of the bag.
	/// </summary>
	public Collection AchievmentGroup { get {
			if (iteminside != null) {
				return iteminside.collection;
			}
			return null;
		}
	}

	/// <summary>
	/// With checkValue it returns early for an item that is already free, so the body is not woken
	/// again. Only with wakeUpRigidbody does an Underground item become Free, which runs the state
	/// setter's wake and reveal.
	/// </summary>
	public void SetIsContainedFalse(bool wakeUpRigidbody, bool checkValue = false)
	{
		if (checkValue && !IsContainded) {
			return;
		}
		IsContainded = false;
		if (wakeUpRigidbody && state == ItemState.Underground) {
			state = ItemState.Free;
		}
	}

	public void SetIsContainedTrue(FilledBlockController block)
	{
		IsContainded = true;
		inBlock = block;
	}

	/// <summary>
	/// Holds the three background objects that a Set*Background call creates, so DisableBg can hide
	/// them all together.
	/// </summary>
	private List<GameObject> bgGoList;
	public bool haveBg;
	private Transform bg;
	public Animation Animation;

	/// <summary>
	/// Chooses the find sound and maybe a highlight background, in order: items that already have a
	/// background, useable, crystal, roll-ball, gold and key items, and location items without a
	/// collection, get the plain sound. An uncollected item listed in ItemsController gets the
	/// collection background, and a portal item gets the portal background.
	/// </summary>
	private void CheckAndSetBackGround()
	{
		if(haveBg || IsUseableItem ||isCrystalItem ||isRollBallItem ||isGoldItem)
		{
			SoundsController.instance.PlaySound(AudioTypes.OBJECT_FIND);
			return;
		}
		if(this is KeyBehaviour)
		{
			SoundsController.instance.PlaySound(AudioTypes.OBJECT_FIND);
			return;
		}
		if(iteminside!=null && iteminside.collection==null)
		{
			SoundsController.instance.PlaySound(AudioTypes.OBJECT_FIND);
			return;
		}
		// A linear scan over every registered item, comparing GUID strings, and then a query to
		// the collection store.
		if (Singleton<ItemsController>.Instance.items.Any(behaviour => behaviour.GuidForObject.ItemGUIDString.Equals(ItemGUIDString)) && !Singleton<CollectionController>.Instance.IsItemCollected(ItemGUIDString))
		{
			SetAchievBackground();
			SoundsController.instance.PlaySound(AudioTypes.NEW_OBJECT_FIND);
		return;
		}
		if (isPortalItem)
		{
			SetPortalBackground();
		}
		else {
			SoundsController.instance.PlaySound(AudioTypes.NEW_OBJECT_FIND); 
		}
	}

	
	/// <summary>
	/// The record is created once with the guid and type (Energy for useable items, Simple
	/// otherwise). State and Count are refreshed on every call, but the record is sent to
	/// DBController only when the position differs from the stored one.
	/// </summary>
	public virtual void Save(){
		if (dbData == null) {
			dbData = new DBDateItem ();
			// A useable item must have gone through InitAsUseable first, because its guid comes
			// from useableItem.
			dbData.Guid = IsUseableItem ? useableItem.ItemGUID.ToString() : ItemGUIDString;
			dbData.ItemType = IsUseableItem ? ItemsTypes.Energy : ItemsTypes.Simple;
			dbData.State = state;
		}
		
		dbData.State = state;
		dbData.Count = Count;

		if (this.transform.position.x == dbData.PositionX && this.transform.position.y == dbData.PositionY)
			return;

		dbData.PositionX = this.transform.position.x;
		dbData.PositionY = this.transform.position.y;
		
		Singleton<DBController>.Instance.AddObject<DBDateItem>(dbData, false);
	} 
 



	/// <summary>
	/// This has no haveBg guard; CheckAndSetBackGround reaches it only after its first check has
	/// found haveBg false. It builds a bg → top → text hierarchy under the sprite, with bg at zero
	/// scale so that FlyOutCoroutine can grow it.
	/// </summary>
	private void SetPortalBackground()
	{
		haveBg = true;
		if(bgGoList == null) bgGoList = new List<GameObject>();
			SoundsController.instance.PlaySound(AudioTypes.NEW_OBJECT_FIND);
			bg = Instantiate(Singleton<ItemsController>.Instance.specialTeleport).transform;
			var topGo = Instantiate(Singleton<ItemsController>.Instance.specialTeleportTop).transform;
			var topTextGo = Instantiate(Singleton<ItemsController>.Instance.specialCollectionTopText).transform;
			bg.SetParent(SpriteRenderer.transform);
			topGo.SetParent(bg.transform);
			topTextGo.SetParent(topGo);

			bg.localScale = Vector3.zero;
			topGo.localScale = new Vector3(1, 1, 1);
			topTextGo.localScale = new Vector3(0.01f, 0.01f, 0.1f);

			bg.localPosition = new Vector3(0, 0, 0);
			topGo.localPosition = new Vector3(0, 0.45f, 0);
			topTextGo.localPosition = new Vector3(0, 0, 0);

			bg.localRotation = Quaternion.Euler(Vector3.zero);
			topGo.localRotation = Quaternion.Euler(Vector3.zero);
			topTextGo.localRotation = Quaternion.Euler(Vector3.zero);
			bgGoList.Add(bg.gameObject);
			bgGoList.Add(topGo.gameObject);
			bgGoList.Add(topTextGo.gameObject);
	}

	/// <summary>
	/// The duration is about 1/speed seconds: the default 5 gives 0.2 s to grow, and the 10 passed
	/// when shrinking gives 0.1 s. t can pass 1 on the last frame, but Vector3.Lerp clamps, so the
	/// scale ends exactly at end.
	/// </summary>
	private IEnumerator BGScaleChangeCoroutine(Vector3 start, Vector3 end, float? timeUse = null)
	{
			float t = 0;
			float time = timeUse??5f;
			while (t<1f)
			{
				t += Time.deltaTime * time;
				bg.localScale = Vector3.Lerp(start, end, t);
				yield return 0f;
			}
	}


	/// <summary>
	/// Same build as the portal background, but it uses the quest prefabs, a text scale of 0.1 and
	/// a small text offset.
	/// </summary>
	private void SetQuestBackground()
	{
		haveBg = true;
		if(bgGoList == null) bgGoList = new List<GameObject>();
			SoundsController.instance.PlaySound(AudioTypes.NEW_OBJECT_FIND);
			bg = Instantiate(Singleton<ItemsController>.Instance.specialQuest).transform;
			var topGo = Instantiate(Singleton<ItemsController>.Instance.specialQuestTop).transform;
			var topTextGo = Instantiate(Singleton<ItemsController>.Instance.specialQuestTopText).transform;
			bg.SetParent(SpriteRenderer.transform);
			topGo.SetParent(bg.transform);
			topTextGo.SetParent(topGo);

			bg.localScale = Vector3.zero;
			topGo.localScale = new Vector3(1, 1, 1);
			topTextGo.localScale = new Vector3(0.1f, 0.1f, 0.1f);

			bg.localPosition = new Vector3(0, 0, 0);
			topGo.localPosition = new Vector3(0, 0.45f, 0);
			topTextGo.localPosition = new Vector3(0.012f, -0.019f, 0);

			bg.localRotation = Quaternion.Euler(Vector3.zero);
			topGo.localRotation = Quaternion.Euler(Vector3.zero);
			topTextGo.localRotation = Quaternion.Euler(Vector3.zero);
			bgGoList.Add(bg.gameObject);
			bgGoList.Add(topGo.gameObject);
			bgGoList.Add(topTextGo.gameObject);
	}

	/// <summary>
	/// The haveBg guard keeps a second call from stacking another set of background objects.
	/// </summary>
	private void SetAchievBackground()
	{
		if(haveBg) return;
		if(bgGoList == null) bgGoList = new List<GameObject>();
			SoundsController.instance.PlaySound(AudioTypes.NEW_OBJECT_FIND);
			haveBg = true;
			bg = Instantiate(Singleton<ItemsController>.Instance.specialCollection).transform;
			var topGo = Instantiate(Singleton<ItemsController>.Instance.specialCollectionTop).transform;
			var topTextGo = Instantiate(Singleton<ItemsController>.Instance.specialCollectionTopText).transform;
			bg.SetParent(SpriteRenderer.transform);
			topGo.SetParent(bg.transform);
			topTextGo.SetParent(topGo);

			bg.localScale = Vector3.zero;
			topGo.localScale = new Vector3(1, 1, 1);
			topTextGo.localScale = new Vector3(0.01f, 0.01f, 0.1f);

			bg.localPosition = new Vector3(0, 0, 0);
			topGo.localPosition = new Vector3(0, 0.45f, 0);
			topTextGo.localPosition = new Vector3(0, 0, 0);

			bg.localRotation = Quaternion.Euler(Vector3.zero);
			topGo.localRotation = Quaternion.Euler(Vector3.zero);
			topTextGo.localRotation = Quaternion.Euler(Vector3.zero);
			bgGoList.Add(bg.gameObject);
			bgGoList.Add(topGo.gameObject);
			bgGoList.Add(topTextGo.gameObject);
	}

	/// <summary>
	/// Every item starts contained and at sorting order 27. Without a BoxCollider2D it returns
	/// before setting up the collider size and continuous collision.
	/// </summary>
	void Awake() {
		IsContainded = true;
		SpriteRenderer.sortingOrder = 27;

		var collider = GetComponent<BoxCollider2D>();
		if(collider==null)
		return;
		collider.size = new Vector2(0.5f, 0.1f);

		    RigidBody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

        if (!RigidBody.isKinematic)
        {
            RigidBody.isKinematic = true;
            RigidBody.isKinematic = false;
        }
	}

	/// <summary>
	/// Removes the handler from the static energy event so the event does not keep calling a
	/// destroyed item.
	/// </summary>
	private void OnDestroy() {
		if (this.UnlimEnergyDepend) {
			EnergyController.OnUnlimEnergyChange -= this.OnUnlimEnergyChange;
		}
	}

	private void OnDisable()
	{
	}

	/// <summary>
	/// Shrinks the object by 0.05 per frame, so a scale of 1 reaches 0 after 20 frames.
	/// </summary>
	[Obsolete]
	private IEnumerator DisappearCoroutine() {
		state = ItemState.IsDisapperaring;
		var scale = transform.localScale.x;
		while (scale != 0f) {
			scale = Mathf.Max(0f, scale - 0.05f);
			transform.localScale = new Vector3(scale, scale, 1f);
			yield return null;
		}
		state = ItemState.Disappeared;
	}

	public void SetState(ItemState state)
	{
		this.state = state;
	}
	 
	/// <summary>
	/// The main pickup sequence: background and sound, the shared fly animation, a flight that
	/// depends on the item's kind, then PostFlyOut. The else-if chain means that if several kind
	/// flags are set, gold is checked first, then crystal, roll-ball, portal and task.
	/// </summary>
	private IEnumerator FlyOutCoroutine(Vector2 start, Vector2 end, float cbhValue, CrystalController crystals = null, bool questItem = false){
		state = ItemState.IsFlyingToBag;
		if (TutorialSceneController.Instance)
		{
			TutorialSceneController.Instance.OnStartGetItem();
		}
		CheckAndSetBackGround();
		 

		if(haveBg && bg!=null)
		{
			// Grows the background from zero to full size over about 0.2 s, while the fly
			// animation plays.
			StartCoroutine(BGScaleChangeCoroutine(Vector3.zero, new Vector3(1f, 1f, 1f)));
		}
		if(this is KeyBehaviour || isCrystalItem || isRollBallItem || isGoldItem)
		{
			SoundsController.instance.PlaySoundSecondary(AudioTypes.NEW_OBJECT_FLY);
		}

		this.SpriteRenderer.gameObject.AddComponent<ItemBehaviourAnimationTrigger>().itemBehaviour = this;

		yield return StartCoroutine(UniversalFlyCoroutine());

		if (isGoldItem) {
			yield return StartCoroutine (FlyToQuestStickerCoroutine (MoneyController.Instance.FlyGoldTarget, new Vector3 (0.05f, -0.25f))); 
		} else if (isCrystalItem) {
			yield return StartCoroutine (FlyToQuestStickerCoroutine (CrystalController.Instance.FlyCrystalTarget, new Vector3 (0.05f, -0.25f)));
		} else if (isRollBallItem) {
			RollController.instance.sticker.gameObject.SetActive (true);
			yield return StartCoroutine (FlyToQuestStickerCoroutine (RollController.instance.sticker.transform, new Vector3 (0.05f, -0.2f)));
		} else if (isPortalItem) {
			yield return StartCoroutine (FlyToPortalStickerCoroutine ());
		} else if (this.iteminside != null && this.iteminside.isTaskItem) {
			// The enumerator is yielded directly rather than through StartCoroutine; Unity runs it
			// as a nested coroutine all the same.
			yield return this.FlyToTaskStickerCoroutine (TaskLocationController.Instance.stickerinProgress.transform, new Vector3 (0.05f, -0.2f));
		}

		PostFlyOut(crystals, questItem);
	}

	/// <summary>
	/// The item is not moved here: the sticker is enabled, the sprite goes onto the UI layer, and
	/// after one frame PostFlyOut passes the item to PortalController.
	/// </summary>
	private IEnumerator FlyToPortalStickerCoroutine()
	{
		if (isPortalItem) {
			PortalController.Instance.EnableSticker();
		}
		SoundsController.instance.PlaySoundSecondary(AudioTypes.NEW_OBJECT_FLY);

		animBlock = true;
		var go = PortalController.Instance.sticker.gameObject;
		Transform end = go.transform;
		Vector3 start = transform.position;
		Vector3 startScale = go.transform.localScale;
		Vector3 endScale = go.transform.localScale / 3f;

		SpriteRenderer.sortingLayerName = "UI";
		SpriteRenderer.sortingOrder = 40;
		yield return null; 
	}

	/// <summary>
	/// Moves at about 6 units per second toward the target's current position plus the offset,
	/// shrinking to a fifth of its size. t is recomputed each frame from the fixed start, so a
	/// moving target changes the duration; a distance of 3 gives 0.5 s, about 30 frames at 60 fps.
	/// </summary>
	private IEnumerator FlyToTaskStickerCoroutine(Transform target, Vector3 offset)
	{
		animBlock = true;
		Transform end = target;
		var start = this.transform.position;
		var startScale = this.transform.localScale;
		var endScale = this.transform.localScale / 5f;
		SpriteRenderer.sortingLayerName = "UI";
		SpriteRenderer.sortingOrder = 40;
		float time = 0;
		float t = Vector3.Distance(start, end.position)/ 6f;
		while (time < 1f) {
			t = Vector3.Distance(start, end.position)/ 6f;
			time += Time.deltaTime / t;

			transform.position = Vector3.Lerp (start, end.position + offset, time);
			transform.localScale = Vector3.Lerp (startScale, endScale, time);

			// On the last step it breaks without yielding, so the item arrives in the same frame.
			// If start and target coincide, deltaTime / 0 is infinity and the move finishes in one
			// step.
			if (time < 1f) {
				yield return null; 
			}
			else break;
		}
	}

	/// <summary>
	/// Same motion as FlyToTaskStickerCoroutine, used for the gold, crystal and roll-ball counters.
	/// </summary>
	private IEnumerator FlyToQuestStickerCoroutine(Transform target, Vector3 offset)
	{
		animBlock = true;
		Transform end = target;
		var start = this.transform.position;
		var startScale = this.transform.localScale;
		var endScale = this.transform.localScale / 5f;
		SpriteRenderer.sortingLayerName = "UI";
		SpriteRenderer.sortingOrder = 40;
		float time = 0;

		float t = Vector3.Distance(start, end.position)/ 6f;
		while (time < 1f) {
			t = Vector3.Distance(start, end.position)/ 6f;
			time += Time.deltaTime / t;

			transform.position = Vector3.Lerp (start, end.position + offset, time);
			transform.localScale = Vector3.Lerp (startScale, endScale, time);

			if (time < 1f) {
				yield return null; 
			}
			else break;
		}
	}

	/// <summary>
	/// Sets both flags that UniversalFlyCoroutine's loop waits for; wasCenterAnimation is consumed
	/// there on the next frame.
	/// </summary>
	public void OnCenterFlyAnimation()
	{
		wasCenterAnimation = true;
		this._moveToBag = true;
	}

	private bool wasCenterAnimation;

	private bool _moveToBag;

	/// <summary>
	/// Plays GetItemAnim from a reset transform. Only plain bag items set _readyMove, which keeps
	/// the loop running after the clip ends until TargetBagMove or EndMoveToShelf clears it. Every
	/// other kind leaves the loop when the center event arrives or when the clip stops.
	/// </summary>
	private IEnumerator UniversalFlyCoroutine(){
		animBlock = true;
		transform.localScale = new Vector3(1, 1, 1);
		transform.localRotation = Quaternion.Euler(0, 0, 0);


		if (this.Animation == null) {

			this.Animation = this.SpriteRenderer.GetComponent<Animation>();
		}

		this.Animation.Play("GetItemAnim");

		if(!isGoldItem && !isCrystalItem && !isRollBallItem && !isPortalItem && !(this is KeyBehaviour) && !IsUseableItem)
		{
			if (this.iteminside == null || !this.iteminside.isTaskItem) {
				this._readyMove = true;
			}
		}
		do {
			if (wasCenterAnimation) {
				wasCenterAnimation = false;
				if(haveBg && bg!=null)
				{
					// Shrinks the background back to zero over about 0.1 s once the center event
					// arrives.
					StartCoroutine(BGScaleChangeCoroutine(new Vector3(1f, 1f, 1f), Vector3.zero, 10f));
				}

				if (isPortalItem||this is KeyBehaviour||isCrystalItem||isGoldItem||isRollBallItem ||(iteminside!=null && iteminside.isTaskItem)) {

					this.Animation.Stop ();
					break;
				}
				if(_readyMove && _moveToBag && !IsUseableItem) {
					this.Animation.Stop ();
					if (this.AchievmentGroup != null) {
						// The shelf path does not clear the flags itself; the loop keeps waiting
						// until EndMoveToShelf resets them.
						CollectionController.Instance.GetCollectionShelf ().ShowCollect (this);
					} else {
						yield return TargetBagMove ();
					}
				}
			}
			yield return null;
		} while (this._readyMove || this.Animation.isPlaying);

		if(!isPortalItem && !(this is KeyBehaviour) && !isGoldItem&&!isCrystalItem && !isRollBallItem) {
			if (this.iteminside == null || !this.iteminside.isTaskItem) {
				// Hides the sprite child of plain items, which PostFlyOut may then deactivate or
				// keep for quests.
				this.Animation.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// pos goes up by 2·deltaTime after each yield, so the move takes about 0.5 s. The bag target
	/// is read every frame, and the last frame draws at a pos just under 1, without snapping onto
	/// the target.
	/// </summary>
	private IEnumerator TargetBagMove()
	{
		Vector3 startPosition = transform.position;
		float pos = 0;
		Transform endTransform = BagController.Instance.ItemTargetTransform;
		while (pos < 1){
			transform.position = Vector3.Lerp(startPosition, endTransform.position, pos);
			yield return null;
			pos += Time.deltaTime * 2f;
		}
		_readyMove = false;
		_moveToBag = false;
	}
	 

	/// <summary>
	/// Pays out by kind, in this order: crystal, gold, task, roll-ball, portal, useable, key. Each
	/// of those branches returns, so an item is paid out at most once. A plain item goes on to the
	/// InBag state, and is destroyed, hidden or, for quests, left active.
	/// </summary>
	private void PostFlyOut(CrystalController crystals, bool questItem)
	{
		PickupTrigger.GetComponent<ItemPickupTrigger>().SetValue(false);
		if (TutorialSceneController.Instance != null) {
			// When there is no location data this reads useableItem, so such an item must have
			// been set up as useable.
			TutorialSceneController.Instance.OnGetItem(iteminside!=null?ItemGUIDString : useableItem.ItemGUIDString);
		}
		if (isCrystalItem)
		{
			Singleton<CrystalController>.Instance.AddCrystals(Count);
			Singleton<DBController>.Instance.AddToDeletableList(dbData);
			Singleton<ItemsController>.Instance.Items.Remove(this);
			Singleton<LightController>.Instance.StopLookOnItem(this);
			Destroy(gameObject);
			return;
		}

		if (isGoldItem)
		{
			Singleton<MoneyController>.Instance.AddMoney(Count);
			Singleton<DBController>.Instance.AddToDeletableList(dbData);
			Singleton<ItemsController>.Instance.Items.Remove(this);
			Singleton<LightController>.Instance.StopLookOnItem(this);
			Destroy(gameObject);
			return;
		}

		if(iteminside!=null && iteminside.isTaskItem)
		{
			Singleton<TaskLocationController>.Instance.OnGetTaskItem();
			Singleton<DBController>.Instance.AddToDeletableList(dbData);
			Destroy(gameObject);
			return;
		}

		if (isRollBallItem)
		{
			RollController.instance.OnGetBall();
			Singleton<DBController>.Instance.AddToDeletableList(dbData);
			Singleton<LightController>.Instance.StopLookOnItem(this);
			Singleton<ItemsController>.Instance.Items.Remove(this);
			Destroy(gameObject);
			return;
		}

		if (isPortalItem)
		{
			Singleton<PortalController>.Instance.CollectPart(this);
			Singleton<ItemsController>.Instance.Items.Remove(this);
			Destroy(gameObject);
			return;
		}
		if (IsUseableItem)
		{	 
			(useableItem as IBuyAble).OnBuy(true);
			Singleton<ItemsController>.Instance.useableItemsBehaviour.Remove(this);
			Singleton<DBController>.Instance.AddToDeletableList(dbData);	

			Destroy(gameObject);
			return;
		}

		if (this is KeyBehaviour)
		{
			Destroy(gameObject);
			return;
		}

		// Destroy takes effect at the end of the frame, so the state change and the deletable-list
		// entry below still run on this object.
		if (crystals != null) {
			crystals.AddCrystals(1);
			Destroy(gameObject);
		} else if (!questItem) {
			gameObject.SetActive (false);
		}
		state = ItemState.InBag;
		Singleton<DBController>.Instance.AddToDeletableList(dbData);
		if (this is KeyBehaviour)
		{
			Destroy(gameObject);
			return;
		}
		if(iteminside!=null && iteminside.collection!=null)
		{
			RaiseCheckAchievment();
		}

	}

	/// <summary>
	/// The scale peaks at the midpoint of the path. With a distance of 4 (half = 2), it is 0.5 at
	/// the start, 1 at d = 2, 0.5 at d = 1 and 0 at the end. It runs only while the state stays
	/// IsFlyingToBag.
	/// </summary>
	private IEnumerator FlyOutScaleCoroutine(Vector3 start, Vector3 end) {
		float distance = (start - end).magnitude;
		float halfDistance = distance * 0.5f;
		while (state == ItemState.IsFlyingToBag) {
			var d = (transform.position - end).magnitude;
			float scale = 0f;
			if (d < halfDistance) {
				scale = d / halfDistance;
			} else {
				scale = halfDistance / d;
			}
			transform.localScale = new Vector3(scale, scale, scale);

			yield return null;
		}
	}

	private static Vector3 offsetFly = new Vector3(0, -0.25f);
	private bool animBlock = false;
	private bool _readyMove;

	private const int FLYOUT_FRAME_COUNT = 225;
	private const float FLYOUT_TIME = 0.5f;

	private const float TOGOLD_FLYUP_TIME = 0.15f;
	private const float TOGOLD_SCALE_TIME = 0.15f;

	/// <summary>
	/// Sell animation: the item jumps from the dog's position and bounces, the price label pops up,
	/// the money is added and the object is destroyed. endPosY is 0.8 above the start, so moveSpeed
	/// = 0.8 / 0.15 ≈ 5.33 units/s, and the first rise, to 0.6 above the start, takes about 0.11 s.
	/// </summary>
	private IEnumerator ToGoldCoroutine() {
		state = ItemState.IsSelling;

		var Up = DogBehaviour.instance.transform.position;
		var endPoint = Up + Vector3.up / 2f;

		if (SoundsController.instance != null) {
			SoundsController.instance.PlaySoundUI(AudioTypes.GOLD_GET);
		}

		if (SpriteRenderer != null) {
			SpriteRenderer.gameObject.SetActive (true);
			SpriteRenderer.color = Color.white;
			SpriteRenderer.transform.localPosition = Vector3.zero;
			SpriteRenderer.transform.localScale = Vector3.one;
			SpriteRenderer.sortingLayerName = "Player";
			SpriteRenderer.sortingOrder = -1;
		}
		transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		transform.rotation = Quaternion.identity;
		transform.position = Up;
		float endPosY = endPoint.y + 0.3f;
		float moveSpeed = (endPosY - Up.y) / TOGOLD_FLYUP_TIME; 
		float startTime = Time.time;
		float startPosY = transform.position.y;

		while (transform.position.y < (endPoint.y + 0.1f)) {
			transform.position = new Vector2 (transform.position.x, startPosY + moveSpeed * (Time.time - startTime));
			yield return null;
		}

		startTime = Time.time;
		startPosY = transform.position.y;
		// The fall to endPoint and the second rise both run at half speed, giving a small bounce
		// of 0.1 units.
		while (transform.position.y > endPoint.y) {
			transform.position = new Vector2 (transform.position.x, startPosY - moveSpeed / 2 * (Time.time - startTime));
			yield return null;
		}

		startTime = Time.time;
		startPosY = transform.position.y;
		while (transform.position.y < (endPoint.y + 0.1f)) {
			transform.position = new Vector2 (transform.position.x, startPosY + moveSpeed / 2 * (Time.time - startTime));
			yield return null;
		}

		if (SellAnimationCost != null) {
			SellAnimationCost.SetActive (true);
			SellAnimationCost.transform.position = transform.position;
			SellAnimationCost.transform.SetParent (InterfaceController.instance.worldCanvas);
			SellAnimationCost.transform.localScale = Vector3.zero;
			try {
			// The price is truncated to an int: a price of 10 with a modifier of 1.5 shows 15. Any
			// exception here is swallowed so the animation keeps going.
			SellAnimationCost.transform.Search ("Text").gameObject.GetComponent<TextMesh> ().text = ((int)(iteminside.Price.Value * Singleton<BuffController>.Instance.GetSellItemGoldModify())).ToString ();
			} catch (Exception) {		                
			}
		}
		float endSizeSpeed = 7f;

		float animetimer = Time.time;
		// The label grows at 7 per second and reaches 1 in about 0.14 s, while the sprite shrinks
		// twice as fast and hits 0 in about 0.07 s. The loop is skipped when either object is
		// missing.
		while (SellAnimationCost != null && SpriteRenderer != null && SellAnimationCost.transform.localScale.x<1f) {
			float endSize = endSizeSpeed * (Time.time - animetimer);
			float endItemSize = 1f - endSizeSpeed * 2f * (Time.time - animetimer);
			if (endItemSize <= 0f) {
				endItemSize = 0f;
			}
			SpriteRenderer.transform.localScale = new Vector3 (endItemSize, endItemSize, endItemSize);
			SellAnimationCost.transform.localScale = (new Vector3(endSize, endSize, endSize));
			yield return null;
		}

		yield return new WaitForSeconds (.5f);

		try {
		if(SellAnimationCost!=null)
		{
			SellAnimationCost.SetActive (false);
		}
		}
		catch (Exception) {
		}
		// Not inside a try block, so this step needs location data with a price.
		Singleton<MoneyController>.Instance.AddMoneyWithoutSound((int)(iteminside.Price.Value * Singleton<BuffController>.Instance.GetSellItemGoldModify()));
		if (TutorialSceneController.Instance ) {
			TutorialSceneController.Instance.OnSellItem();
		} 	

		Destroy(gameObject);
	}

	private bool sellAnim = false;

	public void OnSellEnd()
	{
		sellAnim = false;
	}

	#region Pickup and other

	/// <summary>
	/// Sets the state to Free, then bobs the sprite ±0.02 on a sine with a period of about 1.26 s
	/// (2π/5). It updates only every 0.1 s, so the motion is stepped. The loop never ends on its
	/// own; the public entry points stop it with StopAllCoroutines.
	/// </summary>
	private IEnumerator WaitForPickupCoroutine() {
		state = ItemState.Free;
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.identity;
		Vector3 defaultPosition = SpriteRenderer.transform.localPosition;
		Vector3 currentPosition = SpriteRenderer.transform.localPosition;
		while (true) {
			var delta = Mathf.Sin(Time.time * 5f)*0.02f;
			currentPosition.y = defaultPosition.y + delta;
			SpriteRenderer.transform.localPosition = currentPosition;
			yield return new WaitForSeconds(0.1f);
		}
	}

	private float NOSPACE_JUMP_TIME = 0.3f;
	private float NOSPACE_UP_DELTA  = 0.2f;
	/// <summary>
	/// The sprite rises 0.2 over 0.15 s (about 1.33 units/s) and falls for the same time. It is
	/// then snapped back to its start and bobbing resumes. The position is zeroed first so the jump
	/// starts from rest even if bobbing had moved it.
	/// </summary>
	private IEnumerator NoSpaceInBagCoroutine() {
		transform.localScale = Vector3.one;
		SpriteRenderer.transform.localPosition = Vector3.zero;
		float startTime = Time.time;
		float speed = NOSPACE_UP_DELTA/(NOSPACE_JUMP_TIME/2f);
		float endTime = startTime + NOSPACE_JUMP_TIME/2f;
		Vector3 position = SpriteRenderer.transform.localPosition;
		while(Time.time < endTime) {
			Vector3 pos = position;
			pos.y += speed*(Time.time - startTime);
			SpriteRenderer.transform.localPosition = pos;
			yield return null;
		}
		startTime = Time.time;
		endTime = startTime + NOSPACE_JUMP_TIME/2f;
		Vector3 position2 = SpriteRenderer.transform.localPosition;
		while(Time.time < endTime) {
			Vector3 pos = position2;
			pos.y -= speed*(Time.time - startTime);
			SpriteRenderer.transform.localPosition = pos;
			yield return null;
		}
		SpriteRenderer.transform.localPosition = position;
		StartCoroutine(WaitForPickupCoroutine());
	}

	public void NoSpaceInBag() {
		SoundsController.instance.PlaySoundSecondary (AudioTypes.FULL_BAG);
		StatsController.instance.ShowBag ();
		StopAllCoroutines();
		StartCoroutine(NoSpaceInBagCoroutine());
	}

	public void WaitForPickup() {
		StopAllCoroutines();
		StartCoroutine(WaitForPickupCoroutine());
	}

	/// <summary>
	/// Assigns the state through the setter, so an Underground item is also woken and revealed.
	/// </summary>
	public void Disappear() {
		StopAllCoroutines();
		state = ItemState.Disappeared;
	}

	/// <summary>
	/// The item is contained for the flight so that physics cannot move it and the pickup trigger
	/// cannot fire again; StopAllCoroutines ends any bobbing or no-space jump first.
	/// </summary>
	public void PickupAsItem(Vector2 start, Vector2 end, BagController bag, float bagBarValue) {
		gameObject.SetActive(true);
		IsContainded = true;
		StopAllCoroutines();
		StartCoroutine(FlyOutCoroutine(start, end, bagBarValue));
	}

	public void PickupAsCrystal(Vector2 start, Vector2 end) {
		gameObject.SetActive(true);
		IsContainded = true;
		StopAllCoroutines();
		StartCoroutine(FlyOutCoroutine(start, end, 0f));
	}

	/// <summary>
	/// questItem true makes PostFlyOut leave the object active instead of deactivating it.
	/// </summary>
	public void PickupAsQuest(Vector2 start, Vector2 end) {
		gameObject.SetActive(true);
		IsContainded = true;
		StopAllCoroutines();
		StartCoroutine(FlyOutCoroutine(start, end, 0f, null, true));
	}

	/// <summary>
	/// Only builds the enumerator; the caller has to start it. The activation and StopAllCoroutines
	/// happen as soon as this is called.
	/// </summary>
	public IEnumerator ToGoldAsCoroutine() {
		gameObject.SetActive(true);
		StopAllCoroutines();
		return (ToGoldCoroutine());
	}

	/// <summary>
	/// The trigger object is deactivated before it is queried; without an ItemPickupTrigger
	/// component the result is false.
	/// </summary>
	public bool PickupAndDisableTrigger() {
		var pickupTrigger = PickupTrigger.GetComponent<ItemPickupTrigger>();
		PickupTrigger.SetActive(false);
		if (pickupTrigger != null) {
			return (pickupTrigger.OnTriggerBool());
		}
		return (false);
	}

	/// <summary>
	/// The background objects are hidden, not destroyed, and stay in bgGoList.
	/// </summary>
	public void DisableBg(){
		if(haveBg){
			haveBg = false;
			bgGoList.ForEach(o => {o.SetActive(false);});
		}
	}

	#endregion

	public int GetCount()
	{
		return Count;
	}

	public enum ItemState {
		Underground,
		IsDisapperaring,
		Disappeared,
		Free,
		IsFlyingToBag,
		InBag,
		IsSelling,
	}

	public bool Showed = true; // виден ли он вообще
		public bool ShowedByLight = true; // освещен светом
		public bool ShowedByEnergy = true; // не отображается energy skill

	/// <summary>
	/// Set by InitAsUseable; OnDestroy unsubscribes from the energy event only when it is true.
	/// </summary>
	private bool UnlimEnergyDepend;


		public void HideByVisible() {
				this.ShowedByLight = false;
				this.HideUniversal ();
		}

		public void ShowByVisible() {
				this.ShowedByLight = true;
				this.ShowUniversal ();
		}

		/// <summary>
		/// b true means unlimited energy is on. An event is acted on only when it would flip
		/// ShowedByEnergy: true with b true hides the item, false with b false shows it, and the
		/// other two cases are ignored.
		/// </summary>
		void OnUnlimEnergyChange(bool b) {
				if (this.ShowedByEnergy != b) {
						return;
				}
				this.ShowedByEnergy = !b;
				if (this.ShowedByEnergy) {
						this.ShowUniversal ();
				} else {
						this.HideUniversal ();
				}
		}

		/// <summary>
		/// Does nothing if the item is already hidden or has no Animation. force zeroes the sprite
		/// scale at once, so the item is invisible before the clip plays. The HideByLight clip is
		/// added from ItemsController the first time it is needed.
		/// </summary>
		void HideUniversal(bool force = false) {
				if (!this.Showed) {
						return;
				} 
				if (Animation == null) {
						return;
				}
				if (force) {
						this.Showed = false;
						this.SpriteRenderer.transform.localScale = Vector3.zero;
				}
				if (Animation["HideByLight"] == null) {
					Animation.AddClip (ItemsController.Instance.hideByLightAnim, "HideByLight");
				}
				Animation.clip = Animation["HideByLight"].clip;
				Animation.Play ();
				this.Showed = false;
		}

		/// <summary>
		/// Shows the item only when both the light and the energy skill allow it. Without an
		/// Animation it stops light tracking and leaves Showed false.
		/// </summary>
		void ShowUniversal() {
				if (this.Showed) {
						return;
				}
				if (!this.ShowedByLight || !this.ShowedByEnergy) {
						return;
				}
				if (this.Animation == null) {
						LightController.Instance.StopLookOnItem (this);
						return;
				}
				if (Animation["ShowByLight"] == null) {
					Animation.AddClip (ItemsController.Instance.showByLightAnim, "ShowByLight");
				}
				Animation.clip = Animation["ShowByLight"].clip;

				Animation.Play ();
				this.Showed = true;
		}

		/// <summary>
		/// A null item clears iteminside but keeps the current sprite.
		/// </summary>
		public void Init(LocationItemData item)
		{
			iteminside = item;
			if(item!=null)	SpriteRenderer.sprite = item.icon;
		}

		private	GuidForObject cachedGuid = null;
		private ItemLightTrigger trigger;

	/// <summary>
	/// These kind flags are set from outside; they choose the background, sound, flight target and
	/// PostFlyOut branch.
	/// </summary>
	public bool isPortalItem;
	public bool isCrystalItem;
	public bool isGoldItem;
	public bool isRollBallItem;

	public bool CanFloorFall()
	{
		if (this.IsUseableItem)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Clearing both flags lets UniversalFlyCoroutine's loop end once GetItemAnim stops playing.
	/// </summary>
	public void EndMoveToShelf()
	{
		_moveToBag = false;
		_readyMove = false;
	}
}
