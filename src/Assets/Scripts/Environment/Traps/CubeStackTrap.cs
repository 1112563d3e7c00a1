/*
 * Blows apart a stack of pieces. Start collects the StackTrapComponentBehaviour of each active
 * child of StackParent, and explodeTrap pushes those pieces away from ExplosionPosition, plays a
 * sound and shakes every player camera. DerivedTrigger warns the targeted player and then
 * explodes, ignoring calls while the trap is already triggered. In tutorial mode, Update sets
 * AlwaysAvailable only inside a window of the first player's track progress.
 */
using MEC;
using UnityEngine;
using RVP;
public class CubeStackTrap : AbstractTrap
{
    [SerializeField]
    private GameObject StackParent;

    [SerializeField]
    private GameObject ExplosionPosition;

    [SerializeField]
    private GameObject _camera;

    [SerializeField]
    private int _trapNumber;

    private bool _isTutorial;
    private VehicleBehaviour _tutorialPlayerVB;
    [SerializeField]
    private GameObject DangerLocation;

    [SerializeField]
    private float MaxDist = 100f;

    [SerializeField]
    private float Force = 80f;

    [SerializeField]
    private float FragmentLifeTime = 12f;

    [SerializeField]
    private ParticleSystem _Explosion;

    [SerializeField]
    private float _cameraShowTime = 4f;

    [SerializeField]
    [Header("CameraShake")]
    private float _shakeStrength = 5f;

    [SerializeField]
    private float _shakeRange = 100f;

    private float _timer;
    private bool isTriggered;
    int _playerTriggeredNum;
    [SerializeField]
    private bool DebugTest;

    private StackTrapComponentBehaviour[] trapCOmponentList;

    protected override void DerivedStart()
    {
        _canReset = true;
        _resetTime = FragmentLifeTime;
        _isTutorial = GameSetupScript.Instance.EnableTutorial;

        if (_isTutorial)
        {
            _tutorialPlayerVB = ObjectManager.Instance.AllPlayerVehicleBehaviour[0];
        }

        // The array is sized for all children, but only active ones are stored, packed at the
        // front. With 5 children of which 2 are inactive, slots 0 to 2 are filled and slots 3 and
        // 4 stay null, which explodeTrap skips.
        trapCOmponentList = new StackTrapComponentBehaviour[StackParent.transform.childCount];
        int arrayPosition = 0;
        for (int i = 0; i < StackParent.transform.childCount; i++)
        {
            if (StackParent.transform.GetChild(i).gameObject.activeSelf)
            {
                trapCOmponentList[arrayPosition] = StackParent.transform.GetChild(i).gameObject.GetComponent<StackTrapComponentBehaviour>();
                arrayPosition++;
            }
        }
    }

    protected override void DerivedUpdate()
    {
        if (_isTutorial)
        {
            AlwaysAvailable = false;
            float percentage = _tutorialPlayerVB.TrackPercentage;
            // Clamped to 0.99 so the value stays below a full lap.
            if (percentage >= 1f)
            {
                percentage = 0.99f;
            }

            float laps = ObjectManager.Instance.RaceTrackManager.GetLaps(0);

            if(laps >= 1)
            {
                // From the first lap on, the trap is available only while progress lies between
                // 0.35 and 0.95 and the trap is untriggered. _trackPercentage must also exceed
                // progress by less than 0.15, and a negative gap passes too. For a trap at 0.5, a
                // player at 0.4 gives 0.1 and passes.
                if (_trackPercentage - percentage < 0.15f && percentage > 0.35f && percentage < 0.95f && !_isTriggered)
                {
                    AlwaysAvailable = true;
                }
            }
               

        }

        if (DebugTest)
        {
            DebugTest = false;
            // DebugTest is cleared first, so one inspector toggle causes one explosion.
            explodeTrap();

        }
    }

    protected override void DerivedTrigger()
    {
        if (_isTriggered)
        {
            return;
        }
        GameObject targetObj = GetTargetPlayer();
        
        // The warning is skipped when there is no target or the target has no OnShipUI, but the
        // explosion still happens.
        if (targetObj != null && targetObj.GetComponentInChildren<OnShipUI>() != null)
            targetObj.GetComponentInChildren<OnShipUI>().IncomingDanger(ref DangerLocation, 8f, 200f, 60f, false, true);

        explodeTrap();
        PlayerHitTrap = false;
    }
    public void explodeTrap()
    {
        if (_Explosion != null)
        {
            _Explosion.Play();
        }
        // Any object whose name contains "Rock" plays the rock explosion, and all others play the
        // box one.
        if (gameObject.name.Contains("Rock"))
        {
            AudioManager.Instance.PlayTrapRockExplosion(ref ExplosionPosition, 0);
        }
        else
        {
            AudioManager.Instance.PlayTrapBoxExplosion(ref ExplosionPosition, 0);
        }
        for (int i = 0; i < trapCOmponentList.Length; i++)
        {
            if (trapCOmponentList[i] != null)
            {
                trapCOmponentList[i].AddBomb(ExplosionPosition.transform.position, MaxDist, Force, FragmentLifeTime);
            }
        }

        GameObject[] playerCams = ObjectManager.Instance.AllPlayerCameras;
        foreach (GameObject playerCam in playerCams)
        {
            if(playerCam != null)
            {
                playerCam.GetComponent<CameraFollow>().StartShakePosition(ExplosionPosition.transform.position, _shakeStrength, _shakeRange);
            }
        }
    }
}
