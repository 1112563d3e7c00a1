/*
 * Keeps the main menu's player summary panel in step with saved and online account data. Property
 * setters are the update path: each stores its value and pushes it to a UI element. RefreshUI and
 * RefreshCredits are coroutines that pull values from SaveManager and GamesparksManager and assign
 * them through those setters. Update opens the account details panel when player 0 presses the
 * edit button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;
using TMPro;
using Prototype.NetworkLobby;

public class PlayerDetailsCanvas : MonoBehaviour {

    public static PlayerDetailsCanvas Instance;

    [Header("Buttons")]
    [SerializeField]
    private Button _onlineButton;

    [Header("Account Panel")]
    [SerializeField]
    private GameObject _accountPanel;

    [Header("Main Canvas")]
    [SerializeField]
    private GameObject _mainCanvas;

    [Header("Game Setup Sub Panel")]
    [SerializeField]
    private GameObject _gameSetupSubPanel;

    [Header("Player Panel Objects")]
    [SerializeField]
    private Text _displayNameText;
    [SerializeField]
    private TextMeshProUGUI _creditsText;
    [SerializeField]
    private TextMeshProUGUI _levelText;
    [SerializeField]
    private GameObject _connectedImage;
    [SerializeField]
    private Localize _elo;
    /// <summary>
    /// Looked up on the _elo object in Awake rather than assigned in the inspector.
    /// </summary>
    private TextMeshProUGUI _eloText;
    [SerializeField]
    private Image _xboxImage;

    [Header("Settings")]
    [SerializeField]
    int _expLevelValue = 1000;
    [SerializeField]
    int _maxLevel = 20;


    private string _displayName;
    private string _userName;
    private string _country;

    private int _credits;
    private int _eloScore;

    private bool _isOnline;
    private AccountMenu _accountMenu;
    private MainMenuScreenBehaviour _mainMenuScreenBehaviour;
    private ConnectionImageSwitcher _imageSwitcher;

    private int debugCounter;

    /// <summary>
    /// Also saves the name under LocalDisplayName. The setup panel is skipped when unassigned, but
    /// once assigned it must carry a GameConfigurationOptions component.
    /// </summary>
    public string DisplayName
    {
        get { return _displayName; }
        set
        {
            _displayName = value;
            _displayNameText.text = _displayName;

            PlayerPrefs.SetString("LocalDisplayName", _displayName);

            if (_gameSetupSubPanel != null)
            {
                var gameConfigurationOptions = _gameSetupSubPanel.GetComponent<GameConfigurationOptions>();
                gameConfigurationOptions.SetplayerInputField(_displayName);
            }

            if (_accountMenu != null)
                _accountMenu.SetDisplayNameText(value);


        }
    }

    /// <summary>
    /// Shown through GameManager.AddDotsToCredits, applied to the number's decimal string.
    /// </summary>
    public int Credits
    {
        get { return _credits; }
        set
        {
            _credits = value;
            _creditsText.text = GameManager.AddDotsToCredits(_credits.ToString());         
        }
    }

    /// <summary>
    /// Resets the label to the Elo term, then puts the score in front of it, so the text reads as
    /// the score, a space, then the label.
    /// </summary>
    public int EloScore
    {
        get { return _eloScore; }
        set
        {
            _eloScore = value;
            _elo.SetTerm("Elo");
            _eloText.text = value + " " + _eloText.text;

        }
    }

    /// <summary>
    /// Also switches the connection image and sets whether the online button can be pressed.
    /// </summary>
    public bool IsOnline
    {
        get { return _isOnline; }
        set
        {
            _isOnline = value;
            _imageSwitcher.SetConnected(value);
            SetOnlineButtonInMenu(value);
        }
    }

    public string UserName
    {
        get { return _userName; }
        set { _userName = value; }
    }

    public string Country
    {
        get { return _country; }
        set { _country = value; }
    }

    /// <summary>
    /// Only the first instance becomes Instance and caches its component lookups; any later copy
    /// destroys its whole game object and caches nothing.
    /// </summary>
    private void Awake()
    {

        if (Instance == null)
        {

            Instance = this;
            _accountMenu = _accountPanel.GetComponent<AccountMenu>();
            _mainMenuScreenBehaviour = _mainCanvas.GetComponent<MainMenuScreenBehaviour>();
            _imageSwitcher = _connectedImage.GetComponent<ConnectionImageSwitcher>();
            _eloText = _elo.GetComponent<TextMeshProUGUI>();
        }
        else
        {
            Destroy(gameObject);
        }

    }

    void Start()
    {
        if (_xboxImage != null)
            _xboxImage.gameObject.SetActive(false);
    }

    void Update()
    {
        // Editing opens only while GameSetupScript allows it; SetDisableEditButton toggles that
        // flag.
        if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("UIEdit") && !GameSetupScript.Instance.DisableEditButton)
        {
            _mainMenuScreenBehaviour.HideInterface();
            _accountMenu.ShowAccountdetailsPanel();
        }
    }

    /// <summary>
    /// Sets the name and online state first, then waits for RefreshCredits to finish.
    /// </summary>
    public IEnumerator RefreshUI()
    {
        DisplayName = SaveManager.GetDisplayName();
        IsOnline = GamesparksManager.Instance.IsOnline;

        Debug.Log("GamesparksManager.Instance.IsOnline : " + GamesparksManager.Instance.IsOnline);
        yield return StartCoroutine(RefreshCredits());

    }

    /// <summary>
    /// When online, waits for the currency request to complete before reading credits and Elo from
    /// SaveManager. It then asks the lobby menu to refresh its Elo display. Offline, it reads the
    /// saved values at once.
    /// </summary>
    public IEnumerator RefreshCredits()
    {
        if (GamesparksManager.Instance.IsOnline)
        {
            yield return StartCoroutine(GamesparksManager.Instance.GetCurrency());
        }

        Credits = SaveManager.GetCredits();
        EloScore = SaveManager.GetEloScore();
        LobbyMainMenu.Instance.RefreshElo();

    }

    public void SetDisableEditButton(bool disable)
    {
        GameSetupScript.Instance.DisableEditButton = disable;

    }

    /// <summary>
    /// Logs an error instead of throwing when no image is assigned.
    /// </summary>
    public void SetPlayerImage(Sprite sprite)
    {
        if (_xboxImage != null)
            _xboxImage.sprite = sprite;
        else
            Debug.LogError("PlayerDetails|SetPlayerImage no image Set");
    }

    private void SetOnlineButtonInMenu(bool value)
    {
        _onlineButton.interactable = value;
    }
}
