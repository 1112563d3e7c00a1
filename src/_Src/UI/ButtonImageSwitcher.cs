using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class ButtonImageSwitcher : MonoBehaviour
{
    private Vector3 _buttonTextPos;
    [Header("Image")]
    [SerializeField] private Image _targetImage;
    [SerializeField] private TMP_Text _buttonText;

    [Header("Sprites")]
    [SerializeField] private Sprite _xBoxControllerImage;
    [SerializeField] private Sprite _ps4ControllerImage;
    [SerializeField] private Sprite _keyBoardControllerImage;

    /// <summary>
    /// Subscribing in Awake and unsubscribing in OnDestroy keeps the static event from calling into
    /// a destroyed object.
    /// </summary>
    private void Awake()
    {
        //Enable OnInputChanged Event
        GameInputManager.InputChanged += OnInputChanged;
        if(_buttonText != null)
        {
            // add button le text Poisition to _buttonTextPos to be used on image deactivation/activation
            _buttonTextPos = _buttonText.transform.localPosition;
        }
        // Must run after the text position is stored, because the keyboard branch may zero that
        // position.
        SetControllerImage();
    }

    private void OnInputChanged()
    {
        SetControllerImage();
    }

    private void OnDestroy()
    {
        //Remove OnInputChanged Event
        GameInputManager.InputChanged -= OnInputChanged;
    }

    private void SetControllerImage()
    {
        string controllerName = GameInputManager.GetController(0);
        // Input changes re-run this method, so the image follows the current player 0 device.
        if (controllerName.Equals("-") || controllerName.Equals("Keyboard"))       //Is keyboard or no controller connected
        {
            // Buttons without a keyboard sprite hide the image and move the text to the centre
            // instead.
            if (_keyBoardControllerImage == null)
            {
                _targetImage.gameObject.SetActive(false);

                if (_buttonText != null)
                {
                    // remove text local position if button has image and text with image in third slot
                    _buttonText.transform.localPosition = new Vector3(0, 0, 0);
                }
            }
            else
            {
                _targetImage.gameObject.SetActive(true);

                if (_buttonText != null)
                {
                    // set text local position if button has image and text with image in third slot
                    _buttonText.transform.localPosition = _buttonTextPos;
                }

                _targetImage.sprite = _keyBoardControllerImage;
            }




        }
        else if (controllerName.Equals("Wireless Controller")) //Is PS 4 controller
        {
            _targetImage.gameObject.SetActive(true);

            if (_buttonText != null)
            {
                // set text local position if button has image and text with image in third slot
                _buttonText.transform.localPosition = _buttonTextPos;
            }

            _targetImage.sprite = _ps4ControllerImage;


        }
        else             //Is xbox or any other controller
        {
            // Any unrecognised controller name gets the Xbox sprite.
            _targetImage.gameObject.SetActive(true);

            if (_buttonText != null)
            {
                // set text local position if button has image and text with image in third slot
                _buttonText.transform.localPosition = _buttonTextPos;
            }

            _targetImage.sprite = _xBoxControllerImage;
        }
    }
}
