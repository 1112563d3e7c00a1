/*
 * When a player vehicle enters this trigger outside countdown races and the race track manager
 * says that player will finish, it restarts every firework director. This happens once per
 * component.
 */
using UnityEngine;
using UnityEngine.Playables;
using FMODUnity;

public class FinishFireWorks : MonoBehaviour {


    [SerializeField]
    public PlayableDirector[] _fireworks;

    private bool _hasFired = false;

    GameObject thisObject = null;

    private void Start()
    {
        thisObject = gameObject;
    }

    private void OnFinish()
    {
        for (int i = 0; i < _fireworks.Length; i++)
        {
            // Stopping before playing makes an already running timeline start again from the
            // beginning.
            _fireworks[i].Stop();
            _fireworks[i].Play();
        }

        // Nothing here clears this flag, so later finishers set off no fireworks.
        _hasFired = true;

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && GameManager.Instance.CurrentRaceType != GameManager.RaceType.Countdown)
        {
            VehicleBehaviour vhb = other.GetComponent<VehicleBehaviour>();

            // GetComponent looks only on the collider's own object, so the VehicleBehaviour has to
            // sit beside the collider.
            if (vhb != null && !_hasFired && ObjectManager.Instance.RaceTrackManager.WillFinish(vhb.GetPLayerID()))
            {
                OnFinish();

            }
        }
    }
}
