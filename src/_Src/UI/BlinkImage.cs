/*
 * Shows a button prompt sprite matching player one's input device and keyboard layout. It then
 * swaps between a base sprite and an alternate sprite every _blinkTime seconds of unscaled time.
 * Start picks the device once into inputType and Update only reads it, so a device change after
 * Start keeps the old sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkImage : MonoBehaviour
{
    [SerializeField] private float _blinkTime;
    private float _timer;

    [SerializeField] private Sprite _baseImageKeyboardAzerty;
    [SerializeField] private Sprite _baseImageKeyboardQwerty;
    [SerializeField] private Sprite _baseImageXbox;
    [SerializeField] private Sprite _baseImagePS;
    [SerializeField] private Sprite _alternateSpriteKeyboardAzerty;
    [SerializeField] private Sprite _alternateSpriteKeyboardQwerty;
    [SerializeField] private Sprite _alternateSpriteXbox;
    [SerializeField] private Sprite _alternateSpritePS;

    private Image _imageComponent;

    /// <summary>
    /// Starts true, so the first flip sets the base sprite again. The base therefore stays on
    /// screen for two intervals before the first alternate appears.
    /// </summary>
    private bool _isAlternate = true;

    /// <summary>
    /// Key chosen in SetControllerImage and read by every switch; "XBOX" is the fallback set.
    /// </summary>
    private string inputType = "XBOX";

    private void Start()
    {
        _imageComponent = GetComponent<Image>();
        SetControllerImage();
        _timer = _blinkTime;
    }

    private void SetControllerImage()
    {
        // A controller name of "-" or "Keyboard" means keyboard input. The layout then picks
        // Azerty or Qwerty, and any other layout leaves inputType at its current value, "XBOX" on
        // the first call.
        if (GameInputManager.GetController(0).Equals("-") || GameInputManager.GetController(0).Equals("Keyboard"))
        {
            switch (GameSetupScript.Instance.CurrentKeyboardLayout)
            {
                case GameInputManager.KeyboardLayouts.Azerty:
                    inputType = "Azerty";
                    break;
                case GameInputManager.KeyboardLayouts.Qwerty:
                    inputType = "Qwerty";
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Only the name "Wireless Controller" selects the PS sprites; every other controller
            // uses the Xbox set.
            if (GameInputManager.GetController(0).Equals("Wireless Controller"))
            {
                inputType = "PS";
            }
            else
            {
                inputType = "XBOX";
            }
        }

        switch(inputType)
        {
            case "Azerty":
                _imageComponent.sprite = _baseImageKeyboardAzerty;
                break;
            case "Qwerty":
                _imageComponent.sprite = _baseImageKeyboardQwerty;
                break;
            case "PS":
                _imageComponent.sprite = _baseImagePS;
                break;
            case "XBOX":
                _imageComponent.sprite = _baseImageXbox;
                break;
            default:
                _imageComponent.sprite = _baseImageXbox;
                break;
        }
        // Enabling the Image here shows the prompt even if the scene had it disabled.
        _imageComponent.enabled = true;
    }

    private void Update()
    {
        // Unscaled delta time keeps the blink running when Time.timeScale is zero.
        _timer -= Time.unscaledDeltaTime;
        if (_timer <= 0)
        {
            // Adding the overshoot keeps the period steady. With _blinkTime 0.5 and _timer at
            // -0.02, the next flip comes after 0.48 s. A frame longer than _blinkTime still flips
            // only once per frame.
            _timer = _blinkTime + _timer;
            if(_isAlternate)
            {
                switch (inputType)
                {
                    case "Azerty":
                        _imageComponent.sprite = _baseImageKeyboardAzerty;
                        break;
                    case "Qwerty":
                        _imageComponent.sprite = _baseImageKeyboardQwerty;
                        break;
                    case "PS":
                        _imageComponent.sprite = _baseImagePS;
                        break;
                    case "XBOX":
                        _imageComponent.sprite = _baseImageXbox;
                        break;
                    default:
                        _imageComponent.sprite = _baseImageXbox;
                        break;
                }
                _isAlternate = false;
            }
            else
            {
                switch (inputType)
                {
                    case "Azerty":
                        _imageComponent.sprite = _alternateSpriteKeyboardAzerty;
                        break;
                    case "Qwerty":
                        _imageComponent.sprite = _alternateSpriteKeyboardQwerty;
                        break;
                    case "PS":
                        _imageComponent.sprite = _alternateSpritePS;
                        break;
                    case "XBOX":
                        _imageComponent.sprite = _alternateSpriteXbox;
                        break;
                    default:
                        _imageComponent.sprite = _baseImageXbox;
                        break;
                }
                _isAlternate = true;
            }
        }
    }
}
