/*
 * One piece of a control-inverter trap. Trigger shows its particle objects, starts a looping trap
 * sound and arms the piece for the given time. Update disarms it and hides the particles when that
 * time runs out. While it is armed, a player vehicle without an active shield that enters its
 * collider gets inverted controls for _invertedTime. The hit is then reported to the parent trap
 * set through SetParent, which must happen before any hit.
 */
using UnityEngine;


public class ControlInvertObject : MonoBehaviour
{
	[SerializeField]
    private GameObject[] PsOnActivate = null;
    /// <summary>
    /// Set by ControlInverterTrap.DerivedStart through SetParent; OnTriggerEnter calls it on every
    /// hit.
    /// </summary>
    private ControlInverterTrap _parentTrap = null;
    private float _timer = 0.0f;
    private GameObject _controllerInverterTrap = null;
    private bool _isTriggered = false;
    /// <summary>
    /// Handle returned by PlayTrapInversingLoop, passed back to StopTrapEffect to end that loop.
    /// </summary>
    private int SoundIndex = -1;
    [SerializeField]
    private float _invertedTime = 7.0f;

    private void Start()
    {
        if (PsOnActivate != null && PsOnActivate.Length > 0)
        {
            for (int i = 0; i < PsOnActivate.Length; i++)
            {
                PsOnActivate[i].SetActive(false);
            }
        }
		// Kept in a field because the audio call takes it by ref, and a property such as
		// gameObject cannot be passed by ref.
		_controllerInverterTrap = gameObject;
    }

    private void Update()
    {
        if (_timer > 0.0f)
        {
            _timer -= Time.deltaTime;
            if(_timer <= 0.0f)
            {
                if (PsOnActivate != null && PsOnActivate.Length > 0)
                {
                    for (int i = 0; i < PsOnActivate.Length; i++)
                    {
                        PsOnActivate[i].SetActive(false);
                    }
                }
                AudioManager.Instance.StopTrapEffect(SoundIndex);
                _isTriggered = false;
            }
        }
    }

    public void Trigger(float time)
    {
        if (PsOnActivate != null && PsOnActivate.Length > 0)
        {
            for (int i = 0; i < PsOnActivate.Length; i++)
            {
                PsOnActivate[i].gameObject.SetActive(true);
            }
        }
        SoundIndex = AudioManager.Instance.PlayTrapInversingLoop(ref _controllerInverterTrap, 0);
        _timer = time;
        _isTriggered = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (_isTriggered)
        {
            if (other.CompareTag("Player"))
            {
                VehicleBehaviour behaviour = other.GetComponent<VehicleBehaviour>();
                if (behaviour != null && !behaviour.isShieldOn())
                {
                    behaviour.SetInvertedControls(_invertedTime);
                    // Only the sound stops on a hit; the particles stay visible and the piece
                    // stays armed until its timer ends, so a later vehicle can still be hit.
                    AudioManager.Instance.StopTrapEffect(SoundIndex);
                    _parentTrap.TrapHitPlayer ( behaviour.GetPLayerID());
                    if (behaviour.ISAI())   //if the vehicle is AI, disable friction for a few seconds since otherwise they prefer staying on the spot
                        behaviour.SetNoFriction(_invertedTime, true);


                    // apply screen effect
                    GameObject PlayerCamera = ObjectManager.Instance.AllPlayerCameras[behaviour.GetPLayerID()];
                    if (PlayerCamera != null)
                    {
                        PlayerCamera.GetComponent<CameraFollow>().SetTrapDisplayEffectPauzeTimer(_invertedTime);
                    }

                }
            }
        }
    }

    public void SetParent(ControlInverterTrap parent)
    {
        _parentTrap = parent;
    }
}
