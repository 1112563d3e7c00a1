/*
 * Owns all FMOD sound for the game as one persistent component: it resolves mixer buses once,
 * rebuilds the per-scene music, countdown and ambient event instances whenever a scene loads, and
 * pushes the volume fields to the buses every frame. Start handles the first scene.
 * OnSceneWasChanged, subscribed at the end of Start, handles every later scene. Both pick the song
 * and ambient paths from the scene-name pair lists and then call LoadVolumeSettings to read
 * PlayerPrefs. Gameplay and menu code call the Play methods. Once FadeOutBackGroundMusic sets the
 * shared finished flag, most gameplay sounds stay silent until ResetValues clears it. Looping trap
 * sounds are appended to a list, and the list index handed back to callers is what StopTrapEffect
 * later uses.
 */
using FMOD;
using FMOD.Studio;
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.InteropServices;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set to true by StartBackgroundMusic and back to false by every ResetValues call.
    /// </summary>
    private bool _songStarted = false;
    /// <summary>
    /// Seconds left in the music fade-out, counted down by Update. While it is above zero, Update
    /// writes (1 - timer / FadeOutTime) / 2 to the song's FadeOut parameter. With FadeOutTime 20
    /// and 15 seconds left that is (1 - 0.75) / 2 = 0.125, and it rises toward 0.5 as the timer
    /// nears zero.
    /// </summary>
    private float FadeOutTimer = 0.0f;
    private float FadeOutTime = 20.0f;
    /// <summary>
    /// The pitch ResetSFXPitches restores on both AudioSource players.
    /// </summary>
    private const float DEFAULTPITCHVOLUME = 1f;

    /// <summary>
    /// Played by PlayPickupSound, attached to the picking ship so it follows that ship.
    /// </summary>
    [Header("other SFX")]
    [EventRef]
    [SerializeField]
    private string _pickupSound;

    /// <summary>
    /// Recreated on each scene load and started either at once in the menu or later by
    /// StartBackgroundMusic; Update drives its FadeOut parameter during the finish fade.
    /// </summary>
    private EventInstance _backGroundMusic;
    /// <summary>
    /// Built from the version 1 or version 2 start-sequence event, depending on UseVoiceOverV2 at
    /// the moment of creation, and started by PlayCountdownSound.
    /// </summary>
    private EventInstance _countDownMusic;
    /// <summary>
    /// Per-scene ambient loop; in game scenes Update feeds it the controlled player's height
    /// through the Height parameter.
    /// </summary>
    private EventInstance _ambientMusic;

    /// <summary>
    /// Unity AudioSource players that only ResetSFXPitches touches, and it checks each for null
    /// first.
    /// </summary>
    private AudioSource _leftSFXPlayer;
    private AudioSource _rightSFXPlayer;

    [EventRef]
    [SerializeField]
    private string _BoostpadSound;
    [EventRef]
    [SerializeField]
    private string _BoostSound;
    [EventRef]
    [SerializeField]
    private string _BoostFailSound;
    /// <summary>
    /// One reusable grind instance per player, indexed by player index and sized from GameManager's
    /// player count in game scenes. PlayGrindSound restarts the instance, and Update repositions it
    /// and sets its parameters each frame.
    /// </summary>
    private EventInstance[] _grindShot;
    [EventRef]
    [SerializeField]
    private string ExplosionSound;
    [EventRef]
    [SerializeField]
    private string MissleExplosionSound;
    [EventRef]
    [SerializeField]
    private string ClickSound;
    [EventRef]
    [SerializeField]
    private string _BarrelRollSound;
    [EventRef]
    [SerializeField]
    private string _grindSound;
    [EventRef]
    [SerializeField]
    private string _grindHitSound;
    [EventRef]
    [SerializeField]
    private string _groundHitSound;
    /// <summary>
    /// Holds the most recent ground-hit instance; each PlayGroundHitSound call overwrites it with a
    /// fresh one.
    /// </summary>
    private EventInstance _groundHitShot;
    [EventRef]
    [SerializeField]
    private string _ArrowBlinkSound;
    [EventRef]
    [SerializeField]
    private string _playerCrash;

    //UI
    [EventRef]
    [SerializeField]
    private string _buttonClickSound;
    [EventRef]
    [SerializeField]
    private string _buttonHoverSound;
    [EventRef]
    [SerializeField]
    private string _buttonClickDenied;
    [EventRef]
    [SerializeField]
    private string _costumizeShipOpening;
    [EventRef]
    [SerializeField]
    private string _previewWing;
    [EventRef]
    [SerializeField]
    private string _previewTransmission;
    [EventRef]
    [SerializeField]
    private string _previewPlating;
    [EventRef]
    [SerializeField]
    private string _previewDefault;
    [EventRef]
    [SerializeField]
    private string _menuShipSpin;
    [EventRef]
    [SerializeField]
    private string _costumizeShipClosing;
    [EventRef]
    [SerializeField]
    private string _HangerCamerSwoopInSound;
    [EventRef]
    [SerializeField]
    private string _HangerCamerSwoopOutSound;
    [EventRef]
    [SerializeField]
    private string _HangerCamerSwoopBetweenSound;


    /// <summary>
    /// Event path of the current background song. Scene loads overwrite it with the first matching
    /// scene pair; if no pair matches, the previous path is kept and that song is created again.
    /// </summary>
    [Header("Music")]
    [EventRef]
    public string Songs;
    [EventRef]
    public string Ambient;

    /// <summary>
    /// Linear gains the code sends to FMOD. LoadVolumeSettings overwrites these five from
    /// PlayerPrefs, defaulting master and music to 1 and the other three to 0.8.
    /// </summary>
    public float MusicVolume = 1f;
    /// <summary>
    /// Update pushes this to the master bus every frame, so a change here is heard on the next
    /// frame without further calls.
    /// </summary>
    public float MasterVolume = 1f;
    public float SFXRacingVolume = 1f;
    public float SFXMenuVolume = 1f;
    public float VoiceVolume = 1f;
    /// <summary>
    /// Scene name to song path; the search stops at the first entry whose SceneName equals the
    /// active scene's name, so a duplicate later entry is never reached.
    /// </summary>
    [SerializeField]
    [Header("BackgroundMusic")]
    private List<SceneSoundPair> _soundsScenePairs = new List<SceneSoundPair>();

    [SerializeField]
    [EventRef]
    private string _introSnapShot;
    /// <summary>
    /// Intro snapshot instance. It starts when a game scene loads, and Update stops it once when
    /// the countdown begins.
    /// </summary>
    private EventInstance _introSnapShotEvent;
    /// <summary>
    /// False from a game scene's start until the countdown starts; Update flips it to true so the
    /// intro-to-reverb snapshot swap runs only once per scene.
    /// </summary>
    private bool _introSnapShatSTopped = false;
    [SerializeField]
    [EventRef]
    private string _reverbSnapShot;
    /// <summary>
    /// Reverb snapshot created by Update at countdown start; setReverbVolume writes to its
    /// parameter, and scene loads stop and release it before the next race.
    /// </summary>
    private EventInstance _reverbSnapShotEvent;
    private bool _reverbSnapShotBool = false;

    /// <summary>
    /// Scene name to ambient path, searched the same first-match way as the song pairs.
    /// </summary>
    [SerializeField]
    [Header("AmbientMusic")]
    private List<SceneSoundPair> _ambientScenePairs = new List<SceneSoundPair>();
    /// <summary>
    /// Bus handles resolved by path in Awake. Update sets master, racing SFX, menu SFX (the UI bus)
    /// and voice every frame, while music volume is applied to the background instance with
    /// setVolume instead.
    /// </summary>
    private Bus _reverbBus;
    private Bus _masterBus;
    private Bus _SFXRacingBus;
    private Bus _SFXMenuBus;
    private Bus _voiceBus;
    private Bus _musicBus;
    private Bus _uiBus;

    /// <summary>
    /// Set by the first AudioManager to wake; the rest of the game reaches this component through
    /// it.
    /// </summary>
    public static AudioManager Instance;

    [SerializeField]
    private float _pickupVolume = 2f;
    [SerializeField]
    private float _decreaseMusicVolumeAfterFinish = 0.01f;
    [SerializeField]
    private float _maxMusicVolumeAfterFinish = 0.2f;

    /// <summary>
    /// Set by FadeOutBackGroundMusic and cleared by ResetValues. While true, most Play methods
    /// return early, and HandleGamePause stops pausing the countdown and releases it instead.
    /// </summary>
    bool _controlledplayerFinished;

    //Sound Variables for seperate area for variability. 
    [SerializeField]
    [Header("FinishVoiceOver")]
    private List<FMODTRack> _finishVoiceOver_V01 = new List<FMODTRack>();
    [SerializeField]
    private List<FMODTRack> _finishVoiceOver_V02 = new List<FMODTRack>();
    /// <summary>
    /// Level time of the last trapped-player voice line; -1 means none yet in this scene, which
    /// lets the next line play without waiting.
    /// </summary>
    float _playerTrappedLastTime = -1;
    /// <summary>
    /// Seconds after the last PlayGrindSound call before Update sets TrapOff to 1 on a grind
    /// instance that is still playing.
    /// </summary>
    private float _grindsoundLength = 0.2f;

    /// <summary>
    /// Per-player realtime of the last grind trigger; its length also sets how many players
    /// Update's grind loop visits.
    /// </summary>
    private float[] _grindTimeStarted;

    [Header("VoiceOvers")]
    [EventRef]
    [SerializeField]
    private string _VOTrapActivated_01;
    [SerializeField]
    [EventRef]
    private string _VOTrappedPlayer_01;
    [SerializeField]
    [EventRef]
    private string _VOTrappedPlayerTwice_01;
    [EventRef]
    [SerializeField]
    private string _VOTrappedPlayerTrice_01;
    [EventRef]
    [SerializeField]
    private string _VOTrappedPlayerMulti_01;
    [EventRef]
    [SerializeField]
    private string _trapAvailableSound_01;
    [EventRef]
    [SerializeField]
    private string _trapTriggeredSound_01;
    /// <summary>
    /// Start-sequence event used both for the countdown instance and for the announcer test voice.
    /// </summary>
    [EventRef]
    [SerializeField]
    private string _StartSequenceSound_01;

    //Voice overs v2
    [EventRef]
    [SerializeField]
    private string _VOTrapActivated_02;
    [EventRef]
    [SerializeField]
    private string _VOTrappedPlayer_02;
    [EventRef]
    [SerializeField]
    private string _VOTrappedPlayerTwice_02;
    [EventRef]
    [SerializeField]
    private string _VOTrappedPlayerTrice_02;
    [EventRef]
    [SerializeField]
    private string _VOTrappedPlayerMulti_02;
    [EventRef]
    [SerializeField]
    private string _trapAvailableSound_02;
    [EventRef]
    [SerializeField]
    private string _trapTriggeredSound_02;
    [EventRef]
    [SerializeField]
    private string _StartSequenceSound_02;
    /// <summary>
    /// Read at play time by each voice-over method, but the countdown instance only reads it when
    /// Start or a scene load creates that instance, so a change reaches the countdown only after
    /// the next scene load.
    /// </summary>
    public bool UseVoiceOverV2 = false;

    [SerializeField]
    [Header("Traps")]
    [EventRef]
    private string _boxExplosionSound;
    [EventRef]
    [SerializeField]
    private string _boxImpactSound;
    [EventRef]
    [SerializeField]
    private string _condensationAirSound;
    [EventRef]
    [SerializeField]
    private string _condensationImpactSound;
    /// <summary>
    /// Trap sound instances in call order. Entries are only ever appended, so an index returned by
    /// a Play method keeps pointing at the same instance for StopTrapEffect. Scene loads stop every
    /// valid entry but leave the list in place.
    /// </summary>
    private List<EventInstance> _trapSoundInstancesList = new List<EventInstance>();
    [EventRef]
    [SerializeField]
    private string _doorCloseSound;
    [EventRef]
    [SerializeField]
    private string _doorOpenSound;
    [EventRef]
    [SerializeField]
    private string _electricLoopSound;
    [EventRef]
    [SerializeField]
    private string _EMPForceFieldSound;
    [EventRef]
    [SerializeField]
    private string _EMPImpactSound;
    [EventRef]
    [SerializeField]
    private string _engineTrapSound;
    [EventRef]
    [SerializeField]
    private string _iceImpactSound;
    [EventRef]
    [SerializeField]
    private string _iceSteamSound;
    [EventRef]
    [SerializeField]
    private string _icicleSound;
    [EventRef]
    [SerializeField]
    private string _lazerFireSound;
    [EventRef]
    [SerializeField]
    private string _lazerForceFieldSound;
    /// <summary>
    /// Distance that maps to 1 in the DistanceToPlayer1 parameter: 350 units gives 0.5, and 1000
    /// units is clamped to 1.
    /// </summary>
    float _maxDistancePLayerParamtere = 700.0f;
    [EventRef]
    [SerializeField]
    private string _forceFieldSound;
    [EventRef]
    [SerializeField]
    private string _mineAppearSound;
    [EventRef]
    [SerializeField]
    private string _mineExplosionSound;
    [EventRef]
    [SerializeField]
    private string _rockExplosionSound;
    [EventRef]
    [SerializeField]
    private string _rockImpactSound;
    [EventRef]
    [SerializeField]
    private string _treeFallingSound;
    [EventRef]
    [SerializeField]
    private string _treeImpactSound;
    [EventRef]
    [SerializeField]
    private string _squashTrapSound;
    [SerializeField]
    [EventRef]
    private string _inverseTrapSound;
    [EventRef]
    [SerializeField]
    private string _flameThrowerTrapSound;
    int debugTestInt = 0;
    /// <summary>
    /// Last announcer test instance, kept so the next PlayAnnouncerTestVoice call can stop it
    /// before starting another.
    /// </summary>
    private EventInstance _voiceOverTestInstance;

    void Awake()
    {
        // The first copy becomes the singleton and survives scene loads; any later copy destroys
        // its own GameObject and never resolves buses.
        if (AudioManager.Instance == null)
        {
            AudioManager.Instance = this;
            DontDestroyOnLoad(this.gameObject);
            // "bus:/" is the FMOD Studio path of the master bus; the other paths name sub-buses
            // defined in the FMOD project.
            _masterBus = FMODUnity.RuntimeManager.GetBus("bus:/");
            _reverbBus = FMODUnity.RuntimeManager.GetBus("bus:/Reverb");
            _SFXRacingBus = FMODUnity.RuntimeManager.GetBus("bus:/Master SFX");
            _SFXMenuBus = FMODUnity.RuntimeManager.GetBus("bus:/UI");
            _voiceBus = FMODUnity.RuntimeManager.GetBus("bus:/Voice");
            _musicBus = FMODUnity.RuntimeManager.GetBus("bus:/Music");
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Runs on every scene loaded after the first, because Start subscribes it to sceneLoaded. The
    /// steps are: clear the per-race flags, replace the background song, rebuild the per-player
    /// grind instances and the snapshots for game scenes, replace the countdown and ambient
    /// instances, and stop the trap sounds.
    /// </summary>
    private void OnSceneWasChanged(Scene scene, LoadSceneMode sceneMode)
    {
        ResetValues();
        // The previous scene's song is stopped and released before the handle is overwritten, so
        // the old instance is freed instead of being left playing.
        _backGroundMusic.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        _backGroundMusic.release();
        // Only game scenes and the menu get a new background song; in any other scene the released
        // handle remains.
        if (GameSetupScript.Instance.IsThisAGameScene() || SceneManager.GetActiveScene().name.Equals("MenuScene"))
        {
            for (int i = 0; i < _soundsScenePairs.Count; i++)
            {
                if (SceneManager.GetActiveScene().name.Equals(_soundsScenePairs[i].SceneName))
                {
                    Songs = _soundsScenePairs[i].Sound;
                    break;
                }
            }
            _backGroundMusic = RuntimeManager.CreateInstance(Songs);

            // Only the menu starts its song at once; in game scenes it waits for
            // StartBackgroundMusic.
            if (SceneManager.GetActiveScene().name.Equals("MenuScene"))
            {
                _backGroundMusic.start();
            }
            // Loads the stored levels first so the setVolume below applies the saved music level,
            // not the previous field value.
            LoadVolumeSettings();

            _backGroundMusic.setVolume(MusicVolume);
            // Resets the fade so a song that faded out at the end of the previous race starts at
            // full level.
            _backGroundMusic.setParameterValue("FadeOut", 0);
        }

        if (GameSetupScript.Instance.IsThisAGameScene())
        {
            // Sized from the current race's player count. Each player gets a fresh timestamp of
            // now and an unstarted grind instance.
            _grindTimeStarted = new float[GameManager.Instance.GetNrofPlayers()];
           
            _grindShot = new EventInstance[GameManager.Instance.GetNrofPlayers()];
            for (int i = 0; i < _grindTimeStarted.Length; i++)
            {
                _grindTimeStarted[i] = Time.realtimeSinceStartup;
                _grindShot[i] = RuntimeManager.CreateInstance(_grindSound);
            }
            // A reverb snapshot left from the previous race is zeroed and stopped, so the intro
            // snapshot starts alone.
            if (_reverbSnapShotEvent.isValid())
            {
                setReverbVolume(0);
                _reverbSnapShotEvent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                _reverbSnapShotEvent.release();
            }
            // Reuses a still-valid intro snapshot handle and creates one otherwise. Either way it
            // is started and the flag is cleared, so Update swaps it for reverb at the next
            // countdown.
            if (!_introSnapShotEvent.isValid())
            {
                _introSnapShotEvent = FMODUnity.RuntimeManager.CreateInstance(_introSnapShot);
                _introSnapShotEvent.start();
                _introSnapShatSTopped = false;
            }
            else
            {
                _introSnapShotEvent.start();
                _introSnapShatSTopped = false;
            }
        }

        // The countdown instance is replaced on every scene load so it follows the current
        // UseVoiceOverV2 choice.
        _countDownMusic.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        _countDownMusic.release();
        if (UseVoiceOverV2)
        {
            _countDownMusic = RuntimeManager.CreateInstance(_StartSequenceSound_02);
        }
        else
        {
            _countDownMusic = RuntimeManager.CreateInstance(_StartSequenceSound_01);
        }
        // Runs for every scene type, including those that skipped the block above, so the volume
        // fields always match PlayerPrefs after a load.
        LoadVolumeSettings();
        
        // Old ambient instance is stopped and freed in every scene; a new one is created and
        // started only for game scenes and the menu.
        _ambientMusic.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        _ambientMusic.release();

        if (GameSetupScript.Instance.IsThisAGameScene() || SceneManager.GetActiveScene().name.Equals("MenuScene"))
        {
            for (int i = 0; i < _ambientScenePairs.Count; i++)
            {
                if (SceneManager.GetActiveScene().name.Equals(_ambientScenePairs[i].SceneName))
                {
                    Ambient = _ambientScenePairs[i].Sound;
                    break;
                }
            }
            _ambientMusic = RuntimeManager.CreateInstance(Ambient);

            _ambientMusic.start();
        }

        // Cuts every stored trap sound immediately so no loop carries over into the new scene.
        for (int i = 0; i < _trapSoundInstancesList.Count; i++)
        {
            EventInstance tempSoundInstance = _trapSoundInstancesList[i];
            if (tempSoundInstance.isValid())
            {
                _trapSoundInstancesList[i].stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            }
        }
    }

    /// <summary>
    /// Sets up the first scene, which sceneLoaded does not report to this component because the
    /// subscription happens at the end of this method. Unlike OnSceneWasChanged, it creates the
    /// background instance whatever the scene type, and it always creates a new intro snapshot in
    /// game scenes.
    /// </summary>
    void Start()
    {
        ResetValues();
        for (int i = 0; i < _soundsScenePairs.Count; i++)
        {
            if (SceneManager.GetActiveScene().name.Equals(_soundsScenePairs[i].SceneName))
            {
                Songs = _soundsScenePairs[i].Sound;
                break;
            }
        }
        // Uses the first scene-pair match, or the Songs value set in the Inspector if none
        // matches.
        _backGroundMusic = RuntimeManager.CreateInstance(Songs);

        if (UseVoiceOverV2)
        {
            _countDownMusic = RuntimeManager.CreateInstance(_StartSequenceSound_02);
        }
        else
        {
            _countDownMusic = RuntimeManager.CreateInstance(_StartSequenceSound_01);
        }

        if (GameSetupScript.Instance.IsThisAGameScene() || SceneManager.GetActiveScene().name.Equals("MenuScene"))
        {
            for (int i = 0; i < _ambientScenePairs.Count; i++)
            {
                if (SceneManager.GetActiveScene().name.Equals(_ambientScenePairs[i].SceneName))
                {
                    Ambient = _ambientScenePairs[i].Sound;
                    break;
                }
            }
            _ambientMusic = RuntimeManager.CreateInstance(Ambient);

            _ambientMusic.start();
            LoadVolumeSettings();
        }

        // Subscribed only after the first scene is set up; OnSceneWasChanged handles every scene
        // loaded after this.
        SceneManager.sceneLoaded += OnSceneWasChanged;
        LoadVolumeSettings();

        _backGroundMusic.setVolume(MusicVolume);
        if (SceneManager.GetActiveScene().name.Equals("MenuScene"))
        {
            _backGroundMusic.start();
        }
        _backGroundMusic.setParameterValue("FadeOut", 0);

        // The countdown shares the music level.
        _countDownMusic.setVolume(MusicVolume);

        // Game-scene setup for the first scene: per-player grind instances, removal of any reverb
        // snapshot, and a new intro snapshot.
        if (GameSetupScript.Instance.IsThisAGameScene())
        {
            _grindTimeStarted = new float[GameManager.Instance.GetNrofPlayers()];

            _grindShot = new EventInstance[GameManager.Instance.GetNrofPlayers()];
            for (int i = 0; i < _grindTimeStarted.Length; i++)
            {
                _grindTimeStarted[i] = Time.realtimeSinceStartup;
                _grindShot[i] = RuntimeManager.CreateInstance(_grindSound);
            }

            if (_reverbSnapShotEvent.isValid())
            {
                setReverbVolume(0);
                _reverbSnapShotEvent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                _reverbSnapShotEvent.release();
            }

            // A new instance is created here without checking for an old one; this path runs once,
            // for the first scene.
            _introSnapShotEvent = FMODUnity.RuntimeManager.CreateInstance(_introSnapShot);
            _introSnapShotEvent.start();
            _introSnapShatSTopped = false;
        }
    }

    /// <summary>
    /// Each frame: push the volume fields to the buses, then in game scenes handle pause, feed the
    /// ambient height, advance the music fade, swap snapshots at countdown and update each grind
    /// instance.
    /// </summary>
    void Update()
    {
        // Setting bus volumes every frame means code that only changes a volume field, such as a
        // settings slider, is heard without calling anything else.
        _masterBus.setVolume(MasterVolume);
        _SFXRacingBus.setVolume(SFXRacingVolume);
        _SFXMenuBus.setVolume(SFXMenuVolume);
        _voiceBus.setVolume(VoiceVolume);

        if (GameSetupScript.Instance.IsThisAGameScene())
        {
            HandleGamePause();

            if (ObjectManager.Instance.RaceTrackManager._startTracking)
            {
                // Runs only after the track manager starts tracking; the Height value is taken for
                // the first controlled player, so one ambient instance follows that player.
                _ambientMusic.setParameterValue("Height", ObjectManager.Instance.RaceTrackManager.GetHeightPercentage(GameManager.Instance.GetFirstControlledPlayerIndex()));
            }
            if (FadeOutTimer > 0)
            {
                // Example with FadeOutTime 20: 10 seconds left gives (1 - 0.5) / 2 = 0.25. The
                // timer is decremented after the write, so the last write happens while the timer
                // is still above zero and the parameter stays just under 0.5.
                _backGroundMusic.setParameterValue("FadeOut", (1 - Mathf.Clamp01(FadeOutTimer / FadeOutTime)) / 2f);
                FadeOutTimer -= Time.deltaTime;
            }
        }

        if (GameSetupScript.Instance.IsThisAGameScene())
        {
            // One-time swap when the countdown begins: the intro snapshot is stopped and freed,
            // any old reverb snapshot is replaced with a new one, and reverb starts at zero. The
            // flag keeps later frames from repeating it.
            if (GameManager.Instance.CountdownIsStarted && !_introSnapShatSTopped)
            {
                _introSnapShotEvent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                _introSnapShotEvent.release();

                _reverbSnapShotEvent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                _reverbSnapShotEvent.release();

                _reverbSnapShotEvent = FMODUnity.RuntimeManager.CreateInstance(_reverbSnapShot);
                _reverbSnapShotEvent.start();

                AudioManager.Instance.setReverbVolume(0);
                _introSnapShatSTopped = true;
            }

            // For each player, the grind instance is moved to that ship and given its speed. An
            // instance still playing more than _grindsoundLength after its last trigger gets
            // TrapOff 1, anything else gets 0. Example: triggered at 5.00 s and still playing at
            // 5.25 s, 0.25 > 0.2, so TrapOff becomes 1 until PlayGrindSound is called again.
            for (int i = 0; i < _grindTimeStarted.Length; ++i)
            {
                _grindShot[i].set3DAttributes(RuntimeUtils.To3DAttributes(ObjectManager.Instance.AllPlayerShips[i]));

                _grindShot[i].setParameterValue("SpeedPercentage", ObjectManager.Instance.AllPlayerVehicleBehaviour[i].GetVelocityPercentage());

                FMOD.Studio.PLAYBACK_STATE playbackState;
                _grindShot[i].getPlaybackState(out playbackState);
                if (playbackState == FMOD.Studio.PLAYBACK_STATE.PLAYING && Time.realtimeSinceStartup - _grindTimeStarted[i] > _grindsoundLength)
                {
                    _grindShot[i].setParameterValue("TrapOff", 1);
                }
                else
                {
                    _grindShot[i].setParameterValue("TrapOff", 0);
                }
            }
        }
    }

    /// <summary>
    /// Reads each of the five settings from PlayerPrefs. A missing key gets its default, which is
    /// also written back, so every key exists after the first call. Uses the same keys as
    /// SaveVolumeSettings.
    /// </summary>
    public void LoadVolumeSettings()
    {
        if (PlayerPrefs.HasKey("MasterVolumeSetting"))
        {
            MasterVolume = PlayerPrefs.GetFloat("MasterVolumeSetting");
        }
        else
        {
            MasterVolume = 1f;
            PlayerPrefs.SetFloat("MasterVolumeSetting", MasterVolume);
        }
        //music
        if (PlayerPrefs.HasKey("MusicSetting"))
        {
            MusicVolume = PlayerPrefs.GetFloat("MusicSetting");
        }
        else
        {
            MusicVolume = 1f;
            PlayerPrefs.SetFloat("MusicSetting", MusicVolume);
        }
        // Music is the only level applied to an instance here; the other four reach their buses on
        // the next Update.
        _backGroundMusic.setVolume(MusicVolume);

        //SFXRacing
        if (PlayerPrefs.HasKey("SFXRacingSetting"))
        {
            SFXRacingVolume = PlayerPrefs.GetFloat("SFXRacingSetting");
        }
        else
        {
            // Racing SFX, menu SFX and voice default to 0.8, below the 1.0 default of master and
            // music.
            SFXRacingVolume = 0.8f;
            PlayerPrefs.SetFloat("SFXRacingSetting", SFXRacingVolume);
        }

        //SFXMenu
        if (PlayerPrefs.HasKey("SFXMenuSetting"))
        {
            SFXMenuVolume = PlayerPrefs.GetFloat("SFXMenuSetting");
        }
        else
        {
            SFXMenuVolume = 0.8f;
            PlayerPrefs.SetFloat("SFXMenuSetting", SFXMenuVolume);
        }

        //Voice
        if (PlayerPrefs.HasKey("VoiceSetting"))
        {
            VoiceVolume = PlayerPrefs.GetFloat("VoiceSetting");
        }
        else
        {
            VoiceVolume = 0.8f;
            PlayerPrefs.SetFloat("VoiceSetting", VoiceVolume);
        }
    }

    /// <summary>
    /// Stores the five current fields under the keys LoadVolumeSettings reads, and reapplies the
    /// music level to the playing song at once.
    /// </summary>
    public void SaveVolumeSettings()
    {
        PlayerPrefs.SetFloat("MasterVolumeSetting", MasterVolume);

        PlayerPrefs.SetFloat("MusicSetting", MusicVolume);
        _backGroundMusic.setVolume(MusicVolume);

        PlayerPrefs.SetFloat("SFXRacingSetting", SFXRacingVolume);
        PlayerPrefs.SetFloat("SFXMenuSetting", SFXMenuVolume);
        PlayerPrefs.SetFloat("VoiceSetting", VoiceVolume);
    }

    /// <summary>
    /// Called every frame from Update in game scenes. While the game is paused and the controlled
    /// player has not finished, only the countdown is paused. In every other frame the song,
    /// ambient and countdown are unpaused, so nothing here ever pauses the song or ambient.
    /// </summary>
    void HandleGamePause()
    {
        if (GameSetupScript.Instance.IsThisAGameScene())
        {
            if (GameManager.Instance.GameIsPaused && !_controlledplayerFinished)
            {
                _countDownMusic.setPaused(true);
            }
            else
            {
                if (_controlledplayerFinished)
                {
                    // After the finish the countdown handle is released. FMOD frees a released
                    // instance only once it has stopped, so a countdown still sounding is not cut
                    // off.
                    _countDownMusic.release();
                }
                _backGroundMusic.setPaused(false);
                _ambientMusic.setPaused(false);
                _countDownMusic.setPaused(false);
            }
        }
    }

    /// <summary>
    /// Called from Start and from each scene load, so every race starts with no fade, no
    /// trapped-line history and the finished flag cleared, which makes the gated sounds audible
    /// again.
    /// </summary>
    void ResetValues()
    {
        FadeOutTimer = 0.0f;
        _songStarted = false;
        _playerTrappedLastTime = -1;
        _controlledplayerFinished = false;
    }

    /// <summary>
    /// Starts the song created at scene load; in game scenes nothing else starts it.
    /// </summary>
    public void StartBackgroundMusic()
    {
        _backGroundMusic.start();
        _songStarted = true;
    }

    public void StopMusic()
    {
    }


    //FMOD SFX - ExplosionSound
    public void PlayExplosionSound(int PlayerIndex)
    {
        // Common guard: nothing plays once the controlled player has finished, or for a ship index
        // GameManager does not report as controlled.
        if (_controlledplayerFinished || !GameManager.Instance.IsControlledPlayer(PlayerIndex)) { return; }
        // PlayOneShotAttached fires and forgets an event that follows the ship's GameObject; the
        // index must be valid in AllPlayerShips.
        RuntimeManager.PlayOneShotAttached(ExplosionSound, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
    }

    //UI
    public void PlayClickSound(int PlayerIndex)
    {
        if (_controlledplayerFinished || !GameManager.Instance.IsControlledPlayer(PlayerIndex)) { return; }
        RuntimeManager.PlayOneShotAttached(ClickSound, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
    }

    //FMOD SFX - BarrelRollSound
    public void PlayBarrelRolSound(int PlayerIndex)
    {
        if (_controlledplayerFinished || !GameManager.Instance.IsControlledPlayer(PlayerIndex)) { return; }
        RuntimeManager.PlayOneShotAttached(_BarrelRollSound, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
    }

    /// <summary>
    /// Only the finished flag gates this one, so pickups by any ship are heard, controlled or not.
    /// </summary>
    public void PlayPickupSound(int PlayerIndex)
    {
        if (!_controlledplayerFinished)
        {
            RuntimeManager.PlayOneShotAttached(_pickupSound, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
        }
    }

    /// <summary>
    /// Menu and UI sounds play without a position and without the finished guard.
    /// </summary>
    public void PlayMenuShipSpin()
    {
        RuntimeManager.PlayOneShot(_menuShipSpin);
    }


    //FMOD SFX - BoostSound
    public void PlayBoostSound(int PlayerIndex)
    {
        // Like the pickup sound, gated only by the finished flag, so every ship's boost is heard.
        if (!_controlledplayerFinished)
        {
            RuntimeManager.PlayOneShotAttached(_BoostSound, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
        }
    }

    //FMOD SFX - BoostpadSound
    public void PlayBoostpadSound(int PlayerIndex)
    {
        if (!_controlledplayerFinished)
        {
            RuntimeManager.PlayOneShotAttached(_BoostpadSound, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
        }
    }

    /// <summary>
    /// Only a controlled ship's failed boost is heard.
    /// </summary>
    public void PlayBoostFailSound(int PlayerIndex)
    {
        if (_controlledplayerFinished || !GameManager.Instance.IsControlledPlayer(PlayerIndex)) { return; }
        if (!_controlledplayerFinished)
        {
            RuntimeManager.PlayOneShotAttached(_BoostFailSound, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
        }
    }

    public void PlayCostumizeShipOpening()
    {
        RuntimeManager.PlayOneShot(_costumizeShipOpening);
    }

    public void PlayCostumizeShipClosing()
    {
        RuntimeManager.PlayOneShot(_costumizeShipClosing);
    }

    public void StopGrindSound(int PlayerIndex)
    {
    }

    /// <summary>
    /// Each call refreshes this player's timestamp and clears TrapOff, which keeps a playing grind
    /// alive against Update's timeout. The material is chosen only when the instance is stopped or
    /// stopping, so a new tag during an ongoing grind has no effect until the sound ends. The
    /// instance must have been created at scene load, so this works only in game scenes.
    /// </summary>
    public void PlayGrindSound(int PlayerIndex, bool isRight, string materialTag)
    {
        if (_controlledplayerFinished || !GameManager.Instance.IsControlledPlayer(PlayerIndex)) { return; }

        _grindTimeStarted[PlayerIndex] = Time.realtimeSinceStartup;
        _grindShot[PlayerIndex].setParameterValue("TrapOff", 0);

        FMOD.Studio.PLAYBACK_STATE playbackState;
        _grindShot[PlayerIndex].getPlaybackState(out playbackState);

        if (!_controlledplayerFinished)
        {
            if (playbackState == FMOD.Studio.PLAYBACK_STATE.STOPPED || playbackState == FMOD.Studio.PLAYBACK_STATE.STOPPING)
            {
                // Exactly one Grind* parameter is set to 1. "Metal" sets GrindMetal, and any other
                // tag, or null, falls to the default case and sets GrindDefault.
                switch (materialTag)
                {
                    case "Rock":
                        _grindShot[PlayerIndex].setParameterValue("GrindDefault", 0);
                        _grindShot[PlayerIndex].setParameterValue("GrindMetal", 0);
                        _grindShot[PlayerIndex].setParameterValue("GrindRock", 1);
                        _grindShot[PlayerIndex].setParameterValue("GrindPlayer", 0);
                        _grindShot[PlayerIndex].setParameterValue("GrindIce", 0);
                        break;

                    case "Metal":
                        _grindShot[PlayerIndex].setParameterValue("GrindDefault", 0);
                        _grindShot[PlayerIndex].setParameterValue("GrindMetal", 1);
                        _grindShot[PlayerIndex].setParameterValue("GrindRock", 0);
                        _grindShot[PlayerIndex].setParameterValue("GrindPlayer", 0);
                        _grindShot[PlayerIndex].setParameterValue("GrindIce", 0);
                        break;

                    case "Player":
                        _grindShot[PlayerIndex].setParameterValue("GrindDefault", 0);
                        _grindShot[PlayerIndex].setParameterValue("GrindMetal", 0);
                        _grindShot[PlayerIndex].setParameterValue("GrindRock", 0);
                        _grindShot[PlayerIndex].setParameterValue("GrindPlayer", 1);
                        _grindShot[PlayerIndex].setParameterValue("GrindIce", 0);
                        break;

                    case "Ice":
                        _grindShot[PlayerIndex].setParameterValue("GrindDefault", 0);
                        _grindShot[PlayerIndex].setParameterValue("GrindMetal", 0);
                        _grindShot[PlayerIndex].setParameterValue("GrindRock", 0);
                        _grindShot[PlayerIndex].setParameterValue("GrindPlayer", 0);
                        _grindShot[PlayerIndex].setParameterValue("GrindIce", 1);
                        break;
                    default:
                        _grindShot[PlayerIndex].setParameterValue("GrindDefault", 1);
                        _grindShot[PlayerIndex].setParameterValue("GrindMetal", 0);
                        _grindShot[PlayerIndex].setParameterValue("GrindRock", 0);
                        _grindShot[PlayerIndex].setParameterValue("GrindPlayer", 0);
                        _grindShot[PlayerIndex].setParameterValue("GrindIce", 0);
                        break;
                }

                // The stop cuts any fading tail of a stopping instance, so start always plays the
                // grind from its beginning.
                _grindShot[PlayerIndex].stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                _grindShot[PlayerIndex].start();
            }
        }
    }

    //FMOD SFX - Grindhit
    public void PlayWallHitSounf(int playerID, float speedPercentage)
    {
        if (!_controlledplayerFinished)
        {
            RuntimeManager.PlayOneShotAttachedGetInstance(_grindHitSound, ObjectManager.Instance.AllPlayerShips[playerID]).setParameterValue("SpeedPercentage", speedPercentage);
        }
    }

    /// <summary>
    /// A new instance is created for every hit, positioned once at the ship rather than attached,
    /// so it does not follow the ship as it moves.
    /// </summary>
    public void PlayGroundHitSound(int PlayerIndex, string materialTag)
    {
        if (_controlledplayerFinished || !GameManager.Instance.IsControlledPlayer(PlayerIndex)) { return; }
        if (!_controlledplayerFinished)
        {
            // An unassigned event path is logged and skipped instead of being passed to
            // CreateInstance.
            if (_groundHitSound.Equals(string.Empty))
            {
                UnityEngine.Debug.LogError("[AudioManager|PlayGroundHitSound] _groundHitShot Not Set, Tag:" + materialTag);
                return;
            }

            _groundHitShot = RuntimeManager.CreateInstance(_groundHitSound);
            _groundHitShot.set3DAttributes(RuntimeUtils.To3DAttributes(ObjectManager.Instance.AllPlayerShips[PlayerIndex]));

            // Exactly one Floor* parameter is set to 1, for example "Snow" sets FloorSnow; any
            // other tag takes the default case.
            switch (materialTag)
            {
                case "Desert":
                    _groundHitShot.setParameterValue("FloorDefault", 0);
                    _groundHitShot.setParameterValue("FloorDesert", 1);
                    _groundHitShot.setParameterValue("FloorSnow", 0);
                    _groundHitShot.setParameterValue("FloorIce", 0);
                    break;

                case "Snow":
                    _groundHitShot.setParameterValue("FloorDefault", 0);
                    _groundHitShot.setParameterValue("FloorDesert", 0);
                    _groundHitShot.setParameterValue("FloorSnow", 1);
                    _groundHitShot.setParameterValue("FloorIce", 0);
                    break;

                case "Ice":
                    _groundHitShot.setParameterValue("FloorDefault", 0);
                    _groundHitShot.setParameterValue("FloorDesert", 0);
                    _groundHitShot.setParameterValue("FloorSnow", 0);
                    _groundHitShot.setParameterValue("FloorIce", 1);
                    break;
                default:
                    _groundHitShot.setParameterValue("FloorDefault", 1);
                    _groundHitShot.setParameterValue("FloorDesert", 0);
                    _groundHitShot.setParameterValue("FloorSnow", 0);
                    _groundHitShot.setParameterValue("FloorIce", 0);
                    break;
            }

            // Releasing right after start lets FMOD free the instance when it finishes, so the
            // overwritten handle in _groundHitShot is never needed again.
            _groundHitShot.start();
            _groundHitShot.release();
        }
    }

    //Add when player crash with wall
    public void PlayShipHit(int PlayerIndex)
    {
        RuntimeManager.PlayOneShotAttached(_playerCrash, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
    }

    //the ship scraping along another ship: the grind sound on its "Player" material
    public void PlayShipScrape(int PlayerIndex)
    {
        PlayGrindSound(PlayerIndex, false, "Player");
    }

    /// <summary>
    /// Starts the countdown instance that Start or the latest scene load created.
    /// </summary>
    public void PlayCountdownSound()
    {
        _countDownMusic.start();
    }

    public void PlayButtonClicked()
    {
        RuntimeManager.PlayOneShot(_buttonClickSound);
    }

    public void PlayButtonClickDenied()
    {
        RuntimeManager.PlayOneShot(_buttonClickDenied);
    }

    public void PlayButtonHover()
    {
        RuntimeManager.PlayOneShot(_buttonHoverSound);
    }

    /// <summary>
    /// Maps the customisation camera state to its preview sound; any state other than the three
    /// zoom-in states plays the default preview.
    /// </summary>
    public void PlayPreview(camState currentcamState)
    {
        switch (currentcamState)
        {
            case camState.ZoomInWingPositioning:
                RuntimeManager.PlayOneShot(_previewWing);
                break;
            case camState.ZoomInTransPosistioning:
                RuntimeManager.PlayOneShot(_previewTransmission);
                break;
            case camState.ZoomInPlatingPositioning:
                RuntimeManager.PlayOneShot(_previewPlating);
                break;

            default:
                RuntimeManager.PlayOneShot(_previewDefault);
                break;
        }
    }

    /// <summary>
    /// The three hangar camera sounds are plain 2D one-shots with no guard.
    /// </summary>
    public void PlayCostumizeMenuSwoopInCamera()
    {
        RuntimeManager.PlayOneShot(_HangerCamerSwoopInSound);
    }

    public void PlayCostumizeMenuSwoopOutCamera()
    {
        RuntimeManager.PlayOneShot(_HangerCamerSwoopOutSound);
    }

    public void PlayCostumizeMenuSwoopPartsCamera()
    {
        RuntimeManager.PlayOneShot(_HangerCamerSwoopBetweenSound);
    }

    /// <summary>
    /// Starts the FadeOutTime-second fade that Update drives, and sets the finished flag, which
    /// silences the guarded gameplay sounds until the next scene load.
    /// </summary>
    public void FadeOutBackGroundMusic()
    {
        FadeOutTimer = FadeOutTime;
        _controlledplayerFinished = true;
    }

    /// <summary>
    /// The sound follows the given object. An empty event path skips it, and so does a finished
    /// player.
    /// </summary>
    public void PlayArrowBlink(float time, ref GameObject soundObject)
    {
        if (!_controlledplayerFinished)
        {
            if (_ArrowBlinkSound.Equals(string.Empty))
            {
                return;
            }
            RuntimeManager.PlayOneShotAttached(_ArrowBlinkSound, soundObject);
        }
    }

    /// <summary>
    /// Only for a controlled ship; the event comes from the version chosen by UseVoiceOverV2.
    /// </summary>
    public void PlayTrapAvailableSound(int PlayerIndex)
    {
        if (_controlledplayerFinished || !GameManager.Instance.IsControlledPlayer(PlayerIndex)) { return; }

        if (UseVoiceOverV2)
        {
            RuntimeManager.PlayOneShotAttached(_trapAvailableSound_02, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
        }
        else
        {
            RuntimeManager.PlayOneShotAttached(_trapAvailableSound_01, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
        }
    }

    public void PlayTrapTriggeredSound(int PlayerIndex)
    {
        if (_controlledplayerFinished || !GameManager.Instance.IsControlledPlayer(PlayerIndex)) { return; }

        if (UseVoiceOverV2)
        {
            RuntimeManager.PlayOneShotAttached(_trapTriggeredSound_02, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
        }
        else
        {
            RuntimeManager.PlayOneShotAttached(_trapTriggeredSound_01, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
        }
    }
    

    /// <summary>
    /// Plays at most one trapped-player line every 2 seconds of level time, and a skipped call does
    /// not move the timestamp. Example: last line at 10.0, a call at 11.5 is skipped (1.5 ≤ 2), and
    /// a call at 12.1 plays. Abs makes a stored time later than the current time count by its
    /// distance as well.
    /// </summary>
    public void PlayTrappedAPlayer(int PlayerIndex, int TrapStreak)
    {
        if (_controlledplayerFinished || !GameManager.Instance.IsControlledPlayer(PlayerIndex)) { return; }

        if (_playerTrappedLastTime < 0 || Mathf.Abs(Time.timeSinceLevelLoad - _playerTrappedLastTime) > 2)
        {
            _playerTrappedLastTime = Time.timeSinceLevelLoad;

            if (UseVoiceOverV2)
            {
                // Streak 1, 2 and 3 pick the single, twice and trice lines, and 4 or more picks
                // the multi line. A streak of zero or below reaches the default case's else branch
                // and plays the single line.
                switch (TrapStreak)
                {
                    case 1:
                        RuntimeManager.PlayOneShotAttached(_VOTrappedPlayer_02, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
                        break;
                    case 2:
                        RuntimeManager.PlayOneShotAttached(_VOTrappedPlayerTwice_02, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
                        break;
                    case 3:
                        RuntimeManager.PlayOneShotAttached(_VOTrappedPlayerTrice_02, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
                        break;
                    case 4:
                        RuntimeManager.PlayOneShotAttached(_VOTrappedPlayerMulti_02, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
                        break;
                    default:
                        if (TrapStreak > 4)
                        {
                            RuntimeManager.PlayOneShotAttached(_VOTrappedPlayerMulti_02, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
                        }
                        else
                        {
                            RuntimeManager.PlayOneShotAttached(_VOTrappedPlayer_02, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
                        }
                        break;
                }
            }
            else
            {
                // Same streak mapping as the version 2 branch, using the version 1 events.
                switch (TrapStreak)
                {
                    case 1:
                        RuntimeManager.PlayOneShotAttached(_VOTrappedPlayer_01, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
                        break;
                    case 2:
                        RuntimeManager.PlayOneShotAttached(_VOTrappedPlayerTwice_01, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
                        break;
                    case 3:
                        RuntimeManager.PlayOneShotAttached(_VOTrappedPlayerTrice_01, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
                        break;
                    case 4:
                        RuntimeManager.PlayOneShotAttached(_VOTrappedPlayerMulti_01, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
                        break;
                    default:
                        if (TrapStreak > 4)
                        {
                            RuntimeManager.PlayOneShotAttached(_VOTrappedPlayerMulti_01, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
                        }
                        else
                        {
                            RuntimeManager.PlayOneShotAttached(_VOTrappedPlayer_01, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
                        }
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Position is 1-based: 1 plays list entry 0, and zero or negative positions play nothing. No
    /// finished or controlled-player guard. A position beyond the list's count throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void PlayFinishPOsition(int PlayerIndex, int position)
    {
        if (position > 0)
        {
            UnityEngine.Debug.Log("[AudioManager] Finishposition played position: " + position);
            if (UseVoiceOverV2)
            {
                RuntimeManager.PlayOneShotAttached(_finishVoiceOver_V02[position - 1].Sound, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
            }
            else
            {
                RuntimeManager.PlayOneShotAttached(_finishVoiceOver_V01[position - 1].Sound, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
            }
        }
    }

    public void PlaySFXClip(bool p1, AudioClip clip, float pitch, float volume)
    {
    }

    /// <summary>
    /// Each player is reset only if it exists, so calling this with neither AudioSource set does
    /// nothing.
    /// </summary>
    public void ResetSFXPitches()
    {
        if (_leftSFXPlayer != null) { _leftSFXPlayer.pitch = DEFAULTPITCHVOLUME; }
        if (_rightSFXPlayer != null) { _rightSFXPlayer.pitch = DEFAULTPITCHVOLUME; }
    }

    public string GetSongName()
    {
        return string.Empty;
    }

    /// <summary>
    /// Scales the requested reverb by the racing SFX level before writing it to the reverb
    /// snapshot: 0.5 with SFXRacingVolume 0.8 becomes 0.4. With no valid snapshot, the FMOD call's
    /// result is ignored.
    /// </summary>
    public void setReverbVolume(float reverbVolume)
    {
        reverbVolume *= SFXRacingVolume;
        _reverbSnapShotEvent.setParameterValue("ReverbVolumeTEST", reverbVolume);
    }

    /// <summary>
    /// A test line still sounding is cut before the next starts, so repeated presses never overlap.
    /// The handle of the new instance is kept for the following call.
    /// </summary>
    public void PlayAnnouncerTestVoice()
    {
        if (_voiceOverTestInstance.isValid())
        {
            FMOD.Studio.PLAYBACK_STATE playbackState;
            _voiceOverTestInstance.getPlaybackState(out playbackState);
            if (playbackState != FMOD.Studio.PLAYBACK_STATE.STOPPED)
            {
                _voiceOverTestInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            }
        }

        if (UseVoiceOverV2)
        {
            _voiceOverTestInstance = RuntimeManager.PlayOneShotGetInstance(_StartSequenceSound_02);
        }
        else
        {
            _voiceOverTestInstance = RuntimeManager.PlayOneShotGetInstance(_StartSequenceSound_01);
        }
    }

    /// <summary>
    /// Takes an index returned by a looping trap method; -1, which those methods return when
    /// nothing played, is ignored. The instance is signalled through its TrapOff parameter rather
    /// than stopped. An index at or above the list count throws.
    /// </summary>
    public void StopTrapEffect(int index)
    {
        if (index >= 0)
        {
            EventInstance tempsound = _trapSoundInstancesList[index];
            if (tempsound.isValid())
            {
                _trapSoundInstancesList[index].setParameterValue("TrapOff", 1);
            }

        }
    }

    /// <summary>
    /// Pattern shared by the trap methods: skip after the finish or when the event path is empty,
    /// then compute DistanceToPlayer1. The distance is computed only when one player is controlled
    /// and otherwise left at 0. soundObject is passed by ref but only read.
    /// </summary>
    public void PlayTrapBoxExplosion(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (_boxExplosionSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            // Distance from the sound's object to the ship at playerIndex, divided by 700 and
            // clamped: 140 units gives 0.2.
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }

        // The instance follows soundObject. Only its parameter call's result is discarded, and the
        // instance itself is not stored, so StopTrapEffect cannot reach it.
        _ = RuntimeManager.PlayOneShotAttachedGetInstance(_boxExplosionSound, soundObject).setParameterValue("DistanceToPlayer1", distValue);

    }

    /// <summary>
    /// One-shot impact with the same guard and distance rule; the instance is not stored.
    /// </summary>
    public void PlayTrapBoxImpact(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (_boxImpactSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }
        _ = RuntimeManager.PlayOneShotAttachedGetInstance(_boxImpactSound, soundObject).setParameterValue("DistanceToPlayer1", distValue);

    }

    /// <summary>
    /// Looping trap sound. The instance is stored and its list index returned for StopTrapEffect,
    /// or -1 when skipped.
    /// </summary>
    public int PlayTrapOilEffect(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return -1; }
        if (_condensationAirSound.Equals(string.Empty)) { return -1; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }

        EventInstance tempEvent = RuntimeManager.PlayOneShotAttachedGetInstance(_condensationAirSound, soundObject);
        _trapSoundInstancesList.Add(tempEvent);
        _ = tempEvent.setParameterValue("DistanceToPlayer1", distValue);
        // Count - 1 is the index of the entry just appended, which stays valid because the list is
        // only appended to.
        return _trapSoundInstancesList.Count - 1;
    }

    /// <summary>
    /// One-shot oil impact, not stored, so only finishing naturally ends it.
    /// </summary>
    public void PlayTrapOilImpact(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (_condensationImpactSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }
        _ = RuntimeManager.PlayOneShotAttachedGetInstance(_condensationImpactSound, soundObject).setParameterValue("DistanceToPlayer1", distValue);
    }

    /// <summary>
    /// Door sounds play once at the door object and are not stored.
    /// </summary>
    public void PlayTrapDoorClose(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (_doorCloseSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }
        _ = RuntimeManager.PlayOneShotAttachedGetInstance(_doorCloseSound, soundObject).setParameterValue("DistanceToPlayer1", distValue);
    }

    public void PlayTrapDoorOpen(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (_doorOpenSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }
        _ = RuntimeManager.PlayOneShotAttachedGetInstance(_doorOpenSound, soundObject).setParameterValue("DistanceToPlayer1", distValue);
    }

    /// <summary>
    /// Stores the electric loop and returns its index, or -1 when skipped, for the caller to pass
    /// to StopTrapEffect.
    /// </summary>
    public int PlayTrapElectricLoop(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return -1; }
        if (_electricLoopSound.Equals(string.Empty)) { return -1; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }

        EventInstance tempEvent = RuntimeManager.PlayOneShotAttachedGetInstance(_electricLoopSound, soundObject);
        _trapSoundInstancesList.Add(tempEvent);
        _ = tempEvent.setParameterValue("DistanceToPlayer1", distValue);
        return _trapSoundInstancesList.Count - 1;
    }

    /// <summary>
    /// Same storage and return rule as the other loops, for the EMP force field.
    /// </summary>
    public int PlayTrapEMPForceField(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return -1; }
        if (_EMPForceFieldSound.Equals(string.Empty)) { return -1; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }

        EventInstance tempEvent = RuntimeManager.PlayOneShotAttachedGetInstance(_EMPForceFieldSound, soundObject);
        _trapSoundInstancesList.Add(tempEvent);
        _ = tempEvent.setParameterValue("DistanceToPlayer1", distValue);
        return _trapSoundInstancesList.Count - 1;
    }

    /// <summary>
    /// Attached to the hit ship rather than to a trap object. In a one-controlled-player game the
    /// distance is measured from that ship to ship 0. The instance is stored, but no index is
    /// returned, so only the scene-load stop reaches it.
    /// </summary>
    public void PlayTrapEMPImpact(int PlayerIndex)
    {
        if (_controlledplayerFinished || !GameManager.Instance.IsControlledPlayer(PlayerIndex)) { return; }
        if (_controlledplayerFinished) { return; }
        if (_EMPImpactSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (ObjectManager.Instance.AllPlayerShips[PlayerIndex].transform.position - ObjectManager.Instance.AllPlayerShips[0].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }

        EventInstance tempEvent = RuntimeManager.PlayOneShotAttachedGetInstance(_EMPImpactSound, ObjectManager.Instance.AllPlayerShips[PlayerIndex]);
        _trapSoundInstancesList.Add(tempEvent);
        _ = tempEvent.setParameterValue("DistanceToPlayer1", distValue);
    }

    /// <summary>
    /// Engine trap loop; stored, with its index returned, or -1 when skipped.
    /// </summary>
    public int PlayTrapEngineTrap(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return -1; }
        if (_engineTrapSound.Equals(string.Empty)) { return -1; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }

        EventInstance tempEvent = RuntimeManager.PlayOneShotAttachedGetInstance(_engineTrapSound, soundObject);
        _trapSoundInstancesList.Add(tempEvent);
        _ = tempEvent.setParameterValue("DistanceToPlayer1", distValue);
        return _trapSoundInstancesList.Count - 1;
    }

    /// <summary>
    /// Stored in the trap list but no index is returned, so callers cannot end it through
    /// StopTrapEffect.
    /// </summary>
    public void PlayTrapIceImpact(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (_iceImpactSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }

        EventInstance tempEvent = RuntimeManager.PlayOneShotAttachedGetInstance(_iceImpactSound, soundObject);
        _trapSoundInstancesList.Add(tempEvent);
        _ = tempEvent.setParameterValue("DistanceToPlayer1", distValue);
    }

    /// <summary>
    /// Ice steam loop; the returned index is its place in the trap list, or -1 when skipped.
    /// </summary>
    public int PlayTrapIceSteam(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return -1; }
        if (_iceSteamSound.Equals(string.Empty)) { return -1; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }

        EventInstance tempEvent = RuntimeManager.PlayOneShotAttachedGetInstance(_iceSteamSound, soundObject);
        _trapSoundInstancesList.Add(tempEvent);
        _ = tempEvent.setParameterValue("DistanceToPlayer1", distValue);
        return _trapSoundInstancesList.Count - 1;
    }

    /// <summary>
    /// One-shot icicle sound at the object; not stored.
    /// </summary>
    public void PlayTrapIcicle(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (_icicleSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }
        _ = RuntimeManager.PlayOneShotAttachedGetInstance(_icicleSound, soundObject).setParameterValue("DistanceToPlayer1", distValue);
    }

    /// <summary>
    /// Laser fire and laser force field below are both one-shots that are not stored.
    /// </summary>
    public void PlayTrapLazerFire(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (_lazerFireSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }
        _ = RuntimeManager.PlayOneShotAttachedGetInstance(_lazerFireSound, soundObject).setParameterValue("DistanceToPlayer1", distValue);
    }

    public void PlayTrapLazerForceField(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (_lazerForceFieldSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }
        _ = RuntimeManager.PlayOneShotAttachedGetInstance(_lazerForceFieldSound, soundObject).setParameterValue("DistanceToPlayer1", distValue);
    }

    /// <summary>
    /// Force field loop; stored, with its index returned for StopTrapEffect.
    /// </summary>
    public int PlayTrapForceFieldLoop(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return -1; }
        if (_forceFieldSound.Equals(string.Empty)) { return -1; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }

        EventInstance tempEvent = RuntimeManager.PlayOneShotAttachedGetInstance(_forceFieldSound, soundObject);
        _trapSoundInstancesList.Add(tempEvent);
        _ = tempEvent.setParameterValue("DistanceToPlayer1", distValue);
        return _trapSoundInstancesList.Count - 1;
    }

    /// <summary>
    /// Mine sounds play once at the mine object and are not stored.
    /// </summary>
    public void PlayTrapMineAppear(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (_mineAppearSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }
        _ = RuntimeManager.PlayOneShotAttachedGetInstance(_mineAppearSound, soundObject).setParameterValue("DistanceToPlayer1", distValue);
    }

    public void PlayTrapMineExplosion(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (_mineExplosionSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }
        _ = RuntimeManager.PlayOneShotAttachedGetInstance(_mineExplosionSound, soundObject).setParameterValue("DistanceToPlayer1", distValue);
    }

    /// <summary>
    /// Rock explosion is a plain one-shot; the rock impact below is also stored in the trap list.
    /// </summary>
    public void PlayTrapRockExplosion(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (_rockExplosionSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }
        _ = RuntimeManager.PlayOneShotAttachedGetInstance(_rockExplosionSound, soundObject).setParameterValue("DistanceToPlayer1", distValue);
    }

    /// <summary>
    /// Stored without returning an index, so the scene-load stop ends it if it is still playing.
    /// </summary>
    public void PlayTrapRockImpact(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (_rockImpactSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }

        EventInstance tempEvent = RuntimeManager.PlayOneShotAttachedGetInstance(_rockImpactSound, soundObject);
        _trapSoundInstancesList.Add(tempEvent);
        _ = tempEvent.setParameterValue("DistanceToPlayer1", distValue);
    }

    public void PlayTrapRocketFired(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (_mineAppearSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }
        _ = RuntimeManager.PlayOneShotAttachedGetInstance(_mineAppearSound, soundObject).setParameterValue("DistanceToPlayer1", distValue);
    }

    /// <summary>
    /// Stored in the trap list without an index being returned.
    /// </summary>
    public void PlayTrapRocketImpact(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (MissleExplosionSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }

        EventInstance tempEvent = RuntimeManager.PlayOneShotAttachedGetInstance(MissleExplosionSound, soundObject);
        _trapSoundInstancesList.Add(tempEvent);
        _ = tempEvent.setParameterValue("DistanceToPlayer1", distValue);
    }

    /// <summary>
    /// Both branches append and return the new index. With one controlled player the parameter gets
    /// the clamped distance, and with several it is set to 0 explicitly, the same value the other
    /// methods leave by default.
    /// </summary>
    public int PlaySquashTrapLoop(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return -1; }
        if (_squashTrapSound.Equals(string.Empty)) { return -1; }

        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            float distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
            EventInstance tempEvent = RuntimeManager.PlayOneShotAttachedGetInstance(_squashTrapSound, soundObject);
            _trapSoundInstancesList.Add(tempEvent);
            _ = tempEvent.setParameterValue("DistanceToPlayer1", distValue);
        }
        else
        {
            EventInstance tempEvent = RuntimeManager.PlayOneShotAttachedGetInstance(_squashTrapSound, soundObject);
            _ = tempEvent.setParameterValue("DistanceToPlayer1", 0.0f);
            _trapSoundInstancesList.Add(tempEvent);
        }

        return _trapSoundInstancesList.Count - 1;
    }

    /// <summary>
    /// Tree sounds are one-shots at the tree object and are not stored.
    /// </summary>
    public void PlayTrapTreeFalling(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (_treeFallingSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }
        _ = RuntimeManager.PlayOneShotAttachedGetInstance(_treeFallingSound, soundObject).setParameterValue("DistanceToPlayer1", distValue);
    }

    public void PlayTrapTreeImpact(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return; }
        if (_treeImpactSound.Equals(string.Empty)) { return; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }
        _ = RuntimeManager.PlayOneShotAttachedGetInstance(_treeImpactSound, soundObject).setParameterValue("DistanceToPlayer1", distValue);
    }

    /// <summary>
    /// Inverse-controls trap loop; stored, with its index returned, or -1 when skipped.
    /// </summary>
    public int PlayTrapInversingLoop(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return -1; }
        if (_inverseTrapSound.Equals(string.Empty)) { return -1; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }
        EventInstance tempEvent = RuntimeManager.PlayOneShotAttachedGetInstance(_inverseTrapSound, soundObject);
        _trapSoundInstancesList.Add(tempEvent);
        _ = tempEvent.setParameterValue("DistanceToPlayer1", distValue);
        return _trapSoundInstancesList.Count - 1;
    }

    /// <summary>
    /// Flame thrower loop; the same append-and-return rule, so the caller keeps the index to end it
    /// with StopTrapEffect.
    /// </summary>
    public int PlayTrapFlameThrowerLoop(ref GameObject soundObject, int playerIndex = 0)
    {
        if (_controlledplayerFinished) { return -1; }
        if (_flameThrowerTrapSound.Equals(string.Empty)) { return -1; }

        float distValue = 0.0f;
        if (GameManager.Instance.GetNrofControlledPlayers() == 1)
        {
            float distanceToPlayer = (soundObject.transform.position - ObjectManager.Instance.AllPlayerShips[playerIndex].transform.position).magnitude;
            distValue = Mathf.Clamp01(distanceToPlayer / _maxDistancePLayerParamtere);
        }
        EventInstance tempEvent = RuntimeManager.PlayOneShotAttachedGetInstance(_flameThrowerTrapSound, soundObject);
        _trapSoundInstancesList.Add(tempEvent);
        _ = tempEvent.setParameterValue("DistanceToPlayer1", distValue);
        return _trapSoundInstancesList.Count - 1;
    }

}
