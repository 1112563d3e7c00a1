/*
 * Timed trap for oil slicks or flame throwers. When triggered, it starts every OilTrapObject for
 * _activeTime seconds with the _isFlameThrower flag and warns the targeted player. It clears
 * _isTriggered once that time runs out. The child objects detect hits and report them back here,
 * and they run BlurEffect as a coroutine to blur and tint a hit player's view.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class OilTrap : AbstractTrap
{
    [SerializeField]
    private GameObject _trapLocation;

    [SerializeField]
    private OilTrapObject[] _trapsObjects;

    public float blurDurations = 4.0f;
    [Range(0.0f, 10.0f)]
    public float blurSize = 0.3f;

    [SerializeField]
    private float _activeTime = 7;
    [SerializeField]
    private bool _isFlameThrower;
    private float _timer;
    private float _timerEffect;
    [SerializeField]
    private bool _useDarknessVariable;
    public AnimationCurve BlurCurve;
    public AnimationCurve ScreenEffectCurve;
    public AnimationCurve DarknessScreenEffectCurve;

    /// <summary>
    /// Ramps the blur and the screen effect over blurDurations seconds by feeding the elapsed
    /// fraction through the curves on each unpaused frame. Example: with default settings, at 1 of
    /// 4 seconds the blur size is 0.3 times BlurCurve(0.25), clamped to 0..1. The timer holds still
    /// during pause, and both effects are disabled at the end. _timerEffect is a field of this
    /// trap, not a local of the coroutine.
    /// </summary>
    public IEnumerator BlurEffect(BlurOptimized blur, ScreenspaceEffect screenEffect)
    {
        blur.enabled = true;
        screenEffect.enabled = true;
        _timerEffect = 0;
        while (_timerEffect < blurDurations)
        {
            if (!GameManager.Instance.GameIsPaused)
            {
                _timerEffect += Time.deltaTime;
                float value = _timerEffect / blurDurations;

                blur.blurSize = Mathf.Lerp(0.0f, blurSize, BlurCurve.Evaluate(value));

                screenEffect.SetStrengthPercentage(ScreenEffectCurve.Evaluate(value));

                if (_useDarknessVariable)
                {
                    screenEffect.SetDarknessPercentage(DarknessScreenEffectCurve.Evaluate(value));
                }
            }
            yield return null;
        }
        blur.enabled = false;
        screenEffect.enabled = false;
    }

    protected override void DerivedStart()
    {
        _displayEffect = false;
        for (int i = 0; i < _trapsObjects.Length; i++)
        {
            // GetComponent returns the OilTrap on this object, which the children call back for
            // hits and for BlurEffect.
            _trapsObjects[i].SetParent(GetComponent<OilTrap>());
        }
    }

    protected override void DerivedUpdate()
    {
        if (_timer > 0)
        {
            _timer -= Time.deltaTime;
            if (_timer <= 0)
            {
                _isTriggered = false;
            }
        }
    }

    protected override void DerivedTrigger()
    {
        _timer = _activeTime;

        for (int i = 0; i < _trapsObjects.Length; i++)
        {
            _trapsObjects[i].Trigger(_activeTime, _isFlameThrower);
        }
        GameObject player = GetTargetPlayer();
        OnShipUI DangerNotifier = player.GetComponentInChildren<OnShipUI>();
        if (DangerNotifier != null)
        {
            DangerNotifier.IncomingDanger(ref _trapLocation, _timer, 200, 50);
        }
    }
}
