using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The main menu: opens the dog chooser and starts loading the game.
/// </summary>
public class MainMenuWindow : Singleton<MainMenuWindow>
{
    public const string GAME_SCENE = "Game";

    public bool waitCloseTrigger;

    void Start()
    {
        StartCoroutine(DogsController.Init());
    }

    public void StartLoad()
    {
        waitCloseTrigger = true;
        LoadingScreen.IS_LOADING_NOW = true;
        SceneManager.LoadScene(GAME_SCENE);
    }
}
