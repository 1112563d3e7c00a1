// Job: the race itself: laps, places and finish in the race types, the summary, the pause menu.
using System.Linq;
using System.Reflection;
using System.Threading;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test loads a race through RaceScene and runs thirty frames. It then drives the ships with
/// race.Drive, one speed per ship index, until a condition holds. Along the way it checks the
/// track's laps and places, the game's end state and the summary screen's rows. Each test ends by
/// asserting that RaceScene recorded no exceptions.
/// </summary>
public class RaceTests : WorldTest
{
    /// <summary>
    /// Reads one column of the race summary. Each child of the stats panel's transform is a row
    /// panel, and rows come out in child order, so index 0 is the top row. Column 0, 1 or 2 picks
    /// the position, name or track-time text; any other column throws from the three-element array.
    /// </summary>
    static string[] SummaryRows(int column)
    {
        var rows = ObjectManager.Instance.RaceSummaryScreen.GetComponent<RaceSummary>()._summaryOverviewNewStatsPanel.transform;
        return Enumerable.Range(0, rows.childCount).Select(i => rows.GetChild(i).GetComponent<IndividualSumaryPanel>())
            .Select(p => new[] { p.PositionText, p.NameText, p.TracktimeText }[column].text).ToArray();
    }

    [Fact]
    public void QuickRaceOfTwoLapsCountsLapsKeepsPlacesAndShowsTheFinishOrder()
    {
        // One human (ship 0) and two bots (ships 1 and 2), as the speeds below show.
        // disableStartSequence lets the race count as started after the first thirty frames.
        using var race = RaceScene.Load(1, 2, laps: 2, disableStartSequence: true);
        race.Frame(30);
        Assert.True(GameManager.Instance.GameIsStarted);
        TrackManager track = race.Track;

        // ship 1 fastest, the human (0) second, ship 2 last
        race.Drive(new[] { 0.2f, 0.25f, 0.15f }, () => track.GetLaps(1) == 1);
        // After ship 1's first lap the order follows speed: 0.25 ahead of 0.2 ahead of 0.15 gives
        // ships 1, 0, 2. GetPLayerIDOnPLace takes a 0-based slot, while GetPlace(1) returns 1, so
        // places from GetPlace count from 1.
        Assert.Equal(new[] { 1, 0, 2 }, Enumerable.Range(0, 3).Select(p => track.GetPLayerIDOnPLace(p)));
        Assert.Equal(1, track.GetPlace(1));
        // The slowest ship has no lap yet when the fastest completes its first.
        Assert.Equal(0, track.GetLaps(2));

        // The game is over with ships 1 and 0 past both laps and ship 2 still short of the line.
        race.Drive(new[] { 0.2f, 0.25f, 0.15f }, () => GameManager.Instance.GameOver);
        Assert.Equal(2, track.GetLaps(0));
        Assert.Equal(2, track.GetLaps(1));
        Assert.True(track.HasFinished(1) && track.HasFinished(0) && !track.HasFinished(2));
        // Finish positions count from 0: ship 1 finished at 0 and ship 0 at 1, unlike GetPlace's
        // 1-based places.
        Assert.Equal(new[] { 1, 0 }, new[] { track.GetPlayerFinishPosition(0), track.GetPlayerFinishPosition(1) });
        Assert.Equal(GameManager.Instance.GetPlayerdata(1).PlayerName, GameManager.Instance.RaceWinner);

        // The summary screen opens some frames after GameOver, so driving goes on until it is
        // active.
        race.Drive(new[] { 0.2f, 0.25f, 0.15f }, () => ObjectManager.Instance.RaceSummaryScreen.activeSelf);
        // Positions are text "1" to "3". Names follow the finish order, with the unfinished ship
        // last. The unfinished ship shows DNF in the time column, and the top row does not.
        Assert.Equal(new[] { "1", "2", "3" }, SummaryRows(0));
        Assert.Equal(new[] { 1, 0, 2 }.Select(p => GameManager.Instance.GetPlayerdata(p).PlayerName), SummaryRows(1));
        Assert.Equal("DNF", SummaryRows(2)[2]);
        Assert.NotEqual("DNF", SummaryRows(2)[0]);
        Assert.Empty(RaceScene.Exceptions);
    }

    static string Name(int player) { return GameManager.Instance.GetPlayerdata(player).PlayerName; }

