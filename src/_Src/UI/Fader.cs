/*
 * Fades a full-screen image from opaque to clear over _fadeInTime seconds at scene start, or
 * clears it instantly when the start sequence is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fader : MonoBehaviour
{
    [SerializeField] private Image _fadeImage;
    private float _fadeInTimer = 0;
    private float _fadeOutTimer = 0;

    [SerializeField] private float FadeInTime = 2;

    [SerializeField] private float _fadeInTime = 3;
    [SerializeField] private float _fadeOutTime = 3;

    void Start()
    {
        if (!GameManager.Instance.DisableStartSequence)
        {
            FadeIn();
        }
        else
        {
            // A zero duration applies the alpha at once, and the true argument makes the fade
            // ignore Time.timeScale.
            _fadeImage.CrossFadeAlpha(0, 0, true);
        }
    }

    void Update()
    {
        // _fadeInTimer only counts down here; the visible fade itself is run by CrossFadeAlpha.
        if (_fadeInTimer > 0)
        {
            _fadeInTimer -= Time.deltaTime;
        }
    }

    private void FadeIn()
    {
        _fadeInTimer = _fadeInTime;
        _fadeImage.CrossFadeAlpha(0, _fadeInTime, true);
    }

    private void FadeOut()
    {
        _fadeOutTimer = _fadeOutTime;
        _fadeImage.CrossFadeAlpha(1, _fadeOutTime, true);
    }
}
