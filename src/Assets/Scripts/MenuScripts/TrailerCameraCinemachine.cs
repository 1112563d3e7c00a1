/*
 * Prepares a trailer timeline on the first player camera. All child virtual cameras start
 * inactive, and every timeline output whose name contains Cinemachine Track is bound to that
 * camera's CinemachineBrain. The first two child virtual cameras can also be set to follow or look
 * at player 0's ship.
 */
using UnityEngine;
using Cinemachine;
using Rewired;
using UnityEngine.Playables;

public class TrailerCameraCinemachine : MonoBehaviour{

    private PlayableDirector _director;
    private GameObject _cameraPlayer1;
    private CinemachineBrain _brainCameraPlayer1;

    private bool _isEnabled;

    public bool Camera1shouldFollowPlayer;
    public bool Camera1shouldLookAtPlayer;

    public bool Camera2shouldFollowPlayer;
    public bool Camera2shouldLookAtPlayer;

    public bool ActivateOnReplay;
    private bool ReplayeModeTriggered;

    private void Start () {
        //turn off all cameras
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        _cameraPlayer1 = ObjectManager.Instance.AllPlayerCameras[0];
        _director = GetComponent<PlayableDirector>();
        string cinemachineTrackName = ("Cinemachine Track");
        // Binding the brain lets the timeline's Cinemachine clips drive the first player camera;
        // the brain is switched to LateUpdate for this.
        foreach (PlayableBinding binding in _director.playableAsset.outputs) {
            if (binding.streamName.Contains(cinemachineTrackName)) {
                _brainCameraPlayer1 = ObjectManager.Instance.AllPlayerCameras[0].GetComponent<CinemachineBrain>();
                // Without a brain, Start returns here, so the follow and look-at targets below are
                // never assigned.
                if (_brainCameraPlayer1 == null) {
                    Debug.Log("[IntroSwoopingSetup]No CinemachineBrainOn Camera!!!");
                    return;
                }
                _brainCameraPlayer1.m_UpdateMethod = CinemachineBrain.UpdateMethod.LateUpdate;
                _director.SetGenericBinding(binding.sourceObject, _brainCameraPlayer1);
            }
        }
        // Child 0 and child 1 must carry a CinemachineVirtualCamera whenever their flags are set,
        // since the GetComponent results are used directly.
        if (Camera1shouldFollowPlayer) {
            transform.GetChild(0).GetComponent<CinemachineVirtualCamera>().Follow = ObjectManager.Instance.AllPlayerShips[0].transform;
        }
        if (Camera1shouldLookAtPlayer) {
            transform.GetChild(0).GetComponent<CinemachineVirtualCamera>().LookAt = ObjectManager.Instance.AllPlayerShips[0].transform;
        }
        if (Camera2shouldFollowPlayer) {
            transform.GetChild(1).GetComponent<CinemachineVirtualCamera>().Follow = ObjectManager.Instance.AllPlayerShips[0].transform;
        }
        if (Camera2shouldLookAtPlayer) {
            transform.GetChild(1).GetComponent<CinemachineVirtualCamera>().LookAt = ObjectManager.Instance.AllPlayerShips[0].transform;
        }
    }

	private void Update () {
    }
}
