/*
 * Switches a ship button's image between a grey sprite and a coloured sprite. While flashing is
 * on, Update blinks the image by toggling its alpha between 0 and 1 about every 0.2 seconds.
 * SetGreyedOut and SetColored set the alpha themselves, so during a flash their alpha is
 * overwritten at the next toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipUIButtonBehaviour : MonoBehaviour
{
    [SerializeField] private Sprite _greyButton;
    [SerializeField] private Sprite _coloredButton;

    private Image _image;
    private bool _flashImage;
    private float _timer;
    private bool _flip = true;

    // Use this for initialization
    void Start()
    {
        _image = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_flashImage)
        {
            _timer += Time.deltaTime;

            // The timer resets on each toggle, so each visible or hidden phase lasts just over 0.2
            // seconds, depending on frame time.
            if (_timer > 0.2f)
            {
                if (_flip)
                {
                    _flip = false;
                    _timer = 0f;
                    Color iamgeAlpha = _image.color;
                    iamgeAlpha.a = 0f;
                    _image.color = iamgeAlpha;
                }
                else
                {
                    _flip = true;
                    _timer = 0f;
                    Color iamgeAlpha = _image.color;
                    iamgeAlpha.a = 1f;
                    _image.color = iamgeAlpha;
                }
            }
        }
    }

    public void SetGreyedOut(bool fullcolor = false)
    {
        _image.sprite = _greyButton;
        if (fullcolor)
        {
            Color imageAlpha = _image.color;
            imageAlpha.a = 1f;
            _image.color = imageAlpha;
        }
        else
        {
            Color imageAlpha = _image.color;
            // An alpha of 100/255, about 0.39, makes the grey sprite partly transparent.
            imageAlpha.a = 100f / 255f;
            _image.color = imageAlpha;
        }
    }

    public void SetColored()
    {
        _image.sprite = _coloredButton;

        Color imageAlpha = _image.color;
        imageAlpha.a = 1f;
        _image.color = imageAlpha;
    }

    public void StartFlashing()
    {
        _flashImage = true;
    }

    /// <summary>
    /// Stopping doesn't restore the alpha, so the image stays as the last toggle left it, which may
    /// be invisible. _flip isn't reset either, so the next flash carries on from that phase.
    /// </summary>
    public void StopFlashing()
    {
        _flashImage = false;
        _timer = 0;
    }

    public bool isFlashing()
    {
        return _flashImage;
    }
}
