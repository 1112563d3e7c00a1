/*
 * One electrified piece of an ElectricTrap. Trigger shows its activation effects, starts a looping
 * sound and arms the piece for the given time. While armed, a Player-tagged vehicle without a
 * shield that enters its trigger loses all pickups, sees the hit particles and is reported to the
 * parent trap. SetParent must be called before any hit, because the hit is reported through
 * _parent.
 */
using UnityEngine;

public class ElectricTrapObject : MonoBehaviour
{

    [SerializeField]
    private GameObject[] PsOnActivate;

    private ParticleSystem[] PsOnTriggerEnter;

    public GameObject OnTriggerEnterParent;

    private ElectricTrap _parent;
    private bool _isTriggered;
    private float _timer;

    GameObject _thisObject;
    private int SoundIndex = -1;
    private void Start()
    {
        // The hit particles are gathered once from OnTriggerEnterParent, which must be assigned in
        // the inspector.
        PsOnTriggerEnter = OnTriggerEnterParent.GetComponentsInChildren<ParticleSystem>();
        if (PsOnActivate != null && PsOnActivate.Length > 0)
        {
            for (int i = 0; i < PsOnActivate.Length; i++)
            {
                PsOnActivate[i].SetActive(false);
            }
        }
        _thisObject = gameObject;
    }

    private void Update()
    {

        if (_timer > 0)
        {
            _timer -= Time.deltaTime;
            if (_timer <= 0)
            {
                if (PsOnActivate != null && PsOnActivate.Length > 0)
                {
                    for (int i = 0; i < PsOnActivate.Length; i++)
                    {
                        PsOnActivate[i].SetActive(false);
                    }
                }
                // SoundIndex comes from the last Trigger call; a piece that was never triggered
                // never reaches this line, because its timer stays at zero.
                AudioManager.Instance.StopTrapEffect(SoundIndex);
                _isTriggered = false;
            }
        }
    }

    public void Trigger(float time)
    {
        _isTriggered = true;
        _timer = time;
        if (PsOnActivate != null && PsOnActivate.Length > 0)
        {
            for (int i = 0; i < PsOnActivate.Length; i++)
            {
                PsOnActivate[i].gameObject.SetActive(true);
            }
        }

        // The returned index is kept so that Update or a hit can stop this loop later.
        SoundIndex = AudioManager.Instance.PlayTrapElectricLoop(ref _thisObject);
    }

    public void SetParent(ElectricTrap parent)
    {
        _parent = parent;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (_isTriggered)
        {
            if (other.CompareTag("Player"))
            {
                var vehicule = other.GetComponent<VehicleBehaviour>();
                if (vehicule != null)
                {
                    if (!vehicule.isShieldOn())
                    {
                        RemovePickups(vehicule);
                        // A hit stops the loop, but the piece stays armed and can still hit other
                        // vehicles until its timer ends.
                        AudioManager.Instance.StopTrapEffect(SoundIndex);
                        _parent.TrapHitPlayer(vehicule.GetPLayerID());
                    }
                }
            }
        }
    }

    private void RemovePickups(VehicleBehaviour vehicule)
    {
        vehicule.DestroyAllPickups();
        if (PsOnTriggerEnter != null && PsOnTriggerEnter.Length > 0)
        {
            for (int i = 0; i < PsOnTriggerEnter.Length; i++)
            {
                
                PsOnTriggerEnter[i].Clear();
                PsOnTriggerEnter[i].Play();
            }
        }
    }
}
