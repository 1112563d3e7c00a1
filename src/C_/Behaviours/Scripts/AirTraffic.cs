/*
 * Spawns randomly chosen vehicle prefabs near a start point at random intervals and moves each
 * toward an end point, destroying it on arrival. Update runs while the game is unpaused, or while
 * it is paused after game over. It adds up elapsed time, calls SpawnVehicle once the timer passes
 * the next spawn time, then steps every tracked vehicle. SpawnVehicle picks one random offset and
 * stores it with the new object in an AirTrafficVehicle. Update reuses that offset for the target,
 * so each vehicle keeps the same sideways shift from start to end.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class AirTraffic : MonoBehaviour
{
    /// <summary>
    /// Largest spawn offset from the start point; the real offset is this vector times a factor in
    /// [-1, 1], e.g. (80, 30, 0) * 0.5 = (40, 15, 0).
    /// </summary>
    [SerializeField] private Vector3 offsetRange;
    #region Public Constructors

    /// <summary>
    /// These values are defaults; Unity's serialization replaces the serialized fields with
    /// whatever is saved on the component, while the two readonly lists can only be created here.
    /// </summary>
    public AirTraffic()
    {
        offsetRange = new Vector3(80, 30, 0);

        _speed = 200;
        _gizmoSize = 50;
        _minFrequency = 4;
        _maxFrequency = 1.5f;

        _trafficVehiclesList = new List<AirTrafficVehicle>();
        _trafficRemovalList = new List<AirTrafficVehicle>();
    }
    #endregion Public Constructors

    #region Private Methods

    private void Update()
    {
        if (!GameManager.Instance.GameIsPaused || (GameManager.Instance.GameIsPaused && GameManager.Instance.GameOver))
        {
            //Get delta time
            _spawnTimer += Time.deltaTime;
            //If spawn timer is bigger then next spawn time, do spawn block
            if (_spawnTimer > _nextSpawnTime)
            {
                // _nextSpawnTime starts at 0, so the first vehicle appears on the first running
                // frame; after that each wait is drawn between _minFrequency and _maxFrequency
                // seconds, and the timer restarts from zero.
                _nextSpawnTime = Random.Range(_minFrequency, _maxFrequency);
                SpawnVehicle();
                _spawnTimer = 0;
            }

            //If there is any vehicles in the traffic list, do move block
            if (_trafficVehiclesList.Count > 0)
            {
                for (int i = 0; i < _trafficVehiclesList.Count; ++i)
                {
                    // The target is the end point plus the same offset used at spawn.
                    float distance = Vector3.Distance(_trafficVehiclesList[i]._vehicle.transform.position, _endTransform.position + _trafficVehiclesList[i]._offset);
                    // Casting to int truncates, so a vehicle counts as arrived once it is less
                    // than one unit from its target.
                    if ((int)distance > 0)
                    {
                        // Lerp with t = deltaTime * speed / distance moves the vehicle speed *
                        // deltaTime units per frame, a constant speed: with speed 200, a 0.02 s
                        // frame and 400 units left, t = 0.01 and it moves 4 units. When t reaches
                        // 1 or more, Lerp clamps and lands on the target.
                        _trafficVehiclesList[i]._vehicle.transform.position = Vector3.Lerp(_trafficVehiclesList[i]._vehicle.transform.position,
                            _endTransform.position + _trafficVehiclesList[i]._offset, Time.deltaTime * _speed / distance);
                    }
                    else
                    {
                        Destroy(_trafficVehiclesList[i]._vehicle);
                        _trafficVehiclesList.RemoveAt(i);
                        // RemoveAt shifts later entries down one place, so stepping i back keeps
                        // the next vehicle from being skipped.
                        i--;
                    }
                }
            }
        }
    }

    private void SpawnVehicle()
    {
        GameObject vehicle = _availableVehiclesList[Random.Range(0, _availableVehiclesList.Count)];
        float direction = Random.Range(-1f, 1f);
        // The vehicle is turned to face along the start-to-end line, not toward its own offset
        // target.
        GameObject vehicleSpawned = Instantiate(vehicle, _startTransform.position + offsetRange * direction, Quaternion.LookRotation(_endTransform.position - _startTransform.position));

        AirTrafficVehicle trafficVehicleInfo = new AirTrafficVehicle();
        trafficVehicleInfo._vehicle = vehicleSpawned;
        trafficVehicleInfo._offset = offsetRange * direction;
        _trafficVehiclesList.Add(trafficVehicleInfo);

        // Parenting under this object keeps spawned vehicles grouped in the hierarchy.
        vehicleSpawned.transform.SetParent(this.transform);
    }

    /// <summary>
    /// Editor-only markers: a green cube at the start point and a red cube at the end point, each
    /// _gizmoSize on a side.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(_startTransform.position, new Vector3(_gizmoSize, _gizmoSize, _gizmoSize));

        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(_endTransform.position, new Vector3(_gizmoSize, _gizmoSize, _gizmoSize));
    }

    #endregion Private Methods

    #region Private Fields

    [SerializeField] private Transform _startTransform;

    [SerializeField] private Transform _endTransform;

    [SerializeField] private float _speed;

    [SerializeField] private float _gizmoSize;

    [SerializeField] private List<GameObject> _availableVehiclesList;

    [SerializeField] private float _minFrequency;

    [SerializeField] private float _maxFrequency;

    private float _nextSpawnTime;

    private float _spawnTimer;

    private readonly List<AirTrafficVehicle> _trafficVehiclesList;

    private readonly List<AirTrafficVehicle> _trafficRemovalList;

    #endregion Private Fields
}

public partial class AirTrafficVehicle
{
    /// <summary>
    /// Pairs a spawned vehicle with the offset it was spawned at, so its target can be recomputed
    /// every frame.
    /// </summary>
    public Vector3 _offset;
    #region Public Fields

    public GameObject _vehicle;

    #endregion Public Fields
}
