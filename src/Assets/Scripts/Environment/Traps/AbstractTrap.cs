using UnityEngine;

/**
 * class AbstractTrap
 * Base of the track traps (tagged "EnvTrap"). A racer can fire a trap while he is TriggerTimeMin..TriggerTimeMax seconds
 * from reaching it (negative: past it) and has GetCost() pickups; the trap then works on the racer behind him
 * (GetTargetPlayer) and credits the racer who fired it once for every ship it hits.
 */
public abstract class AbstractTrap : MonoBehaviour
{
    [SerializeField]
    protected float TriggerTimeMin = 0f;
    [SerializeField]
    protected float TriggerTimeMax = 5f;
    [SerializeField]
    protected Transform _trackPos;
    [SerializeField]
    protected bool AlwaysAvailable;
    [SerializeField]
    protected bool Disabled;
    [SerializeField]
    protected bool _showDangerToEverybody = true;
    [SerializeField]
    protected bool _displayEffect = true;
    [SerializeField]
    protected Vector3 Dir;
    [SerializeField]
    private int _cost = 3;
    [SerializeField]
    private float _dangerShowTime = 7f;

    protected bool _isTriggered;
    protected bool _canReset;
    protected float _resetTime = 8f;
    protected bool PlayerHitTrap;
    protected float _trackPercentage = -1;
    protected bool[] _playerTrigger = new bool[0];

    private int _index = -1;
    private int _triggerPlayer = -1;
    private bool[] _hitPlayers = new bool[0];
    private float _resetTimer;

    private void Start()
    {
        if (_trackPos == null)
        {
            _trackPos = transform;
        }
        DerivedStart();
    }

    private void Update()
    {
        if (_trackPercentage < 0)
        {
            FindTrackPercentage();
        }

        UpdatePlayerTrigger();

        if (_isTriggered && _canReset)
        {
            _resetTimer -= Time.deltaTime;
            if (_resetTimer <= 0)
            {
                _isTriggered = false;
            }
        }

        DerivedUpdate();
    }

    protected virtual void DerivedStart()
    {
        FindTrackPercentage();
    }

    protected virtual void DerivedUpdate()
    {
    }

    protected abstract void DerivedTrigger();

    public void SetIndex(int index)
    {
        _index = index;
    }

    public int GetCost()
    {
        return _cost;
    }

    public bool IsAvailable(int playerId)
    {
        if (Disabled || _isTriggered || ObjectManager.Instance == null || ObjectManager.Instance.AllPlayerVehicleBehaviour == null)
        {
            return false;
        }
        if (!AlwaysAvailable && (!IsInWindow(playerId) || GetTargetIndex(playerId) < 0))
        {
            return false;
        }
        return ObjectManager.Instance.AllPlayerVehicleBehaviour[playerId].GetNumPickups() >= GetCost();
    }

    /// <summary>
    /// Fires the trap for the racer playerId; returns the pickups it costs him (0 if the trap could not fire).
    /// </summary>
    public int Trigger(int playerId, bool fromNetwork)
    {
        if (_isTriggered || Disabled)
        {
            return 0;
        }

        _triggerPlayer = playerId;
        _hitPlayers = new bool[ObjectManager.Instance.AllPlayerShips.Length];

        DerivedTrigger();

        _isTriggered = true;
        _resetTimer = _resetTime;

        if (_showDangerToEverybody)
        {
            WarnEverybody();
        }

        if (!fromNetwork && GameSetupScript.Instance.OnlineMode)
        {
            GameSparksMessages.Instance.MssSendTriggerTrap(_index);
        }

        return GetCost();
    }

    /// <summary>
    /// The ship the trap is aimed at: the racer behind the one who fired it (the one in front if he is last), or null.
    /// </summary>
    public GameObject GetTargetPlayer()
    {
        int target = GetTargetIndex(_triggerPlayer);
        if (target < 0)
        {
            return null;
        }
        return ObjectManager.Instance.AllPlayerShips[target];
    }

