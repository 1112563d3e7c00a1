// The host's part of Unity for the first scenes: the splash scene's objects (the splash screen and the persistent game
// set-up and online manager) with the fields the scene gives them, and the
// loading scene's LoadingScreenManager when the game loads that scene. Scenes' other contents are not written.
using System.IO;
using I2.Loc;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public const string Splash = "SplashScene", Menu = "MenuScene", Loading = "LoadingScene";

    public static string[] BuildList()
    {
        return File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "BuildScenes.txt"));
    }

    // Unity starts the player: the first scene of the build list is loaded and its objects wake
    public static void StartPlayer()
    {
        Host.SetBuildScenes(BuildList());
        Host.SceneLoading += scene => { if (scene.name == Splash) BuildSplashScene(); };
        Host.SceneLoading += scene => { if (scene.name == Loading) BuildLoadingScene(); };
        SceneManager.LoadScene(0);
    }

    // the splash scene's persistent objects, kept through every later scene: the game set-up and the online manager
    public static GameSetupScript BuildPersistentObjects()
    {
        var setup = new GameObject("GameSetup").AddComponent<GameSetupScript>();
        setup.MenuScenes = new[] { Field(Splash), Field(Menu), Field(Loading) };
        Host.SetField(setup, "loadingsceneIndexInList", 2);
        new GameObject("GamesparksManager").AddComponent<GamesparksManager>();
        return setup;
    }

    static void BuildSplashScene()
    {
        BuildPersistentObjects();
        var splash = new GameObject("SplashScreen").AddComponent<SplashScreen>();
        splash.StartText = Label<TextMeshProUGUI>("StartText");
        splash.menuScene = Field(Menu);
        Host.SetField(splash, "LoadingImage", new GameObject("LoadingImage"));
    }

    // the loading scene: its manager, and one tip shown for at least tipTime seconds
    public static void BuildLoadingScene(float tipTime = 2f)
    {
        var manager = new GameObject("LoadingScreenManager").AddComponent<LoadingScreenManager>();
        Host.SetField(manager, "_loadingText", Label<TextMeshProUGUI>("LoadingText"));
        Host.SetField(manager, "_levelImageBackground", new GameObject("LevelImage").AddComponent<Image>());
        Host.SetField(manager, "_progressBar", new GameObject("ProgressBar").AddComponent<Image>());
        Host.SetField(manager, "_fadeOverlay", new GameObject("FadeOverlay").AddComponent<Image>());
        var tip = new GameObject("Tip");
        tip.AddComponent<LoadingScreenTime>().LoadingTime = tipTime;
        Host.SetField(manager.gameObject.AddComponent<ShowOneRandomImage>(), "_tips", new[] { tip });
    }

    static SceneField Field(string name)
    {
        return new SceneField { SceneName = name };
    }

    static T Label<T>(string name) where T : Component
    {
        var label = new GameObject(name).AddComponent<T>();
        label.gameObject.AddComponent<Localize>();
        return label;
    }
}
