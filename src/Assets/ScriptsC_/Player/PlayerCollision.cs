/*
 * Owns a ship's health and its responses to collisions: contact damage, regeneration, death,
 * respawn and the online health mirror. Collision callbacks subtract damage, push ships and walls
 * apart, and set grind flags, timers and side-wall flags on VehicleBehaviour. Update then turns
 * these into particles, health regeneration and a single explosion per death. In online mode,
 * players driven on this machine (or AI under its control) report deaths and respawn positions.
 * Remote players copy the health pushed in through SetOnlineHealth. Respawn must be called to make
 * a dead ship solid and alive again.
 */
using UnityEngine.Networking;
using UnityEngine;

public class PlayerCollision : NetworkBehaviour
{
    private float Health = 1;
    private float DefaultHealth = 1f;
    [SerializeField]
    private float maxHealth = 1;
    /// <summary>
    /// Health value received for a remotely driven ship; Update copies it into Health in online
    /// mode.
    /// </summary>
    private float _onlineHealth = 1;
    /// <summary>
    /// Seconds since the last wall contact; OnCollisionStay resets it, which delays regeneration.
    /// </summary>
    private float _healthTimer;

    public bool Alive
    {
        get { return Health > 0; }
    }
    public bool ZKill
    {
        get { return _zKill; }
    }

    [Header("Collision Parameters")]
    public float FrontalCollisionDamage = 100;
    public float FrontalCollisionMinSpeedPerc = 0.5f;

    public float HealthReplenishTime = 1;
    public float HealthReplenish = 5;

    public float OtherCollisionDamge = 1;

    public float PlayerCollisionDamage = 5;

    public int KillZ = -1000;

    public float HitByRocketSpeed = 240.0f;
    public float SlowedByRocketTime = 3.0f;

    private VehicleBehaviour _vB;
    public float LastRespawnTimeStamp;

    public bool CanRespawn = true;
    [SerializeField]
    private HealthOverlay _overlay;
    [Header("Particle Systems")]
    [SerializeField]
    private GameObject _frontalCollisionExplosion;
    [SerializeField]
    private GameObject _leftWallGrind;
    [SerializeField]
    private GameObject _rightWallGrind;

    [SerializeField]
    [Header("Game Objects")]
    private GameObject _Canvas;

    [SerializeField]
    private GameObject _blockoutEngine;
    [SerializeField]
    private GameObject _blockoutBackFans;
    [SerializeField]
    private float _minParticleGrindSpeed = 20.0f;

    private string _playerName;
    private ParticleSystem _psExplosion;

    private ParticleSystem _psLeftWallGrind;
    private ParticleSystem _psRightWallGrind;
    private ParticleSystem _psLeftWallGrindSparks;
    private ParticleSystem _psRightWallGrindSparks;

    /// <summary>
    /// Makes sure the death handling in Update runs once per death until the ship is alive again.
    /// </summary>
    private bool _ExplIsTriggered = false;
    private bool _zKill = false;
    private bool _killZtriggered = false;


    private float _rocketHitTimer;

    private float _currentTerminalVelocity;
    public float CollionSoundRepeat = 0.15f; //short version
    private float _collisionTimer = 0;
    private bool _isControlled = true;

    bool _explosionHasPlayed = false;

    private int _playerID;

    [SerializeField]
    private float ShipCollisionStrength = 1.0f;

    private Collider[] _allColliders;

    private Rigidbody _rigidBody;
    /// <summary>
    /// Set by contact with layer 21 so that Update skips reapplying the rigidbody constraints for
    /// one frame.
    /// </summary>
    private bool _constrainsWhereSet = false;


    private GameObject thisObject;
    [SerializeField]
    private float WallPushMagnitude = 5;
    private bool _grindingLeft = false;
    private bool _grindingRight = false;

    [SerializeField]
    private LayerMask wallMask = new LayerMask();

    /// <summary>
    /// Countdown started when a collision ends; FixedUpdate clears VehicleBehaviour's side-wall
    /// flags when it runs out.
    /// </summary>
    private float _timerWallCollision = 0f;
    
    /// <summary>
    /// Grind flags stay set for half a second after the last qualifying contact. Update then clears
    /// them and stops the matching particles.
    /// </summary>
    private float _grindRightWaitTimer = 0f;
    private float _grindRightWaitTime = 0.5f;
    private float _grindLeftWaitTimer = 0f;
    private float _grindLeftWaitTime = 0.5f;


