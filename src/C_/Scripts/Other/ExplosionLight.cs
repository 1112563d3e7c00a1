/*
 * Drives a Light's intensity along an animation curve for _time seconds, then destroys the whole
 * object.
 */
using UnityEngine;

public class ExplosionLight : MonoBehaviour
{
    #region Private Methods

    private void Start()
    {
        _light = GetComponent<Light>();
        _timer = 0;
        // The time of the curve's last key lets a curve of any length stretch over _time seconds.
        _curveTime = _curve.keys[_curve.keys.Length - 1].time;
    }

    private void Update()
    {
        if (_timer < _time)
        {
            _timer += Time.deltaTime;
            // With the last key at 2 s and _time 1, a timer of 0.5 evaluates the curve at 1, then
            // multiplies by _scaleValue.
            _light.intensity = _curve.Evaluate(_curveTime * _timer / _time) * _scaleValue;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    #endregion Private Methods

    #region Private Fields

    [SerializeField] private AnimationCurve _curve;
    [SerializeField] private float _scaleValue = 1;

    [SerializeField] private float _time = 1;
    private Light _light;

    private float _timer;

    private float _curveTime;

    #endregion Private Fields
}
