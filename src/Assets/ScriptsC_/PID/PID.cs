/*
 * Clamped PID controller: Seek turns the gap between a target and a current value into an output
 * between cMin and cMax. It keeps the previous error and the integral between calls.
 */
using UnityEngine;

public class PID
{

    float _seekP;
    float _p;
    float _i;
    float _d;
    float _oldInput;
    float _kP;
    float _kI;
    float _kD;
    float _cMin;
    float _cMax;

    float _oldT = -1.0f;

    public PID(float kP, float kI, float kD, float cMin, float cMax)
    {
        _kP = kP;
        _kI = kI;
        _kD = kD;
        _cMin = cMin;
        _cMax = cMax;
    }

    public float Seek(float seekVal, float curVal)
    {
        float error = seekVal - curVal;
        float iCopy = _i;
        float dCopy = _d;
        float oldInputCopy = _oldInput;
        float t = Time.fixedDeltaTime;
        // The first call has no previous error, so it only clamps the stored output (initially 0).
        if (_oldT >= 0 && t > 0.0f)//checks if old time is initialized
        {
           
            // _p holds the previous call's error, which gives a finite-difference derivative over
            // one fixed step.
            dCopy = (error - _p) / t;
            // Integrate if (cMin < output < cMax)
                float outputClamped = _kP * error + _kD * dCopy;
            // Anti-windup: the integral grows only while the PD part is inside the limits, or
            // while the integral's sign would pull the output back inside them.
            if ((_i > 0 || outputClamped > _cMin) && (_i < 0 || outputClamped < _cMax))
            {
                iCopy = _i + error * t;
            }
            //Calculate control
            oldInputCopy = outputClamped + _kI * iCopy;
        }
        //truncate control
        oldInputCopy = Mathf.Max(_cMin, Mathf.Min(_cMax, oldInputCopy));
        _seekP = seekVal;
        _p = error;
        _i = iCopy;
        _d = dCopy;
        _oldT = Time.realtimeSinceStartup;
        _oldInput = oldInputCopy;
        return oldInputCopy;
    }
}
