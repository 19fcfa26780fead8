/*
 * Exercises the dog choice menu and the asset loading indicator. Tests save parameters as an
 * earlier run would, restart the program on that save and read the shown texts. Guid turns a dog
 * index into the value that gets saved. A purchase succeeds only after
 * StoreService.AllowNextPurchase.
 */
using System.Linq;
using Example;
using Spine.Unity;
using Store;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Returns the GUID of the dog at this index in Scenes.Dogs, which is the form in which chosen
    /// and bought dogs are stored.
    /// </summary>
    private static string Guid(int dog)
    {
        return Scenes.Dogs[dog].GetGuid();
    }

    [Fact]
    public void MenuOpensWithTheDefaultDog()
    {
        using (var player = new Player())
        {
            Assert.Equal("Sharik", player.Text("DogName"));
            Assert.Equal("Start", player.Text("StartButtonText"));
        }
    }

    [Fact]
    public void MenuShowsTheSavedDogAndItsPriceOnceThePricesArrive()
    {
        using (var player = new Player())
        {
            player.SaveParam(SaveController.CHOISED_DOG, Guid(1));
            // Restarting with zero seconds lets the loop step 10 ms at a time until the name
            // appears. The price can then be read before it arrives: "-" first, then "$0.99" half
            // a second later.
            player.Restart(0);
            do player.Run(0.01f); while (player.Text("DogName") == "");
            Assert.Equal("Bobik", player.Text("DogName"));
            Assert.Equal("-", player.Text("StartButtonText"));
            player.Run(0.5f);
            Assert.Equal("$0.99", player.Text("StartButtonText"));
        }
    }

    [Fact]
    public void ButtonsAndSwipesBrowseTheDogsWrappingAtBothEnds()
    {
        using (var player = new Player())
        {
            // Two taps of next from the default dog land on Bobik, and two taps of prev from there
            // land on Rex.
            player.Tap("next");
            player.Tap("next");
            player.Run(0.5f);
            Assert.Equal("Bobik", player.Text("DogName"));
            player.Tap("prev");
            player.Run(0.5f);
            player.Tap("prev");
            player.Run(0.5f);
            Assert.Equal("Rex", player.Text("DogName"));

            Program.Swipe(300);
            player.Run(0.5f);
            Assert.Equal("Sharik", player.Text("DogName"));
            // A 100-pixel swipe and a 300-pixel swipe over UI both leave Sharik shown; only the
            // 300-pixel swipe with the pointer off UI moves on.
            Program.Swipe(-100);
            EventSystem.current.SetPointerOverUI(0, true);
            Program.Swipe(-300);
            player.Run(0.5f);
            Assert.Equal("Sharik", player.Text("DogName"));
            EventSystem.current.SetPointerOverUI(0, false);
            Program.Swipe(-300);
            player.Run(0.5f);
            Assert.Equal("Rex", player.Text("DogName"));
        }
    }

    [Fact]
    public void GetNextDogWrapsBothWays()
    {
        using (var player = new Player())
        {
            var dogs = DogsController.GetDogs();
            // With true the first dog goes to the last, and with false the last goes to the first,
            // so the three dogs wrap at both ends.
            Assert.Same(dogs[2], DogsController.GetNextDog(true, dogs[0]));
            Assert.Same(dogs[0], DogsController.GetNextDog(false, dogs[2]));
        }
    }

    [Fact]
    public void UnpaidPurchaseKeepsTheDogLockedAndAPaidOneUnlocksItForGood()
    {
        using (var player = new Player())
        {
            player.Tap("next");
            player.Run(0.5f);
            // Without AllowNextPurchase the purchase fails. The blocker is up while it runs and
            // gone half a second later, with the price still shown.
            player.Tap("start");
            Assert.True(BillingController.PurchaseNow);
            Assert.True(player.Find("PurchaseBlocker").activeSelf);
            player.Run(0.5f);
            Assert.False(BillingController.PurchaseNow);
            Assert.Null(player.Find("PurchaseBlocker"));
            Assert.Equal("$0.99", player.Text("StartButtonText"));

            StoreService.AllowNextPurchase();
            player.Tap("start");
            player.Run(0.5f);
            Assert.Equal("Start", player.Text("StartButtonText"));

            // After a restart the dog bought here still shows Start, so the purchase outlives the
            // program.
            player.Restart();
            player.Tap("next");
            player.Run(0.5f);
            Assert.Equal("Start", player.Text("StartButtonText"));
        }
    }

    [Fact]
    public void BoughtDogsAreReadBackFromTheStringWithItsTrailingSeparator()
    {
        using (var player = new Player())
        {
            // Bought dogs are stored as GUIDs, each followed by "@". With only dog 2 listed, dog 1
            // stays unavailable.
            player.SaveParam(SaveController.BOUGHT_DOG, Guid(2) + "@");
            player.Restart();
            Assert.True(Scenes.Dogs[2].IsAvailableForUse());
            Assert.False(Scenes.Dogs[1].IsAvailableForUse());
        }
    }

    [Fact]
    public void StartingWithAnOwnedDogLoadsTheGameAndTheChoiceIsShownFirstAfterARestart()
    {
        using (var player = new Player())
        {
            player.SaveParam(SaveController.BOUGHT_DOG, Guid(2) + "@");
            player.Restart();
            // prev from the default dog reaches dog 2, the bought one, so starting loads the game
            // with it as the current skeleton.
            player.Tap("prev");
            player.Run(0.5f);
            player.StartGame();
            Assert.Equal(Scenes.GAME, UnityEngine.SceneManagement.SceneManager.activeSceneName);
            Assert.Same(Scenes.Dogs[2], DogsController.currentSkeleton);
            // After a pause in the game, a restart opens the menu on Rex rather than the default
            // dog.
            player.Pause();

            player.Restart();
            Assert.Equal("Rex", player.Text("DogName"));
        }
    }

    [Fact]
    public void WornWearsAreAttachedAfterTheSlotsTheyHide()
    {
        using (var player = new Player())
        {
            // The first saved entry names a GUID that matches no wear. The second, worn entry is
            // still applied: "hat" goes on the head slot and the ears slot is cleared.
            player.SaveParam(WearController.WEAR_SAVE_ID, "[{\"guid\":\"gone\",\"state\":1},{\"guid\":\"" + Scenes.Wears[0].ItemGUIDString + "\",\"state\":1}]");
            player.Restart();
            var skeleton = player.Find("DogsChoiser").GetComponent<DogsChoiser>().currentDog.skeleton;
            Assert.Equal("hat", skeleton.GetSlotAttachmentName("head"));
            Assert.Null(skeleton.GetSlotAttachmentName("ears"));
        }
    }

    [Fact]
    public void LoadingIndicatorShowsTheDownloadAndTheBirdFliesOnUnscaledTime()
    {
        // Running only 0.1 s leaves the download in progress, so the text has a form like
        // 1.23/2.0MB. One more second finishes it.
        using (var player = new Player(0.1f))
        {
            Assert.Matches(@"^\d\.\d\d/2\.0MB$", player.Text("LoadingIndicator"));
            Assert.True(player.Find("LoadingIndicator").activeSelf);
            var bird = player.Find("LoaderBird").GetComponent<Animator>();
            Assert.Equal("Fly", bird.playingState);
            Assert.Equal(AnimatorUpdateMode.UnscaledTime, bird.updateMode);
            Assert.NotNull(bird.runtimeAnimatorController);
            player.Run(1);
            Assert.Null(player.Find("LoadingIndicator"));
        }
    }

    [Fact]
    public void IndicatorTextSwitchesFromKilobytesToMegabytesPast500KB()
    {
        using (var player = new Player())
        {
            // 51200 of 512000 bytes divide by 1024 to 50 of 500 KB, so a 500 KB total still shows
            // kilobytes. 1048576 of 2097152 bytes are 1 of 2 MB.
            AssetLoadingManager.OnDownloadProgressChange(51200, 512000, false);
            Assert.Equal("50.00/500.0KB", player.Text("LoadingIndicator"));
            AssetLoadingManager.OnDownloadProgressChange(1048576, 2097152, false);
            Assert.Equal("1.00/2.0MB", player.Text("LoadingIndicator"));
        }
    }
}
