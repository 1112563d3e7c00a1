/*
 * Runs the single-player cup campaign: it tracks the current cup and race, sets up GameSetupScript
 * before each race scene loads, adds points after each race, ranks the contestants and pays
 * prizes. The leaderboard holds the player at index 0 followed by the CampaignBots objects
 * themselves, so changes to bot scores show in it directly. Start builds that leaderboard and then
 * loads progress; saving goes to both GamesparksManager and CampaignDatabase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prototype.NetworkLobby;

public class CampaignManager : MonoBehaviour {
    public static CampaignManager Instance;
    [HideInInspector]
    public List<CampaignContestant> ContestantLeaderboardInfo = new List<CampaignContestant>();
    [HideInInspector]
    public CampaignContestant Player;
    [HideInInspector]
    public int LastCampaignWon;
    [HideInInspector]
    public int LastCampaignPos;


    CampaignCup _currentCup;
    public bool DisplayInfo;
    public bool NextCupHasBeenUnlock;
    private int _currentCupIndex;//in case the current cup is deleted after the game ends
    /// <summary>
    /// Index into the current cup's CampaignLevelList.
    /// </summary>
    private int _currentLevel;

    string _playerName = string.Empty;

    private void Awake()
    {
        DontDestroyOnLoad(this);

        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start () {
        _currentCup = null;
        // Built before loading so the leaderboard exists even when no save is found.
        GenerateLeaderBoard();
        LoadCampaign();
    }

    /// <summary>
    /// Resets bot and player standings for a fresh campaign when no save could be loaded.
    /// </summary>
    void NewCampaign()
    {
        _currentCupIndex = 0;
        _currentLevel = 0;
        for (int i = 0; i < CampaignData.Instance.CampaignBots.Count; i++)
        {
            CampaignData.Instance.CampaignBots[i].Score = 0;
            CampaignData.Instance.CampaignBots[i].Position = 0;
        }
        Player.Position = 1;
        Player.Score = 0;
        Player.Name = SaveManager.GetDisplayName();
    }

    /// <summary>
    /// Starts a cup from its first race: resets scores, names the bots, sets up seven bots, one
    /// player and three laps, applies the cup's bot difficulties, saves, then loads the race scene.
    /// </summary>
    public void StartNewCup(int cupNr)
    {
        if (LobbyMainMenu.Instance != null && LobbyMainMenu.Instance.Challenges.Count > 0)
        {
            // Pending challenges are carried over so they are kept during the race.
            GameSetupScript.Instance.InvitationReceivedDuringRace.AddRange(LobbyMainMenu.Instance.Challenges);
        }
        
        Player.Name = SaveManager.GetDisplayName();
        _currentCupIndex = cupNr;
        for (int i = 0; i < CampaignData.Instance.CampaignBots.Count; i++)
        {
            CampaignData.Instance.CampaignBots[i].Score = 0;
            // Name-list index 0 is skipped, so bot i takes entry i+1.
            CampaignData.Instance.CampaignBots[i].Name = GameSetupScript.Instance.FunNamesList[i + 1];
        }
        Player.Score = 0;
        _currentCup = CampaignData.Instance.CampaignCups[_currentCupIndex];
        // Both the cup's stored progress and the local race index restart at 0.
        _currentLevel = _currentCup.currentLevel = 0;
        int levelIndex = _currentCup.CampaignLevelList[_currentLevel].LevelDataIndex;
        LevelData level = LevelDatabase.Instance.LevelDataList[levelIndex];
        GameSetupScript.Instance.Bots = 7;
        GameSetupScript.Instance.NumberOfPlayers = 1;
        GameSetupScript.Instance.Laps = 3;
        GameSetupScript.Instance.SetGameMode(GameManager.GameMode.Tournament);
        GameSetupScript.Instance.SetCurrentLevel(level);
        GameSetupScript.Instance.GetCurrentLevel().RaceMode = _currentCup.CampaignLevelList[_currentLevel].RaceMode;

        for(int i = 0; i < _currentCup.BotDifficulties.Count; i++)
        {
            // BotsStats needs at least as many slots as the cup has BotDifficulties.
            GameSetupScript.Instance.BotsStats[i] = GameSetupScript.Instance.SetSkillValue((int)_currentCup.BotDifficulties[i]);
        }
        
        for(int i = 0; i < ContestantLeaderboardInfo.Count; i++)
        {
            ContestantLeaderboardInfo[i].Position = 0;
            ContestantLeaderboardInfo[i].Score = 0;
        }

        if(level.IsReverseLevel)
        {
            // Only ever set to true here; SetNextLevel sets it from each level's flag.
            GameSetupScript.Instance.ReverseTrack = true;
        }

        // Saved before the scene loads so the start of the cup is kept.
        SaveCampaign();

        if (level.TestMap)
        {
            // Test maps load a scene named by appending "_test" to the build name.
            LoadingScreenManager.LoadScene(level.BuildName + "_test", levelIndex);
        }
        else
            LoadingScreenManager.LoadScene(level.BuildName, levelIndex);
    }

    /// <summary>
    /// Resumes the cup already held in _currentCup at its stored race. cupNr only updates the
    /// index, so the current cup must be set first, for example by SetCurrentCup during loading.
    /// </summary>
    public void ContinueCup(int cupNr)
    {
        if (LobbyMainMenu.Instance != null && LobbyMainMenu.Instance.Challenges.Count > 0)
        {
            GameSetupScript.Instance.InvitationReceivedDuringRace.AddRange(LobbyMainMenu.Instance.Challenges);
        }
        
        GameSetupScript.Instance.SetGameMode(GameManager.GameMode.Tournament);
        Player.Name = SaveManager.GetDisplayName();
        _currentCupIndex = cupNr;
        _currentLevel = _currentCup.currentLevel;
        int levelIndex = _currentCup.CampaignLevelList[_currentLevel].LevelDataIndex;
        LevelData level = LevelDatabase.Instance.LevelDataList[levelIndex];
        GameSetupScript.Instance.Bots = 7;
        GameSetupScript.Instance.NumberOfPlayers = 1;
        GameSetupScript.Instance.Laps = 3;
        GameSetupScript.Instance.SetCurrentLevel(level);
        GameSetupScript.Instance.GetCurrentLevel().RaceMode = _currentCup.CampaignLevelList[_currentLevel].RaceMode;
        for (int i = 0; i < _currentCup.BotDifficulties.Count; i++)
        {
            GameSetupScript.Instance.BotsStats[i] = GameSetupScript.Instance.SetSkillValue((int)_currentCup.BotDifficulties[i]);
        }

        if (level.IsReverseLevel)
        {
            GameSetupScript.Instance.ReverseTrack = true;
        }

        // Rebuilds positions from the restored scores before the race.
        SortPlayerScores();

        if (level.TestMap)
        {
            LoadingScreenManager.LoadScene(level.BuildName + "_test", levelIndex);
        }
        else
            LoadingScreenManager.LoadScene(level.BuildName, levelIndex);

    }

    /// <summary>
    /// Local save data is read only when the online load did not succeed; if there is no local save
    /// either, a new campaign starts.
    /// </summary>
    public void LoadCampaign()
    {
        if (!GamesparksManager.Instance.LoadSucceded)
        {
            if (!CampaignDatabase.Instance.LoadCampaign())
            {
                NewCampaign();
            }
        }
    }

    void GenerateLeaderBoard()
    {
        // The player comes first, so contestant i from 1 up is CampaignBots[i - 1], which matches
        // IncreasePlayersScores.
        ContestantLeaderboardInfo.Add(Player);
        for (int i = 0; i < CampaignData.Instance.CampaignBots.Count; i++)
        {
            CampaignContestant bot = CampaignData.Instance.CampaignBots[i];
            ContestantLeaderboardInfo.Add(bot);
        }
    }
    public void SaveCampaign()
    {
        StartCoroutine(GamesparksManager.Instance.SaveGameInfo());
        CampaignDatabase.Instance.SaveCampaign();
    }

    public void ResetCampaign()
    {
        _currentCupIndex = 0;
        _currentCup.currentLevel = 0;
        _currentLevel = 0;
        _currentCup = null;
    }

    /// <summary>
    /// Adds PointScoring[pos - 1] to the contestant's score and records the race place; for
    /// example, 3rd place adds 10. pos must be 1 to 8.
    /// </summary>
    public void IncreasePlayersScores(GameManager.PlayerData playerData, int pos)
    {
        if(GameManager.Instance.IsControlledPlayer(playerData.playerId))
        {
            // Puts the contestant back in the slot that GenerateLeaderBoard gave its playerId.
            ContestantLeaderboardInfo[playerData.playerId] = Player;
            Player.Score += CampaignData.Instance.PointScoring[pos - 1];
            Player.Position = pos;
        }
        else
        {
            CampaignData.Instance.CampaignBots[playerData.playerId - 1].Score += CampaignData.Instance.PointScoring[pos - 1];
            CampaignData.Instance.CampaignBots[playerData.playerId - 1].Position = pos;
            ContestantLeaderboardInfo[playerData.playerId] = CampaignData.Instance.CampaignBots[playerData.playerId - 1];
        }
    }

    public void SortPlayerScores()
    {
        // Sorts by score, highest first. List.Sort is not stable, so tied contestants may end up
        // in any order.
        ContestantLeaderboardInfo.Sort((a, b) => -1*a.Score.CompareTo(b.Score));
        for (int i = 0; i < ContestantLeaderboardInfo.Count; i++)
        {
            ContestantLeaderboardInfo[i].Position = i + 1;
        }
        int playerIndex = ContestantLeaderboardInfo.FindIndex(x => x.Name == Player.Name);
        // Moves the player ahead of every contestant with the same score, so ties favor the
        // player. Example: scores 15, 12, 12 with the player third end with the player second.
        for (int i = playerIndex; i > 0 && ContestantLeaderboardInfo[i].Score == ContestantLeaderboardInfo[i-1].Score; i--)
        {
            CampaignContestant tmp = ContestantLeaderboardInfo[i] ;
            ContestantLeaderboardInfo[i] = ContestantLeaderboardInfo[i-1];
            ContestantLeaderboardInfo[i-1] = tmp;
        }
        // Positions are numbered again after the swaps.
        for (int i = 0; i < ContestantLeaderboardInfo.Count; i++)
        {
            ContestantLeaderboardInfo[i].Position = i + 1;
        }
    }

    /// <summary>
    /// Called when a cup ends. It unlocks achievements for the first and last cups. If the Prize
    /// array covers the player's place, it records the result for the info panel, unlocks the next
    /// cup on a win and adds the prize to credits.
    /// </summary>
    public void SavePrize()
    {
        CampaignContestant playerC = ContestantLeaderboardInfo.Find(x => x.Name == Player.Name);
        DisplayInfo = true;
        if(_currentCup.CupNr == 0)
        {
            AchievementManager.UnlockAchievement(Achievement.FinishFirstCampaign);
        }
        else if(_currentCup.CupNr == CampaignData.Instance.CampaignCups.Count -1)
        {
            AchievementManager.UnlockAchievement(Achievement.FinishLastCampaign);           
        }
        // Example: a three-entry Prize array pays places 1 to 3; 4th place gets nothing and no
        // result is recorded.
        if ((playerC.Position - 1) < _currentCup.Prize.Length)
        {
            LastCampaignPos = playerC.Position;
            LastCampaignWon = _currentCupIndex;
            if (playerC.Position == 1)
            {
                _currentCup.HasWon = true;
                
                // The modulo wraps the last cup to cup 0, so winning the last cup targets the
                // first.
                if(CampaignData.Instance.CampaignCups[(_currentCup.CupNr + 1) % CampaignData.Instance.CampaignCups.Count].IsLocked)
                {
                    // Set only when the cup was still locked, so the panel can tell a new unlock
                    // from a repeat win.
                    NextCupHasBeenUnlock = true;
                }
                CampaignData.Instance.CampaignCups[(_currentCup.CupNr + 1) % CampaignData.Instance.CampaignCups.Count].IsLocked = false;                
            }
            // Online currency is added only when connected; local credits are always saved.
            if(GamesparksManager.Instance.IsOnline)
                GamesparksManager.Instance.AddCurrency(_currentCup.Prize[playerC.Position - 1]);
            SaveManager.SaveCredits(SaveManager.GetCredits() + _currentCup.Prize[playerC.Position-1]);
            SaveManager.SaveAll();
        }
    }

    public void SetNextLevel()
    {
        // Stores the advanced index in the cup too, so ContinueCup resumes at this race.
        _currentCup.currentLevel = ++_currentLevel;
        int levelIndex = _currentCup.CampaignLevelList[_currentLevel].LevelDataIndex;
        LevelData level = LevelDatabase.Instance.LevelDataList[levelIndex];
        GameSetupScript.Instance.SetCurrentLevel(level);
        GameSetupScript.Instance.GetCurrentLevel().RaceMode = _currentCup.CampaignLevelList[_currentLevel].RaceMode;
        // Set from each level, so it also goes back to false for forward tracks.
        GameSetupScript.Instance.ReverseTrack = level.IsReverseLevel;
    }

    public LevelData GetCurrentLevel()
    {
        int levelIndex = _currentCup.CampaignLevelList[_currentLevel].LevelDataIndex;
        return LevelDatabase.Instance.LevelDataList[levelIndex];
    }

    public int GetCurrentLevelIndex()
    {
        return _currentLevel;
    }

    public LevelData GetPreviousLevel()
    {
        int previousLevelIndex = 0;
        // The first race has no previous one.
        if (_currentLevel - 1 < 0)
        {
            return null;
        }
        previousLevelIndex = _currentCup.CampaignLevelList[(_currentLevel - 1) % _currentCup.CampaignLevelList.Count].LevelDataIndex;
        return LevelDatabase.Instance.LevelDataList[previousLevelIndex];
    }

    public LevelData GetNextLevel()
    {
        // Wraps around: with four races and current index 3, this returns race 0. HadNextRace
        // tells the caller whether such a race really follows.
        int levelIndex = _currentCup.CampaignLevelList[(_currentLevel + 1) % _currentCup.CampaignLevelList.Count].LevelDataIndex;
        return LevelDatabase.Instance.LevelDataList[levelIndex];
    }

    public GameManager.RaceType GetNextRaceType()
    {
        return _currentCup.CampaignLevelList[(_currentLevel + 1) % _currentCup.CampaignLevelList.Count].RaceMode;
    }

    public bool HadNextRace()
    {
        return (_currentLevel + 1) < _currentCup.CampaignLevelList.Count;
    }

    public CampaignCup GetCurrentCup()
    {
        return _currentCup;
    }

    public void SetCurrentCup(CampaignCup value)
    {
        _currentCup = value;
        // Keeps the tournament selection UI, when present, pointing at the new cup.
        if(TournamentSelection.Instance != null && value != null)
        {
            TournamentSelection.Instance.SetCurrentTournament(value.CupNr);
        }
    }
}
