using UnityEngine;

public partial class TurretBehaviour : MonoBehaviour
{
    private Vector3 _closestTargetDirection;
    private Quaternion _disabledRotation;
    public int RotationSpeed;
    public GameObject TurretHead;
    public GameObject TurretBullet;
    public GameObject BulletSpawnPos;
    public float Range;
    public float Frequency;
    public float Delay;

    float _shootingFrequencyTimer;
    float _shootingDelayTimer;
    
    bool _isShooting;

    // Start is called before the first frame update
    void Start()
    {
        _disabledRotation = TurretHead.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        GameObject LeadPlayer = ObjectManager.Instance.RaceTrackManager.GetleadPlayer();

        //find target 
        if (LeadPlayer != null)
        {
            _closestTargetDirection = LeadPlayer.transform.position - TurretHead.transform.position;
            if (_closestTargetDirection.magnitude < Range)//if has target
            {
                TurretHead.transform.rotation = Quaternion.RotateTowards(TurretHead.transform.rotation, Quaternion.LookRotation(_closestTargetDirection), Time.deltaTime * RotationSpeed); //look at target

                // The target must stay in range for Delay seconds without a break before firing
                // starts. Leaving range resets the delay.
                _shootingDelayTimer += Time.deltaTime; //start the delay of the turret
                if (_shootingDelayTimer > Delay) //if it is now wanting to shoot => shoot
                {
                    _shootingDelayTimer = 0;
                    // Once on, shooting continues until the target leaves range.
                    _isShooting = true;
                }
            }
            else 
            {
                TurretHead.transform.rotation = Quaternion.RotateTowards(TurretHead.transform.rotation, _disabledRotation, Time.deltaTime * RotationSpeed); 
                //idle, rotate back to original
                _shootingDelayTimer = 0;
                _isShooting = false; // stop shooting
            }

            if (_isShooting)
            {
                _shootingFrequencyTimer += Time.deltaTime; //start the loop (for 1 bullet)
                // Frequency is seconds between shots, so the first shot comes Frequency seconds
                // after shooting starts. This timer is not reset when the target leaves range.
                if (_shootingFrequencyTimer > Frequency) //when 1 bullet is done, restart loop
                {
                    _shootingFrequencyTimer = 0;

                    GameObject tempBullet = Instantiate(TurretBullet, BulletSpawnPos.transform.position, TurretHead.transform.rotation); //shoot 
                    // Only the target is set, so the bullet uses its serialized speed and torque.
                    tempBullet.GetComponent<TurretBulletBehaviour>().SetTarget(LeadPlayer.transform);


                }
            }
        }

    }
}
