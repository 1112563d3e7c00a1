/*
 * Runs the tab bar of the options menu: five buttons, each tied to a subpanel. A click through
 * ClickOptionsButton recolours the new and the previous button and shows only the new button's
 * panel. It also points the Back button's upward navigation into that panel and records the button
 * in TabMoveShoulders.ActiveSelectable. Start opens the Controls tab and destroys the
 * ps4Controller object. _activeButton holds the current tab, and a repeated click on it returns
 * early.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class OptionsMenuSubpanelSelection : MonoBehaviour {
    /// <summary>
    /// Normal and highlight colours for an unselected tab, followed by the pair used for the
    /// selected tab.
    /// </summary>
    [SerializeField]
    private Color _buttonColor;
    [SerializeField]
    private Color _buttonHighlightColor;
    [SerializeField]
    private Color _selectedButtonColor;
    [SerializeField]
    private Color _selectedButtonHighlightColor;

    [Header("Buttons")]
    [SerializeField]
    private Button _audioButton;
    [SerializeField]
    private Button _videoButton;
    [SerializeField]
    private Button _controllsButton;
    [SerializeField]
    private Button _cameraButton;
    [SerializeField]
    private Button _gamePlayButton;

    [SerializeField]
    private Button _backButton;


    [Header("Selectables")]
    [SerializeField]
    private Selectable _audioSelectable;
    [SerializeField]
    private Selectable _videoSelectable;
    [SerializeField]
    private Selectable _controllsSelectable;
    [SerializeField]
    private Selectable _cameraSelectable;
    [SerializeField]
    private Selectable _gamePlaySelectable;
    /// <summary>
    /// Used for the GamePlay tab's Back navigation: if it is a Toggle and on, Back moves up to
    /// _gamePlaySelectable; if off, Back moves up to this toggle itself.
    /// </summary>
    [SerializeField]
    private Selectable _gamePlaySelectableOnDisabled;



    [Header("SubPannels")]
    [SerializeField]
    private GameObject _audioSubPanel;
    [SerializeField]
    private GameObject _videoSubPanel;
    [SerializeField]
    private GameObject _controllsSubPanel;
    [SerializeField]
    private GameObject _cameraSubPanel;
    [SerializeField]
    private GameObject _gamePlaySubPanel;

    [Header("Console")]
    [SerializeField]
    private GameObject ps4Controller;
    [SerializeField]
    private GameObject xboxController;


    /// <summary>
    /// Currently selected tab button; it is set in Start before any click and compared against to
    /// skip repeated clicks.
    /// </summary>
    private Button _activeButton;
  

    // Use this for initialization
    void Start () {
        // Passing null as the previous button skips the colour reset, since no tab is selected
        // yet.
        SelectButton(_controllsButton, null);

        _activeButton = _controllsButton;

        SetActivePanel(_controllsSubPanel);

        
        SetBackNav(OptionButtons.Controlls);

        setupForConsole();


    }

    private void setupForConsole()
    {
        Destroy(ps4Controller);
    }

    private void SelectButton(Button selected, Button unSelected)
    {
        // ColorBlock is a struct, so the changed copy must be assigned back to the button.
        ColorBlock colAux = selected.colors;
        colAux.normalColor = _selectedButtonColor;
        colAux.highlightedColor = _selectedButtonHighlightColor;
        selected.colors = colAux;

        if(unSelected != null)
        {
            colAux = unSelected.colors;
            colAux.normalColor = _buttonColor;
            colAux.highlightedColor = _buttonHighlightColor;
            unSelected.colors = colAux;
        }
        
        
    }

    private void SetActivePanel(GameObject panel)
    {
        // All five panels are hidden first, so only the passed panel is visible afterwards, even
        // when it was already active.
        _audioSubPanel.SetActive(false);
        _videoSubPanel.SetActive(false);
        _controllsSubPanel.SetActive(false);
        _cameraSubPanel.SetActive(false);
        _gamePlaySubPanel.SetActive(false);

        panel.SetActive(true);
    }

    public void ClickOptionsButton(int button)
    {
        // The integer follows the enum order: 0 Controlls, 1 Video, 2 Audio, 3 Camera, 4 GamePlay.
        // An out-of-range value matches no case and only re-sets ActiveSelectable to the current
        // tab.
        OptionButtons b = (OptionButtons)button;


        switch (b)
        {
            case OptionButtons.Controlls:
                // Runs before the early return, so even clicking the already active Controls tab
                // refreshes the keyboard layout buttons.
                _controllsSubPanel.GetComponent<InputControls>().SetKeyboardButtons();
                // An early return also skips the ActiveSelectable update at the end of the method.
                if (_activeButton == _controllsButton)
                    return;

                SelectButton(_controllsButton, _activeButton);

                _activeButton = _controllsButton;
                SetActivePanel(_controllsSubPanel);

                SetBackNav(OptionButtons.Controlls);
               
                break;
            case OptionButtons.Video:
                if (_activeButton == _videoButton)
                    return;

                SelectButton(_videoButton, _activeButton);

                _activeButton = _videoButton;
                SetActivePanel(_videoSubPanel);

                SetBackNav(OptionButtons.Video);
                break;
            case OptionButtons.Audio:
                if (_activeButton == _audioButton)
                    return;

                SelectButton(_audioButton, _activeButton);

                _activeButton = _audioButton;
                SetActivePanel(_audioSubPanel);

                SetBackNav(OptionButtons.Audio);
                break;
            case OptionButtons.Camera:
                if (_activeButton == _cameraButton)
                    return;

                SelectButton(_cameraButton, _activeButton);

                _activeButton = _cameraButton;
                SetActivePanel(_cameraSubPanel);

                SetBackNav(OptionButtons.Camera);
                break;

            case OptionButtons.GamePlay:
                if (_activeButton == _gamePlayButton)
                    return;

                SelectButton(_gamePlayButton, _activeButton);

                _activeButton = _gamePlayButton;
                SetActivePanel(_gamePlaySubPanel);

                SetBackNav(OptionButtons.GamePlay);
                break;
        }

        TabMoveShoulders.ActiveSelectable = _activeButton.gameObject;
    }
    private void SetBackNav(OptionButtons button)
    {
        // Navigation is a struct, so it is edited as a copy and assigned back after the switch.
        Navigation nav = _backButton.navigation;
        switch (button)
        {
            case OptionButtons.Controlls:
                nav.selectOnUp = _controllsSelectable;
                break;
            case OptionButtons.Video:
                nav.selectOnUp = _videoSelectable;
                break;
            case OptionButtons.Audio:
                nav.selectOnUp = _audioSelectable;
                break;
            case OptionButtons.Camera:
                nav.selectOnUp = _cameraSelectable;
                break;
            case OptionButtons.GamePlay:

                Toggle gamePlaybutton = _gamePlaySelectableOnDisabled as Toggle;
                // If the object is not a Toggle, selectOnUp keeps whatever it held before.
                if (gamePlaybutton != null) {

                    if (gamePlaybutton.isOn)
                    {
                        nav.selectOnUp = _gamePlaySelectable;
                    }
                    else
                    {
                        nav.selectOnUp = _gamePlaySelectableOnDisabled;
                    }
                }
                break;

        }

        _backButton.navigation = nav;
    }

    public Button getActiveButton()
    {
        return _activeButton;
    }


    /// <summary>
    /// The order sets the integers ClickOptionsButton accepts, so reordering changes which tab each
    /// caller's number opens.
    /// </summary>
    public enum OptionButtons
    {
        Controlls,
        Video,
        Audio,
        Camera,
        GamePlay

    }
}
