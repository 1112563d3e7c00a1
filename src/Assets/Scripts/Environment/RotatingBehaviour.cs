/*
 * Rotates this object each frame about its local axes at the given degrees per second. It stops
 * while the game is paused.
 */
using UnityEngine;

public class RotatingBehaviour : MonoBehaviour
{
    public float RotationSpeedX;
    public float RotationSpeedY;
    public float RotationSpeedZ;

    void Update()
    {
        // The null check lets the rotation run in scenes that have no GameManager.
        if (GameManager.Instance != null && GameManager.Instance.GameIsPaused)
        {
            return;
        }

        transform.Rotate
            (
                RotationSpeedX * Time.deltaTime,
                RotationSpeedY * Time.deltaTime,
                RotationSpeedZ * Time.deltaTime
            );
    }
}
