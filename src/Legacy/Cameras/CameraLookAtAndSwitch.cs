/*
 * Lets a fixed scene camera take over display 0 from a player's own camera when it is the
 * registered camera nearest that player's ship, and aims it at the ship while it is active. Each
 * instance adds its start position to a static list shared by all instances, and every frame scans
 * that list to decide whether it is the nearest. The display swap in Update uses the IsClosest
 * result from the previous frame, because the distance check runs after it.
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;

public partial class CameraLookAtAndSwitch : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance. Positions are recorded once in Start, so a camera moved later no
    /// longer matches its own entry.
    /// </summary>
    static List<Vector3> _positions;
    Vector3 _playerPos;
    [SerializeField] int _playerID;
    bool switchToThis = false;

    Camera _camera;
    bool IsClosest = false;

    float _minDistance;
    int _minDistanceIndex;

    Rewired.Player _player;

    // Use this for initialization
    private void Start()
    {
        _player = ReInput.players.GetPlayer(0);

        _camera = GetComponent<Camera>();
        if (_positions == null)
        {
            _positions = new List<Vector3>();
        }
        _positions.Add(this.transform.position);

        GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile = ObjectManager.Instance.FirstCam.GetComponent<PostProcessSetup>().GetProfile(_playerID);
    }

    // Update is called once per frame
    void Update()
    {
        _playerPos = ObjectManager.Instance.AllPlayerShips[_playerID].transform.position;
        // targetDisplay 0 is the shown screen; moving the player camera to 1 hides it while this
        // camera is active.
        if (switchToThis && IsClosest)
        {
            _camera.targetDisplay = 0;
            transform.rotation = Quaternion.LookRotation(_playerPos - this.transform.position, Vector3.up);
            ObjectManager.Instance.AllPlayerCameras[_playerID].GetComponent<Camera>().targetDisplay = 1;
        }
        else if (!switchToThis)
        {
            _camera.targetDisplay = 1;
            ObjectManager.Instance.AllPlayerCameras[_playerID].GetComponent<Camera>().targetDisplay = 0;
        }
        else
        {
            _camera.targetDisplay = 1;
        }

        // Squared distances keep the same ordering as true distances, so no square root is needed.
        // Example: entries (0,0,0) and (10,0,0) with the ship at (7,0,0) give 49 and 9, so index 1
        // wins.
        _minDistance = (_positions[0] - _playerPos).sqrMagnitude;
        _minDistanceIndex = 0;
        for (int i = 1; i < _positions.Count; i++)
        {
            // The strict comparison keeps the earlier index on ties.
            if (_minDistance > (_positions[i] - _playerPos).sqrMagnitude)
            {
                _minDistance = (_positions[i] - _playerPos).sqrMagnitude;
                _minDistanceIndex = i;
            }
        }

        // Exact vector equality against the stored start position identifies this instance's own
        // entry.
        if (this.transform.position == _positions[_minDistanceIndex])
        {
            IsClosest = true;
        }
        else
        {
            IsClosest = false;
        }
    }
}
