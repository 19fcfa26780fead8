/*
 * Drives the dog's automatic eating and sleeping in the game scene. Each test starts a fresh game
 * on its own save, places the dog by setting its position and running frames, and then reads the
 * controller singletons and scene objects. In these tests, eating begins at (3, 1) and sleeping at
 * (-3, 1), and each timing comes from how long the dog is left there. GameObject.Find only returns
 * active objects, so a null result means the object is inactive or destroyed.
 */
using System.IO;
using ExEvent;
using UnityEngine;
using Xunit;

/// <summary>
/// Counts the achievement progress events, as the achievements screen listens to them.
/// </summary>
public class ProgressListener : MonoBehaviour
{
    /// <summary>
    /// Counts only OnProgressAdd events whose type is MISK_EAT; every other progress type is
    /// ignored.
    /// </summary>
    public int miskEat;

    [ExEventHandler(typeof(AchievementEvents.OnProgressAdd))]
    public void OnProgress(AchievementEvents.OnProgressAdd e)
    {
        if (e.type == AchievementConditionTypes.MISK_EAT) miskEat++;
    }
}

public class EatSleepTests
{

    [Fact]
    public void StartLoadBringsUpTheGameSceneWithItsBars()
    {
        using (var player = Player.InGame())
        {
            Assert.False(LoadingScreen.IS_LOADING_NOW);
            Assert.Equal("100", player.Text("Money"));
            Assert.Equal("20%", player.Text("FoodBarText"));
            Assert.Equal("0%", player.Text("BagBarText"));
        }
    }

    [Fact]
    public void DogIdleAtTheFoodSpotEatsOnceThenLeavesABowl()
    {
        using (var player = Player.InGame())
        {
            var listener = new GameObject("Listener").AddComponent<ProgressListener>();
            player.PutDog(3, 1, 2);
            Assert.False(AutoEatController.Instance.isEating);
            Assert.True(player.Find("Fill").activeSelf);
            // Two seconds on the spot have not started the meal but a third has, so the wait
            // before eating ends between two and three seconds.
            player.Run(1);
            Assert.True(AutoEatController.Instance.isEating);
            player.Run(2);
            // The bar fills from 20 to 100 while the coins fall from 100 to 80.
            Assert.Equal(100, FoodController.Instance.Value);
            Assert.Equal("80", player.Text("Money"));
            // Halving the bar and adding 100 coins (80 to 180) sets up a second fill. One second
            // later 13 coins are gone, yet only one MISK_EAT event has arrived and no bowl exists
            // yet.
            FoodController.Instance.AddFood(-50, true, true);
            MoneyController.Instance.AddMoney(100);
            player.Run(1);
            Assert.Equal("167", player.Text("Money"));
            Assert.Equal(1, listener.miskEat);
            Assert.Null(player.Find("Bowl(Clone)"));
            player.Run(5);
            Assert.False(AutoEatController.Instance.isEating);
            Assert.NotNull(player.Find("Bowl(Clone)"));
        }
    }

    [Fact]
    public void WithTooFewCoinsNoTimerStartsAndTheCloudShowsOncePerStay()
    {
        using (var player = Player.InGame())
        {
            // Leaves 5 of the starting 100 coins, which is too few for a meal.
            MoneyController.Instance.AddMoney(-95);
            player.PutDog(3, 1, 4);
            Assert.False(AutoEatController.Instance.timerStarted);
            Assert.True(player.Find("NoGoldCloud").activeSelf);
            // Once hidden, the cloud stays hidden while the dog remains; only leaving for (0, 1)
            // and coming back shows it again.
            InterfaceController.instance.noGoldCloud.Hide();
            player.Run(1);
            Assert.Null(player.Find("NoGoldCloud"));
            player.PutDog(0, 1);
            player.PutDog(3, 1, 4);
            Assert.NotNull(player.Find("NoGoldCloud"));
        }
    }

