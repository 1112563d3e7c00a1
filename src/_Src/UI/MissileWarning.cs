/*
 * Makes the attached Image fully visible while the chosen player's VehicleVisuals reports
 * IsChased, and invisible otherwise, switching instantly each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissileWarning : MonoBehaviour
{
    [SerializeField]private int playerNumber = 1;

    private GameObject _player;
    private Image _blending;
    private VehicleVisuals _vis;

    void Start()
    {
        _blending = GetComponent<Image>();
        // Any playerNumber other than 1 looks for "Player2". The lookup happens once, so a player
        // created later is not found.
        _player = GameObject.Find(playerNumber == 1 ? "Player1" : "Player2");
        if(_player != null)
            _vis = _player.GetComponent<VehicleVisuals>();
    }

    void Update()
    {
        if (_vis && _blending)
        {
            _blending.CrossFadeAlpha(_vis.IsChased ? 1 : 0, 0, true);
        }
    }
}
