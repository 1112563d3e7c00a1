/*
 * A turret that tracks a player with its head and laser and fires homing rockets when triggered.
 * Each frame, DerivedUpdate picks the first player whose trigger flag is set, or else the race
 * leader, and aims the laser at a flagged player. It turns the head toward the chosen ship while
 * that ship is within LookAtRange, and otherwise back to its rest rotation. DerivedTrigger spawns
 * a TurretBulletBehaviour rocket at the muzzle and passes it the target, speed, torque and this
 * turret. It then warns the target for the rocket's lifetime and plays the firing sound.
 */
using UnityEngine;

public class TurretTrap : AbstractTrap
{
    private Quaternion _disabledRotation;
    [SerializeField]
    private int RotationSpeed;

    [SerializeField]
    private GameObject TurretHead;
    [SerializeField]
    private GameObject TurretBullet;
    [SerializeField]
    private GameObject BulletSpawnPos;
    [SerializeField]
    private float LookAtRange = 50;

    [SerializeField]
    private LaserSettings _laserSettings;

    /// <summary>
    /// These values are passed to each rocket, replacing the rocket's own serialized speed and
    /// torque.
    /// </summary>
    private float _rocketVelocity = 75;
    private float _rocketTorque = 5;

    protected override void DerivedTrigger()
    {
        GameObject PlayerThatTrack = GetTargetPlayer();
        if(PlayerThatTrack != null)
        {
            // The rocket is spawned with the head's rotation, so it starts flying where the turret
            // aims.
            GameObject tempBullet = Instantiate(TurretBullet, BulletSpawnPos.transform.position, TurretHead.transform.rotation); //shoot 
            TurretBulletBehaviour tempTurretBullet = tempBullet.GetComponent<TurretBulletBehaviour>();
            tempTurretBullet.SetTarget(PlayerThatTrack.transform);
            tempTurretBullet.SetRocketSpeed_Torque(_rocketVelocity, _rocketTorque);
            tempTurretBullet.SetTurrent(GetComponent<TurretTrap>());


            OnShipUI playerUI = PlayerThatTrack.GetComponentInChildren<OnShipUI>();
            if (playerUI != null)
            {
                // The warning lasts for the rocket's maximum lifetime.
                playerUI.IncomingDanger(ref tempBullet, tempTurretBullet.GetMaxTimeToLive(), 35.0f, 2.0f, true);
            }

            AudioManager.Instance.PlayTrapRocketFired(ref TurretHead);

        }
    }

    protected override void DerivedStart()
    {
        // Sets the inherited trap settings: reset is allowed, the trigger window is -2.5 to 0, and
        // danger warnings are not shown to every player. The head's current rotation becomes its
        // rest pose.
        _canReset = true;
        _disabledRotation = TurretHead.transform.rotation;

        if (_laserSettings == null)
        {
            Debug.LogError("TurrentTrap: Laser not added");
        }
        TriggerTimeMin = -2.5f;
        TriggerTimeMax = 0.0f;
        _showDangerToEverybody = false;

    }

    protected override void DerivedUpdate()
    {
        // This falls back to the race leader when no player flag is set.
        GameObject LeadPlayer = ObjectManager.Instance.AllPlayerShips[ObjectManager.Instance.RaceTrackManager.GetLeadPlayerIndex()];
        bool IsOn = false;
        // The first player whose _playerTrigger flag is set wins, and is read from AllPlayerShips
        // with the same index. The laser then follows that player.
        for (int i = 0; i < _playerTrigger.Length; i++)
        {
            if (_playerTrigger[i] == true)
            {
                LeadPlayer = ObjectManager.Instance.AllPlayerShips[i];
                if (_laserSettings != null)
                {
                    _laserSettings.SetTarget(LeadPlayer);
                    _laserSettings.Activate(true);
                   
                    
                }
                IsOn = true;
                break;
            }
        }

        // The laser switches off when no flag is set.
        if (!IsOn && _laserSettings != null)
        {
            _laserSettings.Activate(false);
        }


        //find target 

        if (LeadPlayer != null)
        {
            Vector3 direction = LeadPlayer.transform.position - TurretHead.transform.position;
            // RotateTowards turns at most Time.deltaTime * RotationSpeed degrees per frame:
            // RotationSpeed 90 at 0.02 seconds turns 1.8 degrees.
            if (direction.magnitude < LookAtRange)//if has target
            {
                TurretHead.transform.rotation = Quaternion.RotateTowards(TurretHead.transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * RotationSpeed); //look at target
                
            }
            else
            {
                // Out of range, the head returns to rest and the laser switches off, even if a
                // player flag is set.
                TurretHead.transform.rotation = Quaternion.RotateTowards(TurretHead.transform.rotation, _disabledRotation, Time.deltaTime * RotationSpeed);
                //idle, rotate back to original
                if (_laserSettings != null)
                {
                    _laserSettings.Activate(false);
                }
            }

        }
    }
}
