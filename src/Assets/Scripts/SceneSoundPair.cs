/*
 * Pairs a scene name with an FMOD event path chosen in the inspector.
 */
using UnityEngine;
using FMODUnity;

[System.Serializable]
public class SceneSoundPair {

    public string SceneName;
    [EventRefAttribute]
    public string Sound;

}
