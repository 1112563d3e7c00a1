/*
 * Steers an AI ship through the route built by AITargetStructure. Each frame it aims at the
 * current target point and adds a sideways push away from nearby ships. It moves to the next point
 * when the current one is reached or falls behind, and picks a random successor list at the end of
 * a list. It falls back to the nearest suitable target when stuck, far off route or repeatedly
 * facing backwards. Other components read the result through GetDirectionVector; in online mode
 * that returns a networked target instead, unless the caller asks for the AI value.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class AI_GenerateDirectionVector : MonoBehaviour {
    private Vector3 _directionVector;

    [SerializeField]
    private float _maxDistance = 3f;
    [SerializeField]
    private float _obstaclePushStrength = 10f;
    /// <summary>
    /// Distance to the target beyond which the target is chosen again.
    /// </summary>
    private float _offTrackDistanceCheck = 550f;

    private int _currentTargetIndex;
    private int _currentTargetListIndex;
    private Rigidbody _rigidBodyComponent;
    private List <GameObject> Obstacles;
    private int _playerID = -1;
    private float _noNewTargetTimer;
    /// <summary>
    /// Seconds without reaching a new target before the closest target is chosen again.
    /// </summary>
    private float _noNewTargeReChecktTime = 4f;
    private float _distanceToNextTarget;
    VehicleBehaviour _playerVehicleBhevaiour;
    private bool _isReverseTrack;
    /// <summary>
    /// Counts frames up to 61 before a single SetClosestTarget call, then holds -1 to stop
    /// counting.
    /// </summary>
    private int _frameNrStart;
    private bool _initialzed;
    private PlayerCollision _playerCollision;
    private int _goingBackCheckCounter;
    /// <summary>
    /// Set from the AI argument of the last GetDirectionVector call; it lets Update keep steering
    /// in online mode.
    /// </summary>
    private bool _AIOverwrite;

    // Use this for initialization
    void Start () {
        _rigidBodyComponent = GetComponent<Rigidbody>();
        _playerID = GetComponent<VehicleBehaviour>().GetPLayerID();
        _playerVehicleBhevaiour = GetComponent<VehicleBehaviour>();
        _playerCollision = GetComponent<PlayerCollision>();
    }

    private void Initialize() {
        GameObject[] AllPlayerShips = GameManager.Instance.GetPlayerObjects();
        Obstacles = new List <GameObject>();
        for (int i = 0; i < AllPlayerShips.Length; i++) {
            // The ship itself and empty slots are excluded, so only other ships push this one
            // aside.
            if ((AllPlayerShips[i] == null)|| (AllPlayerShips[i].Equals(gameObject))) {
                continue;
            }
            Obstacles.Add(AllPlayerShips[i]);
        }
        _isReverseTrack = ObjectManager.Instance.RaceTrackManager.isReverseTrack();
        if (_isReverseTrack) {
            // Reverse driving walks each list from its end, so it starts at the last point of the
            // last list.
            _currentTargetListIndex = (ObjectManager.Instance.AITargetStructure._AITargets.Length - 1);
            _currentTargetIndex = (ObjectManager.Instance.AITargetStructure._AITargets[_currentTargetListIndex].Length - 1);
        }
        _initialzed = true;
    }

    // Update is called once per frame
    void Update () {
        if ((ObjectManager.Instance.AITargetStructure == null)||(!ObjectManager.Instance.AITargetStructure.Initialised)) {
            return;
        }
        if (!_initialzed) {
            Initialize();
        }
        // Non-AI ships stop here, after Initialize, so their Obstacles list still exists for
        // AddObstacle and RemoveObstacle.
        if (!_playerVehicleBhevaiour.ISAI()) {
            return;
        }
        if (_frameNrStart >= 0) {
            if (_frameNrStart > 60) {
                SetClosestTarget();
                _frameNrStart = -1;
            }
            else {
                _frameNrStart++;
            }
        }
        if ((GameSetupScript.Instance.OnlineMode)&&(!_AIOverwrite)) {
            return;
        }
        //AI Part
        if (ObjectManager.Instance.AITargetStructure._AITargets.Length <= _currentTargetListIndex) {
            Debug.LogError("[AI_GenerateDirectionVector] _currentTargetListIndex to large: " + _currentTargetListIndex.ToString());
        }
        if (ObjectManager.Instance.AITargetStructure._AITargets[_currentTargetListIndex].Length <= _currentTargetIndex) {
            Debug.LogError("[AI_GenerateDirectionVector] _currentTargetIndex to large: " + _currentTargetIndex.ToString());
        }
        // magnitude keeps the raw distance, taken before normalizing and before any obstacle push.
        _directionVector = ObjectManager.Instance.AITargetStructure._AITargets[_currentTargetListIndex][_currentTargetIndex].position - transform.position;
        float magnitude = _directionVector.magnitude;
        _distanceToNextTarget = magnitude;
        _directionVector.Normalize();
        if (GameManager.Instance.RaceTime > 4) {
            foreach (GameObject obstacle in Obstacles) {
                // Predicts where this ship will be one second from now at its current velocity and
                // compares that with the obstacle.
                Vector3 distanceVec = ((_rigidBodyComponent.velocity + transform.position) - obstacle.transform.position);
                if (distanceVec.magnitude < 25f) {
                    // The push runs along this ship's right axis, away from the obstacle, scaled
                    // by strength times speed squared over distance. Speed 20 (squared 400),
                    // strength 10 and distance 10 give 400, so the push outweighs the unit
                    // direction to the target, which is not renormalized.
                    _directionVector += (_obstaclePushStrength * _rigidBodyComponent.velocity.sqrMagnitude * Vector3.Project((transform.position - obstacle.transform.position), transform.right).normalized) / (transform.position - obstacle.transform.position).magnitude;
                }
            }
        }

        // 1 walks targets forward through a list; -1 walks them backward on a reverse track.
        int  reverseValue = 1;
        if (_isReverseTrack) {
            reverseValue *= -1;
        }
        if (GameManager.Instance.GameIsStarted) {
            // A target behind the ship, judged after the push is added, is skipped. After more
            // than five such frames in a row, or if the new target is over 250 units away, the
            // closest target is chosen again and the ship takes 3 damage, except in death races.
            if (Vector3.Dot(_directionVector, transform.forward) < 0f) {
                SetNextTarget(reverseValue);
                _goingBackCheckCounter++;
                if ((_goingBackCheckCounter > 5) || ((ObjectManager.Instance.AITargetStructure._AITargets[_currentTargetListIndex][_currentTargetIndex].position - transform.position).magnitude > 250f)) {
                    SetClosestTarget();
                    if (GameSetupScript.Instance.GetRaceType() != GameManager.RaceType.DeathRace) {
                        _playerCollision.Damage(3f);
                    }
                }
            }
            else {
                _goingBackCheckCounter = 0;
            }
            if (magnitude > _offTrackDistanceCheck) {
                SetClosestTarget();
            }
        }
        // Reaching within _maxDistance advances the target and resets the stall timer; otherwise
        // the timer accumulates toward a re-check after 4 seconds.
        if (magnitude < _maxDistance ) {
            SetNextTarget(reverseValue);
        }
        else {
            _noNewTargetTimer += Time.deltaTime;
        }
        if (_noNewTargetTimer > _noNewTargeReChecktTime) {
            SetClosestTarget();
            _noNewTargetTimer = 0;
        }
    }

    public Vector3 GetDirectionVector(int playerID, bool AI = false) {
        _AIOverwrite = AI;
        if ((GameSetupScript.Instance.OnlineMode) && (!AI)) {
            // Online, non-AI ships steer toward the networked target point; this vector is not
            // normalized.
            return (GameSparksMessages.Instance.GetTargetPoint(_playerID) - transform.position);
        }
        return _directionVector;
    }

    public float GetOnlineSpeed(int playerID) {
        return GameSparksMessages.Instance.GetLatestSpeed(_playerID);
    }

    public float GetDistanceToNextTarget(){
        return _distanceToNextTarget;
    }

    /// <summary>
    /// Picks the nearest target whose track percentage passes the filter below; if none is found,
    /// it logs an error and falls back to the first point of list 0.
    /// </summary>
    public void SetClosestTarget() {
        int listindex = -1;
        int index = -1;
        float currentSetDistance = -1;
        if (ObjectManager.Instance.AITargetStructure._AITargets == null) {
            return;
        }
        float trackpercentage = ObjectManager.Instance.RaceTrackManager.GetPlayerTrackPercentage(_playerID);
        for (int i = 0; i < ObjectManager.Instance.AITargetStructure._AITargets.Length; i++) {
            for (int j = 0; j < ObjectManager.Instance.AITargetStructure._AITargets[i].Length; j++) {
                float targetPercentage = ObjectManager.Instance.AITargetStructure._AITargetspercentages[i][j];
                // Let d be the player percentage minus the target percentage; && binds tighter
                // than ||. Targets are skipped when d is in (0, 0.8), or when |d| > 0.3 with d <
                // 0.8. Kept are targets up to 0.3 ahead (d from -0.3 to 0) and targets with d of
                // 0.8 or more; for example, player 0.95 and target 0.1 give d = 0.85, which is
                // kept.
                if ((Mathf.Abs(trackpercentage - targetPercentage) > 0.3f)&& ((trackpercentage - targetPercentage) <0.8f) || ((targetPercentage<trackpercentage)&&((trackpercentage - targetPercentage) < 0.8f))) {
                    continue;
                }
                float distance = (ObjectManager.Instance.AITargetStructure._AITargets[i][j].position - transform.position).magnitude;
                // -1 marks that no candidate has been accepted yet.
                if ( (currentSetDistance== -1f) || (distance < currentSetDistance)) {
                    currentSetDistance = distance;
                    index = j;
                    listindex = i;
                }
            }
        }
        if ((index == -1) || (listindex == -1)) {
            Debug.LogError("AI_GenerateDirectionVector| SetClosestTarget] indexes =-1");
            listindex = 0;
            index = 0;
        }
        _currentTargetIndex = index;
        _currentTargetListIndex = listindex;
    }

    private void SetNextTarget(int reverseValue){

        // Stepping outside the current list moves on to a successor list.
        _currentTargetIndex += reverseValue;
        if ((_currentTargetIndex < 0) || (_currentTargetIndex >= ObjectManager.Instance.AITargetStructure._AITargets[_currentTargetListIndex].Length)) {
            SetNextTargetList();
        }
        _noNewTargetTimer = 0;
    }

    private void SetNextTargetList() {
        if (_isReverseTrack) {
            // A successor is drawn at random from _AIIndexList, which is already inverted on a
            // reverse track; reverse driving starts at its last point, forward driving at its
            // first.
            _currentTargetListIndex = ObjectManager.Instance.AITargetStructure._AIIndexList[_currentTargetListIndex][Random.Range(0, ObjectManager.Instance.AITargetStructure._AIIndexList[_currentTargetListIndex].Length)];
            _currentTargetIndex = ObjectManager.Instance.AITargetStructure._AITargets[_currentTargetListIndex].Length - 1;
        }
        else {
            _currentTargetListIndex = ObjectManager.Instance.AITargetStructure._AIIndexList[_currentTargetListIndex][Random.Range(0, ObjectManager.Instance.AITargetStructure._AIIndexList[_currentTargetListIndex].Length)];
            _currentTargetIndex = 0;
        }
    }

    public void AddObstacle(ref GameObject obstacle) {
        Obstacles.Add(obstacle);
    }

    public void RemoveObstacle (ref GameObject obstacle) {
        for (int i = 0; i < Obstacles.Count; i++) {
            // Only the first matching entry is removed.
            if (Obstacles[i].Equals(obstacle)) {
                Obstacles.RemoveAt(i);
                break;
            }
        }
    }

}
