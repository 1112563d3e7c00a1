// Jobs: the race messages on each player's HUD (PlayerMessageScript) and the in-race controller-disconnect message (GameInputManager).
using System;
using System.Reflection;
using Rewired;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RaceMessagesTests : WorldTest, IDisposable
{
    /// <summary>
    /// Five distinct colours so each assertion can tell which HUD colour a text was given; LoadRace
    /// writes them onto the scene's PlayerMessageScript, e.g. a positive lap difference is expected
    /// in Fast (green) and a loser's gap in Slow (red).
    /// </summary>
    static readonly Color Lap = new Color(1f, 1f, 1f, 1f), Fast = new Color(0f, 1f, 0f, 1f), Slow = new Color(1f, 0f, 0f, 1f),
        Best = new Color(1f, 0.8f, 0f, 1f), Default = new Color(0.2f, 0.6f, 1f, 1f);

    /// <summary>
    /// Null until LoadRace runs; Dispose copes with that through the null-conditional call.
    /// </summary>
    RaceScene _race;

    public void Dispose() { _race?.Dispose(); }

    // the level scene's HUD messages with their colours as the scene sets them (before Start copies them to the statics)
    void LoadRace(int players, int bots)
    {
        // The handler runs on each scene load; in the menu scene no PlayerMessageScript exists, so
        // it returns and only the level's HUD gets these colours.
        SceneManager.sceneLoaded += (s, m) =>
        {
            var hud = UnityEngine.Object.FindObjectOfType<PlayerMessageScript>();
            if (hud == null) return;
            foreach (var (field, color) in new[] { ("_lapMessageColor", Lap), ("_fastLapMessageColor", Fast), ("_slowLapMessageColor", Slow),
                ("_bestLapMessageColor", Best), ("_defaultMessageColor", Default) })
                Host.SetField(hud, field, color);
        };
        _race = RaceScene.Load(players, bots);
        _race.RunStart();
        // Waits at most 300 frames; the assertion after it turns a countdown that does not end
        // into a failure instead of a hang.
        for (int i = 0; i < 300 && PlayerMessageScript.StartCountdown; i++) _race.Frame(); // the countdown's last beat ends before the queue runs
        Assert.False(PlayerMessageScript.StartCountdown);
    }

    static TextMeshProUGUI Field(string name, int player = 0)
    {
        // Reads a private static array of text fields by reflection and picks one player's entry,
        // player 0 unless given.
        return ((TextMeshProUGUI[])typeof(PlayerMessageScript).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))[player];
    }

    [Fact]
    public void ALapMessageShowsTheLapTimeAndDifferenceInItsColoursThenAWinMessageFollows()
    {
        LoadRace(1, 1);
        // A difference of 1.5 s is expected back as "+00:01.500", with the time in the lap colour
        // and the difference in the fast colour.
        PlayerMessageScript.SendLapMessage(0, "00:31.250", false, false, 1.5f);
        _race.Frame();
        Assert.Equal("00:31.250", Field("_messageTimeTextFields").text);
        Assert.Equal(Lap, Field("_messageTimeTextFields").color);
        Assert.Equal("+00:01.500", Field("_messageTimeDiffTextFields").text);
        Assert.Equal(Fast, Field("_messageTimeDiffTextFields").color);

        PlayerMessageScript.SendWinMessage(0);
        _race.Frame();
        Assert.Equal("1st place!", Field("_messageTextFields").text); // the win message replaces the lap message at once
        Assert.Equal(Default, Field("_messageTextFields").color);
        // Seconds converts 3 s into whole frames, rounding up.
        _race.Seconds(3f); // its timeline runs out
        Assert.Equal(string.Empty, Field("_messageTextFields").text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ABestLapShowsBestTimeAndTheLapDifferenceToALeaderGoesToTheLoser()
    {
        // Two humans and no bots, so player 1 has a HUD of its own to receive the leader gap.
        LoadRace(2, 0);
        PlayerMessageScript.SendLapMessage(0, "00:30.000", true, false, -0.25f);
        // Player 1 is told it is 0.75 s from player 0; the expected text is player 0's shortened
        // name followed by ": -00:00.750", in the slow colour.
        PlayerMessageScript.SendLapTimeDifferences(1, 0, -0.75f, "00:30.750");
        _race.Frame();
        Assert.Equal("Best Time:", Field("_messageTextFields").text);
        Assert.Equal("-00:00.250", Field("_messageTimeDiffTextFields").text);
        Assert.Equal("00:30.750", Field("_messageTextFields", 1).text);
        Assert.Equal(PlayerMessageScript.ShortName(GameManager.Instance.GetPlayerdata(0).PlayerName) + ": -00:00.750", Field("_messageTimeTextFields", 1).text);
        Assert.Equal(Slow, Field("_messageTimeTextFields", 1).color);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AControllerConnectedThenDisconnectedInTheRaceTellsItsPlayer()
    {
        LoadRace(1, 1);
        // The input manager is built only after the race has started, so connecting the pad
        // happens mid-race.
        Host.Build(() => new GameObject("InputManager").AddComponent<GameInputManager>());
        Joystick pad = ReInput.ConnectJoystick("Xbox One Controller");
        _race.Seconds(3f); // "Controller reconnected!" shows and goes
        Assert.Equal(string.Empty, Field("_messageTextFields").text);

        // Disconnects by the id the connect call returned.
        ReInput.DisconnectJoystick(pad.id);
        _race.Frame();
        Assert.Equal("Controller disconnected!", Field("_messageTextFields").text);
        Assert.Equal(Default, Field("_messageTextFields").color);
        _race.Seconds(3f); // shown for its timeline, then gone
        Assert.Equal(string.Empty, Field("_messageTextFields").text);
        Assert.Empty(Host.Errors);
    }
}
