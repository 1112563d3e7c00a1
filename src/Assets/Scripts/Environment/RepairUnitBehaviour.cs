/*
 * Moves the repair unit back and forth between the min and max limit points, picking a new random
 * target each time it arrives. Legs toward max use a higher speed multiplier, and both sparks may
 * start at random each frame. Gizmos mark the two limits in the editor.
 */
using UnityEngine;

public class RepairUnitBehaviour : MonoBehaviour
{
    [SerializeField]
    GameObject   _repairUnit;
    [SerializeField]
    ParticleSystem _SparksTop;
    [SerializeField]
    ParticleSystem _SparksBottom;

    [SerializeField]
    Transform   _minLimit;
    [SerializeField]
    Transform   _maxLimit;

    [SerializeField]
    float       _gizmoSize = 15f;

    [SerializeField]
    float       _minSpeed = 50f;
    [SerializeField]
    float       _maxSpeed = 125f;

    [SerializeField]
    float       _goingUpSpeedMultiplier = 2.5f;
    [SerializeField]
    float       _sparkChance = 0.1f;

    /// <summary>
    /// Unused by the shown methods.
    /// </summary>
    float       _courseLength;

    /// <summary>
    /// True while the current target is on the max side, so the next arrival sends the unit back
    /// toward min.
    /// </summary>
    bool        _isGoingToStart;
    float       _currentSpeed;

    float       _currentSpeedMultiplier = 1f;

    Vector3     _target;
    /// <summary>
    /// The arrival checks offset the target by this margin: minus on the way toward max, plus on
    /// the way toward min.
    /// </summary>
    Vector3     _margin = new Vector3( 1f, 1f, 1f );
    
    void Start()
    {
        _currentSpeed = Random.Range( _minSpeed , _maxSpeed );

        // Random start direction: 0 heads to min, 1 heads to max.
        if( Random.Range(0, 2) == 0  )
        {
            _target         = _minLimit.position;
            _isGoingToStart = false;
        }
        else
        {
            _target         = _maxLimit.position;
            _isGoingToStart = true;
        }
    }

    void Update()
    {
        // Movement runs while unpaused, and also while paused if the game is over.
        if( GameManager.Instance.GameIsPaused == false || (GameManager.Instance.GameIsPaused && GameManager.Instance.GameOver ) )
        {
            float dist = Vector3.Distance( _repairUnit.transform.position, _target - _margin );

            // Casting to int truncates, so any distance below 2 counts as arrived.
            if ( (int)dist <= 1 && _isGoingToStart )
            {
                // Each component moves back by a random fraction of the unit's offset from min, so
                // the new target lies between the unit and min.
                _target -= new Vector3( Random.Range( 0f, _repairUnit.transform.position.x - _minLimit.position.x )
                              , Random.Range( 0f, _repairUnit.transform.position.y - _minLimit.position.y )
                              , Random.Range( 0f, _repairUnit.transform.position.z - _minLimit.position.z ) );

                _isGoingToStart         = false;
                _currentSpeed           = Random.Range( _minSpeed , _maxSpeed );
                _currentSpeedMultiplier = 1f;
            }

            dist = Vector3.Distance( _repairUnit.transform.position, _target + _margin );

            if ( (int)dist <= 1 && !_isGoingToStart )
            {
                // Each component moves forward by a random fraction of the remaining distance to
                // max, and this leg gets the faster multiplier.
                _target += new Vector3( Random.Range( 0f, _maxLimit.position.x - _repairUnit.transform.position.x )
                              , Random.Range( 0f, _maxLimit.position.y - _repairUnit.transform.position.y )
                              , Random.Range( 0f, _maxLimit.position.z - _repairUnit.transform.position.z ) );

                _isGoingToStart         = true;
                _currentSpeed           = Random.Range( _minSpeed , _maxSpeed );
                _currentSpeedMultiplier = _goingUpSpeedMultiplier;
            }

            // Example: speed 100, multiplier 2.5 and a 0.016 s frame gives a step of 4 units.
            float speed = _currentSpeed * _currentSpeedMultiplier * Time.deltaTime;
            _repairUnit.transform.position = Vector3.MoveTowards( _repairUnit.transform.position, _target, speed );

            // Each spark system rolls separately, only while it is not already playing; with the
            // default 0.1 that is a 10% chance per frame.
            if( !_SparksTop.isPlaying && Random.Range( 0.0f, 1.0f ) < _sparkChance )
            {
                _SparksTop   .Play();
            }
            if( !_SparksBottom.isPlaying && Random.Range( 0.0f, 1.0f ) < _sparkChance )
            {
                _SparksBottom.Play();
            }
        }
    }

    void OnDrawGizmos()
    {
        // Green marks the max limit and red marks the min limit.
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube( _maxLimit.position, new Vector3( _gizmoSize, _gizmoSize, _gizmoSize ) );

        Gizmos.color = Color.red;
        Gizmos.DrawWireCube( _minLimit.position, new Vector3( _gizmoSize, _gizmoSize, _gizmoSize ) );
    }
}
