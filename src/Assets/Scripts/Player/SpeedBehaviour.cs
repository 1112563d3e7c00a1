using UnityEngine;

/// <summary>
/// SpeedBehaviour makes sure that this object attached to a player
/// stays behind it to be able to create the illusion of speed.
/// 
/// Currently not perfect but it does the job.
/// </summary>
public class SpeedBehaviour : MonoBehaviour
{
    // Player to follow, set in inspector at start only.
    [SerializeField]
    private GameObject _player;

    // Is used for keeping the distance from the player
    public float ParticleDistance = 20f;

    private void Awake()
    {
        // The particles stay stopped from Awake until something else starts them.
        GetComponent<ParticleSystem>().Stop();
    }

    // Update is called once per frame
    void Update ()
    {
        if (_player != null)
        {
            // Keep particles behind the player
            transform.position = _player.transform.position + (_player.transform.forward * ParticleDistance);
            // The emitter sits ParticleDistance along the player's forward axis, 20 units by
            // default. It keeps only the player's yaw, turned 180 degrees, with pitch and roll
            // zeroed.
            transform.eulerAngles = new Vector3(0f, _player.transform.eulerAngles.y + 180f, 0f);
        }
    }

    public void SetPlayer(GameObject player)
    {
        _player = player;
    }
}
