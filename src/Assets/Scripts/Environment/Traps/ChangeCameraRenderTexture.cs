/*
 * Points the attached camera's output at one of two serialized render textures, picked by player
 * number.
 */
using UnityEngine;

public class ChangeCameraRenderTexture : MonoBehaviour
{
    [SerializeField]
    private RenderTexture _player1RenderTexture;

    [SerializeField]
    private RenderTexture _player2RenderTexture;

    Camera cam;
    void Start()
    {
        cam = GetComponent<Camera>();
    }
    public void SetRenderTexture(int playerNum)
    {
        // Covers a call made before Start has cached the camera.
        if(cam == null)
        {
            cam = transform.GetComponent<Camera>();
        }
        // Player 0 gets the second texture; every other value, negatives included, gets the first.
        if (playerNum == 0)
        {
            cam.targetTexture = _player2RenderTexture;
        }
        else
        {
            cam.targetTexture = _player1RenderTexture;
        }
    }
}
