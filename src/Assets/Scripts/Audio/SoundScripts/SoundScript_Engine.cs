/*
 * Drives a vehicle's FMOD engine loop and floor ambience from its driving state. Start creates and
 * starts the ambience and finds this player's camera, but the engine event is only created once
 * SetSHipNr picks one by ship index, and Update does nothing until then. Each frame Update feeds
 * pitch, RPM, load and camera shake parameters, then pauses or resumes both events from the game
 * state. HandleAmbientFloor is called from outside with a surface tag, and OnDestroy stops both
 * events.
 */
using FMODUnity;
using FMOD.Studio;
using UnityEngine;

public class SoundScript_Engine : MonoBehaviour
{
    [SerializeField]
    GameObject EnginePosition;

    [Header("Engine")]
    [SerializeField]
    [FMODUnity.EventRef] string EngineShip1;
    [FMODUnity.EventRef]
    [SerializeField] string EngineShip2;
    [FMODUnity.EventRef]
    [SerializeField] string EngineShip3;
    [SerializeField]
    float EngineIdleVolume = 0.5f;
    [SerializeField]
    float EngineMaxIdleVolume;


    [Header("FloorAmbient")]
    [FMODUnity.EventRef]
    [SerializeField] string _floorAmbient;

    EventInstance _EngineSounds;
    EventInstance _floorAmbientSounds;

    [Header("Engine Default")]
    [SerializeField]
    float EngineMinPitch = 0.5f;
    [SerializeField]
    float EngineMaxPitch = 1.5f;
    [SerializeField]
    float EngineMinVolume = 0.6f;
    [SerializeField]
    float EngineMaxVolume = 1f;

    [SerializeField]
    float _overalEngineVolume = 0.7f;

    VehicleBehaviour _vehicleBehaviour;
    VehicleControl _vehicleInput;
    CameraFollow _camera;
    bool _enableListner;
    int _shipNr = 0;
    /// <summary>
    /// Gates Update and makes SetSHipNr act only on its first call.
    /// </summary>
    bool _shipNrSet;
    /// <summary>
    /// Random offset given only to ships not controlled by a player; Update adds it to both ends of
    /// the pitch range.
    /// </summary>
    float _pitchoffset;
    int playerID = -1;

    // Start is called before the first frame update

    private void Start()
    {
        _floorAmbientSounds = RuntimeManager.CreateInstance(_floorAmbient);
        _vehicleBehaviour = GetComponent<VehicleBehaviour>();
        _vehicleInput = GetComponent<VehicleControl>();
        playerID = _vehicleBehaviour.GetPLayerID();

        // The camera list is indexed by player ID; a null entry leaves _camera null, and camera
        // shake is then never sent.
        if (ObjectManager.Instance.AllPlayerCameras[_vehicleBehaviour.GetPLayerID()] != null)
        {
            _camera = ObjectManager.Instance.AllPlayerCameras[_vehicleBehaviour.GetPLayerID()].GetComponent<CameraFollow>();
        }

        _floorAmbientSounds.start();
    }

    private void Update()
    {
        if (!_shipNrSet)
        {
            return;
        }

        float percentage = Mathf.Clamp01(_vehicleBehaviour.GetVelocityPercentage());
        // Squaring bends pitch toward the low end: a default velocity percentage of 0.5 gives
        // 0.25, so pitch is Lerp(0.5, 1.5, 0.25) = 0.75 plus the offset with the default range.
        float scaleFactor = Mathf.Clamp01(Mathf.Pow(_vehicleBehaviour.GetDefaultVelocityPercentage(), 2));

        _EngineSounds.setParameterValue("EnginePitch", Mathf.Lerp(EngineMinPitch + _pitchoffset, EngineMaxPitch + _pitchoffset, scaleFactor));
        _EngineSounds.setParameterValue("RPM", percentage);

        if (GameManager.Instance.IsControlledPlayer(playerID) && GameManager.Instance.GameIsStarted)
        {
            // Load is throttle relative to speed, clamped to 0..10 then scaled to 0..1: throttle 1
            // at velocity percentage 0.2 gives 5, so Load 0.5.
            float Load = _vehicleInput.GetThrottle() / _vehicleBehaviour.GetVelocityPercentage();
            Load = Mathf.Clamp(Load, 0.0f, 10.0f) / 10.0f;
            _EngineSounds.setParameterValue("Load", Load);
        }
        else
        {
            // Other ships get 1 / velocity percentage clamped to 0..1, so load stays full up to 1
            // and drops above it, for example 0.5 at 2.
            _EngineSounds.setParameterValue("Load", Mathf.Clamp(1/ _vehicleBehaviour.GetVelocityPercentage(),0.0f,1.0f));
        }
        if (_camera != null)
        {
            _EngineSounds.setParameterValue("CameraShake", _camera.GetShakePercentage());
        }
        HandleGamePause();
    }