    [Fact]
    public void MovingOrOpeningAWindowStopsTheMeal()
    {
        using (var player = Player.InGame())
        {
            player.PutDog(3, 1, 3);
            Assert.True(AutoEatController.Instance.isEating);
            // A 0.2 move that keeps the dog on the spot still ends the meal, and the meal restarts
            // after three more seconds there.
            player.PutDog(3.2f, 1);
            Assert.False(AutoEatController.Instance.isEating);
            player.Run(3);
            Assert.True(AutoEatController.Instance.isEating);
            player.Tap("energy");
            Assert.False(AutoEatController.Instance.isEating);
        }
    }

    [Fact]
    public void DogSleepsInTheKennelUnlessItLeaves()
    {
        using (var player = Player.InGame())
        {
            // Three seconds in the kennel and then three away do not leave the dog asleep, but 5.5
            // seconds in one stay do.
            player.PutDog(-3, 1, 3);
            player.PutDog(0, 1, 3);
            Assert.False(SleepController.Instance.IsSleeping);
            player.PutDog(-3, 1, 5.5f);
            Assert.True(SleepController.Instance.IsSleeping);
        }
    }

    [Fact]
    public void AMealEndedByAFullBarPutsTheDogToSleepAfterTheTimeout()
    {
        using (var player = Player.InGame())
        {
            player.PutDog(3, 1, 9);
            Assert.False(SleepController.Instance.IsSleeping);
            player.Run(5);
            Assert.True(SleepController.Instance.IsSleeping);
        }
    }

    [Fact]
    public void DeathDuringAMealStopsIt()
    {
        using (var player = Player.InGame())
        {
            player.PutDog(3, 1, 3);
            Assert.True(AutoEatController.Instance.isEating);
            // Losing 1000 health kills the dog, and the meal ends in the same step, with no frames
            // run.
            HealthController.Instance.AddHealth(-1000);
            Assert.False(AutoEatController.Instance.isEating);
            Assert.False(player.Find("Dog").GetComponent<DeathContoller>().IsAlive);
        }
    }

    /// <summary>
    /// Each case starts the game on a save stamped with that GameVersion and reads the static food
    /// cost. The cost drops from 2 to 0 at 2256, then reads 0.25 at 2274.
    /// </summary>
    [Theory]
    [InlineData(2255, 2f)]
    [InlineData(2256, 0f)]
    [InlineData(2274, 0.25f)]
    public void FoodCostDependsOnTheStoredGameVersion(int version, float cost)
    {
        using (Player.OnVersion(version))
        {
            Assert.Equal(cost, AutoEatController.FOOD_COST);
        }
    }

    [Fact]
    public void CanEatPricesTheWholeMaxUpToThreeQuartersFullAndOnlyTheRestAbove()
    {
        using (var player = Player.InGame())
        {
            // At the 20% start the check passes with exactly 100 coins and fails with 99. After
            // filling to 77.5% it passes with 6 coins and fails with 5.
            var eat = AutoEatController.Instance;
            MoneyController.Instance.AddMoney(-1);
            Assert.False(eat.CanEat());
            MoneyController.Instance.AddMoney(1);
            Assert.True(eat.CanEat());
            FoodController.Instance.AddFood(57.5f, true, true);
            MoneyController.Instance.AddMoney(-94);
            Assert.True(eat.CanEat());
            MoneyController.Instance.AddMoney(-1);
            Assert.False(eat.CanEat());
        }
    }

    [Fact]
    public void SlowSleepIsHeldByAPendingMealAMealItsEndAndTheTimer()
    {
        using (var player = Player.InGame())
        {
            var eat = AutoEatController.Instance;
            // Each flag, and the FoodEnd animation, is set alone and reset before the next one, so
            // each of them blocks slow sleep on its own.
            Assert.True(eat.CanSlowSleep());
            eat.triggered = true;
            Assert.False(eat.CanSlowSleep());
            eat.triggered = false;
            eat.timerStarted = true;
            Assert.False(eat.CanSlowSleep());
            eat.timerStarted = false;
            eat.isEating = true;
            Assert.False(eat.CanSlowSleep());
            eat.isEating = false;
            eat.DogAnimator.currentAnim = DogAnimations.FoodEnd;
            Assert.False(eat.CanSlowSleep());
        }
    }
}
