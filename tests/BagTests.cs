/*
 * Each test plays a scene through the Player helper, which the using block ends. The pattern is to
 * stand the dog on a spot with PutDog, let time pass with Run, then check the game through the
 * controllers' Instance singletons and the objects and texts that Player finds by name. Spawn puts
 * a free item from an item data's GUID into the scene. BagGuids reads the bag in list order. The
 * percentages checked show the bag holding three items by default: one item reads 33%, two read
 * 67%, three read 100%.
 */
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class BagTests
{

    /// <summary>
    /// The position gets z 0 through the two-argument Vector3 constructor, and the ItemBehaviour is
    /// read from the object that SpawnFreeItem returns.
    /// </summary>
    private static ItemBehaviour Spawn(LocationItemData data, float x, float y)
    {
        return ItemsController.Instance.SpawnFreeItem(data.ItemGUIDString, new Vector3(x, y), 1).GetComponent<ItemBehaviour>();
    }

    /// <summary>
    /// Keeps the list's order, so comparing two of these arrays checks the order of the bag and not
    /// only its contents.
    /// </summary>
    private static string[] BagGuids()
    {
        return BagController.Instance.GetItemsList().Select(i => i.ItemGUIDString).ToArray();
    }

    [Fact]
    public void TouchingItemsPutsThemInTheBagUntilItIsFull()
    {
        using (var player = Player.InGame())
        {
            var boot = player.Find("Boot").GetComponent<ItemBehaviour>();
            player.PutDog(-1.5f, 1, 1.5f);
            Assert.Equal(ItemBehaviour.ItemState.InBag, boot.state);
            // One item reading 33% is one of three slots, as 1/3 rounds to 33.
            Assert.Equal("33%", player.Text("BagBarText"));

            var bone = player.Find("Bone").GetComponent<ItemBehaviour>();
            player.PutDog(1, 1, 1.5f);
            Assert.True(CollectionController.Instance.IsItemCollected(Scenes.BoneData.ItemGUIDString));
            Assert.True(bone.haveBg);

            Spawn(Scenes.BootData, 4, 1);
            player.PutDog(4, 1, 0.2f);
            // Boot, bone and the spawned boot make three of three, which reads 100%.
            Assert.Equal("100%", player.Text("BagBarText"));
            Assert.True(player.Find("BagBarGlow").activeSelf);
            Assert.True(player.Find("Stats").GetComponent<Animation>().isPlaying);
            player.Run(1.3f);

            var extra = Spawn(Scenes.BootData, 5, 1);
            // A fourth boot finds the bag full, so it stays Free and the count stays at three.
            player.PutDog(5, 1, 0.2f);
            Assert.Equal("FULL_BAG", player.Find("SecondarySource").GetComponent<AudioSource>().clip.name);
            Assert.Equal(ItemBehaviour.ItemState.Free, extra.state);
            Assert.Equal(3, BagController.Instance.GetItemsList().Count);
        }
    }

    [Fact]
    public void EachItemKindGivesItsRewardAndIsRemoved()
    {
        using (var player = Player.InGame())
        {
            player.PutDog(-4.5f, 1, 1.5f);
            // The coins at the dog's spot raise Money, and afterwards the Coins object can no
            // longer be found.
            Assert.Equal("105", player.Text("Money"));
            Assert.Null(player.Find("Coins"));

            var task = Spawn(Scenes.MapPieceData, -4, 1);
            player.PutDog(-4, 1, 3);
            Assert.Equal(1, TaskLocationController.Instance.foundItems);
            Assert.Null(player.Find(task.name));

            ItemsController.Instance.SpawnFreeUseableItems(Scenes.Pointer.ItemGUIDString, -3, 1);
            player.PutDog(-3, 1, 1.5f);
            Assert.Same(Scenes.Pointer.gameObject, InventoryItemsController.Instance.slots.Single());

            var quest = Spawn(Scenes.BootData, 3, 3);
            quest.PickupAsQuest(quest.transform.position, Vector2.zero);
            player.Run(1.5f);
            // The quest item reaches InBag through PickupAsQuest alone, without the dog touching
            // it.
            Assert.Equal(ItemBehaviour.ItemState.InBag, quest.state);
            Assert.True(quest.gameObject.activeSelf);

            player.PutDog(-1, -1, 1.5f);
            Assert.Single(InventoryItemsController.Instance.keys);
            Assert.Null(player.Find("Key"));
            // The list is empty although the quest item's state is InBag, so that state alone does
            // not put an item in GetItemsList.
            Assert.Empty(BagController.Instance.GetItemsList());
        }
    }

    [Fact]
    public void SellingAtTheTrashPaysEachItemAndMovingAwayStopsIt()
    {
        using (var player = Player.InGame())
        {
            player.PutDog(-1.5f, 1, 1.5f);
            player.PutDog(1, 1, 1.5f);
            Spawn(Scenes.BootData, 4, 1);
            player.PutDog(4, 1, 1.5f);
            // Three items are in the bag before the dog reaches the spot where SellButton appears.
            player.PutDog(6, 1, 0.2f);
            Assert.True(player.Find("SellButton").activeSelf);

            player.Tap("sell");
            Assert.Null(player.Find("SellButton"));
            player.Run(1.3f);
            Assert.Equal("106", player.Text("Money"));
            player.PutDog(6.2f, 1, 1.5f);
            Assert.Equal("116", player.Text("Money"));
            // One of the three items is left at 116, so two were paid out by then.
            Assert.Single(BagController.Instance.GetItemsList());
            Assert.True(player.Find("SellButton").activeSelf);

            player.Tap("sell");
            player.Run(1.5f);
            // From 116 to 122, the last item adds 6, and the bar falls to 0%.
            Assert.Equal("122", player.Text("Money"));
            Assert.Equal("0%", player.Text("BagBarText"));
            Assert.False(TrashTrigger.instance.wasTriggered);
        }
    }

    [Fact]
    public void ShrinkingTheBagDropsTheNewestItemsAndAnUpgradeRefreshesTheBar()
    {
        using (var player = Player.InGame())
        {
            player.PutDog(-1.5f, 1, 1.5f);
            player.PutDog(1, 1, 1.5f);
            BuffController.Instance.bagMaxModify = 1;
            BuffController.onChangeBuff(BuffType.BAG_MAX);
            // Capacity 3 + 1 = 4, and two items of four read 50%.
            Assert.Equal("50%", player.Text("BagBarText"));
            var newest = BagController.Instance.GetItemsList()[1];
            BuffController.Instance.bagMaxModify = -2;
            BuffController.onChangeBuff(BuffType.BAG_MAX);
            // Capacity 3 - 2 = 1 would make two items 200%, but the bar reads 100%, and the extra
            // item stays in the list until a frame has run.
            Assert.Equal("100%", player.Text("BagBarText"));
            Assert.Equal(2, BagController.Instance.GetItemsList().Count);
            player.Run(0.1f);
            Assert.Single(BagController.Instance.GetItemsList());
            Assert.DoesNotContain(newest, BagController.Instance.GetItemsList());

            BuffController.Instance.bagMaxModify = 0;
            BagController.Instance.Upgrader.Upgrade();
            // With the modifier back at 0, one item reading 20% means the upgrade left five slots.
            Assert.Equal("20%", player.Text("BagBarText"));

            var oldest = BagController.Instance.GetItemsList().Single();
            var destroyed = Spawn(Scenes.BootData, 4, 1);
            player.PutDog(4, 1, 1.5f);
            Assert.Equal(2, BagController.Instance.GetItemsList().Count);
            Object.Destroy(destroyed.gameObject);
            player.Run(0.1f);
            BuffController.Instance.bagMaxModify = -4;
            // Capacity 5 - 4 = 1 while two items remain, one of them already destroyed; the one
            // kept is the oldest.
            BuffController.onChangeBuff(BuffType.BAG_MAX);
            player.Run(0.1f);
            Assert.Same(oldest, BagController.Instance.GetItemsList().Single());
        }
    }

    [Fact]
    public void DeathThrowsTheBagOutAndForgetsDestroyedItems()
    {
        using (var player = Player.InGame())
        {
            player.PutDog(-1.5f, 1, 1.5f);
            player.PutDog(1, 1, 1.5f);
            var sold = Spawn(Scenes.BootData, 3, 3);
            Object.Destroy(sold.gameObject);
            // Run lets the frame pass, since Destroy takes effect at the end of the frame, yet
            // ItemsController still lists the item afterwards.
            player.Run(0.1f);
            Assert.Contains(sold, ItemsController.Instance.Items);

            HealthController.Instance.AddHealth(-1000);
            Assert.Empty(BagController.Instance.GetItemsList());
            Assert.DoesNotContain(sold, ItemsController.Instance.Items);
            // Picks free items at exactly x 1, where the dog last stood; the bag's two items are
            // the ones counted.
            var thrown = ItemsController.Instance.Items.Where(i => i.state == ItemBehaviour.ItemState.Free && i.transform.position.x == 1).ToList();
            Assert.Equal(2, thrown.Count);
            player.Run(0.5f);
            // Half a second later, each thrown item has risen above y 1.
            Assert.All(thrown, i => Assert.True(i.transform.position.y > 1));
        }
    }

    [Fact]
    public void PausingSavesTheBagAndARestartRestoresItsOrder()
    {
        using (var player = Player.InGame())
        {
            player.PutDog(1, 1, 1.5f);
            // The bone goes in before the boot, and the restart must bring back that same order.
            player.PutDog(-1.5f, 1, 1.5f);
            var order = BagGuids();
            LevelController.currentLevel = 2;
            player.Pause();
            Assert.Contains("\"Id\": 4600", File.ReadAllText(Path.Combine(player.SaveFolder, "save.json")));

            player.Restart();
            player.StartGame();
            Assert.Equal(order, BagGuids());
            // Two of three reads 67%, so 2/3 (66.7) is rounded rather than truncated.
            Assert.Equal("67%", player.Text("BagBarText"));
        }
    }

    [Fact]
    public void ItemsAndKeysSaveOnlyWhenMoved()
    {
        using (var player = Player.InGame())
        {
            var file = Path.Combine(player.SaveFolder, "save.json");
            var key = player.Find("Key").GetComponent<KeyBehaviour>();
            key.data = new DBDataKey();
            key.Save();
            var boot = player.Find("Boot").GetComponent<ItemBehaviour>();
            boot.Save();
            // Forces the pending saves into save.json, so its write time can serve as a baseline.
            DBController.Instance.FinishTransactionForce();
            var saved = File.GetLastWriteTimeUtc(file);
            // Backdating the file by an hour makes any later write show up as a changed time,
            // however coarse the clock is.
            File.SetLastWriteTimeUtc(file, saved.AddHours(-1));
            key.Save();
            // A save with the key not moved leaves the file's time as it was.
            Assert.Equal(saved.AddHours(-1), File.GetLastWriteTimeUtc(file));
            key.transform.position = new Vector3(-1, -2);
            key.Save();
            // After the move, Save writes the file at once, with no forced transaction.
            Assert.NotEqual(saved.AddHours(-1), File.GetLastWriteTimeUtc(file));
            Assert.Contains("\"PositionX\": -1.5", File.ReadAllText(file));
        }
    }

    [Fact]
    public void ReleasedItemsShowThemselvesAndLightAndEnergyHideThem()
    {
        using (var player = Player.InGame())
        {
            var buried = player.Find("BuriedBoot").GetComponent<ItemBehaviour>();
            var map = player.Find("BuriedMap").GetComponent<ItemBehaviour>();
            player.Run(0.2f);
            Assert.False(map.ShowedByLight);
            player.PutDog(2, -1, 0.2f);
            // Standing the dog at (2, -1) for 0.2 s shows the buried map by light and plays the
            // ShowByLight clip.
            Assert.True(map.ShowedByLight);
            Assert.Equal("ShowByLight", map.Animation.clip.name);

            MapController.Instance.ExplodeZone(0, buried.transform.position);
            Assert.Equal(ItemBehaviour.ItemState.Free, buried.state);
            // ExplodeZone at the buried boot's position frees it, and it is no longer contained.
            Assert.False(buried.IsContainded);

            var scroll = new GameObject("EnergyScroll").AddComponent<ActionScrollBehaviour>();
            scroll.type = ActionScrollBehaviour.ActionScrollTypes.ENERGY;
            var item = Spawn(Scenes.BootData, 5, 1);
            player.Run(0.1f);
            item.InitAsUseable(scroll);
            EnergyController.Instance.SetUnlimEnergy(true);
            Assert.False(item.Showed);
            EnergyController.Instance.SetUnlimEnergy(false);
            // Turning unlimited energy on hides the useable item made from the energy scroll, and
            // turning it off shows it again.
            Assert.True(item.Showed);
        }
    }

    [Fact]
    public void ClearDestroysTheBagItems()
    {
        using (var player = Player.InGame())
        {
            player.PutDog(-1.5f, 1, 1.5f);
            var boot = BagController.Instance.GetItemsList().Single();
            BagController.Instance.Clear();
            player.Run(0.1f);
            // Uses == instead of Assert.Null because a destroyed Unity object compares equal to
            // null while the C# reference still exists.
            Assert.True(boot == null);
            Assert.Equal("0%", player.Text("BagBarText"));
        }
    }
}
