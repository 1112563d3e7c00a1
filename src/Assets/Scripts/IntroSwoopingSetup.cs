/*
 * Plays a per-player swooping camera timeline. StartTimeLine binds the timeline's "CameraInput"
 * track to the CinemachineBrain on the chosen player's camera, aims CameraFollow at that player's
 * ship and plays the timeline. Update counts the duration down, then stops the director and
 * deactivates the object. SetPLayerIndex must run before StartTimeLine, because the index selects
 * the camera and ship. An object whose index is still -1 destroys itself once the game reports
 * everything loaded.
 */
using UnityEngine;
using UnityEngine.Playables;
using Rewired;
using Cinemachine;

public class IntroSwoopingSetup : MonoBehaviour
{
    [SerializeField]
    PlayableDirector _directorCamera;
    [SerializeField]
    GameObject _hideObjects;
    [SerializeField]
    CameraFollow _cameraFollow; // the camera object
    /// <summary>
    /// Counts down in seconds from the timeline duration by Time.deltaTime each frame; a 5 s
    /// timeline stops after about 5 s of frames.
    /// </summary>
    double _timer;
    CinemachineBrain brain;
    bool _countdownStarted;
    int _playerID = -1;

    
    private void Start()
    {
        if (_hideObjects != null)
            Destroy(_hideObjects);
        GetComponent<MeshRenderer>().enabled = false;
    }

    void Update()
    {
        if(_playerID==-1 && GameManager.Instance.EverythingLoadedIn)
        {
            Destroy(gameObject);
        }

        if (_timer > 0)
        {
            _timer -= Time.deltaTime;
            if (_timer <= 0)
            {
                _directorCamera.Stop();
                gameObject.SetActive(false);
                if (brain != null)
                {
                    brain.enabled = false;
                }
            }

        }

    }

    public void StartTimeLine()
    {
        // Makes the method run only once, even if it is called again.
        if (_countdownStarted)
        {
            return;
        }
        _countdownStarted = true;

        string cameraLayerGroupName = "CameraInput";
        string faderLayerGroupName = "FaderInput";
        
        foreach (var output in _directorCamera.playableAsset.outputs)
        {
            
            if (output.streamName == cameraLayerGroupName)
            {
                // Indexes AllPlayerCameras with _playerID, so an index must already have been set.
                brain = ObjectManager.Instance.AllPlayerCameras[_playerID].GetComponent<CinemachineBrain>();
                if (brain == null)
                {
                    Debug.Log("[IntroSwoopingSetup]No CinemachineBrainOn Camera!!!");
                    return;
                }
                _directorCamera.SetGenericBinding(output.sourceObject, brain);
            }            
            else if (output.streamName == faderLayerGroupName)
            {                
            

            }
        }
        
        GameObject ship = ObjectManager.Instance.AllPlayerShips[_playerID];
        _cameraFollow.enabled = true;
        _cameraFollow.SetPlayer(ship);
        _cameraFollow.SetOnlyMovement(true);
        _directorCamera.Play();
        _timer = _directorCamera.duration;
        
    }

    public void SetPLayerIndex(int ID)
    {
        _playerID = ID;
    }
}
