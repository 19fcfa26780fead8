/*
 * Tests the energy window, the ads manager, achievement events, wear parameters, comics and
 * several small components in a running game. AchievementListener records every achievement event
 * it receives, in order. TestComics is a minimal AbstractComics that exposes PlaySound and
 * SetSubs. Log swaps Console.Out for a StringWriter around an action, so its console lines can be
 * matched.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Example;
using MiriZa.Ads;
using Store;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins.Demo;
using Xunit;

/// <summary>Receives every achievement event, as the achievements screen would.</summary>
public class AchievementListener : MonoBehaviour
{
    /// <summary>
    /// Holds the events in the order they arrive, across all four handler types.
    /// </summary>
    public readonly System.Collections.Generic.List<ExEvent.BaseEvent> received = new System.Collections.Generic.List<ExEvent.BaseEvent>();

    /// <summary>
    /// Each of the four handlers only appends its event; the attribute names the event type it
    /// receives.
    /// </summary>
    [ExEvent.ExEventHandler(typeof(AchievementEvents.OnProgressAdd))]
    public void A(AchievementEvents.OnProgressAdd e) { received.Add(e); }

    [ExEvent.ExEventHandler(typeof(AchievementEvents.OnProgressAddWithItem))]
    public void B(AchievementEvents.OnProgressAddWithItem e) { received.Add(e); }

    [ExEvent.ExEventHandler(typeof(AchievementEvents.OnCompleteAchievementStage))]
    public void C(AchievementEvents.OnCompleteAchievementStage e) { received.Add(e); }

    [ExEvent.ExEventHandler(typeof(AchievementEvents.OnCloseAwardWindow))]
    public void D(AchievementEvents.OnCloseAwardWindow e) { received.Add(e); }
}

/// <summary>A comic made on the base, as the game's comics are.</summary>
public class TestComics : AbstractComics
{
    /// <summary>
    /// Start and finish do nothing, and IsEnable reports the enabled flag, so only the base class's
    /// behaviour is exercised.
    /// </summary>
    public override void StartComics() { }
    public override bool IsEnable() { return enabled; }
    public override void FinishComics() { }
    public float Play(AudioClip clip) { return PlaySound(clip); }
    public void Subs(string code) { SetSubs(code); }
}

public class WindowAndComponentTests
{

    /// <summary>
    /// Restores the previous Console.Out in finally, so even a throwing action leaves output as it
    /// was; returns whatever the action wrote.
    /// </summary>
    private static string Log(Action action)
    {
        var writer = new StringWriter();
        var console = Console.Out;
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(console); }
        return writer.ToString();
    }

    [Fact]
    public void EnergyWindowShowsGivesFreeEnergyForAnAdAndCloses()
    {
        using (var player = Player.InGame())
        {
            player.Tap("energy");
            var window = player.Find("EnergyWindow").GetComponent<EnergyWindow>();
            Assert.True(InterfaceController.instance.IsAnyWindowsOpened());
            Assert.Null(player.Find("Background"));
            Assert.Equal("ShowEnergyWindow", window.windowAnimation.clip.name);
            Assert.Equal("1:02:05", player.Text("EnergyTimerText"));
            Assert.True(player.Find("FreeEnergyButton").activeSelf);

            // Free energy for an ad zeroes the timer, and the window closes within 0.6 s and gives
            // back the down panel.
            player.Tap("free_energy");
            Assert.Equal(0, EnergyController.Instance.GetSecondsForTimer());
            player.Run(0.6f);
            Assert.Null(player.Find("EnergyWindow"));
            Assert.False(InterfaceController.instance.IsAnyWindowsOpened());
            Assert.True(player.Find("DownPanel").activeSelf);

            // With 100 seconds to full there is no free energy button. The unlimited energy
            // purchase fails until StoreService allows it.
            EnergyController.Instance.secondsToFull = 100;
            player.Tap("energy");
            Assert.Null(player.Find("FreeEnergyButton"));
            player.Tap("buy_energy");
            player.Run(0.3f);
            Assert.False(EnergyController.IsUnlimEnergyEnabled);
            StoreService.AllowNextPurchase();
            player.Tap("buy_energy");
            player.Run(0.3f);
            Assert.True(EnergyController.IsUnlimEnergyEnabled);

            // Pausing closes the window when no purchase is running; the next test shows it stays
            // open during one.
            player.Pause();
            Assert.Null(player.Find("EnergyWindow"));
            Assert.False(InterfaceController.instance.IsAnyWindowsOpened());
        }
    }

    [Fact]
    public void EnergyTimerShowsHoursMinutesAndSecondsRoundedUp()
    {
        using (var player = Player.InGame())
        {
            player.Tap("energy");
            var window = player.Find("EnergyWindow").GetComponent<EnergyWindow>();
            // 3725 s is 1 h 2 min 5 s, shown as 1:02:05. 59.2 s rounds up to 60 and, being under
            // an hour, shows as 01:00. A timer of 0 closes the window.
            window.UpdateTimer(3725);
            Assert.Equal("1:02:05", window.timer.text);
            window.UpdateTimer(59.2f);
            Assert.Equal("01:00", window.timer.text);
            window.UpdateTimer(0);
            player.Run(0.6f);
            Assert.Null(player.Find("EnergyWindow"));
        }
    }

    [Fact]
    public void PauseKeepsTheWindowOpenDuringAPurchase()
    {
        using (var player = Player.InGame())
        {
            player.Tap("energy");
            player.Tap("buy_energy");
            player.Pause();
            Assert.NotNull(player.Find("EnergyWindow"));
        }
    }

    [Fact]
    public void AdsManagerInitialisesTheSdkAndLogsTheResult()
    {
        using (var player = new Player())
        {
            // Available from a plain menu start, without the game scene.
            var ads = MiriZaAdsManager.Instance;
            Assert.True(ads.IsReady(MiriZaAdsType.Video));
            Assert.Null(ads.GetAdsBannerInfo());
            Assert.Contains("The ad was successfully shown.", Log(() => ads.Show(MiriZaAdsType.Video, MiriZaAdsShowOptionsType.Default)));
        }
    }

    [Fact]
    public void AchievementEventsReachTheHandlersOfActiveObjectsOnly()
    {
        using (var player = Player.InGame())
        {
            var listener = new GameObject("Listener").AddComponent<AchievementListener>();
            // The inactive listener must receive nothing, while the active one gets the events in
            // call order.
            var inactive = new GameObject("Inactive").AddComponent<AchievementListener>();
            inactive.gameObject.SetActive(false);
            var stage = new AchievementStage();
            AchievementEvents.OnProgressAdd.Call(AchievementConditionTypes.MISK_EAT, 0.5f);
            AchievementEvents.OnCompleteAchievementStage.Call(stage);
            AchievementEvents.OnCloseAwardWindow.Call(null);
            player.PutDog(2, -1);
            Scenes.Rocket.OnBuy(true);
            player.Tap("rocket");

            Assert.Empty(inactive.received);
            Assert.Equal(0.5f, ((AchievementEvents.OnProgressAdd)listener.received[0]).value);
            Assert.Same(stage, ((AchievementEvents.OnCompleteAchievementStage)listener.received[1]).stage);
            // The fourth event received is the USE_ITEM progress from using the rocket, carrying
            // Scenes.Rocket as its item.
            var use = (AchievementEvents.OnProgressAddWithItem)listener.received[3];
            Assert.Equal(AchievementConditionTypes.USE_ITEM, use.type);
            Assert.Same(Scenes.Rocket, use.item);
        }
    }

    [Fact]
    public void WearsChangeTheDogsParametersFromVersion2256()
    {
        using (var player = Player.InGame())
        {
            BuffType? changed = null;
            // Records the last buff type reported through onChangeBuff.
            BuffController.onChangeBuff += b => changed = b;
            var hat = Scenes.Wears[0].ItemGUIDString;
            // Wearing the first wear sets food, HP, eye and bag to 10, 10, 1 and 2 and reports
            // BAG_MAX. Setting it back to Bought zeroes all four and reports BAG_MAX again.
            WearController.Instance.SetWearState(hat, WearState.Used);
            var wearParams = DogWearParamsController.Instance;
            Assert.Equal(new[] { 10, 10, 1, 2 }, new[] { wearParams.Food, wearParams.HP, wearParams.Eye, wearParams.Bag });
            Assert.Equal(BuffType.BAG_MAX, changed);
            changed = null;
            WearController.Instance.SetWearState(hat, WearState.Bought);
            Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { wearParams.Food, wearParams.HP, wearParams.Eye, wearParams.Bag });
            Assert.Equal(BuffType.BAG_MAX, changed);
        }
        using (Player.InGame(2255))
        {
            // On a 2255 save the same wear adds no food.
            WearController.Instance.SetWearState(Scenes.Wears[0].ItemGUIDString, WearState.Used);
            Assert.Equal(0, DogWearParamsController.Instance.Food);
        }
    }

    [Fact]
    public void WearsWornInTheSaveCountWhenTheGameStarts()
    {
        using (var player = new Player())
        {
            // A wear saved as worn raises the bag parameter to 2 as soon as the game starts, and
            // the bag total reads 5.
            player.SaveParam(WearController.WEAR_SAVE_ID, "[{\"guid\":\"" + Scenes.Wears[0].ItemGUIDString + "\",\"state\":1}]");
            player.Restart();
            player.StartGame();
            Assert.Equal(2, DogWearParamsController.Instance.Bag);
            Assert.Equal(5, BagController.Instance.Total);
        }
    }

    [Fact]
    public void ComicsStopGameTimeReportThemselvesAndRunOnUnscaledTime()
    {
        using (var player = Player.InGame())
        {
            var go = new GameObject("Comics1");
            // The object is kept inactive while its fields are set, because Unity runs OnEnable
            // only on activation. Activating it logs indexInMetrica and stops game time.
            go.SetActive(false);
            var comics = go.AddComponent<TestComics>();
            comics.indexInMetrica = 5;
            comics.subText_loc = go.AddComponent<SmartLocalization.Editor.LocalizedText>();
            comics.skipButton = go.AddComponent<Animation>();
            comics.skipButton.AddClip(new AnimationClip("Skip", 1f), "Skip");
            comics.skipButton.clip = comics.skipButton["Skip"].clip;
            Assert.Contains("Event COMICS Number=5", Log(() => go.SetActive(true)));
            Assert.Equal(0, Time.timeScale);
            // About 0.5 s of the skip animation plays during 0.5 s of run time at time scale 0, so
            // it runs on unscaled time.
            comics.skipButton.Play();
            player.Run(0.5f);
            Assert.InRange(comics.skipButton["Skip"].time, 0.45f, 0.55f);

            // 44100 samples at 44100 Hz last one second, the value PlaySound returns, and the
            // voice plays on the comics controller's source.
            var clip = AudioClip.Create("Voice", 44100, 1, 44100, false);
            Assert.Equal(1f, comics.Play(clip));
            Assert.True(ComicsController.instance.comicsSource.isPlaying);
            comics.Subs("Comics.Line1");
            Assert.Equal("Comics.Line1", comics.subText_loc.localizedKey);

            var image = new GameObject("Image").AddComponent<Image>();
            var entry = new ComicsImageEntry { image = image, min = new Color(1, 1, 1, 0), max = new Color(1, 1, 1, 1), offset = 0.5f, needChangeScale = true };
            // With fade speed 2 and offset 0.5 the fade takes 29 to 32 frames and ends at full
            // alpha and unit scale.
            comics.fadeSpeed = 2;
            var fade = comics.FadeEnumerator(new[] { entry }, true);
            int frames = 0;
            while (fade.MoveNext()) { Host.Frame(); frames++; }
            Assert.InRange(frames, 29, 32);
            Assert.Equal(1, image.color.a);
            Assert.Equal(Vector3.one, image.transform.localScale);

            // Deactivating the comic brings the time scale back to 1.
            go.SetActive(false);
            Assert.Equal(1, Time.timeScale);
        }
    }

    [Fact]
    public void SmallComponentsDoTheirOneJob()
    {
        using (var player = Player.InGame())
        {
            var npc = player.Find("ShopWorker").GetComponent<NPCSounder>();
            // The first StartTalk plays the greeting; once idle sounds are set, it plays one of
            // them. StopTalk turns looping off but leaves the clip playing.
            npc.audio.loop = true;
            npc.StartTalk();
            Assert.Equal("WorkerHello", npc.audio.clip.name);
            npc.talkIdleSounds = new[] { AudioTypes.GOLD_GET };
            npc.StartTalk();
            Assert.Equal("GOLD_GET", npc.audio.clip.name);
            npc.StopTalk();
            Assert.True(npc.audio.isPlaying);
            Assert.False(npc.audio.loop);

            // A quarter of the parent's 800 height gives the child 200, and the spawner adds a
            // vertical layout group to its object.
            var parent = new GameObject("Panel", typeof(RectTransform));
            ((RectTransform)parent.transform).sizeDelta = new Vector2(100, 800);
            var child = new GameObject("Bar", typeof(RectTransform));
            child.transform.SetParent(parent.transform);
            child.AddComponent<PercentageAnchor>().percent = 0.25f;
            child.AddComponent<CrystalsDonatLayoutSpawner>();
            player.Run(0.1f);
            Assert.Equal(200, ((RectTransform)child.transform).rect.height);
            Assert.NotNull(child.GetComponent<UnityEngine.UI.VerticalLayoutGroup>());

            // The location item returns its sprite as the icon and false for a click from the
            // panel. The screenshot path lies in the save folder, which Restart sets as
            // persistentDataPath.
            var donat = new GameObject("Location").AddComponent<LocationDonatItem>();
            donat.sprite = new Sprite();
            Assert.Same(donat.sprite, donat.GetIcon());
            Assert.False(donat.ClickFromPanel());
            Assert.Equal(Path.Combine(player.SaveFolder, "Screenshot.png"), Utility.GetScreenshotPath());
        }
    }
}