    /// <summary>
    /// A part of the trap hit the racer playerId: credits the racer who fired it, once per ship and per firing.
    /// </summary>
    public void TrapHitPlayer(int playerId)
    {
        if (_triggerPlayer < 0 || playerId < 0 || playerId == _triggerPlayer || playerId >= _hitPlayers.Length || _hitPlayers[playerId])
        {
            return;
        }
        _hitPlayers[playerId] = true;
        PlayerHitTrap = true;

        GameObject playerCamera = ObjectManager.Instance.AllPlayerCameras[playerId];
        if (_displayEffect && playerCamera != null && playerCamera.GetComponent<CameraFollow>() != null)
        {
            playerCamera.GetComponent<CameraFollow>().SetTrapDisplayEffect();
        }

        if (GameSetupScript.Instance.OnlineMode)
        {
            //online the machine that flies the hit ship reports the hit
            if (!GameManager.Instance.IsControlledPlayer(playerId))
            {
                return;
            }
            GameSparksMessages.Instance.MssSendHitControlledPlayerWithTrap(_triggerPlayer);
        }
        ObjectManager.Instance.AllPlayerVehicleBehaviour[_triggerPlayer].YourTrapHitAPlayer(playerId);
    }

    private void FindTrackPercentage()
    {
        if (ObjectManager.Instance == null || ObjectManager.Instance.RaceTrackManager == null || _trackPos == null)
        {
            return;
        }
        Vector3 position = _trackPos.position;
        _trackPercentage = ObjectManager.Instance.RaceTrackManager.GetTrackPercentage_OnlyInStart(ref position);
    }

    private void UpdatePlayerTrigger()
    {
        if (ObjectManager.Instance == null || ObjectManager.Instance.AllPlayerShips == null)
        {
            return;
        }
        GameObject[] ships = ObjectManager.Instance.AllPlayerShips;
        if (_playerTrigger.Length != ships.Length)
        {
            _playerTrigger = new bool[ships.Length];
        }
        for (int i = 0; i < ships.Length; i++)
        {
            _playerTrigger[i] = ships[i] != null && !Disabled && !_isTriggered && IsInWindow(i);
        }
    }

    //is the time in seconds the racer needs to reach the trap at his speed (negative once past it) inside the window?
    private bool IsInWindow(int playerId)
    {
        TrackManager track = ObjectManager.Instance.RaceTrackManager;
        if (_trackPercentage < 0 || track == null || track.GetTotalTrackLength() <= 0 || ObjectManager.Instance.AllPlayerVehicleBehaviour[playerId] == null)
        {
            return false;
        }
        float difference = _trackPercentage - track.GetPlayerTrackPercentage(playerId);
        difference -= Mathf.Floor(difference + 0.5f);
        float speed = Mathf.Max(ObjectManager.Instance.AllPlayerVehicleBehaviour[playerId].GetSpeed(), 1f);
        float timeToTrap = difference * track.GetTotalTrackLength() / speed;
        return timeToTrap >= TriggerTimeMin && timeToTrap <= TriggerTimeMax;
    }

    private int GetTargetIndex(int playerId)
    {
        if (playerId < 0 || ObjectManager.Instance == null || ObjectManager.Instance.RaceTrackManager == null)
        {
            return -1;
        }
        TrackManager track = ObjectManager.Instance.RaceTrackManager;
        if (track.GetLeadPlayerIndex() < 0)
        {
            return -1;
        }
        int target = track.GetPlayerIndexBehind(playerId);
        if (target < 0)
        {
            target = track.GetPlayerIndexInfront(playerId);
        }
        return target;
    }

    private void WarnEverybody()
    {
        GameObject trapObject = gameObject;
        GameObject target = GetTargetPlayer();
        GameObject[] ships = ObjectManager.Instance.AllPlayerShips;
        for (int i = 0; i < ships.Length; i++)
        {
            if (i == _triggerPlayer || ships[i] == null || ships[i] == target)
            {
                continue;
            }
            OnShipUI ui = ships[i].GetComponentInChildren<OnShipUI>();
            if (ui != null)
            {
                ui.IncomingDanger(ref trapObject, _dangerShowTime);
            }
        }
    }
}
