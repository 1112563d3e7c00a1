/*
 * A trap that, when triggered, warns the targeted player's on-ship UI, hides the intact mesh,
 * shows the fragment objects and schedules each fragment to be destroyed after RemovalTime
 * seconds. Update also runs a timer that, while CamaraIsShown is set, deactivates the camera
 * object after _cameraShowTime seconds.
 */
using MEC;
using UnityEngine;

public class CollapsingMeshTrap : AbstractTrap
{

    [SerializeField]
    private GameObject FragmentParent;

    [SerializeField]
    private GameObject NoPhysicsFragment;

    [SerializeField]
    private GameObject IntactMesh;

    [SerializeField]
    private GameObject _camera;

    [SerializeField]
    private float RemovalTime = 10f;

    [SerializeField]
    private int _trapNumber;

    [SerializeField]
    private float _cameraShowTime = 4f;
    private float _timer;
    private bool CamaraIsShown;
    int _playerTriggeredNum;
    private GameObject ThisObject;
  
    protected override void DerivedStart()
    {
        // The GameObject is kept in a field because IncomingDanger takes it by ref, and a property
        // such as gameObject cannot be passed by ref.
        ThisObject = gameObject;
    }

    protected override void DerivedUpdate()
    {
        if (CamaraIsShown)
        {
            _timer += Time.deltaTime;
            if(_timer > _cameraShowTime)
            {
                _playerTriggeredNum = 0;
                _camera.SetActive(false);
                CamaraIsShown = false;
                _timer = 0;
            }
        }
    }

    protected override void DerivedTrigger()
    {
        GameObject targetObj = GetTargetPlayer();
        OnShipUI playerOnship = targetObj.GetComponentInChildren<OnShipUI>();
        if (playerOnship != null)
            playerOnship.IncomingDanger(ref ThisObject, 10f);

        IntactMesh.SetActive(false);
        NoPhysicsFragment.SetActive(true);
        FragmentParent.SetActive(true);

        foreach (Transform child in FragmentParent.transform)
        {
            // Every direct child of FragmentParent needs a FragmentRemover, or this call throws.
            child.GetComponent<FragmentRemover>().RemoveIn(RemovalTime);
        }

    }
}
