/*
 * Leaves a trail by spawning an indicator at the tracked object's position every _timestep
 * seconds, parented under this object.
 */
using UnityEngine;
using Cinemachine;

public class RaceLineGenerator : MonoBehaviour {

    [SerializeField]
    private GameObject _indicator;
    [SerializeField] 
    private GameObject _trackingObject;
    [SerializeField]
    private float _timestep = 0.5f;
    private float _timer;
    // Use this for initialization
    void Start () {
        // Overrides any inspector assignment with the first object named Ship.
        _trackingObject = GameObject.Find("Ship");
    }
	
	// Update is called once per frame
	void Update () {
        _timer += Time.deltaTime;
        if (_timer > _timestep) {
            // Subtracting keeps leftover time, so the spacing averages _timestep.
            _timer -= _timestep;
            GameObject newLineIndicator = Instantiate(_indicator, _trackingObject.transform.position, Quaternion.identity);
            newLineIndicator.transform.parent = transform;
        }
	}
}
