using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, in a fresh save folder, and restarts it on the same save.
/// </summary>
public class Player : IDisposable
{
    public readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public Player(float seconds = 1.5f)
    {
        Restart(seconds);
    }

    /// <summary>Starts the game on a save written by the given game version (0: a new save).</summary>
    public static Player OnVersion(int version)
    {
        var player = new Player();
        if (version != 0)
        {
            Directory.CreateDirectory(player.SaveFolder);
            File.WriteAllText(Path.Combine(player.SaveFolder, "save.json"), "{\"GameVersion\":" + version + "}");
            player.Restart();
        }
        return player;
    }

    /// <summary>Starts the game and goes from the menu into the game scene with the default dog.</summary>
    public static Player InGame(int version = 0)
    {
        var player = OnVersion(version);
        player.StartGame();
        return player;
    }

    /// <summary>A new start of the program: nothing survives but the save folder.</summary>
    public void Restart(float seconds = 1.5f)
    {
        Host.Reset();
        ResetStatics();
        UnityEngine.Random.InitState(1);
        Application.persistentDataPath = SaveFolder;
        Scenes.Register();
        SceneManager.LoadScene(Scenes.MENU);
        Run(seconds);
    }

    private static void ResetStatics()
    {
        var flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        typeof(DogsController).GetField("currentSkeleton", flags).SetValue(null, null);
        typeof(DogsController).GetField("dogSave", flags).SetValue(null, null);
        ((System.Collections.IList)typeof(DogsController).GetField("dogAnims", flags).GetValue(null)).Clear();
        ((System.Collections.IList)typeof(DogsController).GetField("boughtDogsData", flags).GetValue(null)).Clear();
        ((System.Collections.IDictionary)typeof(InGameAdController).GetField("cooldownEnd", flags).GetValue(null)).Clear();
        typeof(BillingController).GetField("purchaseNow", flags).SetValue(null, false);
        LoadingScreen.IS_LOADING_NOW = false;
        BagController.CancelSell = false;
        EnergyController.IsUnlimEnergyEnabled = false;
        LevelController.currentLevel = LevelController.currentMainLevel = 1;
    }

    public void Run(float seconds)
    {
        Host.Run(seconds);
    }

    public void Tap(string button)
    {
        Program.Run(new[] { "tap", button });
    }

    public string Text(string name)
    {
        return Host.FindAll<Text>().First(t => t.name == name).text;
    }

    public GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    /// <summary>Moves the dog as its movement code would, and lets the frames run.</summary>
    public void PutDog(float x, float y, float seconds = 0.1f)
    {
        Find("Dog").transform.position = new Vector3(x, y);
        Run(seconds);
    }

    /// <summary>Chooses the shown dog and loads the game scene.</summary>
    public void StartGame()
    {
        Tap("start");
        Run(0.5f);
    }

    /// <summary>Stores a parameter in the save, as an earlier run of the game would have.</summary>
    public void SaveParam(int id, string value)
    {
        var param = DBController.Instance.GetParamData(id) ?? new DBParametrData(id);
        param.StringValue = value;
        DBController.Instance.AddObject(param);
    }

    public void Pause()
    {
        Program.Run(new[] { "pause" });
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
    }
}
