/*
 * Toggles this virtual camera with player 0's Drift button. Turning it on can aim it at and attach
 * it to player 0's ship, and plays the timeline if one is present; turning it off disables the
 * camera and stops the timeline.
 */
using UnityEngine;
using Cinemachine;
using Rewired;
using UnityEngine.Playables;

public class TrailerCinemachineOld : MonoBehaviour{

    private bool _isEnabled;
    private CinemachineVirtualCamera _virtualCamera;
    private PlayableDirector _timeLineDirector;

    public bool FollowEnabled;
    public bool LookAtEnabled;

    private void Start () {
        _virtualCamera = GetComponent<CinemachineVirtualCamera>();
        _timeLineDirector = GetComponent<PlayableDirector>();
    }

    private void Update () {
        if (ReInput.players.GetPlayer(0).GetButtonDown("Drift")) {
            if (!_isEnabled) {
                _isEnabled = true;
                _virtualCamera.enabled = true;
                // Targets are assigned on every enable, so a ship replaced since the last toggle
                // is picked up.
                if (LookAtEnabled) {
                    _virtualCamera.LookAt = ObjectManager.Instance.AllPlayerShips[0].transform;
                }
                if (FollowEnabled) {
                    _virtualCamera.Follow = ObjectManager.Instance.AllPlayerShips[0].transform;
                }
                if (_timeLineDirector != null) {
                    _timeLineDirector.Play();
                }
            }
            else {
                _isEnabled = false;
                _virtualCamera.enabled = false;
                if (_timeLineDirector != null) {
                    _timeLineDirector.Stop();
                }
            }
        }
    }
}
