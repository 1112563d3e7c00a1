/*
 * Serializable holder for one FMOD event path, chosen through the FMOD event picker in the
 * inspector.
 */
using UnityEngine;
using FMODUnity;

[System.Serializable]
public class FMODTRack {
    [EventRefAttribute]
    public string Sound;
}