    public void SetSHipNr(int shipNr)
    {
        if (_shipNrSet)
        {
            return;
        }
        _shipNr = shipNr;
        _shipNrSet = true;
        // Indexes 0, 1 and 2 pick the three engine events; any other index falls back to the
        // third.
        switch (_shipNr)
        {
            case 0:
                _EngineSounds = RuntimeManager.CreateInstance(EngineShip1);
                break;
            case 1:
                _EngineSounds = RuntimeManager.CreateInstance(EngineShip2);
                break;
            case 2:
                _EngineSounds = RuntimeManager.CreateInstance(EngineShip3);
                break;
            default:
                _EngineSounds = RuntimeManager.CreateInstance(EngineShip3);
                break;
        }

        // Attaching makes the 3D position of the engine sound follow EnginePosition.
        RuntimeManager.AttachInstanceToGameObject(_EngineSounds, EnginePosition.transform, new Rigidbody());
        // Player 0 gets 0; every other player gets 1.
        _EngineSounds.setParameterValue("PlayerIndex", playerID == 0 ? 0.0f : 1.0f);
        _EngineSounds.start();

      

        if (!GameManager.Instance.IsControlledPlayer(playerID))
        {
            // The pitch set here is overwritten by Update on the next frame; the offset lasts
            // through Update's pitch range.
            _pitchoffset =  Random.Range(0.0f, 1.0f);
            _EngineSounds.setParameterValue("EnginePitch", _pitchoffset);
        }

        if (_camera != null)
        {
            _EngineSounds.setParameterValue("CameraShake", _camera.GetShakePercentage());
        }
    }

    public void HandleAmbientFloor(string materialTag)
    {
        // Louder when hovering lower: hover percentage 0 gives 1.0 and 1 gives 0.5.
        float StartingVolume = (1 - _vehicleBehaviour.GetHoverPercentage()) / 2 + 0.5f;


        // Only the matching surface layer gets volume; an unknown tag mutes all three.
        switch (materialTag)
        {
            case "Desert":
                _floorAmbientSounds.setParameterValue("FloorDessertVolume", StartingVolume);
                _floorAmbientSounds.setParameterValue("FloorSnowVolume", 0.0f);
                _floorAmbientSounds.setParameterValue("FloorIceVolume", 0.0f);
                break;
            case "Snow":
                _floorAmbientSounds.setParameterValue("FloorDessertVolume", 0.0f);
                _floorAmbientSounds.setParameterValue("FloorSnowVolume", StartingVolume);
                _floorAmbientSounds.setParameterValue("FloorIceVolume", 0.0f);
                break;
            case "Ice":
                _floorAmbientSounds.setParameterValue("FloorDessertVolume", 0.0f);
                _floorAmbientSounds.setParameterValue("FloorSnowVolume", 0.0f);
                _floorAmbientSounds.setParameterValue("FloorIceVolume", StartingVolume);
                break;
            default:
                _floorAmbientSounds.setParameterValue("FloorDessertVolume", 0.0f);
                _floorAmbientSounds.setParameterValue("FloorSnowVolume", 0.0f);
                _floorAmbientSounds.setParameterValue("FloorIceVolume", 0.0f);
                break;
        }

        // The ambience RPM is only refreshed when this method is called, not in Update.
        _floorAmbientSounds.setParameterValue("RPM", Mathf.Clamp01(_vehicleBehaviour.GetVelocityPercentage()));
    }

    public void StartBoostSound(ref GameObject soundObject)
    {
        // After game over no boost sound is played.
        if (!GameManager.Instance.GameOver)
        {
           
            ResetSFXPitches();
            AudioManager.Instance.PlayBoostSound(playerID);
        }
    }

    public void ResetSFXPitches()
    {
    }

    void HandleGamePause()
    {
        // Both events pause before the game and countdown have started, or while paused before
        // game over; once the game is over they are never paused here.
        if ((GameManager.Instance.GameIsStarted == false && GameManager.Instance.CountdownIsStarted == false)
            || (GameManager.Instance.GameIsPaused == true && GameManager.Instance.GameOver == false))
        {
            _EngineSounds.setPaused(true);
            _floorAmbientSounds.setPaused(true);
        }
        else
        {
            if (GameManager.Instance.GameOver)
            {
                // At game over the ambience fades out while the engine keeps playing; this stop is
                // repeated on every frame after game over.
                _floorAmbientSounds.stop(STOP_MODE.ALLOWFADEOUT);
            }

            _EngineSounds.setPaused(false);
            _floorAmbientSounds.setPaused(false);

        }
        
        
    }

    private void OnDestroy()
    {
        // Stops both events at once so they do not keep sounding after the vehicle is gone.
        _EngineSounds.stop(STOP_MODE.IMMEDIATE);
        _floorAmbientSounds.stop(STOP_MODE.IMMEDIATE);
    }
}
