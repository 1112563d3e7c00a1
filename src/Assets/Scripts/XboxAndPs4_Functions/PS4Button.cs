using UnityEngine;

/// <summary>
/// Only holds a sprite assigned in the inspector; it has no behaviour of its own.
/// </summary>
public class PS4Button : MonoBehaviour {

    public Sprite sprite;

    // Use this for initialization
    void Start () {}
}
