/*
 * A physics projectile that gets an impulse at Start and, through SetDirection, another scaled by
 * a speed. Any collision calls Explode, which acts once: it hides the mesh, freezes the body and
 * spawns a light. For each unshielded ship inside the radius, it applies knockback, damage and
 * camera shake scaled by distance, and reports the hit to the owning trap if one was set. The
 * object removes itself 6 seconds after Start or 1 second after exploding.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[RequireComponent(typeof(Rigidbody))]
public class SpaceProjectile : MonoBehaviour
{
    [SerializeField] private GameObject _explosionLight;

    /// <summary>
    /// This is the radius in world units inside which ships are hit. SetExplosionParamteres
    /// replaces it, with a default argument of 15.
    /// </summary>
    private float _explosionSphereRadius = 8.0f;
    private float _explosionStrengthMultiplyier = 5.0f;
    private float _explosionMaxDamage = 0.7f;
    [Header("CameraShake")]
    [SerializeField] private float _shakeStrength = 0.5f;
    [SerializeField] private float _shakeRange = 100.0f;
    private SpaceCannonsTrap _trapScript;

    private Rigidbody rgd;
    private MeshRenderer meshRend;
    private Collider col;
    private bool _exploded = false;

    // Start is called before the first frame update
    void Start() {
        rgd = GetComponent<Rigidbody>();
        meshRend = GetComponent<MeshRenderer>();
        col = GetComponent<Collider>();
        
        // Without an earlier SetDirection, _direction is Vector3.forward, a unit impulse along
        // world forward.
        rgd.AddForce(_direction, ForceMode.Impulse);

        // The projectile is removed after 6 seconds even if it never hits anything.
        Destroy(gameObject, 6);
    }

    Vector3 _direction = Vector3.forward;

    /// <summary>
    /// The direction is normalized, then scaled: direction (0,0,3) with speed 20 gives an impulse
    /// of (0,0,20). The impulse goes through rgd, which Start caches.
    /// </summary>
    public void SetDirection(Vector3 Direction, float speed = 1) {
        _direction = Direction.normalized * speed;
        
        rgd.AddForce(_direction, ForceMode.Impulse);
    }

    public void Explode() {
        // OnCollisionStay calls this every physics step while touching, so the flag keeps damage
        // and knockback to a single blast.
        if (_exploded)
        {
            return;
        }
        _exploded = true;

        // These are fetched again so the method also works when called before Start.
        rgd = GetComponent<Rigidbody>();
        meshRend = GetComponent<MeshRenderer>();
        col = GetComponent<Collider>();

        // After the blast, the object lingers hidden and kinematic for 1 second.
        Destroy(gameObject, 1);
        
        if (rgd == null)
        {
            UnityEngine.Debug.LogError("SpaceProjectile] Explode, rigidbody null");
        }
        else
        {
            rgd.isKinematic = true;
        }

        meshRend.enabled = false;
        
        Instantiate(_explosionLight, transform.localPosition, transform.localRotation);



        Vector3 direction = Vector3.zero;
        // AllPlayerShips, AllPlayerVehicleBehaviour and AllPlayerCameras are read with the same
        // index i, so they must line up per player.
        for (int i = 0; i < ObjectManager.Instance.AllPlayerShips.Length; i++)
        {
            VehicleBehaviour tempvB = ObjectManager.Instance.AllPlayerVehicleBehaviour[i];

            // Shielded ships get no damage, push, shake or hit report.
            if (tempvB.isShieldOn())
            {
                //shield
            }
            else
            {
                direction = transform.position - ObjectManager.Instance.AllPlayerShips[i].transform.position;
                float distance = direction.magnitude;

                // Falloff is linear. With radius 8 and a ship 2 away, the factor is (8-2)/8 =
                // 0.75, so push strength is 5*0.75 = 3.75 and damage is 0.7*0.75 = 0.525. At the
                // edge of the radius both reach zero.
                if (distance < _explosionSphereRadius)
                {

                    // -direction points from the blast to the ship, so the ship is pushed away
                    // from it.
                    ObjectManager.Instance.AllPlayerVehicleBehaviour[i].StartStrafeRoll(true, 0.5f, false, true, -direction, (_explosionStrengthMultiplyier * ((_explosionSphereRadius - distance) / _explosionSphereRadius)));

                    ObjectManager.Instance.AllPlayerShips[i].GetComponent<PlayerCollision>().Damage(_explosionMaxDamage * ((_explosionSphereRadius - distance) / _explosionSphereRadius));
                    
                    if (ObjectManager.Instance.AllPlayerCameras[i] != null)
                    {
                        ObjectManager.Instance.AllPlayerCameras[i].GetComponent<CameraFollow>().StartShakePosition(transform.position, _shakeStrength, _shakeRange);
                    }
                    
                    
                    // Hits are reported only when a trap registered itself through SetTrapScript.
                    if (_trapScript != null)
                    {
                        _trapScript.TrapHitPlayer(i);
                    }

                    
                }
            }
        }
    }

    private void OnCollisionEnter(Collision collision) {
        UnityEngine.Debug.Log("CollisionSpaceProjectile");
        Explode();
    }

    private void OnCollisionStay(Collision collision) {
        Explode();
    }

    public void SetExplosionParamteres(float ExplosionRadius = 15.0f, float ExplosionStrengthMultiplier = 5.0f) {
        _explosionSphereRadius = ExplosionRadius;
        _explosionStrengthMultiplyier = ExplosionStrengthMultiplier;
    }

    public void SetTrapScript(SpaceCannonsTrap trap) {
        _trapScript = trap;
    }
}
