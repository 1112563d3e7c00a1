/*
 * Damages a player vehicle for as long as it stays in contact with this collider, provided the
 * collider is active and the vehicle's shield is off. Traps set it up through the setters. Each
 * physics contact applies _damagePerSecond times the frame's delta time and tells one linked trap
 * which player it hit.
 */
using UnityEngine;

public class DamageCollider : MonoBehaviour
{
    #region Public Methods

    public void SetDamagePerSecond(float damagePerSecond)
    {
        _damagePerSecond = damagePerSecond;
    }

    public void SetTrapIcicle(TrapIcile trapIcicle)
    {
        _trapIcile = trapIcicle;
    }

    public void SetGateTrap(GateTrap trap)
    {
        _gateTrap = trap;
    }

    public void SetSquashTrap(SquashingTrap trap)
    {
        _squashTrap = trap;
    }
    /// <summary>
    /// Contact damage is off until this is called with true, because _isActive starts false.
    /// </summary>
    public void isActive(bool isActive)
    {
        _isActive = isActive;
    }

    #endregion Public Methods

    #region Private Methods

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnCollisionStay(Collision collisionInfo)
    {
        if (!_isActive)
        {
            return;
        }

        if (collisionInfo.transform.CompareTag("Player"))
        {
            VehicleBehaviour vehicle = collisionInfo.gameObject.GetComponent<VehicleBehaviour>();
            if (vehicle != null && !vehicle.isShieldOn())
            {
                // Damage scales by frame time: 0.5 per second over a 0.02 s frame is 0.01.
                collisionInfo.gameObject.GetComponent<PlayerCollision>().Damage(_damagePerSecond * Time.deltaTime);
                // Only one trap is notified, checked in the order icicle, gate, squash; whichever
                // is set first wins.
                if (_trapIcile != null)
                {
                    _trapIcile.TrapHitPlayer(vehicle.GetPLayerID());
                }
                else if (_gateTrap != null)
                {
                    _gateTrap.TrapHitPlayer(vehicle.GetPLayerID());
                }
                else if (_squashTrap != null)
                {
                    _squashTrap.TrapHitPlayer(vehicle.GetPLayerID());
                }
            }
        }
    }

    #endregion Private Methods

    #region Private Fields

    [SerializeField] private float _damagePerSecond = 0.5f;
    private TrapIcile _trapIcile;
    private GateTrap _gateTrap;
    private SquashingTrap _squashTrap;
    private bool _isActive;

    #endregion Private Fields
}
