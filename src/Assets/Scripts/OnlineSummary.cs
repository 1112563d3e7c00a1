/*
 * Fills a leaderboard panel with one row per entry from an online leaderboard for the current race
 * type. GeneratedSummary destroys the previous rows, then starts one of three coroutines chosen by
 * CurrentPanelType. Each coroutine waits for a GamesparksManager request to fill _panelInfo,
 * instantiates a row prefab per entry under _statParent, copies the fields in and tints the row
 * whose id matches the saved player id. _currentCoroutine is the busy flag all of them share: it
 * is set on start and cleared on completion or on disable, and a call made while it is set is
 * ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OnlineSummary : MonoBehaviour
{
    /// <summary>
    /// One leaderboard entry held as text; it is filled by the leaderboard requests and copied into
    /// a row panel, and XUID is compared with the saved player id to pick the local player's row.
    /// </summary>
    public struct Info
    {
        public string RankText;
        public string EloText;
        public string NameText;
        public string LevelText;
        public string CountryText;
        public string XUID;
    }

    /// <summary>
    /// Selects which leaderboard query GeneratedSummary runs.
    /// </summary>
    public enum PanelType
    {
        PanelType_Default,
        PanelType_TopPanel,
        PanelType_Region
    }

    /// <summary>
    /// Row prefab; each instance must carry an IndividualLeaderboardSummaryPanel, since its fields
    /// are written without a null check.
    /// </summary>
    [SerializeField] private GameObject _individualstatsPanel;

    public  OnlineSummary.PanelType CurrentPanelType = OnlineSummary.PanelType.PanelType_Region;

    /// <summary>
    /// Rows made by the last generation, kept so cleanSummary can destroy them.
    /// </summary>
    private List<GameObject> _statsObject = new List<GameObject>();
    private List<OnlineSummary.Info> _panelInfo = new List<OnlineSummary.Info>();

    /// <summary>
    /// Turned into a string with ToString to name the leaderboard in every request, so set it
    /// through SetRaceType before calling GeneratedSummary.
    /// </summary>
    private GameManager.RaceType _raceType;

    [SerializeField] private Transform _statParent;
    private UnityEngine.Coroutine _currentCoroutine;

    private void OnDisable()
    {
        // Coroutines stop when the GameObject is deactivated and would then never clear this
        // themselves; without this reset, every later GeneratedSummary call would return early.
        _currentCoroutine = null;
    }



    public void GeneratedSummary()
    {
        // A call made while a request is still loading is dropped, so rows from two requests never
        // mix.
        if (_currentCoroutine != null)
            return;

        cleanSummary();
        // The list is emptied before the request so the leaderboard call fills a fresh list.
        _panelInfo.Clear();
        switch (CurrentPanelType)
        {
            case OnlineSummary.PanelType.PanelType_Default:
                _currentCoroutine = StartCoroutine(GenerateDefaultPanel());
                break;
            case OnlineSummary.PanelType.PanelType_TopPanel:
                _currentCoroutine = StartCoroutine(GenerateTopPanel());
                break;
            case OnlineSummary.PanelType.PanelType_Region:
                _currentCoroutine = StartCoroutine(GenerateRegionPanel());
                break;
        }
    }


    void cleanSummary()
    {
        for (int i = 0; i < _statsObject.Count; i++)
        {
            // Destroy takes effect at the end of the frame, but the list is cleared at once so new
            // rows are tracked apart from the ones being removed.
            UnityEngine.Object.Destroy(_statsObject[i]);
        }
        _statsObject.Clear();
    }

    System.Collections.IEnumerator GenerateRegionPanel()
    {
        // Waits for the request coroutine to finish, so _panelInfo is filled before any rows are
        // built; this query is narrowed to the player's country.
        yield return StartCoroutine(GamesparksManager.Instance.GetLeaderBoardPlayerByRegion(_panelInfo, _raceType.ToString(), GameSetupScript.Instance.PlayerCountry));

        for (int i = 0; i < _panelInfo.Count; i++)
        {
            var statsPanel = Instantiate(_individualstatsPanel, Vector3.zero, Quaternion.identity);

            // Passing false for worldPositionStays lets the row take its layout from the parent
            // instead of keeping the world position it got from Instantiate.
            statsPanel.transform.SetParent(_statParent.transform, false);
            IndividualLeaderboardSummaryPanel summary = statsPanel.GetComponent<IndividualLeaderboardSummaryPanel>();

            summary.RankText.text = _panelInfo[i].RankText;
            summary.EloText.text = _panelInfo[i].EloText;
            summary.NameText.text = _panelInfo[i].NameText;
            summary.CountryText.text = _panelInfo[i].CountryText;
            summary.XUID = _panelInfo[i].XUID;
            _statsObject.Add(statsPanel);

            // Only the local player's row is recoloured; every other row keeps the prefab's
            // colours.
            if (summary.XUID == SaveManager.GetPlayerID())
            {
                Color temp = GameSetupScript.Instance.GetSummaryColor();

                summary.RankText.color = temp;
                summary.EloText.color = temp;
                summary.NameText.color = temp;
                summary.CountryText.color = temp;
            }
        }

        // Clearing the busy flag here lets GeneratedSummary run again, and this line is reached
        // only when the loop finishes.
        _currentCoroutine = null;
    }

    System.Collections.IEnumerator GenerateDefaultPanel()
    {
        // Requests the leaderboard without a country filter; rows are then built as in the region
        // panel.
        yield return StartCoroutine(GamesparksManager.Instance.GetLeaderBoard(_panelInfo, _raceType.ToString()));

        for (int i = 0; i < _panelInfo.Count; i++)
        {
            var statsPanel = Instantiate(_individualstatsPanel, Vector3.zero, Quaternion.identity);

            statsPanel.transform.SetParent(_statParent.transform, false);
            IndividualLeaderboardSummaryPanel summary = statsPanel.GetComponent<IndividualLeaderboardSummaryPanel>();

            summary.RankText.text = _panelInfo[i].RankText;
            summary.EloText.text = _panelInfo[i].EloText;
            summary.NameText.text = _panelInfo[i].NameText;
            summary.CountryText.text = _panelInfo[i].CountryText;
            summary.XUID = _panelInfo[i].XUID;

            if (summary.XUID == SaveManager.GetPlayerID())
            {
                Color temp = GameSetupScript.Instance.GetSummaryColor();

                summary.RankText.color = temp;
                summary.EloText.color = temp;
                summary.NameText.color = temp;
                summary.CountryText.color = temp;
            }

            _statsObject.Add(statsPanel);
        }
        _currentCoroutine = null;
    }

    System.Collections.IEnumerator GenerateTopPanel()
    {
        yield return StartCoroutine(GamesparksManager.Instance.GetLeaderBoardTopPlayer(_panelInfo, _raceType.ToString()));

        for (int i = 0; i < _panelInfo.Count; i++)
        {
            var statsPanel = Instantiate(_individualstatsPanel, Vector3.zero, Quaternion.identity);

            statsPanel.transform.SetParent(_statParent.transform, false);
            IndividualLeaderboardSummaryPanel summary = statsPanel.GetComponent<IndividualLeaderboardSummaryPanel>();

            // Rank is the row's 1-based position, not the entry's RankText: the third entry (i =
            // 2) shows "3".
            summary.RankText.text = string.Empty + (i+1);
            summary.EloText.text = _panelInfo[i].EloText;
            summary.NameText.text = _panelInfo[i].NameText;
            summary.CountryText.text = _panelInfo[i].CountryText;
            summary.XUID = _panelInfo[i].XUID;

            if (summary.XUID == SaveManager.GetPlayerID())
            {
                Color temp = GameSetupScript.Instance.GetSummaryColor();

                summary.RankText.color = temp;
                summary.EloText.color = temp;
                summary.NameText.color = temp;
                summary.CountryText.color = temp;
            }

            _statsObject.Add(statsPanel);
        }
        _currentCoroutine = null;
    }

    public void SetRaceType(GameManager.RaceType value){ _raceType = value; }
    public GameManager.RaceType GetRaceType() { return _raceType; }
}
