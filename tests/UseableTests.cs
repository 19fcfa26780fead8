/*
 * Covers the useable items and the inventory that holds them, in a game started by Player.
 * OnBuy(true) makes an item usable by a tap on its button. TNT and the rocket also need the dog at
 * (2, -1); a tap with the dog where it starts spawns nothing. A destroyed object is checked with
 * Unity's overloaded == null, because the C# reference itself stays set.
 */
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class UseableTests
{

    [Theory]
    [InlineData(2274, 90)]
    [InlineData(2260, 80)]
    public void PotionHealsOnceAndDestroysItself(int version, float health)
    {
        using (var player = Player.InGame(version))
        {
            // The same damage and one potion leave a different health per save version: 90 on a
            // 2274 save, 80 on a 2260 save.
            HealthController.Instance.AddHealth(-100);
            Scenes.Potion.OnBuy(true);
            player.Tap("potion");
            player.Run(0.5f);
            Assert.Equal(health, HealthController.Instance.Value);
            Assert.Equal("CURE", player.Find("UISource").GetComponent<AudioSource>().clip.name);
            Assert.Null(player.Find("Potion(Clone)"));
        }
    }

    [Fact]
    public void LighterFlickersInItsBoundsAndGoesOutForGoodWhenMovedOnTheGround()
    {
        using (var player = Player.InGame())
        {
            Scenes.Lighter.OnBuy(true);
            player.Tap("lighter");
            var lighter = Object.FindObjectsOfType<LighterBehaviour>().Single();
            // The lighter is placed at (0, 1), and its GUID is in save.json at once, before any
            // frame runs.
            Assert.Equal(new Vector3(0, 1), lighter.transform.position);
            Assert.Contains(lighter.ItemGUIDString, File.ReadAllText(Path.Combine(player.SaveFolder, "save.json")));
            // Sixty 30 ms steps sample the flicker. On every step the range stays within 2.8 to 4,
            // and the actual light range matches it to three decimals.
            for (int i = 0; i < 60; i++)
            {
                player.Run(0.03f);
                Assert.InRange(lighter.Range, 2.8f, 4f);
                Assert.Equal(lighter.Range, lighter.FactRange, 3);
            }

            // Moving half a unit from where it was placed puts out the light and its fire effect.
            // After the pause the level's saved items list no lighter, and 6.5 s later the object
            // is destroyed.
            lighter.transform.position = new Vector3(0.5f, 1);
            player.Run(0.2f);
            Assert.False(lighter.IsLightActive());
            Assert.False(lighter.fireEffect[0].activeSelf);
            player.Pause();
            Assert.DoesNotContain(DBController.Instance.GetUseableItems(LevelController.currentLevel), d => d.Type == UseableItemsTypes.LIGHTER);
            player.Run(6.5f);
            Assert.True(lighter == null);
        }
    }

    [Fact]
    public void PointerGoesBackToTheInventoryFromItsReturnButton()
    {
        using (var player = Player.InGame())
        {
            Scenes.Pointer.OnBuy(true);
            // Using the pointer shows its return button. Tapping return removes the placed
            // pointer, makes it the only slot and plays RADIO_GET on the main source.
            player.Tap("pointer");
            player.Run(0.1f);
            Assert.True(player.Find("ReturnButton").activeSelf);
            player.Tap("return");
            player.Run(0.1f);
            Assert.Null(player.Find("Pointer(Clone)"));
            Assert.Same(Scenes.Pointer.gameObject, InventoryItemsController.Instance.slots.Single());
            Assert.Equal("RADIO_GET", player.Find("MainSource").GetComponent<AudioSource>().clip.name);

            // With one slot allowed and that slot taken, a second pointer is dropped at (0, 1) and
            // becomes a free item after 1.5 s.
            InventoryItemsController.Instance.slotsCount = 1;
            Scenes.Pointer.OnBuy(true);
            var dropped = ItemsController.Instance.useableItemsBehaviour.Last();
            Assert.Equal(new Vector3(0, 1), dropped.transform.position);
            player.Run(1.5f);
            Assert.Equal(ItemBehaviour.ItemState.Free, dropped.state);
        }
    }

    [Fact]
    public void TntCountsDownThenBlowsUpTheBlocksAroundIt()
    {
        using (var player = Player.InGame())
        {
            Scenes.Tnt.OnBuy(true);
            player.Tap("tnt");
            Assert.Empty(Object.FindObjectsOfType<TNTBehaviour>());
            player.PutDog(2, -1);
            player.Tap("tnt");
            var tnt = Object.FindObjectsOfType<TNTBehaviour>().Single();
            // The digit reads 3 at 0.6 s, is aligned on x with the TNT by 1.4 s, and reads 2 at
            // 1.6 s with the blocks still whole. Three seconds later Block3_1 and Block1_2 are
            // gone, Block4_1 remains and the buried boot is free.
            player.Run(0.6f);
            Assert.Equal("3", tnt.NumberText.text);
            player.Run(0.8f);
            Assert.Equal(tnt.transform.position.x, tnt.NumberText.transform.position.x);
            player.Run(0.2f);
            Assert.Equal("2", tnt.NumberText.text);
            Assert.NotNull(player.Find("Block3_1"));
            player.Run(3);
            Assert.Null(player.Find("Block3_1"));
            Assert.Null(player.Find("Block1_2"));
            Assert.NotNull(player.Find("Block4_1"));
            Assert.Equal(ItemBehaviour.ItemState.Free, player.Find("BuriedBoot").GetComponent<ItemBehaviour>().state);
            Assert.True(tnt == null);
        }
    }

    [Fact]
    public void SavedTntResumesItsCountdownAfterARestart()
    {
        using (var player = Player.InGame())
        {
            player.PutDog(2, -1);
            Scenes.Tnt.OnBuy(true);
            player.Tap("tnt");
            // The game is paused and restarted 1.7 s into the countdown. The TNT comes back at (2,
            // -1.35) showing 2 and explodes within 2.5 s. Positions are compared as formatted
            // strings, so differences hidden by Vector3's string rounding pass.
            player.Run(1.7f);
            player.Pause();

            player.Restart();
            player.StartGame();
            var tnt = Object.FindObjectsOfType<TNTBehaviour>().Single();
            Assert.Equal("2", tnt.NumberText.text);
            Assert.Equal(new Vector3(2, -1.35f).ToString(), tnt.transform.position.ToString());
            player.Run(2.5f);
            Assert.True(tnt == null);
            Assert.Null(player.Find("Block3_1"));
        }
    }

    [Fact]
    public void TutorialStepOtherThanExplodeHoldsTheCount()
    {
        using (var player = Player.InGame())
        {
            var tutorial = new GameObject("Tutorial").AddComponent<TutorialSceneController>();
            // An unfinished LOW_FOOD step holds the count at 3 for four seconds. Finishing that
            // step lets the TNT explode within the next five.
            tutorial.steps.Add(new TutorialSceneEntry { type = TutorialSceneTypes.LOW_FOOD });
            player.Run(0.1f);
            player.PutDog(2, -1);
            Scenes.Tnt.OnBuy(true);
            player.Tap("tnt");
            var tnt = Object.FindObjectsOfType<TNTBehaviour>().Single();
            player.Run(4);
            Assert.Equal("3", tnt.NumberText.text);
            TutorialSceneController.FinishTutorial(TutorialSceneTypes.LOW_FOOD);
            player.Run(5);
            Assert.True(tnt == null);
        }
    }

    [Fact]
    public void RocketLaunchesAfterItsEffectAndBlowsUpTheFirstBlockItHits()
    {
        using (var player = Player.InGame())
        {
            Scenes.Rocket.OnBuy(true);
            player.Tap("rocket");
            Assert.Empty(Object.FindObjectsOfType<RocketBehaviour>());
            player.PutDog(2, -1);
            player.Tap("rocket");
            var rocket = Object.FindObjectsOfType<RocketBehaviour>().Single();
            // After 1.1 s the launch effect shows and the sprite is still on. Single frames, at
            // most 15, run until the sprite turns off; then the moving part flies at 6 along x and
            // removes Block3_1 within 0.3 s, leaving Block4_1.
            player.Run(1.1f);
            Assert.True(rocket.Explosion.activeSelf);
            Assert.True(rocket.GetComponent<SpriteRenderer>().enabled);
            var body = rocket.GetComponent<SpriteRenderer>();
            for (int i = 0; i < 15 && body.enabled; i++) Host.Frame();
            Assert.False(body.enabled);
            Assert.Equal(6, rocket.Move.rigidbody2D.velocity.x);
            player.Run(0.3f);
            Assert.True(rocket == null);
            Assert.Null(player.Find("Block3_1"));
            Assert.NotNull(player.Find("Block4_1"));
        }
    }

    [Fact]
    public void RocketHitsAreCheckedBlockEnemyStoneTopWall()
    {
        using (var player = Player.InGame())
        {
            player.PutDog(2, -1);
            // Buys and uses a rocket and returns the one rocket whose Move object is still
            // inactive; Single throws if there are none or several.
            RocketBehaviour Launch()
            {
                Scenes.Rocket.OnBuy(true);
                player.Tap("rocket");
                return Object.FindObjectsOfType<RocketBehaviour>().Single(r => r.Move.gameObject.activeSelf == false);
            }

            // Each collision is fed straight to OnChildCollision instead of waiting for a flight.
            var rocket = Launch();
            rocket.OnChildCollision(player.Find("Block4_3").GetComponent<Collider2D>());
            player.Run(0.1f);
            Assert.True(rocket == null);
            Assert.Null(player.Find("Block4_3"));

            rocket = Launch();
            rocket.OnChildCollision(player.Find("Mole").GetComponent<Collider2D>());
            player.Run(0.1f);
            Assert.True(rocket == null);
            Assert.Equal(1, EnemiesController.Instance.killed);

            rocket = Launch();
            rocket.OnChildCollision(player.Find("Stone").GetComponent<Collider2D>());
            player.Run(0.1f);
            Assert.True(rocket == null);
            Assert.Null(player.Find("Stone"));

            rocket = Launch();
            // Moving the first child to (5, 0.5) before the surface hit makes Block5_0 the removed
            // block.
            rocket.transform.GetChild(0).position = new Vector3(5, 0.5f);
            rocket.OnChildCollision(player.Find("Surface").GetComponent<Collider2D>());
            player.Run(0.1f);
            Assert.True(rocket == null);
            Assert.Null(player.Find("Block5_0"));

            rocket = Launch();
            rocket.OnChildCollision(player.Find("Wall").GetComponent<Collider2D>());
            player.Run(0.1f);
            Assert.True(rocket == null);

            rocket = Launch();
            // Touching the dog is the only case here that leaves the rocket in place.
            rocket.OnChildCollision(player.Find("Dog").GetComponent<Collider2D>());
            player.Run(0.1f);
            Assert.False(rocket == null);
        }
    }

    [Fact]
    public void PanelUsesOnlyWhatTheInventoryHoldsAndFreesTheUsedSlot()
    {
        using (var player = Player.InGame())
        {
            player.PutDog(2, -1);
            // Before the TNT at (2, -2) is picked up, the tap does nothing. Using it after the
            // pickup empties the slot again.
            player.Tap("tnt");
            Assert.Empty(Object.FindObjectsOfType<TNTBehaviour>());
            player.PutDog(2, -2, 1.5f);
            Assert.Null(player.Find("TNT"));
            Assert.Same(Scenes.Tnt.gameObject, InventoryItemsController.Instance.slots.Single());
            player.Tap("tnt");
            Assert.Single(Object.FindObjectsOfType<TNTBehaviour>());
            Assert.Empty(InventoryItemsController.Instance.slots);
        }
    }

    [Fact]
    public void AFullInventoryLeavesAUseableItemLyingAndADeadDogPicksNothingUp()
    {
        using (var player = Player.InGame())
        {
            // Four lighters fill the four slots, so walking onto the TNT leaves it free and plays
            // FULL_BAG on the secondary source.
            for (int i = 0; i < 4; i++) Scenes.Lighter.OnBuy(true);
            var tnt = player.Find("TNT").GetComponent<ItemBehaviour>();
            player.PutDog(2, -2, 1.5f);
            Assert.Equal(ItemBehaviour.ItemState.Free, tnt.state);
            Assert.Equal("FULL_BAG", player.Find("SecondarySource").GetComponent<AudioSource>().clip.name);
            Assert.Equal(4, InventoryItemsController.Instance.slots.Count);

            // The dog is killed at (-1.5, 1), and two seconds later the bag is still empty.
            player.PutDog(-1.5f, 1, 1.5f);
            HealthController.Instance.AddHealth(-1000);
            player.Run(2);
            Assert.Empty(BagController.Instance.GetItemsList());
        }
    }

    [Fact]
    public void EyeBarFillsFromTheDogsDepthAndIsHiddenForOldSaves()
    {
        using (var player = Player.InGame())
        {
            var eye = Object.FindObjectsOfType<EyeProgressBar>().Single();
            // The eye bar reads 1 at the start and 0.5 at depth -17.5. A game on a 2255 save has
            // no eye panel at all.
            Assert.Equal(1, eye.Value);
            player.PutDog(2, -17.5f);
            Assert.Equal(0.5f, eye.Value, 3);
        }
        using (var player = Player.InGame(2255))
        {
            Assert.Null(player.Find("EyePanel"));
        }
    }
}
