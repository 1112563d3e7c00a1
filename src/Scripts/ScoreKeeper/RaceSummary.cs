/*
 * Builds the end-of-race summary screen. ActivateSummary reads the game type and mode, chooses
 * which navigation buttons show for unranked online, ranked online or offline races, and then has
 * GenerateRaceSummary add one stats row per player for the current race type. It also runs a
 * high-score check when exactly one player is locally controlled. In tournament mode each row also
 * adds points through CampaignManager, after which the campaign advances or ends and is saved.
 * GenerateLeaderBoard, GenerateNextRacePanel and GeneratePrizeRacePanel fill the other panels from
 * the same _levelIndex and _totalNumberOfPlayer values that ActivateSummary sets.
 * LeaveTournamentRace scores a race without a finish order and advances the campaign the same way.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RaceSummary : MonoBehaviour
{
    /// <summary>
    /// The stats prefab is the per-race row and the leaderboard prefab is used for both leaderboard
    /// and prize rows; both need an IndividualSumaryPanel component, and the stats row also needs a
    /// Button.
    /// </summary>
    [Header("Prefabs")] [SerializeField] private GameObject _individualstatsPanel;

    [SerializeField] private GameObject _individualLeadboardStatsPanel;

    [Header("Title")] [SerializeField] private TextMeshProUGUI _winnerName;

    [Header("TextFields")] [SerializeField]
    private TextMeshProUGUI _summary;

    [SerializeField] private TextMeshProUGUI _trackTime;
    /// <summary>
    /// These Localize components are looked up in Awake and stay null when their text field isn't
    /// assigned. CountDownSummary and GenerateLeaderBoard check for that, while
    /// GenerateNextRacePanel expects _summaryLocalize and _trackTypeLocalize to be present.
    /// </summary>
    private Localize _summaryLocalize;

    private Localize _trackTimeLocalize;

    /// <summary>
    /// ActivateSummary shows or hides these navigation buttons per mode and gives the visible one
    /// focus through Select.
    /// </summary>
    [Header("Buttons")] public GameObject _playAgain;
    public GameObject _newRace;
    public GameObject _nextRace;
    public GameObject _nextPanel;
    public GameObject _backToMain;
    public GameObject _newFriendsRace;

    [SerializeField] private TextMeshProUGUI _friendsRaceCountdownTimer;

    [SerializeField] private TextMeshProUGUI _friendsRaceCountdownText;

    /// <summary>
    /// Rows are instantiated under these parents each time a Generate method runs and are not
    /// removed here, so calling one method twice adds a second set of rows.
    /// </summary>
    [Header("Parent")] public GameObject _summaryOverviewNewStatsPanel;

    public GameObject _summaryOverviewLeaderboardStatsPanel;
    public GameObject _summaryOverviewPrizePanel;

    private GameManager.GameType _currentGameType;
    private GameManager.GameMode _currentGameMode;

    [Header("Panel")] public GameObject LeaderBoardPanel;
    public GameObject NextRacePanel;
    public GameObject PrizeRacePanel;

    [Header("NextRacePanel")] [SerializeField]
    private Image _trackSprite;

    [SerializeField] private TextMeshProUGUI _trackCompletedText;
    [SerializeField] private TextMeshProUGUI _trackNumberText;
    [SerializeField] private TextMeshProUGUI _trackText;
    [SerializeField] private TextMeshProUGUI _trackTypeText;
    private Localize _trackTypeLocalize;

    private List<CampaignContestant> _contestants;
    /// <summary>
    /// The one-based number of the current campaign level; for example, a zero-based index of 2 is
    /// stored as 3.
    /// </summary>
    private int _levelIndex;
    private int _totalNumberOfPlayer;

    private string _playerName;

    private void Awake()
    {
        if (_trackTypeText != null)
        {
            _trackTypeLocalize = _trackTypeText.GetComponent<Localize>();
        }

        if (_trackTime != null)
        {
            _trackTimeLocalize = _trackTime.GetComponent<Localize>();
        }

        if (_summary != null)
        {
            _summaryLocalize = _summary.GetComponent<Localize>();
        }

        // The local display name, which SingleSummary uses to show a total time instead of DNF on
        // the row with this name.
        _playerName = SaveManager.GetDisplayName();
    }

    /// <summary>
    /// Entry point after a race. Online races take an early branch that sets the buttons, builds
    /// the summary and returns, so the tournament scoring below only runs offline. Offline races
    /// build the summary first because the tournament block sorts and advances the campaign using
    /// the points that the summary rows add.
    /// </summary>
    public void ActivateSummary()
    {
        _currentGameType = GameManager.Instance.CurrentGameType;
        _currentGameMode = GameManager.Instance.CurrentGameMode;

        // Without a CampaignManager, the player count and level index keep their earlier values (0
        // on a fresh instance), and with a count of 0 the row loops add nothing.
        if (CampaignManager.Instance != null)
        {
            _totalNumberOfPlayer = GameManager.Instance.TotalNumberOfPlayers;
            _levelIndex = CampaignManager.Instance.GetCurrentLevelIndex() + 1;
        }

        if (GameSetupScript.Instance.OnlineMode)
        {
            // In an unranked online race only the back-to-main button remains, and a 10 second
            // countdown label is shown.
            if (!GameSetupScript.Instance.RankedRace)
            {
                _playAgain.SetActive(false);
                _newRace.SetActive(false);
                _nextRace.SetActive(false);
                _nextPanel.SetActive(false);
                _backToMain.SetActive(true);

                if (GamesparksManager.Instance.DidICreateTheCurrentChallenge())
                {
                    _newFriendsRace.SetActive(false);
                    _backToMain.GetComponent<Button>().Select();
                }
                else
                {
                    _newFriendsRace.SetActive(false);
                    _backToMain.GetComponent<Button>().Select();
                }

                //Start cooldown for friend challenge.
                GameSparksMessages.Instance.StartNextRaceTimer();
                _friendsRaceCountdownTimer.gameObject.SetActive(true);
                _friendsRaceCountdownText.gameObject.SetActive(true);
                // The coroutine only updates the countdown label; nothing else happens when it
                // reaches zero.
                StartCoroutine(CountdownToNextRace(10f));
            }
            else
            {
                // In a ranked online race only the next-panel button shows, and it takes focus.
                _playAgain.SetActive(false);
                _newRace.SetActive(false);
                _nextRace.SetActive(false);
                _nextPanel.SetActive(true);
                _backToMain.SetActive(false);
                _nextPanel.GetComponent<Button>().Select();
            }

            GenerateRaceSummary();
            return;
        }

        GenerateRaceSummary();

        // Points were added row by row in GenerateRaceSummary and are sorted here. Then either the
        // prize is saved and the campaign reset, or the campaign moves to the next level, and the
        // campaign is saved in both cases.
        if (_currentGameMode == GameManager.GameMode.Tournament)
        {
            CampaignManager.Instance.SortPlayerScores();
            _playAgain.SetActive(false);
            _newRace.SetActive(false);
            _backToMain.SetActive(false);
            _nextPanel.SetActive(true);
            _nextPanel.GetComponent<Button>().Select();

            if (!CampaignManager.Instance.HadNextRace())
            {
                CampaignManager.Instance.SavePrize();
                CampaignManager.Instance.ResetCampaign();
            }
            else
            {
                CampaignManager.Instance.SetNextLevel();
            }

            CampaignManager.Instance.SaveCampaign();
        }
        else
        {
            if (GameSetupScript.Instance.OnlineMode)
            {
                _nextPanel.GetComponent<Button>().Select();
            }
            else if (_currentGameType == GameManager.GameType.SplitScreenMultiplayer ||
                     _currentGameType == GameManager.GameType.SplitScreenMultiplayer)
            {
                // Clearing the selection first means the button gets a fresh select event even if
                // it was already the selected object.
                EventSystem.current.SetSelectedGameObject(null);
                _playAgain.GetComponent<Button>().Select();
            }
            else
            {
                Debug.Log("Players not set properly");
            }
        }
    }

    /// <summary>
    /// Dispatches to the summary for the current race type; any other race type adds no rows, but
    /// the high-score check still runs.
    /// </summary>
    private void GenerateRaceSummary()
    {
        // The scene name is matched against LevelData.BuildName together with the reverse-track
        // flag, so the forward and reverse versions of a track are separate entries.
        string raceName = SceneManager.GetActiveScene().name;

        switch (GameManager.Instance.CurrentRaceType)
        {
            case GameManager.RaceType.Single:
                SingleSummary();
                break;
            case GameManager.RaceType.DeathRace:
                DeathMatchSummary();
                break;
            case GameManager.RaceType.Countdown:
                CountDownSummary();
                break;
        }

        //HighScore stuff;
        if (LevelDatabase.Instance != null)
        {
            // Find returns null when no level matches, and that null is passed on to
            // CheckHighScore.
            LevelData currentLevelData =
                LevelDatabase.Instance.LevelDataList.Find(x =>
                    x.BuildName == raceName && x.IsReverseLevel == GameSetupScript.Instance.ReverseTrack);

            if (GameManager.Instance.GetNrofControlledPlayers() == 1)
            {
                GameManager.Instance.CheckHighScore(currentLevelData, raceName,
                    GameManager.Instance.GetPlayerdata(GameManager.Instance.GetFirstControlledPlayerIndex()));
            }
        }
    }

    /// <summary>
    /// Rows follow finish order, because GetPlayerFinishPosition(i) gives the player index at place
    /// i, so place 0 also supplies the winner's name.
    /// </summary>
    private void SingleSummary()
    {
        // The buttons are collected so that every row can be made non-interactive once all rows
        // exist.
        Button[] uiButtons = new Button[_totalNumberOfPlayer];

        _winnerName.text =
            GameManager.Instance.GetPlayerdata(ObjectManager.Instance.RaceTrackManager.GetPlayerFinishPosition(0))
                .PlayerName;

        for (int i = 0; i < _totalNumberOfPlayer; i++)
        {
            GameManager.PlayerData player =
                GameManager.Instance.GetPlayerdata(ObjectManager.Instance.RaceTrackManager.GetPlayerFinishPosition(i));

            GameObject individualStats = Instantiate(_individualstatsPanel, Vector3.zero, Quaternion.identity);
            individualStats.transform.SetParent(_summaryOverviewNewStatsPanel.transform, false);
            IndividualSumaryPanel panel = individualStats.GetComponent<IndividualSumaryPanel>();
            panel.PositionText.text = (i + 1).ToString();
            panel.NameText.text = player.PlayerName;


            if (player.CurrentBestLapTime == null || player.CurrentBestLapTime.Equals(string.Empty))
            {
                panel.FastestLapText.text = "/";
            }
            else
            {
                panel.FastestLapText.text = player.CurrentBestLapTime;
            }

            panel.PickupsText.text = player.PickupsCollected.ToString();
            panel.AbilitiesText.text = player.BoostsTriggered.ToString();
            panel.TrapsText.text = player.TrapsTriggered.ToString();
            panel.DeathsText.text = player.Deaths.ToString();

            // The total time shows for a player who finished, for the row named after the local
            // display name, or in a tournament for anyone with a recorded best lap; everyone else
            // shows DNF. For example, an unfinished player with a best lap shows a time in a
            // tournament but DNF otherwise.
            if (player.HasFinishRace || (player.PlayerName == _playerName) ||
                (GameManager.Instance.CurrentGameMode == GameManager.GameMode.Tournament &&
                 !string.IsNullOrEmpty(player.CurrentBestLapTime)))
            {
                panel.TracktimeText.text = player.TotalTime;
            }
            else
            {
                panel.TracktimeText.text = "DNF";
            }

            // Every column on the rows of locally controlled players is tinted with the summary
            // colour.
            if (GameManager.Instance.IsControlledPlayer(player.playerId))
            {
                Color summaryColor = GameSetupScript.Instance.GetSummaryColor();

                panel.PositionText.color = summaryColor;
                panel.NameText.color = summaryColor;
                panel.FastestLapText.color = summaryColor;
                panel.PickupsText.color = summaryColor;
                panel.AbilitiesText.color = summaryColor;
                panel.TrapsText.color = summaryColor;
                panel.DeathsText.color = summaryColor;
                panel.TracktimeText.color = summaryColor;
            }

            // Points go by one-based place, so the winner passes 1; how places turn into points is
            // decided in CampaignManager.
            if (_currentGameMode == GameManager.GameMode.Tournament)
            {
                CampaignManager.Instance.IncreasePlayersScores(player, i + 1);
            }

            uiButtons[i] = individualStats.GetComponent<Button>();
        }

        // Disabling each row's Button component keeps the rows from taking focus or clicks, which
        // leaves only the navigation buttons interactive.
        for (int i = 0; i < _totalNumberOfPlayer; i++)
        {
            uiButtons[i].enabled = false;
        }
    }

    /// <summary>
    /// Countdown races rank by distance covered, so the time column is relabelled and shows
    /// kilometres.
    /// </summary>
    private void CountDownSummary()
    {
        if (_trackTimeLocalize != null)
        {
            _trackTimeLocalize.SetTerm("Distance");
        }

        //All the data is saved in the racetrackmanager while racing
        List<GameManager.PlayerData> sortedList = ObjectManager.Instance.RaceTrackManager.SortByDistance();

        // The first entry is shown as the winner, and row i reads sortedList[i], so the list must
        // hold at least _totalNumberOfPlayer entries.
        _winnerName.text = sortedList[0].PlayerName;

        for (int i = 0; i < _totalNumberOfPlayer; i++)
        {
            GameObject individualStats = Instantiate(_individualstatsPanel, Vector3.zero, Quaternion.identity);
            individualStats.transform.SetParent(_summaryOverviewNewStatsPanel.transform, false);
            IndividualSumaryPanel panel = individualStats.GetComponent<IndividualSumaryPanel>();

            panel.PositionText.text = (i + 1).ToString();
            panel.NameText.text = sortedList[i].PlayerName;

            if ((sortedList[i].CurrentBestLapTime == null) || sortedList[i].CurrentBestLapTime.Equals(string.Empty))
            {
                panel.FastestLapText.text = "/";
            }
            else
            {
                panel.FastestLapText.text = sortedList[i].CurrentBestLapTime;
            }

            panel.PickupsText.text = sortedList[i].PickupsCollected.ToString();
            panel.AbilitiesText.text = sortedList[i].BoostsTriggered.ToString();
            panel.TrapsText.text = sortedList[i].TrapsTriggered.ToString();
            panel.DeathsText.text = sortedList[i].Deaths.ToString();
            // Distance is divided by 1000 and shown with two decimals; for example, 12345.6
            // becomes "12.35 KM".
            panel.TracktimeText.text = (sortedList[i].Distance / 1000f).ToString("0.00") + " KM";


            if (GameManager.Instance.IsControlledPlayer(sortedList[i].playerId))
            {
                Color summaryColor = GameSetupScript.Instance.GetSummaryColor();

                panel.PositionText.color = summaryColor;
                panel.NameText.color = summaryColor;
                panel.FastestLapText.color = summaryColor;
                panel.PickupsText.color = summaryColor;
                panel.AbilitiesText.color = summaryColor;
                panel.TrapsText.color = summaryColor;
                panel.DeathsText.color = summaryColor;
                panel.TracktimeText.color = summaryColor;
            }

            if (_currentGameMode == GameManager.GameMode.Tournament)
            {
                CampaignManager.Instance.IncreasePlayersScores(sortedList[i], i + 1);
            }
        }
    }

    /// <summary>
    /// Death races rank through SortByTime, and the first entry is shown as the winner.
    /// </summary>
    private void DeathMatchSummary()
    {
        //All the data is saved in the racetrackmanager while racing
        List<GameManager.PlayerData> sortedList = ObjectManager.Instance.RaceTrackManager.SortByTime();

        _winnerName.text = sortedList[0].PlayerName;

        for (int i = 0; i < _totalNumberOfPlayer; i++)
        {
            // Every player except the winner has Deaths set to 1 on its PlayerData object before
            // display. The death column therefore reads 1 for everyone below first place, and the
            // change stays in that data.
            if (i != 0)
            {
                sortedList[i].Deaths = 1;
            }

            GameManager.PlayerData player = sortedList[i];

            GameObject individualStats = Instantiate(_individualstatsPanel, Vector3.zero, Quaternion.identity);
            individualStats.transform.SetParent(_summaryOverviewNewStatsPanel.transform, false);
            IndividualSumaryPanel panel = individualStats.GetComponent<IndividualSumaryPanel>();

            panel.PositionText.text = (i + 1).ToString();
            panel.NameText.text = player.PlayerName;

            if (player.CurrentBestLapTime == null || player.CurrentBestLapTime == string.Empty)
            {
                panel.FastestLapText.text = "/";
            }
            else
            {
                panel.FastestLapText.text = player.CurrentBestLapTime;
            }

            panel.PickupsText.text = player.PickupsCollected.ToString();
            panel.AbilitiesText.text = player.BoostsTriggered.ToString();
            panel.TrapsText.text = player.TrapsTriggered.ToString();
            panel.DeathsText.text = player.Deaths.ToString();
            // The total time is shown for every row, with no DNF case in this race type.
            panel.TracktimeText.text = player.TotalTime;

            if (GameManager.Instance.IsControlledPlayer(player.playerId))
            {
                Color summaryColor = GameSetupScript.Instance.GetSummaryColor();

                panel.PositionText.color = summaryColor;
                panel.NameText.color = summaryColor;
                panel.FastestLapText.color = summaryColor;
                panel.PickupsText.color = summaryColor;
                panel.AbilitiesText.color = summaryColor;
                panel.TrapsText.color = summaryColor;
                panel.TracktimeText.color = summaryColor;
                panel.DeathsText.color = summaryColor;
            }

            if (_currentGameMode == GameManager.GameMode.Tournament)
            {
                CampaignManager.Instance.IncreasePlayersScores(player, i + 1);
            }
        }
    }

    /// <summary>
    /// Fills the tournament leaderboard from ContestantLeaderboardInfo in its stored order, which
    /// ActivateSummary sorted after scoring, and relabels the time column as points.
    /// </summary>
    public void GenerateLeaderBoard()
    {
        if (_trackTimeLocalize != null)
        {
            _trackTimeLocalize.SetTerm("points");
        }

        // The field's current text is used as the localisation term, and the text is then used as
        // a format string with the one-based level number in {0}.
        _trackCompletedText.GetComponent<Localize>().SetTerm(_trackCompletedText.text);
        _trackCompletedText.text = string.Format(_trackCompletedText.text, _levelIndex);

        _summary.fontSize = 55;

        for (int i = 0; i < _totalNumberOfPlayer; i++)
        {
            CampaignContestant contestant = CampaignManager.Instance.ContestantLeaderboardInfo[i];

            GameObject obj = Instantiate(_individualLeadboardStatsPanel, Vector3.zero, Quaternion.identity);
            obj.transform.SetParent(_summaryOverviewLeaderboardStatsPanel.transform, false);
            IndividualSumaryPanel singleScript = obj.GetComponent<IndividualSumaryPanel>();

            singleScript.PositionText.text = (i + 1).ToString();

            // A null contestant or a null name leaves the name and score cells as the prefab has
            // them.
            if (contestant != null && contestant.Name != null)
            {
                singleScript.NameText.text = contestant.Name.ToString();
                singleScript.TracktimeText.text = contestant.Score.ToString();
            }

            // A reference comparison finds the player's own contestant so its row can be
            // highlighted.
            if (contestant == CampaignManager.Instance.Player)
            {
                Color summaryColor = GameSetupScript.Instance.GetSummaryColor();
                singleScript.PositionText.color = summaryColor;
                singleScript.NameText.color = summaryColor;
                singleScript.TracktimeText.color = summaryColor;
            }
        }
    }

    /// <summary>
    /// Shows the upcoming campaign level. ActivateSummary already advanced the campaign, so
    /// GetCurrentLevel is the next race, while _levelIndex was read before the advance. That is why
    /// the number shown is _levelIndex + 1; for example, finishing level index 0 gives _levelIndex
    /// 1 and shows 2.
    /// </summary>
    public void GenerateNextRacePanel()
    {
        _summaryLocalize.SetTerm("Next Race");

        _summary.fontSize = 55;

        // Zeroing offsetMin pins the title's lower-left edge to its anchors.
        _summary.rectTransform.offsetMin = Vector2.zero;

        _trackNumberText.text = string.Format(_trackNumberText.text, _levelIndex + 1);
        _trackText.text = CampaignManager.Instance.GetCurrentLevel().LevelName;

        // The localisation term is the race mode name followed by " mode"; for example, a mode
        // printing as Single gives "Single mode".
        _trackTypeLocalize.SetTerm(CampaignManager.Instance.GetCurrentLevel().RaceMode + " mode");

        Debug.LogError(CampaignManager.Instance.GetCurrentLevel().RaceMode + " mode");

        _trackSprite.sprite = CampaignManager.Instance.GetCurrentLevel().LevelImage;
    }

    /// <summary>
    /// Prize rows for a ranked online race follow finish order. The deaths column carries the
    /// rating, and the time column carries the credits won for place i + 1.
    /// </summary>
    public void GeneratePrizeRacePanel()
    {
        for (int i = 0; i < _totalNumberOfPlayer; i++)
        {
            GameManager.PlayerData player =
                GameManager.Instance.GetPlayerdata(ObjectManager.Instance.RaceTrackManager.GetPlayerFinishPosition(i));

            GameObject obj = Instantiate(_individualLeadboardStatsPanel, Vector3.zero, Quaternion.identity);
            obj.transform.SetParent(_summaryOverviewPrizePanel.transform, false);
            IndividualSumaryPanel singleScript = obj.GetComponent<IndividualSumaryPanel>();
            singleScript.PositionText.text = (i + 1).ToString();
            singleScript.NameText.text = player.PlayerName.ToString();

            // Negative changes already carry their minus sign, so only zero and positive ones get
            // a "+". For example, 12 gives "+12", -8 gives "-8" and 0 gives "+0".
            string NrWithPlus =
                player.ELOScoreChange < 0 ? string.Empty + player.ELOScoreChange : "+" + player.ELOScoreChange;

            // A change of exactly -1000 is treated as having no rating result and shows "/".
            // Otherwise the new score is followed by the change in brackets, such as "1512(+12)".
            singleScript.DeathsText.text = player.ELOScoreChange != -1000
                ? player.NewELOScore + string.Format("({0})", NrWithPlus)
                : "/";
            singleScript.TracktimeText.text =
                GameManager.AddDotsToCredits(GameSparksMessages.Instance.GetCreditsWon(i + 1).ToString());

            if (GameManager.Instance.IsControlledPlayer(player.playerId))
            {
                Color summaryColor = GameSetupScript.Instance.GetSummaryColor();

                singleScript.PositionText.color = summaryColor;
                singleScript.NameText.color = summaryColor;
                singleScript.DeathsText.color = summaryColor;
                singleScript.TracktimeText.color = summaryColor;
            }
        }
    }

    /// <summary>
    /// Reads the player count itself, so it works without ActivateSummary having run. Player data 0
    /// is given last place, and every index other than the first controlled one is given place i.
    /// For example, with four players and the controlled player at index 0, indices 1 to 3 get
    /// places 1 to 3 and index 0 gets 4. The campaign then advances or ends and is saved as in
    /// ActivateSummary.
    /// </summary>
    public void LeaveTournamentRace()
    {
        CampaignManager instance = CampaignManager.Instance;
        _totalNumberOfPlayer = GameManager.Instance.TotalNumberOfPlayers;

        instance.IncreasePlayersScores(GameManager.Instance.GetPlayerdata(0), _totalNumberOfPlayer);

        for (int i = 0; i < _totalNumberOfPlayer; i++)
        {
            if (GameManager.Instance.GetFirstControlledPlayerIndex() != i)
            {
                instance.IncreasePlayersScores(GameManager.Instance.GetPlayerdata(i), i);
            }
        }

        if (!instance.HadNextRace())
        {
            instance.SavePrize();
            instance.ResetCampaign();
        }
        else
        {
            instance.SetNextLevel();
        }

        instance.SaveCampaign();
    }

    /// <summary>
    /// Counts down by frame time and shows the whole seconds left, truncated toward zero; for
    /// example, 9.7 shows 9. The final frame can go slightly negative, which the int cast also
    /// shows as 0.
    /// </summary>
    private IEnumerator CountdownToNextRace(float countdownTime)
    {
        while (countdownTime > 0)
        {
            countdownTime -= Time.deltaTime;
            _friendsRaceCountdownTimer.text = string.Empty + (int) countdownTime;
            yield return null;
        }
    }
}
