// The host's scenes: builds the "Menu" and "Game" scenes in code, as the scene files would
// describe them (objects, components, field values, blank placeholder art: sprites, clips with
// a length, skeleton data with animation durations), registers the dog and wear prefabs under
// the DOGS bundle, and wires each UI button to the method the scene would wire it to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AssetBundles;
using MiriZa.Ads;
using SmartLocalization.Editor;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Animation = UnityEngine.Animation;

namespace Example
{
    /// <summary>
    /// Builds the game's content in code. Register adds a builder for each scene, runs CreateAssets
    /// through Host.Build to make the shared prefabs and data objects, and then registers the dog
    /// and wear prefabs as the DOGS bundle with a fixed byte size. Each builder starts with Common,
    /// which clears the button tables, creates the objects kept across scenes only when they are
    /// missing, and returns the canvas that the builder puts UI under. The builders then fill
    /// Buttons with the actions the host's tap runs and ButtonObjects with the objects that Hidden
    /// inspects. The menu also sets Blocker. Non-public serialized fields are written by reflection
    /// through Set.
    /// </summary>
    public static class Scenes
    {
        public const string MENU = "Menu";
        public const string GAME = "Game";
        /// <summary>
        /// 2097152 is 2 × 1024 × 1024; the DOGS bundle is registered with this size.
        /// </summary>
        public const double DOGS_BUNDLE_BYTES = 2097152;

        /// <summary>The buttons of the loaded scene, by the name the host's "tap" uses.</summary>
        public static readonly Dictionary<string, Action> Buttons = new Dictionary<string, Action>();

        /// <summary>The object of each button that has one in the scene (null when there is none).</summary>
        public static readonly Dictionary<string, Func<GameObject>> ButtonObjects = new Dictionary<string, Func<GameObject>>();

        /// <summary>A screen that covers every button of the scene while it is shown.</summary>
        public static GameObject Blocker;

        /// <summary>
        /// These are filled by CreateAssets. Register reads Dogs and Wears right after Host.Build,
        /// so they are null until CreateAssets has run.
        /// </summary>
        public static List<DogAnimation> Dogs;
        public static List<WearBehaviour> Wears;
        public static ItemBehaviour ItemPrefab;
        public static KeyBehaviour KeyPrefab;
        public static LocationItemData BoneData, BootData, MapPieceData;
        public static HPBehaviour Potion;
        public static LighterBehaviour Lighter;
        public static PointerBehaviour Pointer;
        public static TNTBehaviour Tnt;
        public static RocketBehaviour Rocket;
        public static AbstractItem UnlimitedEnergy;

        /// <summary>
        /// These are created once in CreateAssets and reused by both scene builders, whichever
        /// scene is loaded.
        /// </summary>
        private static GameObject bomb, bowl, soup;
        private static GameObject[] specials;
        private static AnimationClip hideByLight, showByLight;
        private static RuntimeAnimatorController birdAnimator;
        private static Font textFont, priceFont;
        private static Sprite blank;

        public static void Register()
        {
            SceneManager.AddSceneBuilder(MENU, BuildMenu);
            SceneManager.AddSceneBuilder(GAME, BuildGame);
            Host.Build(CreateAssets);
            // The bundle's name comes from GetString on the DOGS value. Its contents are every
            // dog's game object, followed by every wear's game object, in list order.
            AssetBundleManager.RegisterBundle(AssetLoadingManager.Assets.DOGS.GetString(), DOGS_BUNDLE_BYTES,
                Dogs.Select(d => (Object)d.gameObject).Concat(Wears.Select(w => w.gameObject)));
        }

        #region helpers

