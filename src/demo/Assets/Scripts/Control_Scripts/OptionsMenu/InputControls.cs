/*
 * Drives the Controls subpanel of the options menu: it writes GameInputManager.GetController text
 * for players 0 to 3 into four labels, switches the keyboard layout between Qwerty and Azerty, and
 * turns vibration on or off. Both choices are read from PlayerPrefs in Awake, saved again on each
 * change and mirrored into GameSetupScript.Instance. A layout change also calls
 * GameInputManager.TriggerInputChangedEvent. The component handles the InputChanged event by
 * refreshing the controller labels.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InputControls : MonoBehaviour {

    [SerializeField]
    private TextMeshProUGUI _plr1CurrentControllerText;
    [SerializeField]
    private TextMeshProUGUI _plr2CurrentControllerText;
    [SerializeField]
    private TextMeshProUGUI _plr3CurrentControllerText;
    [SerializeField]
    private TextMeshProUGUI _plr4CurrentControllerText;
    [SerializeField]
    private TextMeshProUGUI _currentKeyboardLayout;

    [SerializeField]
    private Button _prevButtonKeyboard;
    [SerializeField]
    private Button _nextButtonKeyboard;
    [SerializeField]
    private Toggle _currentVibration;





    private GameInputManager.KeyboardLayouts _currentKeyb;

    private bool _vibration = true;

	void Awake () {

        

        // A stored 0 means Qwerty and any other value Azerty; with no stored key, Qwerty is used
        // and written back so the key exists from then on.
        if(PlayerPrefs.HasKey("KeyboardLayout"))
        {
            _currentKeyb = (PlayerPrefs.GetInt("KeyboardLayout") == 0) ? GameInputManager.KeyboardLayouts.Qwerty : GameInputManager.KeyboardLayouts.Azerty;
        }
        else
        {
            _currentKeyb = GameInputManager.KeyboardLayouts.Qwerty;

            PlayerPrefs.SetInt("KeyboardLayout", (int)_currentKeyb);
        }

        GameSetupScript.Instance.CurrentKeyboardLayout = _currentKeyb;


        // The event is static, so the handler is removed again in OnDestroy to stop it running on
        // a destroyed component.
        GameInputManager.InputChanged += OnInputChanged;


        // A stored 1 turns vibration on and any other value turns it off; without a key it
        // defaults to on, but nothing is saved here.
        if (PlayerPrefs.HasKey("Vibration"))
        {
            _vibration = (PlayerPrefs.GetInt("Vibration") == 1) ? true : false;
        }
        else
        {
            _vibration = true;
        }

        _currentVibration.isOn = _vibration;


        GameSetupScript.Instance.DisableVibration = !_vibration;
    }

    private void OnInputChanged()
    {
        UpdateControllers();
    }

    private void OnDestroy()
    {
        GameInputManager.InputChanged -= OnInputChanged;
    }

    // Use this for initialization
    void Start () {
        UpdateKeybLayout();
    }
	
	void UpdateControllers()
    {
        _plr1CurrentControllerText.text = GameInputManager.GetController(0);
        _plr2CurrentControllerText.text = GameInputManager.GetController(1);
        _plr3CurrentControllerText.text = GameInputManager.GetController(2);
        _plr4CurrentControllerText.text = GameInputManager.GetController(3);

    }

    void UpdateKeybLayout()
    {
        switch(_currentKeyb)
        {
            case GameInputManager.KeyboardLayouts.Qwerty:
                _currentKeyboardLayout.text = "Qwerty";
                break;
            case GameInputManager.KeyboardLayouts.Azerty:
                _currentKeyboardLayout.text = "Azerty";
                break;

        }
        UpdateControllers(); // if keyboardlayout changes possibly update controller
    }

    public void NextKeybLayout()
    {
        // Only steps forward from Qwerty; called while already on Azerty, the layout stays the
        // same and the pref is rewritten unchanged.
        if(_currentKeyb == GameInputManager.KeyboardLayouts.Qwerty)
            _currentKeyb = _currentKeyb + 1;

        if (_currentKeyb == GameInputManager.KeyboardLayouts.Azerty)
            _nextButtonKeyboard.interactable = false;

        _prevButtonKeyboard.interactable = true;


        UpdateKeybLayout();

        PlayerPrefs.SetInt("KeyboardLayout", (int)_currentKeyb);

        GameSetupScript.Instance.CurrentKeyboardLayout = _currentKeyb;

        GameInputManager.TriggerInputChangedEvent();
    }

    public void PrevKeybLayout()
    {
        if (_currentKeyb == GameInputManager.KeyboardLayouts.Azerty)
            _currentKeyb = _currentKeyb - 1;

        if (_currentKeyb == GameInputManager.KeyboardLayouts.Qwerty)
            _prevButtonKeyboard.interactable = false;

        _nextButtonKeyboard.interactable = true;


        UpdateKeybLayout();

        PlayerPrefs.SetInt("KeyboardLayout", (int)_currentKeyb);
        GameSetupScript.Instance.CurrentKeyboardLayout = _currentKeyb;

        GameInputManager.TriggerInputChangedEvent();
    }

    public void SetKeyboardButtons()
    {
        // Only disables the button at the current end; the other button is not re-enabled here,
        // NextKeybLayout and PrevKeybLayout do that.
        if( _currentKeyb == GameInputManager.KeyboardLayouts.Qwerty )
        {
            _prevButtonKeyboard.interactable = false;
        }
        else
        {
            _nextButtonKeyboard.interactable = false;
        }
    }

    public void ToggleVibration()
    {
        _vibration = _currentVibration.isOn;

        GameSetupScript.Instance.DisableVibration = !_vibration;

        // Saved as 1 when on and 0 when off, matching how Awake reads it back.
        PlayerPrefs.SetInt("Vibration", (!_vibration) ? 0 : 1);

    }



}