    /// <summary>
    /// Once set, the ship cannot respawn and online health updates are ignored.
    /// </summary>
    private bool _onlinePermaKill = false;
    void Start()
    {
        _allColliders = GetComponents<Collider>();
        _rigidBody = GetComponent<Rigidbody>();


        _playerID = GetComponentInParent<PlayerID>().PlayerNumber;
        if (GameManager.Instance.IsControlledPlayer(_playerID))
        {
            _isControlled = true;
        }
        else
        {
            _isControlled = false;
        }

        if (_isControlled && _overlay == null)
        {
            _overlay = ObjectManager.Instance.AllPlayers[_playerID].GetComponent<PlayerObjectConfiguration>().HealthOverlay.GetComponent<HealthOverlay>();
        }

        _playerName = transform.name;
        _psExplosion = _frontalCollisionExplosion.GetComponent<ParticleSystem>();
        _psLeftWallGrind = _leftWallGrind.GetComponent<ParticleSystem>();
        // All grind particle systems are stopped at start; collisions start them and Update stops
        // them again.
        _psLeftWallGrind.Stop();
        _psRightWallGrind = _rightWallGrind.GetComponent<ParticleSystem>();
        _psRightWallGrind.Stop();
        // Each grind effect expects its sparks system as the first child.
        _psLeftWallGrindSparks = _leftWallGrind.transform.GetChild(0).GetComponent<ParticleSystem>();
        _psLeftWallGrindSparks.Stop();
        _psRightWallGrindSparks = _rightWallGrind.transform.GetChild(0).GetComponent<ParticleSystem>();
        _psRightWallGrindSparks.Stop();
        _psExplosion.loop = false;
        _vB = GetComponent<VehicleBehaviour>();

        // Starting the timer at the full delay allows regeneration immediately instead of after a
        // wait.
        _healthTimer = HealthReplenishTime;
        thisObject = this.gameObject;
    }

