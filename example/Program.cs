// The start: Unity loads the first scene (the splash) and runs the player loop; this prints each scene the game loads.
// "later" as argument starts as a later run does, once the tutorial has been played ("TutorialPlayed" pref).
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.NewWorld();
        if (args.Contains("later"))
            PlayerPrefs.SetString("TutorialPlayed", "true");
        string level = null;
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine("scene loaded: " + scene.name + " (" + scene.buildIndex + ")");
            if (scene.name != Scenes.Splash && scene.name != Scenes.Loading) level = scene.name;
        };
        Scenes.StartPlayer();
        for (int frame = 0; frame < 60 * 30 && level == null && !Host.QuitRequested; frame++)
            Host.Frames(1);
    }
}