        private static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            // The object is parented with worldPositionStays false and then given a local
            // position. So x and y are relative to the parent when there is one and are world
            // coordinates when there is none, and z is always 0.
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y);
            return go;
        }

        private static GameObject Ui(string name, Transform parent)
        {
            // The object is created with a RectTransform and parented without keeping its world
            // position; a null parent, as for the canvas, leaves it at the root.
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go;
        }

        private static Text Label(string name, Transform parent, string text = "")
        {
            var label = Ui(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        private static T Asset<T>(T prefab) where T : Object
        {
            // Dog, Wear and ItemData return this result as the prefab. CreateUseables ignores the
            // result and keeps the component it already holds in a static field.
            return Host.MakeAsset(prefab);
        }

        /// <summary>Sets a serialized private field, as the scene file does.</summary>
        private static void Set(object target, string field, object value)
        {
            // The search walks from the runtime type up through each base type, looking only at
            // members declared at that level, so a private field declared in a base class is still
            // found. The first match wins. A name that matches at no level throws
            // ArgumentException carrying the field name. The value must already have the field's
            // exact type, because SetValue does not convert, for example, an int into a float.
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var f = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new ArgumentException(field);
        }

        private static AudioClip Sound(string name, float seconds)
        {
            // The clip is mono, at 44100 samples per second, and not streamed. The sample count is
            // truncated: 0.5 s gives 22050 samples, and 0.00001 s gives 0.
            return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
        }

        private static AnimationClip Clip(string name, float length, string eventName = null, float eventTime = 0)
        {
            var clip = new AnimationClip(name, length);
            // The optional event calls the named method at eventTime seconds. For example,
            // GetItemAnim calls OnCenterFlyAnimation at 0.3 s of its 0.6 s.
            if (eventName != null) clip.AddEvent(new AnimationEvent { time = eventTime, functionName = eventName });
            return clip;
        }

        private static Animation Anim(GameObject go, params AnimationClip[] clips)
        {
            var animation = go.AddComponent<Animation>();
            // Each clip is added under its own name, and the first becomes the default clip. At
            // least one clip is needed, since clips[0] throws when there is none.
            foreach (var clip in clips) animation.AddClip(clip, clip.name);
            animation.clip = clips[0];
            return animation;
        }

        private static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = trigger;
            return box;
        }

        private static GuidForObject Guid(GameObject go, string guid)
        {
            var g = go.AddComponent<GuidForObject>();
            g.itemGuid = guid;
            return g;
        }

        #endregion

        #region assets

        private static void CreateAssets()
        {
            // The sprite, fonts, animator and light clips are made first, because the helpers
            // called below use them; ItemData reads blank, and the builders read the rest.
            blank = new Sprite { name = "Blank" };
            textFont = new Font { name = "TextFont" };
            priceFont = new Font { name = "PriceFont" };
            birdAnimator = new RuntimeAnimatorController { name = "Bird" };
            hideByLight = Clip("HideByLight", 0.3f);
            showByLight = Clip("ShowByLight", 0.3f);
            bomb = Asset(Go("BombExplode"));
            bowl = Asset(Go("Bowl"));
            soup = Asset(Go("Soup"));
            // The eight prefabs keep this order. BuildGame assigns them by index 0 to 7, so
            // reordering the names changes which field gets which object.
            specials = new[] { "Teleport", "TeleportTop", "Collection", "CollectionTop", "CollectionTopText", "Quest", "QuestTop", "QuestTopText" }
                .Select(n => Asset(Go("Special" + n))).ToArray();

            // Only Sharik is marked default. The store IDs of Bobik and Rex match products in
            // Common's billing list, and Sharik's does not.
            Dogs = new List<DogAnimation>
            {
                Dog("Sharik", "6a1f0d3e-0000-4000-8000-000000000001", "dog_sharik", true),
                Dog("Bobik", "6a1f0d3e-0000-4000-8000-000000000002", "dog_bobik", false),
                Dog("Rex", "6a1f0d3e-0000-4000-8000-000000000003", "dog_rex", false),
            };
            Wears = new List<WearBehaviour>
            {
                Wear("Hat", "7b2e0000-0000-4000-8000-000000000001", "head", "hat", new[] { "ears" }, 2),
                Wear("Scarf", "7b2e0000-0000-4000-8000-000000000002", "neck", "scarf", null, 0),
            };

            // Only the bone has a Collection. Only the map piece is a task item, with old and new
            // prices of 0. The boot's price goes from 4 to 6, and the bone's stays at 10.
            BoneData = ItemData("BoneData", "8c3f0000-0000-4000-8000-000000000001", new Collection(), false, 10, 10);
            BootData = ItemData("BootData", "8c3f0000-0000-4000-8000-000000000002", null, false, 4, 6);
            MapPieceData = ItemData("MapPieceData", "8c3f0000-0000-4000-8000-000000000003", null, true, 0, 0);
            // Both prefabs come from the same Item<T> layout. Only the component type and the
            // pickup trigger on the PickupTrigger child differ.
            ItemPrefab = Asset(Item<ItemBehaviour>("Item"));
            KeyPrefab = Asset(Item<KeyBehaviour>("Key"));
            CreateUseables();
        }

        private static DogAnimation Dog(string name, string guid, string storeID, bool isDefault)
        {
            var go = Go(name);
            var data = new SkeletonData();
            // The skeleton data gets three named animations, lasting 1, 3 and 1 seconds. It is
            // wrapped in a skeleton asset named after the dog.
            data.Animations.Add(new Spine.Animation("Idle", 1f));
            data.Animations.Add(new Spine.Animation("FoodIsComing", 3f));
            data.Animations.Add(new Spine.Animation("FoodEnd", 1f));
            go.AddComponent<SkeletonAnimation>().skeletonDataAsset = new SkeletonDataAsset(data) { name = name + "Skeleton" };
            Guid(go, guid);
            var dog = go.AddComponent<DogAnimation>();
            dog.DogName = name;
            dog.storeID = storeID;
            dog.defaultAnim = isDefault;
            // The food and soup anchors are children placed to the right of and below the dog's
            // origin, at (0.4, -0.3) and (0.6, -0.3).
            dog.FoodPos = Go("FoodPos", go.transform, 0.4f, -0.3f).transform;
            dog.SoupPos = Go("SoupPos", go.transform, 0.6f, -0.3f).transform;
            dog.soundEatStart = Sound(name + "EatStart", 0.5f);
            dog.soundEatIdle = Sound(name + "EatIdle", 1f);
            dog.soundEatEnd = Sound(name + "EatEnd", 0.5f);
            return Asset(dog);
        }

        private static WearBehaviour Wear(string name, string guid, string slot, string attachment, string[] hides, int bagModify)
        {
            var go = Go(name);
            Guid(go, guid);
            var wear = go.AddComponent<WearBehaviour>();
            wear.RealSlot = slot;
            wear.attach = attachment;
            wear.disableIfUsing = hides;
            wear.BagModify = bagModify;
            // The food, eye and HP modifiers are 1 for every wear; only the bag modifier differs
            // between wears.
            wear.FoodModify = 1;
            wear.EyeModify = 1;
            wear.HPModify = 1;
            return Asset(wear);
        }

        private static LocationItemData ItemData(string name, string guid, Collection collection, bool task, float oldPrice, float newPrice)
        {
            var go = Go(name);
            Guid(go, guid);
            var data = go.AddComponent<LocationItemData>();
            data.collection = collection;
            data.isTaskItem = task;
            // The price is a pair of old and new values of the same kind used for the potion's
            // _hpRegen.
            data.Price = new Version2DependensFloatValue { oldValue = oldPrice, newValue = newPrice };
            data.icon = blank;
            return Asset(data);
        }

        private static T Item<T>(string name) where T : ItemBehaviour
        {
            var go = Go(name);
            // The root has a physics body and a solid 0.5 box. A child carries a larger 0.6
            // trigger box for pickup. Every item made here gets the same guid string.
            go.AddComponent<Rigidbody2D>();
            Box(go, 0.5f, 0.5f, false);
            Guid(go, "9d400000-0000-4000-8000-000000000000");
            var item = go.AddComponent<T>();
            var sprite = Go("Sprite", go.transform);
            item.SpriteRenderer = sprite.AddComponent<SpriteRenderer>();
            Anim(sprite, Clip("GetItemAnim", 0.6f, "OnCenterFlyAnimation", 0.3f));
            var trigger = Go("PickupTrigger", go.transform);
            Box(trigger, 0.6f, 0.6f, true);
            // For a key, the trigger's key and item fields both point at the same KeyBehaviour.
            // Any other item gets an ItemPickupTrigger whose item is the new component.
            if (item is KeyBehaviour key)
            {
                var keyTrigger = trigger.AddComponent<KeyPickupTrigger>();
                keyTrigger.key = key;
                keyTrigger.item = key;
            }
            else
            {
                trigger.AddComponent<ItemPickupTrigger>().item = item;
            }
            item.PickupTrigger = trigger;
            // The count text and the sell-cost object start inactive. The sell cost's child "Text"
            // holds a TextMesh that the item itself has no field for.
            var count = Go("Count", go.transform);
            item.countText = count.AddComponent<TextMesh>();
            count.SetActive(false);
            var cost = Go("SellCost", go.transform);
            Go("Text", cost.transform).AddComponent<TextMesh>();
            cost.SetActive(false);
            item.SellAnimationCost = cost;
            return item;
        }

        private static void CreateUseables()
        {
            var go = Go("Potion");
            Guid(go, "a5000000-0000-4000-8000-000000000001");
            Potion = go.AddComponent<HPBehaviour>();
            // _hpRegen is non-public, so Set writes it by reflection, with old and new values of
            // 30 and 40.
            Set(Potion, "_hpRegen", new Version2DependensFloatValue { oldValue = 30, newValue = 40 });
            Potion.HPRegenPercent = 20;
            Potion.GUIIcon = blank;
            Asset(Potion);

            go = Go("Lighter");
            Guid(go, "a5000000-0000-4000-8000-000000000002");
            Lighter = go.AddComponent<LighterBehaviour>();
            // Range and MaxFactRange are both 4. The fire effect list holds one child, and the
            // AudioDistanceSource wraps an AudioSource on that same child, with a 2-second clip.
            Lighter.Renderer = go.AddComponent<SpriteRenderer>();
            Lighter.Range = 4;
            Lighter.MaxFactRange = 4;
            Lighter.fireEffect = new List<GameObject> { Go("Fire", go.transform) };
            var sound = Go("LighterSound", go.transform);
            Lighter.Audio = sound.AddComponent<AudioDistanceSource>();
            Lighter.Audio.source = sound.AddComponent<AudioSource>();
            Lighter.Audio.source.clip = Sound("Fire", 2f);
            Lighter.LightFault = Go("LightFault", go.transform).AddComponent<LightFault>();
            Asset(Lighter);

            go = Go("Pointer");
            Guid(go, "a5000000-0000-4000-8000-000000000003");
            Pointer = go.AddComponent<PointerBehaviour>();
            var button = Go("ReturnButton", go.transform);
            // The return button and the 2 × 2 trigger zone each point back at the pointer through
            // their item field. The button starts inactive.
            Pointer.button = button.AddComponent<ReturnToBagButtonBehaviour>();
            Pointer.button.item = Pointer;
            button.SetActive(false);
            var zone = Go("ReturnTrigger", go.transform);
            Box(zone, 2f, 2f, true);
            Pointer.trigger = zone.AddComponent<ReturnButtonTrigger>();
            Pointer.trigger.item = Pointer;
            Asset(Pointer);

            go = Go("TNT");
            Guid(go, "a5000000-0000-4000-8000-000000000004");
            // TNT has a kinematic body. Its UI number text and its explosion child both start
            // inactive, and ExplodeSize is 1.
            go.AddComponent<Rigidbody2D>().isKinematic = true;
            go.AddComponent<AudioSource>();
            Tnt = go.AddComponent<TNTBehaviour>();
            Tnt.Renderer = go.AddComponent<SpriteRenderer>();
            var number = Ui("TNTNumber", go.transform);
            Tnt.NumberText = number.AddComponent<Text>();
            number.SetActive(false);
            Tnt.explodeGO = Go("TNTFire", go.transform);
            Tnt.explodeGO.SetActive(false);
            Tnt.ExplodeSize = 1;
            Asset(Tnt);

            go = Go("Rocket");
            Guid(go, "a5000000-0000-4000-8000-000000000005");
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<SpriteRenderer>();
            Rocket = go.AddComponent<RocketBehaviour>();
            // The flying part is a separate child with its own body and a 0.4 box. It starts
            // inactive, and its Parent links it back to the rocket.
            var flying = Go("RocketFlying", go.transform);
            flying.AddComponent<Rigidbody2D>();
            Box(flying, 0.4f, 0.4f, false);
            Rocket.Move = flying.AddComponent<RocketPartBehaviour>();
            Rocket.Move.Parent = Rocket;
            flying.SetActive(false);
            Rocket.Explosion = Go("RocketFire", go.transform);
            Rocket.Explosion.SetActive(false);
            Rocket.SpeedX = 6;
            Asset(Rocket);

            go = Go("UnlimitedEnergy");
            Guid(go, "a5000000-0000-4000-8000-000000000006");
            UnlimitedEnergy = go.AddComponent<AbstractItem>();
            // Its store ID matches the third billing product in Common. The game scene also sets
            // it as EnergyController.iapObject.
            UnlimitedEnergy.storeID = "unlim_energy";
            Asset(UnlimitedEnergy);
        }

        #endregion

        #region scenes

        /// <summary>What both scenes hold: the save, the store, ads and the bird (kept across scenes), sounds, events.</summary>
        private static Transform Common()
        {
            // The tables and Blocker are cleared first, so a scene's button names and blocker
            // never carry over from the scene loaded before it; only the menu sets Blocker again.
            Buttons.Clear();
            ButtonObjects.Clear();
            Blocker = null;
            // DB, billing and the bird are created only when none exists, and each is passed to
            // DontDestroyOnLoad, so loading Game after Menu reuses the ones from Menu. The ads
            // manager is also created only when missing, but it is not passed to
            // DontDestroyOnLoad.
            if (!DBController.Instance)
            {
                var db = Go("DB");
                db.AddComponent<DBController>();
                Object.DontDestroyOnLoad(db);
            }
            if (!BillingController.instance)
            {
                var billingGo = Go("Billing");
                var billing = billingGo.AddComponent<BillingController>();
                billing.products = new List<BillingController.Product>
                {
                    new BillingController.Product { storeID = "dog_bobik", price = "$0.99" },
                    new BillingController.Product { storeID = "dog_rex", price = "$1.99" },
                    new BillingController.Product { storeID = "unlim_energy", price = "$2.99" },
                };
                Object.DontDestroyOnLoad(billingGo);
            }
            if (!MiriZaAdsManager.Instance)
            {
                Go("Ads").AddComponent<MiriZaAdsManager>();
            }
            // The bird is found by searching for BirdController objects, since no static instance
            // is checked for it.
            if (Object.FindObjectsOfType<BirdController>().Length == 0)
            {
                var bird = Go("Bird");
                bird.AddComponent<BirdController>().birdAnimator = birdAnimator;
                Object.DontDestroyOnLoad(bird);
            }

            var sounds = Go("Sounds").AddComponent<SoundsController>();
            sounds.mainSource = Go("MainSource", sounds.transform).AddComponent<AudioSource>();
            sounds.secondarySource = Go("SecondarySource", sounds.transform).AddComponent<AudioSource>();
            sounds.uiSource = Go("UISource", sounds.transform).AddComponent<AudioSource>();
            sounds.runSource = Go("RunSource", sounds.transform).AddComponent<AudioSource>();
            sounds.musicSource = Go("MusicSource", sounds.transform).AddComponent<AudioSource>();
            // Each AudioTypes value except NONE gets one half-second clip named after the value.
            foreach (AudioTypes type in Enum.GetValues(typeof(AudioTypes)))
            {
                if (type == AudioTypes.NONE) continue;
                sounds.sounds.Add(new SoundsController.SoundEntry { type = type, clips = new[] { Sound(type.ToString(), 0.5f) } });
            }

            Go("EventSystem").AddComponent<EventSystem>();
            // The canvas is sized to the whole screen and returned, so the builder can put its UI
            // under it.
            var canvas = Ui("Canvas", null);
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            return canvas.transform;
        }

        private static void BuildMenu()
        {
            var canvas = Common();
            Go("DogsController").AddComponent<DogsController>();
            Go("MainMenu").AddComponent<MainMenuWindow>();

            // The chooser's next dog and right position are at x 5, its left position is at x -5,
            // and its current dog and centre are at 0.
            var chooserGo = Go("DogsChoiser");
            var chooser = chooserGo.AddComponent<DogsChoiser>();
            chooser.currentDog = Go("CurrentDog", chooserGo.transform).AddComponent<SkeletonAnimation>();
            chooser.nextDog = Go("NextDog", chooserGo.transform, 5, 0).AddComponent<SkeletonAnimation>();
            chooser.centerPosition = Go("Center", chooserGo.transform).transform;
            chooser.rightPosition = Go("Right", chooserGo.transform, 5, 0).transform;
            chooser.leftPosition = Go("Left", chooserGo.transform, -5, 0).transform;
            chooser.dogName = Label("DogName", canvas).gameObject.AddComponent<LocalizedText>();
            var startButton = Ui("StartButton", canvas);
            chooser.buttonText = Label("StartButtonText", startButton.transform).gameObject.AddComponent<LocalizedText>();
            chooser.rightButtonAnimation = Anim(Ui("NextButton", canvas), Clip("universalClickButton", 0.2f));
            chooser.leftButtonAnimation = Anim(Ui("PrevButton", canvas), Clip("universalClickButton", 0.2f));
            // Lambdas read the chooser's fields at each lookup, so Hidden sees whatever object
            // those fields hold at that moment, not the one from build time.
            ButtonObjects["next"] = () => chooser.rightButtonAnimation.gameObject;
            ButtonObjects["prev"] = () => chooser.leftButtonAnimation.gameObject;
            ButtonObjects["start"] = () => startButton;
            // Both font fields are non-public, so Set writes them.
            Set(chooser, "_fontText", textFont);
            Set(chooser, "_fontPrice", priceFont);
            chooser.bgBlocker = Ui("PurchaseBlocker", canvas);
            chooser.bgBlocker.SetActive(false);
            // The purchase blocker starts inactive. All three menu buttons have entries in
            // ButtonObjects, so while the blocker is active, Hidden reports each of them as
            // covered.
            Blocker = chooser.bgBlocker;

            var indicator = Label("LoadingIndicator", canvas);
            indicator.gameObject.AddComponent<AssetBundleLoadIndicator>();
            Go("LoaderBird", indicator.transform).AddComponent<LoaderBird>().birdAnim = "Fly";

            // Next calls ClickNextButton(true), prev calls it with false, and start calls
            // StartGame.
            Buttons["next"] = () => chooser.ClickNextButton(true);
            Buttons["prev"] = () => chooser.ClickNextButton(false);
            Buttons["start"] = chooser.StartGame;
        }

        private static UpgradeWindowPanel Upgrade(string name, params float[] values)
        {
            var upgrade = Go(name).AddComponent<UpgradeWindowPanel>();
            // The params array is stored as the panel's values. For example, BagUpgrade gets {3,
            // 5, 8}.
            upgrade.values = values;
            return upgrade;
        }

        private static CircleBarBehaviour Bar(string name, Transform canvas)
        {
            // The bar's value text and glow are UI children, and the glow starts inactive.
            var bar = Ui(name, canvas).AddComponent<CircleBarBehaviour>();
            bar.valueText = Label(name + "Text", bar.transform);
            bar.glow = Ui(name + "Glow", bar.transform);
            bar.glow.SetActive(false);
            return bar;
        }

        private static ItemBehaviour PlaceItem(string name, LocationItemData data, float x, float y, ItemBehaviour.ItemState state, ItemBehaviour prefab = null)
        {
            // The item is cloned from the given prefab, or from ItemPrefab when none is given, and
            // placed in world coordinates. Init runs only when data is given. _state is written
            // after Init, so whatever Init left there is replaced by the requested state.
            var item = Object.Instantiate(prefab ?? ItemPrefab);
            item.name = name;
            item.transform.position = new Vector3(x, y);
            if (data != null) item.Init(data);
            item._state = state;
            return item;
        }

        private static void BuildGame()
        {
            var canvas = Common();

            var ui = Go("Interface").AddComponent<InterfaceController>();
            ui.trashUITransform = Go("UITrash").transform;
            ui.worldCanvas = Go("WorldCanvas").transform;
            ui.downPanel = Ui("DownPanel", canvas);
            ui.backGroundElements = new[] { Ui("Background", canvas) };
            // The no-gold cloud sits at (3, 2) and starts inactive.
            var cloud = Go("NoGoldCloud", null, 3, 2);
            ui.noGoldCloud = cloud.AddComponent<NoGoldCloudBehaviour>();
            cloud.SetActive(false);

            var sleep = Go("Sleep").AddComponent<SleepController>();
            Go("Wears").AddComponent<WearController>();
            Go("Buffs").AddComponent<BuffController>();
            Go("WearParams").AddComponent<DogWearParamsController>();

            var food = Go("Food").AddComponent<FoodController>();
            food.Bar = Bar("FoodBar", canvas);
            food.Upgrader = Upgrade("FoodUpgrade", 100);
            // startValue is non-public, so Set writes it. The literal is 20f because the field
            // takes a float and SetValue would reject a boxed int.
            Set(food, "startValue", 20f);
            var money = Go("Money").AddComponent<MoneyController>();
            money.money = 100;
            money.moneyText = Label("Money", canvas);
            money.FlyGoldTarget = Go("GoldTarget", null, -4, 6).transform;
            Go("Crystals").AddComponent<CrystalController>().FlyCrystalTarget = Go("CrystalTarget", null, -3, 6).transform;
            var light = Go("Light").AddComponent<LightController>();
            light.Upgrader = Upgrade("LightUpgrade", 2, 3, 4);
            Ui("EyeBar", Ui("EyePanel", canvas).transform).AddComponent<EyeProgressBar>();
            var stats = Go("Stats").AddComponent<StatsController>();
            stats.statsAnimation = Anim(stats.gameObject, Clip("ShowBag", 0.5f), Clip("ShowHP", 0.5f));

            var energy = Go("Energy").AddComponent<EnergyController>();
            energy.iapObject = UnlimitedEnergy;
            // 3725 seconds is 1 hour, 2 minutes and 5 seconds.
            energy.secondsToFull = 3725;
            var timerResp = Ui("EnergyTimer", canvas);
            energy.timerResp = timerResp.AddComponent<EnergyTimerRespBehaviour>();
            timerResp.SetActive(false);
            // The window and its labels are built inactive, so Hidden reports free_energy,
            // buy_energy and close_energy as not shown until window.Show, tapped through "energy",
            // makes the window active. "energy" itself has no object entry, so it is never hidden.
            var windowGo = Ui("EnergyWindow", canvas);
            var window = windowGo.AddComponent<EnergyWindow>();
            window.freeText = Label("FreeEnergyText", windowGo.transform, "Free");
            window.PriceButton = Label("EnergyPrice", windowGo.transform);
            window.timer = Label("EnergyTimerText", windowGo.transform);
            window.Mintext = Label("EnergyMinText", windowGo.transform, "min");
            // HideEnergyWindow calls OnHide at 0.5 s, which is the clip's full length.
            window.windowAnimation = Anim(windowGo, Clip("ShowEnergyWindow", 0.5f), Clip("HideEnergyWindow", 0.5f, "OnHide", 0.5f));
            window.closeButtonAnimation = Anim(Ui("CloseButton", windowGo.transform), Clip("In", 0.3f), Clip("Out", 0.3f));
            var freeEnergyButton = Ui("FreeEnergyButton", windowGo.transform);
            Set(window, "_freeEnergyButton", freeEnergyButton);
            ButtonObjects["free_energy"] = () => freeEnergyButton;
            ButtonObjects["buy_energy"] = () => window.PriceButton.gameObject;
            ButtonObjects["close_energy"] = () => window.closeButtonAnimation.gameObject;
            windowGo.SetActive(false);

            // The dog starts at (0, 1), with a kinematic body and a 0.8 box. All of its behaviour
            // components are added to this one object.
            var dog = Go("Dog", null, 0, 1);
            dog.AddComponent<Rigidbody2D>().isKinematic = true;
            Box(dog, 0.8f, 0.8f, false);
            var dogBehaviour = dog.AddComponent<DogBehaviour>();
            dog.AddComponent<PlayerController>().Movement = dog.AddComponent<PlayerMovement>();
            var animator = dog.AddComponent<DogAnimator>();
            var looper = dog.AddComponent<DogFoodAnimLooper>();
            looper.startLoopFrame = 30;
            looper.endLoopFrame = 60;
            var death = dog.AddComponent<DeathContoller>();
            var idle = dog.AddComponent<VegetableAutoSleepController>();
            var touch = dog.AddComponent<TouchBehaviour>();
            var eat = dog.AddComponent<AutoEatController>();
            var autoSleep = dog.AddComponent<AutoSleepController>();
            var progress = Go("EatProgress", dog.transform, 0, 1).AddComponent<ProgressBarController>();
            progress.bar = Go("Fill", progress.transform);
            progress.bar.SetActive(false);
            // The auto-eat controller is wired by hand to the dog's components and to the sleep,
            // interface and money controllers. Those controllers are built earlier in this method
            // because their variables must exist here.
            eat.vegetableAutoSleepController = idle;
            eat.DogAnimator = animator;
            eat.dogBehaviour = dogBehaviour;
            eat.deathController = death;
            eat.sleepController = sleep;
            eat.progressBar = progress;
            eat.interfaceController = ui;
            eat.moneyController = money;
            eat.TouchBehaviour = touch;
            autoSleep.dogAnimator = animator;
            autoSleep.autoSleepTimeout = 5;
            var health = Go("Health").AddComponent<HealthController>();
            health.Upgrader = Upgrade("HealthUpgrade", 150);
            health.deathController = death;

            // The food spot at x 3, the kennel at x -3 and home at x -6 are all 1 × 1 triggers at
            // height 1, the dog's starting height. The kennel's box becomes
            // autoSleep.kennelCollider.
            var foodSpot = Go("FoodSpot", null, 3, 1);
            Box(foodSpot, 1, 1, true);
            foodSpot.AddComponent<ComeHomeLowEnergyTrigger>();
            var kennel = Go("Kennel", null, -3, 1);
            autoSleep.kennelCollider = Box(kennel, 1, 1, true);
            var home = Go("Home", null, -6, 1);
            Box(home, 1, 1, true);
            home.AddComponent<MultipleTrigger>();

            var map = Go("Map").AddComponent<MapController>();
            map.BombExplode = bomb;
            var surface = Go("Surface", null, 3, 0.45f);
            // The surface box is 30 wide and 0.1 high, centred at (3, 0.45), so it spans x -12 to
            // 18.
            map.topCollider = Box(surface, 30, 0.1f, false);
            // Blocks fill columns -2 to 8 and rows 0 to 4, at y = -row. A shaft is left at x 2 for
            // rows 0 to 2. That makes 11 × 5 = 55 cells minus 3, which is 52 blocks, named like
            // Block-2_0. The TNT placed at (2, -2) lies in that shaft.
            for (int x = -2; x <= 8; x++)
            {
                for (int row = 0; row <= 4; row++)
                {
                    if (x == 2 && row <= 2) continue;
                    var block = Go("Block" + x + "_" + row, null, x, -row);
                    Box(block, 1, 1, false);
                    block.AddComponent<FilledBlockController>();
                }
            }
            Go("Enemies").AddComponent<EnemiesController>();
            // The mole at (9, -1), the stone at (10, -2) and a 1 × 10 wall at x 12 close off the
            // right side of the block field.
            var mole = Go("Mole", null, 9, -1);
            Box(mole, 0.8f, 0.8f, false);
            mole.AddComponent<AbstractEnemyBehaviour>();
            var stone = Go("Stone", null, 10, -2);
            Box(stone, 0.8f, 0.8f, false);
            stone.AddComponent<DropStoneBehaviour>();
            Box(Go("Wall", null, 12, -1), 1, 10, false);

            var items = Go("Items").AddComponent<ItemsController>();
            items.itemPrefab = ItemPrefab;
            items.items = new List<LocationItemData> { BoneData, BootData, MapPieceData };
            items.ItemsInBag = Go("ItemsInBag").transform;
            // These indexes follow the order of the names in CreateAssets.
            items.specialTeleport = specials[0];
            items.specialTeleportTop = specials[1];
            items.specialCollection = specials[2];
            items.specialCollectionTop = specials[3];
            items.specialCollectionTopText = specials[4];
            items.specialQuest = specials[5];
            items.specialQuestTop = specials[6];
            items.specialQuestTopText = specials[7];
            items.hideByLightAnim = hideByLight;
            items.showByLightAnim = showByLight;
            // Free items lie at height 1. The underground boot and map sit at y -1, inside block
            // cells 3_1 and 1_1.
            PlaceItem("Bone", BoneData, 1, 1, ItemBehaviour.ItemState.Free);
            PlaceItem("Boot", BootData, -1.5f, 1, ItemBehaviour.ItemState.Free);
            // The coins have no data, so Init is skipped. They are marked as gold and given a
            // count of 5.
            var coins = PlaceItem("Coins", null, -4.5f, 1, ItemBehaviour.ItemState.Free);
            coins.isGoldItem = true;
            coins.SetCount(5);
            PlaceItem("Key", null, -1, -1, ItemBehaviour.ItemState.Free, KeyPrefab);
            PlaceItem("BuriedBoot", BootData, 3, -1, ItemBehaviour.ItemState.Underground);
            PlaceItem("BuriedMap", MapPieceData, 1, -1, ItemBehaviour.ItemState.Underground);
            // The TNT entry is cast to AbstractItem so that one tuple type, (AbstractItem, float,
            // float), exists that every element converts to; the array's type is inferred from it.
            var useablesLying = new[] { (Potion, 8f, 1f), (Lighter, 9f, 1f), (Pointer, 10f, 1f), (Rocket, 11f, 1f), ((AbstractItem)Tnt, 2f, -2f) };
            foreach (var (useable, x, y) in useablesLying)
            {
                // Each useable gets a plain item instance with no name and no data. InitAsUseable
                // turns it into that useable, and it is tracked in useableItemsBehaviour.
                var lying = PlaceItem(null, null, x, y, ItemBehaviour.ItemState.Free);
                lying.IsUseableItem = true;
                lying.InitAsUseable(useable);
                items.useableItemsBehaviour.Add(lying);
            }

            var bag = Go("Bag").AddComponent<BagController>();
            bag.BagBar = Bar("BagBar", canvas);
            // The bag upgrade values are 3, 5 and 8. The item target sits at (-5, 6), near the
            // gold and crystal targets.
            bag.Upgrader = Upgrade("BagUpgrade", 3, 5, 8);
            bag.ItemTargetTransform = Go("BagTarget", null, -5, 6).transform;
            var sellCloud = Go("SellCloud", null, 6, 2);
            bag.cloud = sellCloud.AddComponent<ItemSellCloudBehaviour>();

            var collections = Go("Collections").AddComponent<CollectionController>();
            collections.shelf = Go("Shelf", null, -5, 5).AddComponent<CollectionShelf>();
            Go("Task").AddComponent<TaskLocationController>().stickerinProgress = Go("TaskSticker", null, 4, 6);
            var portal = Go("Portal").AddComponent<PortalController>();
            portal.sticker = Go("PortalSticker", null, 5, 6);
            portal.sticker.SetActive(false);
            var roll = Go("Roll").AddComponent<RollController>();
            roll.sticker = Go("RollSticker", null, 6, 6);
            roll.sticker.SetActive(false);
            var useables = Go("Useables").AddComponent<UseableItemController>();
            useables.LighterCurve = new AnimationCurve(new Keyframe(0, 0.1f), new Keyframe(1, 0.1f));
            // The list order is potion, lighter, pointer, TNT, rocket, the same order as the
            // useables placed above, where TNT comes last.
            useables.prefabs = new List<AbstractItem> { Potion, Lighter, Pointer, Tnt, Rocket };
            Go("Inventory").AddComponent<InventoryItemsController>();

            var trash = Go("Trash", null, 6, 1);
            Box(trash, 1, 1, true);
            var trashTrigger = trash.AddComponent<TrashTrigger>();
            trashTrigger.progressBar = Go("TrashProgress", trash.transform).AddComponent<ProgressBarController>();
            trashTrigger.progressBar.bar = Go("Fill", trashTrigger.progressBar.transform);
            var sellButton = trash.AddComponent<TrashButtonTrigger>();
            // The sell button lives on the canvas but starts inactive, so "tap sell" reports it as
            // not shown until something activates it.
            sellButton.button = Ui("SellButton", canvas);
            sellButton.button.SetActive(false);
            ButtonObjects["sell"] = () => sellButton.button;
            var worker = Go("ShopWorker", null, 7, 2);
            var talk = worker.AddComponent<NPCSounder>();
            talk.audio = worker.AddComponent<AudioSource>();
            talk.talkIdleSounds = new AudioTypes[0];
            talk.clips = new[] { Sound("WorkerHello", 1f) };
            worker.AddComponent<ShopWorkerCharacterController>().sounder = talk;

            var bowls = Go("Bowls").AddComponent<BowlSpawner>();
            bowls.bowlPrefab = bowl;
            bowls.soupPrefab = soup;
            var comics = Go("Comics").AddComponent<ComicsController>();
            comics.comicsSource = comics.gameObject.AddComponent<AudioSource>();
            Go("Save").AddComponent<SaveController>();
            Go("Loading").AddComponent<LoadingScreen>();

            Buttons["energy"] = window.Show;
            Buttons["free_energy"] = window.GetFreeEnergy;
            Buttons["buy_energy"] = window.BuyUnlimEnergy;
            Buttons["close_energy"] = window.Hide;
            Buttons["sell"] = bag.RemoveAllFromBag;
            // Return has no fixed object. Each tap and each Hidden check searches for the first
            // ReturnToBagButtonBehaviour. When none exists, Hidden gets null and reports "is not
            // shown", so the tap stops before First could throw.
            Buttons["return"] = () => Object.FindObjectsOfType<ReturnToBagButtonBehaviour>().First().OnClick();
            ButtonObjects["return"] = () => Object.FindObjectsOfType<ReturnToBagButtonBehaviour>().FirstOrDefault()?.gameObject;
            // The item buttons have no entries in ButtonObjects, so Hidden never stops them; Use
            // alone decides what happens.
            Buttons["potion"] = () => Use(Potion);
            Buttons["lighter"] = () => Use(Lighter);
            Buttons["pointer"] = () => Use(Pointer);
            Buttons["tnt"] = () => Use(Tnt);
            Buttons["rocket"] = () => Use(Rocket);
        }

        /// <summary>An item panel button: uses the item from its inventory slot; the item may refuse.</summary>
        private static void Use(AbstractItem item)
        {
            // The inventory's slots must hold the prefab's own game object. Each outcome is
            // written with Debug.Log: absent, used, or refused by UseFromSlot returning false.
            if (!InventoryItemsController.Instance.slots.Contains(item.gameObject))
            {
                Debug.Log("No " + item.name + " in the inventory");
                return;
            }
            Debug.Log(item.name + (ItemPanelController.UseFromSlot(item.gameObject) ? " used" : " cannot be used here"));
        }

        /// <summary>Why a tap on the button does nothing: its object is not shown or is covered; null when it can be tapped.</summary>
        public static string Hidden(string button)
        {
            Func<GameObject> find;
            // The checks run in order. A name with no object entry can always be tapped. A missing
            // object, or one inactive itself or through a parent, "is not shown". Otherwise an
            // active Blocker covers it: with the menu's PurchaseBlocker active, "start" gives "is
            // covered by PurchaseBlocker".
            if (!ButtonObjects.TryGetValue(button, out find)) return null;
            var go = find();
            if (go == null || !go.activeInHierarchy) return "is not shown";
            return Blocker != null && Blocker.activeInHierarchy ? "is covered by " + Blocker.name : null;
        }

        #endregion
    }
}
