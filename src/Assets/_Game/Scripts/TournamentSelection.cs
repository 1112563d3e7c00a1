/*
 * Drives a tournament (cup) selection screen: the player steps through the campaign's cups,
 * unlocks a locked cup after winning the one before it and paying its entry fee, starts a cup (at
 * once if free, otherwise through a fee confirmation or no-credits panel), and continues or leaves
 * the cup in progress. All browsing state is the index _currentTournament into the cup list loaded
 * in Start. Each click handler reads the cup at that index and pushes it to the image, localized
 * name, lock visuals and TournamentInfo panel. Fees are deducted through GamesparksManager when
 * online and through SaveManager otherwise.
 */
using GameSparks.Api.Messages;
using I2.Loc;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class TournamentSelection : MonoBehaviour
{
    /// <summary>
    /// Colors for the cup image's Selectable. The locked state sets only the normal color; the
    /// unlocked state sets normal, highlighted and pressed (see SetLocked).
    /// </summary>
    [SerializeField]
    private Color _lockedTournamentColor;
    [SerializeField]
    private Color _nonLockedTournamentColor;
    [SerializeField]
    private Color _nonLockedHighlightColor;
    [SerializeField]
    private Color _nonLockedPressedColor;
    /// <summary>
    /// Singleton set in Awake; the first instance to wake wins.
    /// </summary>
    public static TournamentSelection Instance;

    [SerializeField]
    private Image _tournamentImage;

    [SerializeField]
    private TextMeshProUGUI _tournamentText;
    /// <summary>
    /// Fetched from the _tournamentText object in Start, so it is null before then; SetLevel checks
    /// for that.
    /// </summary>
    private Localize _tournamentLocalize;

    [SerializeField]
    private GameObject _tournamentLockImage;

    [SerializeField]
    private GameObject _tournamentNextButton;

    [SerializeField]
    private GameObject _tournamentPrevButton;

    [SerializeField]
    private Button _tournamentStartButton;

    [SerializeField]
    private Button _tournamentContinueButton;

    [SerializeField]
    private Button _tournamentLeaveButton;

    [SerializeField]
    private Button _tournamentBackButton;

    [SerializeField]
    private TournamentInfo _tournamentInfo;

    [SerializeField]
    private GameObject _feeConfirmationPanel;

    [SerializeField]
    private GameObject _noCreditsPanel;

    [SerializeField]
    private Localize _feeConfirmationLocalize;
    /// <summary>
    /// Label on the same object as _feeConfirmationLocalize, fetched in Start; its text is
    /// formatted with the cup's fee.
    /// </summary>
    private TextMeshProUGUI _feeConfirmationText;

    /// <summary>
    /// Index of the browsed cup in _TournamentDataList. It is serialized, so the inspector value is
    /// the starting index unless Start replaces it with the in-progress cup's CupNr.
    /// </summary>
    [SerializeField]
    private int _currentTournament = 0;
    private int _currentTournamentLevel = 0;
    private int _prevSelectedTournament = 0;

    /// <summary>
    /// Replaced in Start by the campaign's cup list; every handler indexes it with
    /// _currentTournament.
    /// </summary>
    private List<CampaignCup> _TournamentDataList = new List<CampaignCup>();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Destroy(this) removes only this duplicate component; its GameObject stays.
            Destroy(this);
        }
    }

    private void Start()
    {
        _feeConfirmationText = _feeConfirmationLocalize.GetComponent<TextMeshProUGUI>();
        _tournamentLocalize = _tournamentText.GetComponent<Localize>();
        // Must be set before any handler runs, since each of them indexes this list.
        _TournamentDataList = CampaignData.Instance.CampaignCups;

        // A cup already in progress overrides the browsed index, so the screen opens on that cup.
        if (CampaignManager.Instance != null && CampaignManager.Instance.GetCurrentCup() != null)
        {
            _currentTournament = CampaignManager.Instance.GetCurrentCup().CupNr;
        }

        // With an empty list, indexing would throw, so the initial refresh is skipped.
        if (_TournamentDataList.Count > 0)
        {
            SetLocked(_TournamentDataList[_currentTournament].IsLocked);
            SetLevel(_currentTournament);
            _tournamentInfo.RefreshTournamentUI(_currentTournament);
        }
    }

    /// <summary>
    /// Method that select the next tournament
    /// </summary>
    public void NextTournamentClick()
    {
        _prevSelectedTournament = _currentTournament;
        _currentTournament += 1;
        // Clamps at the last index. For example, with 3 cups at index 2, the increment gives 3,
        // which is reset to 2, so the view stays on the last cup.
        if (_currentTournament > _TournamentDataList.Count - 1)
        {
            _currentTournament = _TournamentDataList.Count - 1;
        }

        SetLocked(_TournamentDataList[_currentTournament].IsLocked);
        SetLevel(_currentTournament);
        _tournamentInfo.RefreshTournamentUI(_currentTournament);

        _tournamentImage.sprite = _TournamentDataList[_currentTournament].CupImage;
    }

    /// <summary>
    /// Method that select the previous tournament
    /// </summary>
    public void PreviousTournamentClick()
    {
        _currentTournament -= 1;
        _prevSelectedTournament = _currentTournament;
        // Clamps at 0: from index 0 the decrement gives -1, which is reset to 0.
        if (_currentTournament < 0)
        {
            _currentTournament = 0;
        }
        SetLocked(_TournamentDataList[_currentTournament].IsLocked);
        SetLevel(_currentTournament);
        _tournamentInfo.RefreshTournamentUI(_currentTournament);

        _tournamentImage.sprite = _TournamentDataList[_currentTournament].CupImage;
    }

    public void UnlockTournament()
    {
        // Unlocking needs a locked cup whose predecessor is unlocked and won, and whose fee the
        // saved credits cover; otherwise nothing changes.
        if (_TournamentDataList[_currentTournament].IsLocked)
        {
            // Preceding cup index, floored at 0. Index 3 gives 2, and index 1 gives 0. Index 0
            // also gives 0, which is the cup itself; it is locked, so the next check fails.
            int previousCupNr = _currentTournament - 1 > 0 ? _currentTournament - 1 : 0;

            if (!_TournamentDataList[previousCupNr].IsLocked)
            {
                // The affordability check reads SaveManager credits whether the player is online
                // or offline.
                if (_TournamentDataList[previousCupNr].HasWon && _TournamentDataList[_currentTournament].CupEntryFee <= SaveManager.GetCredits())
                {
                    _TournamentDataList[_currentTournament].IsLocked = false;
                    // Online, the fee is deducted by adding a negative amount through
                    // GamesparksManager. Offline, the saved credits are reduced and the player
                    // details display is updated from the saved value.
                    if (GamesparksManager.Instance.IsOnline)
                    {
                        GamesparksManager.Instance.AddCurrency(-_TournamentDataList[_currentTournament].CupEntryFee);
                    }
                    else
                    {
                        SaveManager.SaveCredits(SaveManager.GetCredits() - _TournamentDataList[_currentTournament].CupEntryFee);
                        PlayerDetailsCanvas.Instance.Credits = SaveManager.GetCredits();
                    }
                    // Persists the unlocked state, then redraws the cup as unlocked.
                    CampaignManager.Instance.SaveCampaign();
                    SetLocked(false);
                }
            }
        }
    }

    /// <summary>
    /// Method that start a new cup
    /// </summary>
    public void StartTournamentClick()
    {
        _currentTournamentLevel = 0;
        CampaignCup cup = _TournamentDataList[_currentTournament];
        
        if (!cup.IsLocked)
        {
            // Free cups (fee zero or below) start at once, without the confirmation panel.
            if (cup.CupEntryFee <= 0)
            {
                CampaignManager.Instance.StartNewCup(_currentTournament);
                CampaignManager.Instance.SaveCampaign();
            }
            else if(cup.CupEntryFee <= SaveManager.GetCredits())
            {
                // SetTerm puts the translated term into the label first, and string.Format then
                // replaces its {0} with the fee. The translation must therefore contain a {0}
                // placeholder.
                _feeConfirmationLocalize.SetTerm("Pay {0} entrance fee");
                _feeConfirmationText.text = string.Format(_feeConfirmationText.text, cup.CupEntryFee);

                _feeConfirmationPanel.SetActive(true);
                // Gives keyboard or controller focus to the panel's first Button.
                _feeConfirmationPanel.GetComponentInChildren<Button>().Select();
            }
            else
            {                
                // Reached when the cup is unlocked but its fee is more than the saved credits.
                _noCreditsPanel.SetActive(true);
                _noCreditsPanel.GetComponentInChildren<Button>().Select();
            }
        }
    }

    public void StartTournament()
    {
        CampaignCup cup = _TournamentDataList[_currentTournament];

        // The second branch repeats the credit check. If the fee exceeds the saved credits,
        // neither branch runs; if it is affordable, the second branch runs only when offline.
        if (GamesparksManager.Instance.IsOnline && cup.CupEntryFee <= SaveManager.GetCredits())
        {
            GamesparksManager.Instance.AddCurrency(-_TournamentDataList[_currentTournament].CupEntryFee);
            CampaignManager.Instance.StartNewCup(_currentTournament);
            CampaignManager.Instance.SaveCampaign();
        }
        else if (cup.CupEntryFee <= SaveManager.GetCredits())
        {
            SaveManager.SaveCredits(SaveManager.GetCredits() - _TournamentDataList[_currentTournament].CupEntryFee);
            PlayerDetailsCanvas.Instance.Credits = SaveManager.GetCredits();
            CampaignManager.Instance.StartNewCup(_currentTournament);
            CampaignManager.Instance.SaveCampaign();
        }
    }

    /// <summary>
    /// Method that loads the current level in the current cup
    /// </summary>
    public void ContinueTournamentClick()
    {
        // Continues the cup that CampaignManager has in progress, not the browsed cup at
        // _currentTournament.
        int currentCupNr = CampaignManager.Instance.GetCurrentCup().CupNr;
        CampaignCup currentTournament = _TournamentDataList[currentCupNr];

        if (!currentTournament.IsLocked)
        {
            CampaignManager.Instance.ContinueCup(currentCupNr);
        }
    }

    public void LeaveTournamentClick()
    {
        // Switches back to browse mode and resets the saved campaign, then refreshes the info
        // panel and restores the browsed cup's name.
        SetDisplayTournamentClick(true);
        _tournamentInfo.NewCupParent.gameObject.SetActive(true);
        CampaignManager.Instance.ResetCampaign();
        CampaignManager.Instance.SaveCampaign();

        _tournamentInfo.RefreshTournamentUI(_currentTournament);
        _tournamentLocalize.SetTerm(_TournamentDataList[_currentTournament].CupName);
    }

    /// <summary>
    /// true shows browse mode (previous, next, start, cup image and name); false shows in-progress
    /// mode (continue and leave). Both visibility and interactable are set, so hidden buttons can't
    /// be reached.
    /// </summary>
    public void SetDisplayTournamentClick(bool hideLeaderboard)
    {
        // Read before the changes below. Focus moves to Start only when Start was hidden
        // beforehand, so calling this again while already browsing keeps the current selection.
        bool isStartActive = _tournamentStartButton.gameObject.activeSelf;

        _tournamentNextButton.SetActive(hideLeaderboard);
        _tournamentNextButton.GetComponent<Button>().interactable = hideLeaderboard;
        _tournamentPrevButton.SetActive(hideLeaderboard);
        _tournamentPrevButton.GetComponent<Button>().interactable = hideLeaderboard;

        _tournamentStartButton.gameObject.SetActive(hideLeaderboard);
        _tournamentStartButton.interactable = hideLeaderboard;

        _tournamentLeaveButton.gameObject.SetActive(!hideLeaderboard);
        _tournamentLeaveButton.interactable = !hideLeaderboard;
        _tournamentContinueButton.gameObject.SetActive(!hideLeaderboard);
        _tournamentContinueButton.interactable = !hideLeaderboard;
        _tournamentImage.gameObject.SetActive(hideLeaderboard);
        _tournamentImage.GetComponent<Button>().interactable = hideLeaderboard;
        _tournamentText.gameObject.SetActive(hideLeaderboard);

        if (!hideLeaderboard)
        {
            _tournamentContinueButton.Select();
        }
        else if(!isStartActive)
        {
            _tournamentStartButton.Select();
        }

        // Runs last because it may disable previous or next again after they were made
        // interactable above.
        SetNavigation(hideLeaderboard);
    }

    private void SetNavigation(bool hideLeaderboard)
    {
        // Navigation is a struct, so these are copies; the assignments at the end write the
        // changes back.
        Navigation cupImageNav = _tournamentImage.GetComponent<Button>().navigation;
        Navigation backButtonNav = _tournamentBackButton.navigation;

        if(hideLeaderboard)
        {
            cupImageNav.selectOnDown = _tournamentStartButton;
            backButtonNav.selectOnRight = _tournamentStartButton;

            // At the first cup, previous is disabled; at the last cup, next is disabled. This
            // keeps the buttons from offering steps past either end.
            if(_currentTournament == 0)
            {
                _tournamentPrevButton.GetComponent<Button>().interactable = false;
            }
            else if(_currentTournament == _TournamentDataList.Count - 1)
            {
                _tournamentNextButton.GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            cupImageNav.selectOnDown = _tournamentContinueButton;
            backButtonNav.selectOnRight = _tournamentLeaveButton;
        }

        _tournamentImage.GetComponent<Button>().navigation = cupImageNav;
        _tournamentBackButton.navigation = backButtonNav;
    }

    /// <summary>
    /// Method that set the tournament image and tournament text
    /// </summary>
    /// <param name="level"></param>
    private void SetLevel(int level)
    {
        // The null checks let this run before the image or the localize component has been
        // assigned.
        if (_tournamentImage != null)
        {
            _tournamentImage.sprite = _TournamentDataList[level].CupImage;
        }

        if (_tournamentLocalize != null)
        {
            _tournamentLocalize.SetTerm(_TournamentDataList[level].CupName);
        }
    }

    /// <summary>
    /// Method that change the lock image and the color if tournament is locked
    /// </summary>
    /// <param name="isLocked"></param>
    private void SetLocked(bool isLocked)
    {
        if (isLocked)
        {
            // ColorBlock is a struct, so it is read, changed and assigned back, or the change is
            // lost. The locked state changes only normalColor, so highlighted and pressed keep
            // their earlier values.
            var colorBlock = _tournamentImage.GetComponent<Selectable>().colors;
            colorBlock.normalColor = _lockedTournamentColor;
            _tournamentImage.GetComponent<Selectable>().colors = colorBlock;
            _tournamentLockImage.SetActive(true);
            // Hides the new-cup controls for a locked cup; the unlocked branch shows them again.
            _tournamentInfo.NewCupParent.SetActive(false);
        }
        else
        {
            var colorBlock = _tournamentImage.GetComponent<Selectable>().colors;
            colorBlock.normalColor = _nonLockedTournamentColor;
            colorBlock.highlightedColor = _nonLockedHighlightColor;
            colorBlock.pressedColor = _nonLockedPressedColor;
            _tournamentImage.GetComponent<Selectable>().colors = colorBlock;
            _tournamentLockImage.SetActive(false);
            _tournamentInfo.NewCupParent.SetActive(true);
        }
    }

    public void SetImage()
    {
        // With no cup in progress, or one with no name, this shows the browsed cup's image.
        // Otherwise it shows the in-progress cup's current level image, found through that level's
        // LevelDataIndex in LevelDatabase.
        if (CampaignManager.Instance.GetCurrentCup() == null || CampaignManager.Instance.GetCurrentCup().CupName == null)
        {
            _tournamentImage.sprite = _TournamentDataList[_currentTournament].CupImage;
        }
        else
        {
            int currentLevel = CampaignManager.Instance.GetCurrentCup().currentLevel;
            _tournamentImage.sprite = LevelDatabase.Instance.LevelDataList[CampaignManager.Instance.GetCurrentCup().CampaignLevelList[currentLevel].LevelDataIndex].LevelImage;
        }
    }

    public int GetCurrentTournament()
    {
        return _currentTournament;
    }

    /// <summary>
    /// Only stores the index. It does not clamp it or refresh the image, name, lock state or info
    /// panel.
    /// </summary>
    public void SetCurrentTournament(int value)
    {
        _currentTournament = value;
    }

    public void ActivateTabImage(bool active)
    {
        _tournamentImage.GetComponent<SelectableValueUpdater>().AllowTabMovement = active;
    }

    public Button GetLeaveButton()
    {
        return _tournamentLeaveButton;
    }
}
