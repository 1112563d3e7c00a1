/*
 * Keeps an FMOD event emitter disabled until the game has been started for _timeToStart seconds,
 * then enables it once.
 */
using UnityEngine;
using FMODUnity;

public class StartSoundAfterXSeconds : MonoBehaviour {


    [SerializeField]
    private StudioEventEmitter _eventEmitter;

    private float _timer;
    [SerializeField]
    private float _timeToStart = 1.0f;

	void Start ()
    {
        _eventEmitter.enabled = false;
        
	}
	
	void Update ()
    {
        if (GameManager.Instance.GameIsStarted == true)
        {
            // Time counts only while the game is started, and counting stops once the threshold is
            // reached.
            if (_timer < _timeToStart)
            {
                _timer += Time.deltaTime;

                if (_timer >= _timeToStart)
                {
                    _eventEmitter.enabled = true;
                }
            }
        }
            
	}
}
