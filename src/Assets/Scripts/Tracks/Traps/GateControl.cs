/*
 * Drives a gate through a PlayableDirector. The first half of the timeline is the closing motion,
 * the second half is the opening motion, and the midpoint is the resting pose. Activate plays the
 * second half and starts a countdown. When the countdown passes the given time, Retract plays from
 * zero, and Update pauses the timeline once it reaches the midpoint again.
 */
using UnityEngine;
using UnityEngine.Playables;
public partial class GateControl : MonoBehaviour
{
    private Vector3 _basePosition;
    [SerializeField]
    private PlayableDirector GateTimeLine = default;
    [SerializeField]
    private float _time = 2;
    private bool _activated = false;
    [SerializeField]
    private Transform _activePosition = default;
    private float _timer;
    private GameObject _door;
    // Use this for initialization
    void Start()
    {
        _door = gameObject;
        _basePosition = transform.position;
        Debug.Log("DeactivateGate_Start: " + _basePosition);
        GateTimeLine.Stop();
        GateTimeLine.time = GateTimeLine.duration / 2;
        // Evaluate applies the midpoint pose at once, so the gate shows its resting pose before
        // anything plays.
        GateTimeLine.Evaluate();
        GateTimeLine.Pause();
    }

    // Update is called once per frame
    void Update()
    {
        if (_activated)
        {
            _timer += Time.deltaTime;
            if (_timer > _time)
            {
                _activated = false;
                Retract();
            }
        }
        else
        {
            // Outside an activation, this check stops Retract's playback at the midpoint. It also
            // holds the pose set in Start.
            if (GateTimeLine.time >= (GateTimeLine.duration / 2))
            {
                GateTimeLine.time = GateTimeLine.duration / 2;
                GateTimeLine.Pause();
            }
        }
    }

    public void Activate(float time)
    {
        _activated = true;
        GateTimeLine.Stop();
        GateTimeLine.time = GateTimeLine.duration / 2;
        GateTimeLine.Play();
        _timer = 0;
        // The caller's time replaces the serialized _time for this activation and later ones.
        _time = time;
        AudioManager.Instance.PlayTrapDoorOpen(ref _door);

    }
    private void Retract()
    {
        GateTimeLine.time = 0;
        GateTimeLine.Play();
        _activated = false;
        AudioManager.Instance.PlayTrapDoorClose(ref _door);
    }
}