    [Fact]
    public void DeathRaceEliminatesTheLastShipEachLapAndNamesTheWinner()
    {
        // Cleared so that a name left by an earlier race can't satisfy the check on _winnerName
        // below.
        PlayerCanvas.SetInfo(null); // the game keeps the winner's name in a static across races
        // Two humans (ships 0 and 1) and one bot (ship 2). No laps argument is passed, yet a death
        // race reads NumLaps as 2.
        using var race = RaceScene.Load(2, 1, GameManager.RaceType.DeathRace, disableStartSequence: true);
        race.Frame(30);
        TrackManager track = race.Track;
        Assert.Equal(2, GameManager.Instance.NumLaps);
        float[] speeds = { 0.25f, 0.3f, 0.2f }; // the bot is out first, then the first human; the second human wins

        // The first elimination drops the alive count from 3 to 2. The bot is dead, counts as
        // finished and has one death, and the race is not over yet.
        race.Drive(speeds, () => track.GetCurrentNumberOfPlayerAlive() == 2);
        Assert.False(ObjectManager.Instance.AllPlayerShips[2].GetComponent<PlayerCollision>().Alive);
        Assert.True(track.HasFinished(2));
        Assert.Equal(1, GameManager.Instance.GetPlayerdata(2).Deaths);
        Assert.False(GameManager.Instance.GameOver);

        // The second elimination leaves one ship alive and ends the game: ship 0 is dead and ship
        // 1 is the race winner.
        race.Drive(speeds, () => GameManager.Instance.GameOver);
        Assert.Equal(1, track.GetCurrentNumberOfPlayerAlive());
        Assert.False(ObjectManager.Instance.AllPlayerShips[0].GetComponent<PlayerCollision>().Alive);
        Assert.Equal(Name(1), GameManager.Instance.RaceWinner);
        // finished in first place: the winner's name goes to the HUD
        Assert.Equal(Name(1), typeof(PlayerCanvas).GetField("_winnerName", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));

        race.Drive(speeds, () => ObjectManager.Instance.RaceSummaryScreen.activeSelf);
        // the last ship out ends in the winner's frame: the winner still comes first, then the reverse order of elimination
        Assert.Equal(new[] { 1, 0, 2 }.Select(Name), SummaryRows(1));
        // The summary's private winner text, read by reflection, holds the same name.
        Assert.Equal(Name(1), Host.GetField<TextMeshProUGUI>(ObjectManager.Instance.RaceSummaryScreen.GetComponent<RaceSummary>(), "_winnerName").text);
        Assert.Empty(RaceScene.Exceptions);
    }

    [Fact]
    public void CountdownRaceEndsWhenTheTimeBudgetRunsOut()
    {
        // One human and one bot in a countdown race. The level hook sets a 5 s starting budget, 2
        // s per checkpoint and BiasTimePerLaps to 0.5, and adds a checkpoint at half the lap.
        using var race = RaceScene.Load(1, 1, GameManager.RaceType.Countdown, disableStartSequence: true, level: l =>
        {
            l.originalCountDown = 5f;
            l.AdditionalTimePerCheckpoint = 2f;
            l.BiasTimePerLaps = 0.5f;
            l.CheckpointDatas.Add(new CheckPointsData { Positions = 0.5f });
        });
        race.Frame(30);
        TrackManager track = race.Track;
        float[] speeds = { 0.15f, 0.05f }; // the human reaches the half-lap checkpoint (+2 s) and the line (+2 s), the bot neither

        // The bot at 0.05 reaches no checkpoint, so it is out when the 5 s budget ends. Its total
        // time falls in 5 to 5.1 s, allowing a frame or so of slack.
        race.Drive(speeds, () => track.HasFinished(1));
        Assert.InRange(GameManager.Instance.GetPlayerdata(1).TotalTimeSeconds, 5f, 5.1f);
        Assert.False(track.HasFinished(0));

        // The human's budget is 5 + 2 + 2 = 9 s, so the game ends after that plus the 1.5 s of the
        // fail message.
        race.Drive(speeds, () => GameManager.Instance.GameOver);
        Assert.InRange(GameManager.Instance.GetPlayerdata(0).TotalTimeSeconds, 9f + 1.5f, 9.1f + 1.5f); // out at 9 s, after the fail message
        // Lasting longest is what names the winner here, since neither racer crossed a finish in
        // the usual sense.
        Assert.Equal(Name(0), GameManager.Instance.RaceWinner);
        float distance = GameManager.Instance.GetPlayerdata(0).Distance;
        // Distance is compared in laps: 1.3 to 1.4 track lengths, past one crossing of the line
        // but short of a second.
        Assert.InRange(distance / track.GetTotalTrackLength(), 1.3f, 1.4f);

        race.Drive(speeds, () => ObjectManager.Instance.RaceSummaryScreen.activeSelf);
        Assert.Equal(new[] { Name(0), Name(1) }, SummaryRows(1));
        // The third column shows kilometres with two decimals; for example, a distance of 1234.5
        // gives "1.23 KM".
        Assert.Equal((distance / 1000f).ToString("0.00") + " KM", SummaryRows(2)[0]);
        Assert.Empty(RaceScene.Exceptions);
    }

