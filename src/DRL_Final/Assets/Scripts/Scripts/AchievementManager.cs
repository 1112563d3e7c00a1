/*
 * Tracks achievement progress and reports it to Steam. Every public call loads the saved
 * AchievementData once on first use. It then sends the achievement to the platform handler, which
 * is Steam only when a SteamManager instance exists. One-off achievements are unlocked by name.
 * Counted ones increase a stored counter, push the new total as a Steam stat and save straight
 * away. StartedRace turns the start of a race into these calls, adding one for the race type and
 * one the first time each level index is seen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : MonoBehaviour{
    /// <summary>
    /// Holds the counters and the played-level list shared by every static method; it stays null
    /// until the first UnlockAchievement or StartedRace call loads it.
    /// </summary>
    private static AchievementData achievementData;
    
    private const float _nrTrapsToTrigger       = 500;
    private const float _nrQuickRacesToTrigger  = 400;
    private const float _nrDeathMatchesToTrigger= 400;
    private const float _nrCountdownsToTrigger  = 400;
    private const float _nrLevelsToTrigger      = 24;

    /// <summary>
    /// Guards the one-time load, so later calls keep changing the same in-memory data instead of
    /// reloading it from disk.
    /// </summary>
    private static bool _hasLoadedIn = false;


    /// <summary>
    /// Callers pass any Achievement value, and the method decides on each call whether it becomes
    /// an unlock or a counter step.
    /// </summary>
    public static void UnlockAchievement(Achievement achievement){
        Debug.Log("[AchievementManager] Unlocking " + achievement);
        
        if (!_hasLoadedIn){
            _hasLoadedIn = true;
            achievementData = SaveManager.LoadAchievementData();}

        // The platform is STEAM when a SteamManager instance exists and NONE otherwise, and NONE
        // does nothing, so without Steam no counter in achievementData is increased or saved.
        var platform = AchievementPlatform.NONE;
        if (SteamManager.Instance != null) platform = AchievementPlatform.STEAM;

        switch (platform){
            case AchievementPlatform.STEAM:
                UnlockOnSteam(achievement);
                break;
            case AchievementPlatform.XBOX:
                UnlockOnXbox(achievement);
                break;
            case AchievementPlatform.PS:
                UnlockOnPS(achievement);
                break;
            case AchievementPlatform.NONE:
                break;
        }
    }

    /// <summary>
    /// Counted cases add one to their counter, send the new total as the stat value and save at
    /// once so the count survives a restart. For example, if NrOfTriggeredTraps is 2 before a
    /// TriggeredTrap call, it becomes 3 and 3 is sent as TrapsTriggered.
    /// </summary>
    private static void UnlockOnSteam(Achievement achievement){
        switch (achievement){
            case Achievement.FirstRaceFinished:
                SteamManager.Instance.UnlockAchievement("FirstRaceFinished");
                break;

            case Achievement.Reach1KVelocity:
                SteamManager.Instance.UnlockAchievement("Reach1KVelocity");
                break;

            case Achievement.WonOnline:
                SteamManager.Instance.UnlockAchievement("WonOnline");
                break;

            case Achievement.TriggeredTrap:
                achievementData.NrOfTriggeredTraps++;
                SteamManager.Instance.SetStatAchievement("TrapsTriggered", achievementData.NrOfTriggeredTraps);
                SaveManager.SaveAchievementData(achievementData);
                break;

            case Achievement.WonRaceHalfSecondAhead:
                SteamManager.Instance.UnlockAchievement("WonRaceHalfSecondAhead");
                break;

            case Achievement.LappedSomebody:
                SteamManager.Instance.UnlockAchievement("LappedSomebody");
                break;

            case Achievement.SpeedStayedAbove400:
                SteamManager.Instance.UnlockAchievement("SpeedStayedAbove400");
                break;

            case Achievement.DidNotDie:
                SteamManager.Instance.UnlockAchievement("DidNotDie");
                break;

            case Achievement.DidNotTakeDamage:
                SteamManager.Instance.UnlockAchievement("DidNotTakeDamage");
                break;

            case Achievement.Desert3Jump:
                SteamManager.Instance.UnlockAchievement("Desert3Jump");
                break;

            case Achievement.PlayedQuickraceXTimes:
                achievementData.NrQuickRacesStarted++;
                SteamManager.Instance.SetStatAchievement("QuickRacesWon", achievementData.NrQuickRacesStarted);
                SaveManager.SaveAchievementData(achievementData);
                break;

            case Achievement.PlayedDeathMatchXTimes:
                achievementData.NrDeathMatchesStarted++;
                SteamManager.Instance.SetStatAchievement("DeathMatchesWon", achievementData.NrDeathMatchesStarted);
                SaveManager.SaveAchievementData(achievementData);
                break;

            case Achievement.PlayedCountdownXTimes:
                achievementData.NrCountdownsStarted++;
                SteamManager.Instance.SetStatAchievement("CountDownRacesWon", achievementData.NrCountdownsStarted);
                SaveManager.SaveAchievementData(achievementData);
                break;

            case Achievement.PlayedAllLevels:
                achievementData.NrLevelsStarted++;
                SteamManager.Instance.SetStatAchievement("MapsRaced", achievementData.NrLevelsStarted);
                SaveManager.SaveAchievementData(achievementData);
                break;

            case Achievement.BuyFirstItem:
                SteamManager.Instance.UnlockAchievement("BuyFirstItem");
                break;

            case Achievement.BuyAllItems:
                SteamManager.Instance.UnlockAchievement("BuyAllItems");
                break;

            case Achievement.BuySecondShip:
                SteamManager.Instance.UnlockAchievement("BuySecondShip");
                break;

            case Achievement.BuyThirdShip:
                SteamManager.Instance.UnlockAchievement("BuyThirdShip");
                break;

            // The two campaign cases use Steam names that differ from their enum names.
            case Achievement.FinishFirstCampaign:
                SteamManager.Instance.UnlockAchievement("FirstTournament");
                break;
            case Achievement.FinishLastCampaign:
                SteamManager.Instance.UnlockAchievement("LastTournament");
                break;
        }
    }

    private static void UnlockOnXbox(Achievement achievement){
    }

    private static void UnlockOnPS(Achievement achievement){
    }

    /// <summary>
    /// Called once per race start; it may issue two counted steps, one for the race type and one
    /// for a level not yet played.
    /// </summary>
    public static void StartedRace(GameManager.RaceType racetype, int leveldataIndex){

        if (!_hasLoadedIn){
            achievementData = SaveManager.LoadAchievementData();
            _hasLoadedIn = true;
        }
        // Race types other than these three add to no race counter but still go through the level
        // check below.
        switch (racetype){
            case GameManager.RaceType.Single:
                UnlockAchievement(Achievement.PlayedQuickraceXTimes);
                break;

            case GameManager.RaceType.DeathRace:
                UnlockAchievement(Achievement.PlayedDeathMatchXTimes);
                break;

            case GameManager.RaceType.Countdown:
                UnlockAchievement(Achievement.PlayedCountdownXTimes);
                break;
        }

        // Saved data without a list gets an empty one, so Contains below cannot hit null.
        if (achievementData.PlayedLevelsIndexList == null){
            Debug.LogError("[AchievementManager] levelChecking not done/loaded yet");
            achievementData.PlayedLevelsIndexList = new List<int>();
        }
        // Each level index counts only once: the first start on level 5 adds 5 and steps
        // NrLevelsStarted through PlayedAllLevels, and later starts on level 5 skip this block.
        // The list is still saved when Steam is absent, even though the counter then does not
        // move.
        if (!achievementData.PlayedLevelsIndexList.Contains(leveldataIndex)){
            achievementData.PlayedLevelsIndexList.Add(leveldataIndex);
            UnlockAchievement(Achievement.PlayedAllLevels);
            SaveManager.SaveAchievementData(achievementData);
        }
    }

    private static Dictionary<Achievement, int> PS4AchievementMapping = new Dictionary<Achievement, int>(){
        {Achievement.FirstRaceFinished, 0},
        {Achievement.FinishFirstCampaign, 1},
        {Achievement.FinishLastCampaign, 2},
        {Achievement.BuyFirstItem, 3},
        {Achievement.BuyAllItems, 4},
        {Achievement.Reach1KVelocity, 5},
        {Achievement.WonOnline, 6},
        {Achievement.TriggeredTrap, 7},
        {Achievement.WonRaceHalfSecondAhead, 8},
        {Achievement.LappedSomebody, 9},
        {Achievement.SpeedStayedAbove400, 10},
        {Achievement.PlayedQuickraceXTimes, 11},
        {Achievement.PlayedDeathMatchXTimes, 12},
        {Achievement.PlayedCountdownXTimes, 13},
        {Achievement.PlayedAllLevels, 14},
        {Achievement.BuySecondShip, 15},
        {Achievement.BuyThirdShip, 16},
        {Achievement.DidNotDie, 17},
        {Achievement.DidNotTakeDamage, 18},
        {Achievement.Desert3Jump, 19}
    };
}