    void FixedUpdate()
    {
        // The wall flags are cleared 0.2 s after the ship leaves a contact, not at once, so short
        // gaps between contacts keep them set.
        if(_timerWallCollision > 0.0f)
        {
            _timerWallCollision -= Time.fixedDeltaTime;

            if(_timerWallCollision <= 0.0f)
            {
                _vB.WallColL = false;
                _vB.WallColR = false;
            }
        }
    
    }
    void Update()
    {
        //Online mode do stuff
        if(GameManager.Instance.GameIsStarted && GameSetupScript.Instance.OnlineMode)
        {
            // Remote human players take their health from the network value instead of local
            // damage.
            if (!GameManager.Instance.IsControlledPlayer(_playerID)//not controlled
                && !GameSparksMessages.Instance.IsThisAIUnderMyControl(_playerID)//player is not AI
                )
            {
                Health = _onlineHealth;
            }
            else if(GameManager.Instance.IsControlledPlayer(_playerID)
                || GameSparksMessages.Instance.IsThisAIUnderMyControl(_playerID)
                )
            {
                // While a locally driven ship is dead, its respawn position is sent again every
                // frame until it is alive or permanently killed.
                if (!Alive && !_onlinePermaKill)
                {
                    GameSparksMessages.Instance.SendRespawnPos(_playerID,_vB.GetRespawnPosition());
                }
            }
            
        }

        // In a death race, respawning is switched off as soon as the game starts.
        if (GameManager.Instance.CurrentRaceType == GameManager.RaceType.DeathRace && CanRespawn && GameManager.Instance.GameIsStarted)
        {
            CanRespawn = false;
        }
        if(_onlinePermaKill)
        {
            CanRespawn = false;
        }
        if (!GameManager.Instance.GameIsPaused)
        {
            //here to old Explosion player
            if (Health <= 0 && !_ExplIsTriggered)
            {
                //Online mode do stuff
                if (GameSetupScript.Instance.OnlineMode)
                {
                    if(GameManager.Instance.IsControlledPlayer(_playerID)//controlled
                         || GameSparksMessages.Instance.IsThisAIUnderMyControl(_playerID)//player is AI
                        )
                    {
                        // Only the machine that drives this ship reports the kill, together with
                        // where it should respawn.
                        GameSparksMessages.Instance.KillPlayer(_playerID,_vB.GetRespawnPosition());
                    }
                    else
                    {//not controlled;Should not happen
                        Debug.LogError("[PlayerCollions]NonCOntrolledPlayer_Health<0");
                    }
                   
                }

                if (GameManager.Instance.CurrentRaceType == GameManager.RaceType.DeathRace && !_vB.HasFinished())
                {
                    // The death race branch does the same steps as the normal one, and also
                    // removes the player from the match in a coroutine.
                    _ExplIsTriggered = true;
                    float lastContactPercentage = -1;
                    int splineIndex = -1;
                    int subSplineIndex = -1;
                    _vB.GetDeathInfo(ref lastContactPercentage, ref splineIndex, ref subSplineIndex);
                    // The death info from VehicleBehaviour (position along the track spline) is
                    // handed to the track manager so that respawn can place the ship there.
                    ObjectManager.Instance.RaceTrackManager.SetUpForRespawn(_playerID, lastContactPercentage, splineIndex, subSplineIndex);
                    // The colliders become triggers so the wreck no longer blocks other ships;
                    // Respawn turns them back.
                    for (var i = 0; i < _allColliders.Length; i++)
                    {
                        _allColliders[i].isTrigger = true;
                    }

                    GetComponent<VehicleVisuals>().Dissolve(true, 0.3f);
                    // _explosionHasPlayed keeps the effect and sound from starting again while
                    // health stays at or below zero.
                    if (!_psExplosion.isPlaying && !_explosionHasPlayed)
                    {
                        _explosionHasPlayed = true;
                        _blockoutBackFans.SetActive(false);
                        _blockoutEngine.SetActive(false);
                        _psExplosion.Play();
                        AudioManager.Instance.PlayExplosionSound(_playerID);
                    }
                    StartCoroutine(ObjectManager.Instance.RaceTrackManager.RemovePlayerFromDeathMatch(_playerID));
                }
                else
                {
                    _ExplIsTriggered = true;
                    float lastContactPercentage = -1;
                    int splineIndex = -1;
                    int subSplineIndex = -1;
                    _vB.GetDeathInfo(ref lastContactPercentage, ref splineIndex, ref subSplineIndex);
                    ObjectManager.Instance.RaceTrackManager.SetUpForRespawn(_playerID, lastContactPercentage, splineIndex, subSplineIndex);
                    for (var i = 0; i < _allColliders.Length; i++)
                    {
                        _allColliders[i].isTrigger = true;
                    }

                    GetComponent<VehicleVisuals>().Dissolve(true, 0.3f);
                    if (!_psExplosion.isPlaying && !_explosionHasPlayed)
                    {
                        _explosionHasPlayed = true;
                        _blockoutBackFans.SetActive(false);
                        _blockoutEngine.SetActive(false);
                        _psExplosion.Play();
                        AudioManager.Instance.PlayExplosionSound(_playerID);
                    }
                }
            }
            else
            {
                // Any leftover explosion is stopped once health is above zero; the death flags
                // reset only when the ship is alive again.
                _psExplosion.Stop();
                if (Alive)
                {
                    _ExplIsTriggered = false;
                    _explosionHasPlayed = false;
                }
            }

            // Regeneration starts HealthReplenishTime seconds after the last wall contact, at
            // HealthReplenish per second. With a rate of 5 and maxHealth 1, a ship at 0.5 refills
            // in 0.1 s.
            _healthTimer += Time.deltaTime;
            if (_healthTimer > HealthReplenishTime && Health < maxHealth && Alive)
            {
                Health += HealthReplenish * Time.deltaTime;
            }
            // The clamp also trims health set above the maximum from elsewhere, not only what
            // regeneration adds.
            if (Health > maxHealth)
            {
                Health = maxHealth;
            }
            // Only the locally controlled ship drives the on-screen health overlay.
            if (_isControlled && _overlay != null)
            {
                _overlay.Health = Health;
                _overlay.MaxHealth = maxHealth;
            }
        }

        // Falling below the KillZ height zeroes health and marks the death as a Z kill, which the
        // ZKill property exposes.
        if (transform.position.y < KillZ && !_killZtriggered)
        {
            //Kill this player
            _killZtriggered = true;
            _zKill = true;
            Health = 0;
        }
        else
        {
            //Refresh KillZ timer if the ship somehow
            //recovers
            _killZtriggered = false;
        }
        _collisionTimer += Time.deltaTime;
        // Position Z and rotation X/Z are frozen every frame unless a layer 21 contact lifted them
        // this frame. In that case they come back one Update later.
        if (!_constrainsWhereSet)
        {
            _rigidBody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        }
        else
        {
            _constrainsWhereSet = false;
        }
        // The particles stop as soon as the grind flag is clear. The flag itself clears after
        // _grindLeftWaitTime without a renewed contact.
        if(!_grindingLeft)
        {
            if(_psLeftWallGrind.isPlaying || _psLeftWallGrindSparks.isPlaying)
            {
                _psLeftWallGrind.Stop();
                _psLeftWallGrindSparks.Stop();
            }
        }
        if(_grindingLeft)
        {
            _grindLeftWaitTimer += Time.deltaTime;
            if (_grindLeftWaitTimer > _grindLeftWaitTime)
            {
                _grindingLeft = false;
            }
        }

        if (!_grindingRight)
        {
            if (_psRightWallGrind.isPlaying || _psRightWallGrindSparks.isPlaying)
            {
                _psRightWallGrind.Stop();
                _psRightWallGrindSparks.Stop();
            }
        }

        if (_grindingRight)
        {           
            _grindRightWaitTimer += Time.deltaTime;
            if (_grindRightWaitTimer > _grindRightWaitTime)
            {
                _grindingRight = false;
            }
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        // Collisions before the race starts produce no sound, effects or constraint changes.
        if (!GameManager.Instance.GameIsStarted)
            return;

        // Layer 21 contacts release all rigidbody constraints for this frame; the same layer deals
        // no damage in OnCollisionStay.
        if(collision.gameObject.layer == 21) //if ship crosses checkpoint
        {
            _constrainsWhereSet = true;
            _rigidBody.constraints = RigidbodyConstraints.None;
        }
        foreach (ContactPoint contact in collision.contacts)
        {
            if (collision.transform.CompareTag("Player"))
            {               
                AudioManager.Instance.PlayShipHit(_playerID);
            }
            else
            {
                Vector3 forw = transform.TransformDirection(Vector3.forward);
                // A dot product above -0.8 means the wall is not head-on. The sign of the cross
                // product's y component picks the side passed to the grind sound.
                if (Vector3.Dot(contact.normal, forw) > -.8f)
                {

                    if (Vector3.Cross(forw, contact.normal).y > 0)
                    {
                        if (_vB.GetSpeed() > _minParticleGrindSpeed)
                        {
                            AudioManager.Instance.PlayGrindSound(_playerID, false, contact.otherCollider.tag);
                        }
                        _collisionTimer = 0;
                    }
                    else
                    {
                        if (_vB.GetSpeed() > _minParticleGrindSpeed)
                        {
                            AudioManager.Instance.PlayGrindSound(_playerID, true, contact.otherCollider.tag);
                        }
                        _collisionTimer = 0;
                    }
                }


                // The generic wall-hit sound plays only when no grind is running, scaled by the
                // speed fraction.
                if (!_grindingRight && !_grindingLeft)
                {
                    AudioManager.Instance.PlayWallHitSounf(_playerID, _vB.GetVelocityPercentage());
                }
            }
            
        }
        _vB.HasCollided();
    }

    private void OnCollisionExit(Collision collision)
    {
        if (_vB != null)
        {
            // The wall flags outlive the contact by 0.2 s (see FixedUpdate).
            _timerWallCollision = 0.2f;
            AudioManager.Instance.StopGrindSound(_playerID);
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        float percentageSpeed = _vB.GetVelocityPercentage();

        // Layer 21 releases the constraints for as long as contact lasts.
        if (collision.gameObject.layer == 21) {
            _constrainsWhereSet = true;
            _rigidBody.constraints = RigidbodyConstraints.None;
        }

        if (collision.transform.CompareTag("Player")) {
            Vector3 forw = transform.TransformDirection(Vector3.forward);
            foreach (ContactPoint contact in collision.contacts)
            {
                Vector3 tp = Vector3.Cross(forw, contact.normal);
                GameObject ob = collision.gameObject;

                // Each dot product measures how far a ship's velocity points toward the contact
                // point. The ship with the larger value is treated as the one driving into the
                // other.
                float dotThis = Vector3.Dot(contact.point - transform.position, _rigidBody.velocity);
                float dotOther = Vector3.Dot(contact.point - ob.transform.position, ob.GetComponent<Rigidbody>().velocity);
                if (dotThis > dotOther)
                {
                    //This pushes other, speedbased
                    _rigidBody.AddForceAtPosition(contact.normal * _vB.GetSpeed() * dotThis * ShipCollisionStrength, contact.point, ForceMode.Impulse);
                    ob.GetComponent<VehicleBehaviour>().disableSideWayFriction(0.15f);
                }
                else
                {
                    //Other pushes this, speedbased
                    ob.GetComponent<Rigidbody>().AddForceAtPosition(contact.normal * ob.GetComponent<VehicleBehaviour>().GetSpeed() * dotOther * ob.GetComponent<PlayerCollision>().GetShipCollisionStrength(), contact.point, ForceMode.Impulse);
                    _vB.disableSideWayFriction(0.15f);
                }

                // The cross product's sign against the ship's up axis decides which side's scrape
                // effects run. The scrape sound plays only when that side's grind isn't already
                // active.
                if (Vector3.Dot(tp, transform.up) > 0)
                {

                    if (!_grindingLeft)
                    {
                        AudioManager.Instance.PlayShipScrape(_playerID);
                    }
                    if (_vB.GetSpeed() > _minParticleGrindSpeed)
                    {
                        if (!_psLeftWallGrind.isPlaying || !_psLeftWallGrindSparks.isPlaying)
                        {
                            _psLeftWallGrind.Play();
                            _psLeftWallGrindSparks.Play();
                        }
                        _grindingLeft = true;
                        _grindLeftWaitTimer = 0.0f;
                    }
                }
                else if (_vB.GetSpeed() > _minParticleGrindSpeed)
                {

                    if (!_grindingRight)
                    {
                        AudioManager.Instance.PlayShipScrape(_playerID);
                    }
                    if (!_psRightWallGrind.isPlaying || !_psRightWallGrindSparks.isPlaying)
                    {
                        _psRightWallGrind.Play();
                        _psRightWallGrindSparks.Play();
                    }
                    _grindingRight = true;
                    _grindRightWaitTimer = 0.0f;
                }
            }

            // A barrel-rolling ship throws the ship it touches into a strafe roll, directed away
            // from this ship.
            if (_vB.IsBarrelRolling())
            {
                GameObject g = collision.gameObject;

                g.GetComponent<VehicleBehaviour>().StartStrafeRoll(true, 0.7f, false, true, (g.transform.position - transform.position), 3.5f);
            }
        }
        else
        {
            float dmgAmount = 0;
            // Any contact other than a ship restarts the regeneration delay.
            _healthTimer = 0;

            // The part of the contact impulse along the ship's up axis is removed from its
            // velocity.
            Vector3 norm = Vector3.Dot(collision.impulse, transform.up) * transform.up;
            _rigidBody.AddForce(-norm, ForceMode.VelocityChange);
            foreach (ContactPoint contact in collision.contacts)
            {
                Vector3 forw = transform.TransformDirection(Vector3.forward);
                float res = Vector3.Dot(contact.normal, forw);
                // A contact normal nearly opposite to forward (dot below -0.8) above
                // FrontalCollisionMinSpeedPerc counts as a head-on crash and deals the full
                // FrontalCollisionDamage. Other contacts deal OtherCollisionDamge scaled by the
                // speed fraction.
                if (res < -.8f && percentageSpeed > FrontalCollisionMinSpeedPerc)
                {
                    dmgAmount = FrontalCollisionDamage;
                }
                else
                {
                    dmgAmount = OtherCollisionDamge * percentageSpeed;
                    float alpha = Vector3.Angle(forw, (transform.position - contact.point));
                    // Only contacts between 20 and 170 degrees from the forward axis count as side
                    // grinds. Below 40 degrees the ship gets a sideways velocity push of
                    // WallPushMagnitude away from the wall.
                    if (alpha > 20 && alpha < 170)
                    {
                        Vector3 tp = Vector3.Cross(forw, contact.normal);

                        if (Vector3.Dot(tp, transform.up) > 0)
                        {
                            if (_vB.GetSpeed() > _minParticleGrindSpeed)
                            {
                                if (!_psLeftWallGrind.isPlaying || !_psLeftWallGrindSparks.isPlaying)
                                {
                                    _psLeftWallGrind.Play();
                                    _psLeftWallGrindSparks.Play();
                                }
                                _grindingLeft = true;
                                _grindLeftWaitTimer = 0.0f;

                                if (alpha < 40)
                                {
                                    _rigidBody.AddForce(transform.right * WallPushMagnitude, ForceMode.VelocityChange);
                                }
                            }
                            _vB.WallColL = true;

                            // The grind sound is throttled: it replays only after
                            // CollionSoundRepeat seconds since the last one, measured by
                            // _collisionTimer, which Update advances.
                            if (_collisionTimer > CollionSoundRepeat)
                            {
                                if (_vB.GetSpeed() > _minParticleGrindSpeed)
                                {
                                    AudioManager.Instance.PlayGrindSound(_playerID, false, contact.otherCollider.tag);
                                }
                                _collisionTimer = 0;
                            }
                        }
                        else
                        {
                            if (_vB.GetSpeed() > _minParticleGrindSpeed)
                            {

                                if (!_psRightWallGrind.isPlaying || !_psRightWallGrindSparks.isPlaying)
                                {
                                    _psRightWallGrind.Play();
                                    _psRightWallGrindSparks.Play();
                                }
                                _grindingRight = true;
                                _grindRightWaitTimer = 0.0f;

                                if (alpha < 40)
                                {
                                    _rigidBody.AddForce(-transform.right * WallPushMagnitude, ForceMode.VelocityChange);
                                }
                            }
                            _vB.WallColR = true;

                            if (_collisionTimer > CollionSoundRepeat)
                            {
                                if (_vB.GetSpeed() > _minParticleGrindSpeed)
                                {
                                    AudioManager.Instance.PlayGrindSound(_playerID, true, contact.otherCollider.tag);
                                }
                                _collisionTimer = 0;
                            }
                        }
                    }
                }
                if (collision.gameObject.layer == 21)
                {
                    dmgAmount = 0;
                }
                // Damage is a rate per second applied for each contact point each frame. At 100
                // frontal damage and 60 fps, one contact point takes about 1.67 health per frame.
                Damage(dmgAmount* Time.deltaTime);
                _vB.HasCollided();
            }
        }
    }



    public void Respawn()
    {
        LastRespawnTimeStamp =  Time.timeSinceLevelLoad;
        // Respawn restores health to 1 whatever maxHealth is. It also fetches the colliders if
        // Start has not run yet.
        Health = 1;
        _onlineHealth = 1f;
        _zKill = false;
        _explosionHasPlayed = false;

        if(_allColliders == null)
        {
            _allColliders = GetComponents<Collider>();
        }

        for (var i = 0; i < _allColliders.Length; i++)
        {
            _allColliders[i].isTrigger = false;
        }

    }
    public void Damage(float damageAmount)
    {
        // Finished ships controlled on this machine take no damage or damage statistics.
        if (
            (GameManager.Instance.IsControlledPlayer(_playerID)//local player is controlled
            && _vB.HasFinished())//this player has finished
            )
        {
            return;//stops here so a player that finished cant colide
        }
        
        Health -= damageAmount;
        // The damage total for the player's race data is kept even though health is later clamped
        // or regenerated.
        GameManager.Instance.GetPlayerdata(_playerID).totalDamage += damageAmount;
    }



    public void SetPlayerCanvas(GameObject canvas)
    {
        _Canvas = canvas;
    }
    public float GetShipCollisionStrength()
    {
        return ShipCollisionStrength;
    }

    public void SetOnlineHealth(float health)
    {
        if (!_onlinePermaKill)
        {
            _onlineHealth = health;
        }
    }
    public void KillPlayer(bool onlinePermaKill = false)
    {
        // The slightly negative value makes Alive false. A permanent online kill also fixes the
        // mirrored online health below zero.
        Health = -0.1f;
        if (GameSetupScript.Instance.OnlineMode)
        {
            if(onlinePermaKill)
            {
                _onlinePermaKill = true;
                _onlineHealth = -0.1f;
            }
        }
    }
    public void HighDamagePlayer()
    {
        // Leaves the ship just alive at 0.1 health.
        Health = 0.1f;
        
    }

    public void SetHealth(float value)
    {
        // The upgrade value is added to the default of 1 for both the maximum and current health;
        // a value of 0.5 gives 1.5 for each.
        maxHealth = DefaultHealth + value;//Value in Upgrades stored;
        Health = DefaultHealth + value;
    }

    public bool isOnlinePermaDeath()
    {
        return _onlinePermaKill;
    }
    
    //
    // UNET serialization callbacks
    //
    private void UNetVersion() {
    }
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool isDirty = false;
        return isDirty;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
