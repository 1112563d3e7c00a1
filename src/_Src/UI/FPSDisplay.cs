/*
 * A component with an on flag and a delta time field; its Update does nothing.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    private float deltaTime = 0.0f;

    public bool _isOn = true;

    void Update()
    {
    }
}
