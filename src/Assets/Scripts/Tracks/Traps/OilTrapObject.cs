/*
 * One emitter of an OilTrap. Trigger restarts its particle effect and a looping oil or flame
 * sound, and opens a hit window of the given length; Update stops the effect and sound when the
 * window ends. During the window, each unshielded player vehicle that enters the trigger is
 * reported to the parent trap and gets a blur run through the parent's BlurEffect. Flame throwers
 * also remove friction for three seconds, and AI vehicles lose friction for the whole active time.
 * SetParent must be called before any hit, because hits use _parent.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class OilTrapObject : MonoBehaviour
{
    public GameObject PsOnActivate;
    private OilTrap _parent;
    private float _timer;
    private bool _isTriggered;
    private float _activeTime;
    private bool _isFlameThrower;
    private int SoundIndex = -1;
    private float _freezeTime = 3f;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (_timer > 0)
        {
            _timer -= Time.deltaTime;

            if (_timer <= 0)
            {
                _isTriggered = false;
                if (PsOnActivate != null)
                {
                    PsOnActivate.GetComponent<ParticleSystem>().Stop();
                    AudioManager.Instance.StopTrapEffect(SoundIndex);

                }
            }
        }
    }

    public void Trigger(float activeTime, bool isFlameThrower)
    {
        _isFlameThrower = isFlameThrower;
        if (PsOnActivate != null)
        {
            PsOnActivate.SetActive(true);
            PsOnActivate.GetComponent<ParticleSystem>().Stop();
            PsOnActivate.GetComponent<ParticleSystem>().Play();
            if (isFlameThrower)
            {
                SoundIndex = AudioManager.Instance.PlayTrapFlameThrowerLoop(ref PsOnActivate);
            }
            else
            {
                SoundIndex = AudioManager.Instance.PlayTrapOilEffect(ref PsOnActivate);
            }

        }
        _timer = activeTime;
        _activeTime = activeTime;
        _isTriggered = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (_isTriggered)
        {
            if ((other.CompareTag("Player")))
            {
                VehicleBehaviour vehicle = other.GetComponent<VehicleBehaviour>();

                if (vehicle != null && !vehicle.isShieldOn())
                {
                    // The effects are searched for under the collider's parent, including inactive
                    // ones.
                    BlurOptimized blur = other.transform.parent.GetComponentInChildren<BlurOptimized>(true);
                    ScreenspaceEffect screenEffect = other.transform.parent.GetComponentInChildren<ScreenspaceEffect>(true);
                    AudioManager.Instance.PlayTrapOilImpact(ref PsOnActivate);
                    if (_isFlameThrower)
                    {
                        vehicle.SetNoFriction(_freezeTime, true);
                        vehicle.EnableScreenSpaceEffect(_freezeTime);
                    }
                    // BlurEffect keeps the component enabled while it runs, so a blur that is
                    // already running is left alone.
                    if (blur != null && !blur.isActiveAndEnabled)
                    {
                        // The coroutine runs on this component but uses the parent's curves and
                        // settings.
                        StartCoroutine(_parent.BlurEffect(blur, screenEffect));
                    }
                    // AI vehicles lose friction for the trap's full active time, which is 7
                    // seconds with OilTrap's default.
                    if (vehicle.ISAI())
                    {
                        vehicle.SetNoFriction(_activeTime, true);
                    }
                    // Nothing limits hits per window, so each new entry during the window is
                    // reported again.
                    _parent.TrapHitPlayer(vehicle.GetPLayerID());

                }
            }
        }
    }

    public void SetParent(OilTrap parent)
    {
        _parent = parent;
    }

}
