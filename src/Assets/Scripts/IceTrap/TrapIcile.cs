/*
 * Drops a hanging icicle when the trap fires and puts it back after a fixed time. DerivedStart
 * records the start pose, holds the body kinematic and hands this trap to every child
 * DamageCollider. DerivedTrigger releases the body, starts the particle effect, sets _timer and
 * warns the targeted player. While _timer runs, DerivedUpdate adds extra downward acceleration and
 * OnTriggerEnter freezes the icicle on ground contact. When _timer expires, the pose, mass and
 * kinematic state are restored.
 */
using UnityEngine;

public class TrapIcile : AbstractTrap
{
    public Vector3 Gravity;
    public Vector3 StartPosition;
    public Quaternion StartRotation;
    private Rigidbody _rigBod;
    private GameObject ThisObject;
    private Transform ThisTransform;


    public GameObject PsOnActivate;

    [SerializeField]
    private float _mass;
    private float _timer;
    [SerializeField]
    private float _activeTime;


    public TrapIcile()
    {
        // These are only defaults; values serialized in the inspector replace them when Unity
        // loads the object.
        Gravity = new Vector3(0, -40, 0);
        _mass = 1;
        _activeTime = 7;
    }

    protected override void  DerivedStart()
    {
        base.DerivedStart();



        // The body stays kinematic until ReleaseTrap, so the icicle hangs in place.
        if (_rigBod == null)
        {
            _rigBod = GetComponent<Rigidbody>();
            _rigBod.mass = _mass;
            _rigBod.isKinematic = true;
        }

        ThisTransform = transform;

        StartPosition = ThisTransform.position;
        StartRotation = ThisTransform.rotation;

        ThisObject = gameObject;
        DamageCollider[] tempD = gameObject.GetComponentsInChildren<DamageCollider>();
        foreach (DamageCollider DM in tempD)
        {
            DM.SetTrapIcicle(GetComponent<TrapIcile>());
            DM.isActive(true);
        }


    }

    // Update is called once per frame
    protected override void DerivedUpdate()
    {

        // With _activeTime 7, the icicle falls and lies for 7 seconds after a trigger. It then
        // jumps back to StartPosition and can fire again.
        if (_timer > 0)
        {
            _timer -= Time.deltaTime;
            if (_timer <= 0)
            {
                _isTriggered = false;

                ThisTransform.position = StartPosition;
                ThisTransform.rotation = StartRotation;
                _rigBod.mass = _mass;
                _rigBod.isKinematic = true;

                if (PsOnActivate != null)
                {
                    PsOnActivate.SetActive(false);
                    PsOnActivate.GetComponent<ParticleSystem>().Stop();
                }
            }
            if (_rigBod)
            {
                // This is added every frame while the timer runs, on top of normal physics
                // gravity. ForceMode.Acceleration ignores mass.
                _rigBod.AddForce(Gravity, ForceMode.Acceleration);
            }
        }

    }
    public void FreezeTrap()
    {
        _rigBod.isKinematic = true;
    }
    public void ReleaseTrap()
    {
        _rigBod.isKinematic = false;

        AudioManager.Instance.PlayTrapIcicle(ref PsOnActivate);

    }

    /// <summary>
    /// ContextMenu lets the trap be fired from the component's inspector menu. Calling Stop before
    /// Play restarts the particle effect from its beginning even if it was still playing.
    /// </summary>
    [ContextMenu("Toggle Ice Trap")]
    protected override void DerivedTrigger()
    {
        if (PsOnActivate != null)
        {
            PsOnActivate.SetActive(true);
            PsOnActivate.GetComponent<ParticleSystem>().Stop();
            PsOnActivate.GetComponent<ParticleSystem>().Play();
        }

        _timer = _activeTime;




        // This must be true before the icicle falls, because OnTriggerEnter ignores ground contact
        // otherwise.
        _isTriggered = true;

        ReleaseTrap();
        GameObject PlayerThatTrack = GetTargetPlayer();

        OnShipUI playerUI = PlayerThatTrack.GetComponentInChildren<OnShipUI>();
        if (playerUI != null)
        {
            // The warning lasts for _timer, which is the whole active time.
            playerUI.IncomingDanger(ref ThisObject, _timer, 200.0f, 50.0f);
        }
    }

    /// <summary>
    /// Freezing on ground contact leaves the icicle stuck where it landed until DerivedUpdate
    /// resets it.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (_isTriggered == true)
        {
            if (other.CompareTag("Ground"))
            {
                FreezeTrap();
            }
        }
    }

}
