// The start: the splash scene, as the example builds it, loads the tutorial on a first run and the menu on a later one.
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : WorldTest
{
    /// <summary>
    /// Names of the scenes loaded, in order; the handler is added before the start so the splash
    /// scene counts too, and 12 s cover the splash and the loading screen.
    /// </summary>
    List<string> RunStart()
    {
        var loaded = new List<string>();
        SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
        Scenes.StartPlayer();
        Host.RunSeconds(12f);
        return loaded;
    }

    [Fact]
    public void FirstRunLoadsTheTutorialThroughTheLoadingScreen()
    {
        var loaded = RunStart();

        Assert.Equal(new[] { "SplashScene", "LoadingScene", "Tutorial" }, loaded);
        Assert.True(GameSetupScript.Instance.EnableTutorial);
        Assert.Equal(1, GameSetupScript.Instance.NumberOfPlayers);
        Assert.Equal(0, GameSetupScript.Instance.Bots);
    }

    [Fact]
    public void LaterRunLoadsTheMenu()
    {
        // A stored "true" here marks a later run.
        PlayerPrefs.SetString("TutorialPlayed", "true");

        var loaded = RunStart();

        Assert.Equal(new[] { "SplashScene", "MenuScene" }, loaded);
        Assert.Empty(Host.Errors);
        Assert.NotNull(GameSetupScript.Instance);
    }
}
