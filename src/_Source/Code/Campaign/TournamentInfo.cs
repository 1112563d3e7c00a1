/*
 * Fills the tournament detail panel for one campaign cup. Awake gathers the race stage images
 * under RaceImagesParent, the Localize on each image, the summary panels and the fee label's
 * Localize, so it must run before RefreshTournamentUI. A refresh sets each stage's level image and
 * race-mode term and dims stages. It then shows either the entry fee and prizes for a cup not in
 * progress, or the current leaderboard, and tells the selection screen which of the two is shown.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class TournamentInfo : MonoBehaviour
{
    [SerializeField]
    private Color _inactiveStageColor;
    public GameObject RaceImagesParent;
    [SerializeField]
    private Image[] _raceImages;
    private Localize[] _raceLocalize;
    [SerializeField]
    private TournamentSelection _tournamentSelection;

    [Header("new cup info")]
    public GameObject NewCupParent;
    [SerializeField]
    private TextMeshProUGUI _currentFeeValue;
    private Localize _currentFeeLocalize;
    [SerializeField]
    private TextMeshProUGUI _currentFirstPrizeValues;
    [SerializeField]
    private TextMeshProUGUI _currentSecondPrizeValues;
    [SerializeField]
    private TextMeshProUGUI _currentThirdPrizeValues;

    [Header("current cup info")]
    public GameObject CurrentCupParent;
    [SerializeField]
    private IndividualCupSumaryPanel[] _individualCupSumaryPanels;

    private void Awake()
    {
        // Image order decides which level each image shows; the cup must have at least as many
        // levels as there are images.
        _raceImages = RaceImagesParent.GetComponentsInChildren<Image>();
        _raceLocalize = new Localize[_raceImages.Length];
        for (int i = 0; i < _raceLocalize.Length; i++)
        {
            _raceLocalize[i] = _raceImages[i].GetComponentInChildren<Localize>();
        }
        _individualCupSumaryPanels = GetComponentsInChildren<IndividualCupSumaryPanel>();
        _currentFeeLocalize = _currentFeeValue.GetComponent<Localize>();
    }

    public void RefreshTournamentUI(int currentTournament)
    {
        CampaignCup SelectedCup = CampaignData.Instance.CampaignCups[currentTournament];


        for (int i = 0; i < _raceImages.Length; i++)
        {
            _raceImages[i].sprite = LevelDatabase.Instance.LevelDataList[SelectedCup.CampaignLevelList[i].LevelDataIndex].LevelImage;
            _raceLocalize[i].SetTerm(SelectedCup.CampaignLevelList[i].RaceMode.ToString());
            // Stages are all white unless the shown cup is the one in progress; then only its
            // currentLevel stays white. For example, with currentLevel 1 the images at 0 and 2 get
            // _inactiveStageColor.
            if (CampaignManager.Instance.GetCurrentCup() == null ||
                CampaignManager.Instance.GetCurrentCup().CupNr != currentTournament ||
                CampaignManager.Instance.GetCurrentCup().CupName == string.Empty)
            {
                _raceImages[i].color = Color.white;
            }
            else if (SelectedCup.currentLevel == i)
            {
                _raceImages[i].color = Color.white;
            }
            else
            {
                _raceImages[i].color = _inactiveStageColor;
            }

        }

        // Unlike the check above, this tests the name for null rather than empty. So a cup in
        // progress with an empty name, or a cup in progress with a different number, shows the
        // leaderboard even though the stages stay white.
        if (CampaignManager.Instance.GetCurrentCup() == null ||
                CampaignManager.Instance.GetCurrentCup().CupName == null)
        {
            CurrentCupParent.SetActive(false);
            // Fee and prize texts are only filled when NewCupParent is already active; this method
            // never activates it.
            if (NewCupParent.activeSelf)
            {
                // A fee of 0 uses the "Free" localization term instead of a number.
                if (SelectedCup.CupEntryFee == 0)
                {
                    _currentFeeLocalize.SetTerm("Free");
                }
                else
                {
                    _currentFeeValue.text = string.Format("{0} <sprite=8>", SelectedCup.CupEntryFee.ToString());
                }
                // Prize needs at least three entries, one per podium place.
                _currentFirstPrizeValues.text = string.Format("1 : {0} <sprite=8>", GameManager.AddDotsToCredits(SelectedCup.Prize[0].ToString()));
                _currentSecondPrizeValues.text = string.Format("2 : {0} <sprite=8>", GameManager.AddDotsToCredits(SelectedCup.Prize[1].ToString()));
                _currentThirdPrizeValues.text = string.Format("3 : {0} <sprite=8>", GameManager.AddDotsToCredits(SelectedCup.Prize[2].ToString()));
            }

        }
        else
        {
            CampaignManager.Instance.SortPlayerScores();
            NewCupParent.SetActive(false);
            CurrentCupParent.SetActive(true);
            string username = SaveManager.GetDisplayName();
            for (int i = 0; i < CampaignManager.Instance.ContestantLeaderboardInfo.Count; i++)
            {
                CampaignContestant SortedContestant = CampaignManager.Instance.ContestantLeaderboardInfo[i];
                if (SortedContestant.Name == username)
                {
                    // Position is 1-based, so the contestant in Position 1 fills panel 0; the row
                    // whose name equals the local display name gets the summary highlight color.
                    _individualCupSumaryPanels[SortedContestant.Position - 1].PointText.color = GameSetupScript.Instance.GetSummaryColor();
                    _individualCupSumaryPanels[SortedContestant.Position - 1].PositionText.color = GameSetupScript.Instance.GetSummaryColor();
                    _individualCupSumaryPanels[SortedContestant.Position - 1].NameText.color = GameSetupScript.Instance.GetSummaryColor();
                }

                _individualCupSumaryPanels[SortedContestant.Position - 1].PointText.text = string.Empty + SortedContestant.Score;
                _individualCupSumaryPanels[SortedContestant.Position - 1].PositionText.text = string.Empty + SortedContestant.Position;
                _individualCupSumaryPanels[SortedContestant.Position - 1].NameText.text = string.Empty + string.Empty + SortedContestant.Name;
            }
        }

        // Passes true when no cup is in progress, matching the branch that showed the fee and
        // prizes.
        _tournamentSelection.SetDisplayTournamentClick(CampaignManager.Instance.GetCurrentCup() == null ||
                                                       CampaignManager.Instance.GetCurrentCup().CupName == null);
    }
}
