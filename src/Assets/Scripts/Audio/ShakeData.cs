/*
 * Plain data holder for a three-axis shake: frequency, damping, amplitude and offset per axis,
 * plus a running timer and its maximum.
 */
using UnityEngine;

public class ShakeData
{
    public float _shakeFrequencyX;
    public float _shakeFrequencyY;
    public float _shakeFrequencyZ;

    public float _shakeDampingX;
    public float _shakeDampingY;
    public float _shakeDampingZ;

    public float _shakeAmplitudeX;
    public float _shakeAmplitudeY;
    public float _shakeAmplitudeZ;

    public float _shakeOffsetX;
    public float _shakeOffsetY;
    public float _shakeOffsetZ;

    public float _shakeTimer;
    public float _shakeMaxTimer;
}
