/*
 * Plays a sound clip when a player ship enters the trigger, with pitch scaled by that ship's
 * velocity percentage. Player 0 and all other players are handled in separate branches. Each
 * branch caches its ship object lazily and passes a different first flag to PlaySFXClip.
 */
using UnityEngine;

public class PlaySoundClipOnTrigger : MonoBehaviour
{
    [SerializeField]
    AudioClip _clip;
    [SerializeField]
    float _clipVolume;

    GameObject _player1Obj = null;
    GameObject _player2Obj = null;

    [SerializeField]
    float _minimumVelocityPercentage = 0.2f;
    /// <summary>
    /// Base pitch at a velocity percentage of 1; lower speeds scale it down proportionally.
    /// </summary>
    float _pitch = 1.5f;

    void Start()
    {
        // This early lookup may return null, so the trigger handler looks it up again.
        _player1Obj = ObjectManager.Instance.GetPlayerShip( 0 );
    }

    void Update()
    {
    }

    void OnTriggerEnter( Collider other )
    {
        if ( other.CompareTag("Player") )
        {
            PlayerID player = other.gameObject.GetComponentInParent<PlayerID>();

            // Player 1
            if ( player.PlayerNumber == 0 )
            {
                if( _player1Obj == null )
                {
                    _player1Obj = ObjectManager.Instance.GetPlayerShip( 0 );
                }

                // Unlike the other branch, there is no null check after the lookup.
                VehicleBehaviour vehicle = _player1Obj.GetComponent<VehicleBehaviour>();
                float velocitytnorm = vehicle.GetVelocityPercentage();

                // Entries at or below the threshold make no sound, e.g. with the default 0.2, a
                // ship at 0.15 stays silent.
                if ( velocitytnorm > _minimumVelocityPercentage )
                {
                    // Example: a velocity percentage of 0.5 gives pitch 1.5 * 0.5 = 0.75.
                    float pitch = _pitch * velocitytnorm;
                    AudioManager.Instance.PlaySFXClip( true, _clip, pitch, _clipVolume );
                }
            }
            // Player 2
            else
            {
                if ( _player2Obj == null )
                {
                    // Caches whichever non-zero player entered first; a later entry by another
                    // non-zero player still reads this cached ship's velocity.
                    _player2Obj = ObjectManager.Instance.GetPlayerShip( player.PlayerNumber );
                }

                if ( _player2Obj != null )
                {
                    VehicleBehaviour vehicle = _player2Obj.GetComponent<VehicleBehaviour>();
                    float velocitytnorm = vehicle.GetVelocityPercentage();

                    if ( velocitytnorm > _minimumVelocityPercentage )
                    {
                        float pitch = _pitch * velocitytnorm;
                        AudioManager.Instance.PlaySFXClip( false, _clip, pitch, _clipVolume );
                    }
                }
            }
        }
    }
}