    [Fact]
    public void BackwardsOverTheFinishLineGainsNoLapAndARaceAloneEndsWithItsSummary()
    {
        // One human alone, over one lap.
        using var race = RaceScene.Load(1, 0, laps: 1, disableStartSequence: true);
        race.Frame(30);
        TrackManager track = race.Track;

        // The stop point is set in race time, so driving ends after 5 s of racing rather than a
        // count of frames.
        float end = GameManager.Instance.RaceTime + 5f;
        race.Drive(new[] { -0.25f }, () => GameManager.Instance.RaceTime >= end); // more than a lap backwards
        // Crossing the line backwards, even repeatedly, adds no lap.
        Assert.Equal(0, track.GetLaps(0));

        race.Drive(new[] { 0.25f }, () => track.GetLaps(0) == 1);
        Assert.True(RaceScene.FractionOf(0) < 0.05f); // counted at the line after a whole lap forwards, not at the first crossing
        // With one lap and the only racer done, the counted lap ends the game at once.
        Assert.True(GameManager.Instance.GameOver);
        race.Drive(new[] { 0.25f }, () => ObjectManager.Instance.RaceSummaryScreen.activeSelf);
        // The summary holds just the single racer's row.
        Assert.Equal(new[] { Name(0) }, SummaryRows(1));
        Assert.Empty(RaceScene.Exceptions);
    }

    [Fact]
    public void PausingStopsTheTimeScaleAndResumingRestoresIt()
    {
        using var race = RaceScene.Load(1, 1, disableStartSequence: true);
        race.Frame(30);
        // The pause menu object is read from MenuBehaviour's private field so that its visibility
        // can be checked.
        GameObject pauseMenu = Host.GetField<GameObject>(MenuBehaviour.Instance, "_pauseMenu");

        // Escape is held for exactly one frame and then released, so the pause toggles once.
        Input.SetKey(KeyCode.Escape, true);
        race.Frame();
        Input.SetKey(KeyCode.Escape, false);
        Assert.True(GameManager.Instance.GameIsPaused);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(pauseMenu.activeSelf);
        float raceTime = GameManager.Instance.RaceTime;
        // At timeScale 0, thirty further frames leave RaceTime where it was.
        race.Frame(30);
        Assert.Equal(raceTime, GameManager.Instance.RaceTime);

        // ResumePress is called directly and takes effect without a frame.
        MenuBehaviour.Instance.ResumePress();
        Assert.False(GameManager.Instance.GameIsPaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(pauseMenu.activeSelf);
        race.Frame(60);
        // 60 frames at timeScale 1 add about one second, so the check relies on a step of roughly
        // 1/60 s per frame.
        Assert.InRange(GameManager.Instance.RaceTime - raceTime, 0.9f, 1.1f);
        Assert.Empty(RaceScene.Exceptions);
    }

    [Fact]
    public void AStuckTrackThreadIsReplacedAndTrackingGoesOn()
    {
        using var race = RaceScene.Load(1, 1, disableStartSequence: true);
        race.Frame(30);
        TrackManager track = race.Track;
        // Both private fields are read by reflection: the lock the track thread takes each round,
        // and the thread object to compare later.
        object threadLock = Host.GetField<object>(track, "ThreadLock");
        Thread stuck = Host.GetField<Thread>(track, "_trackThread");

        Monitor.Enter(threadLock); // the thread's next round can't get in: it hands in no results
        try
        {
            // 3.5 s of host time pass with the lock held; by the end, the track manager has put a
            // new thread in _trackThread.
            Host.RunSeconds(3.5f);
        }
        finally
        {
            // Released in finally, so the lock is freed even when RunSeconds throws.
            Monitor.Exit(threadLock);
        }
        Assert.NotSame(stuck, Host.GetField<Thread>(track, "_trackThread"));
        // Once the lock is free, Join gives the old thread up to 5000 ms to end.
        Assert.True(stuck.Join(5000)); // the replaced thread has ended

        // Tracking works with the new thread: ship 0 at 0.25 outruns ship 1 at 0.2 and completes
        // its lap in first place.
        race.Drive(new[] { 0.25f, 0.2f }, () => track.GetLaps(0) == 1);
        Assert.Equal(1, track.GetPlace(0));
        Assert.Empty(RaceScene.Exceptions);
    }
}
