/*
 * Defines a stretch of track, bounded by four marker transforms, inside which each controlled
 * player's bloom, color grading and vignette, plus tunnel reverb, headlights and camera shake,
 * follow that player's track position. Initialise projects the markers onto the track as lap
 * fractions. The outer gradient pair bounds the whole zone and the inner center pair bounds the
 * full-effect part. Between a center and a gradient marker the values are blended from the level's
 * normal settings, and after leaving, the normal settings are written back. Start registers the
 * volume in ObjectManager.PPVolumes; Update does nothing until Initialise has run and loading has
 * finished. Start/finish wrap-around and reversed tracks are handled by shifting percentages by
 * one and swapping the comparison.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public partial class PostProcessingVolume : MonoBehaviour
{
    /// <summary>
    /// Passed by ref to the track projection, so it is reassigned from each marker's position
    /// before each call.
    /// </summary>
    private Vector3 _poolVector;
    /// <summary>
    /// Vector from a gradient marker to its center marker; a ship's offset from the gradient marker
    /// projected onto it gives blend 0 at the gradient marker and 1 at the center marker.
    /// </summary>
    private Vector3 DirectionBaseFront;
    private Vector3 DirectionBaseBack;
    /// <summary>
    /// Level values captured once in Update; used as the blend start and as what is restored when a
    /// player leaves the zone.
    /// </summary>
    private ColorGradingModel.Settings _normalColorGradingSettings;
    private VignetteModel.Settings _normalVignetteSettings;
    [SerializeField]
    private Transform _centerDistancePositionFront;
    [SerializeField]
    private Transform _centerDistancePositionBack;
    [SerializeField]
    private Transform _gradientDistanceFront;
    [SerializeField]
    private Transform _gradientDistanceBack;

    /// <summary>
    /// The volume's inspector values are applied fully inside the center zone and are the blend
    /// targets in the gradient zone; ResetValues overwrites them.
    /// </summary>
    [SerializeField]
    [UnityEngine.PostProcessing.Min(0)]
    [Tooltip("Blend factor of the result image.")]
    [Header("Bloom")]
    private float _bloomIntensity;

    [SerializeField]
    [Tooltip("Adjusts the overall exposure of the scene in EV units. This is applied after HDR effect and right before tonemapping so it won't affect previous effects in the chain.")]
    [Header("ColorGrading_Basic")]
    private float _colorGrading_PostExposure;

    [SerializeField]
    [Range(-100f, 100f)]
    [Tooltip("Sets the white balance to a custom color temperature.")]
    private float _colorGrading_Temperature;

    [SerializeField]
    [Range(-100f, 100f)]
    [Tooltip("Sets the white balance to compensate for a green or magenta tint.")]
    private float _colorGrading_Tint;

    [SerializeField]
    [Range(-180f, 180f)]
    [Tooltip("Shift the hue of all colors.")]
    private float _colorGrading_HueShift;

    [SerializeField]
    [Range(0f, 2f)]
    [Tooltip("Pushes the intensity of all colors.")]
    private float _colorGrading_Saturation;

    [SerializeField]
    [Range(0f, 2f)]
    [Tooltip("Expands or shrinks the overall range of tonal values.")]
    private float _colorGrading_Contrast;

    [SerializeField]
    [Range(0f, 1f)]
    [Tooltip("Amount of vignetting on screen.")]
    [Header("Vignette")]
    public float _vignette_intensity;

    [SerializeField]
    [Range(0.01f, 1f)]
    [Tooltip("Smoothness of the vignette borders.")]
    public float _vignette_smoothness;

    [SerializeField]
    [Range(0f, 1f)]
    [Tooltip("Lower values will make a square-ish vignette.")]
    public float _vignette_roundness;

    [SerializeField]
    [Range(0f, 1f)]
    [Tooltip("Mask opacity.")]
    public float _vignette_opacity;

    //Private Custom Variables
    BloomModel.Settings _normalBloomSettings;


    [Header("CameraShake")]
    [SerializeField]
    private bool _useShake;
    [SerializeField]
    private bool _disablePostProcessing;
    [SerializeField]
    private bool _isTunnel;
    [SerializeField]
    private float _shakeAmplitudeX;
    [SerializeField]
    private float _shakeAmplitudeY;
    [SerializeField]
    private float _shakeAmplitudeZ;
    [SerializeField]
    private float _shakeFrequencyX;
    [SerializeField]
    private float _shakeFrequencyY;
    [SerializeField]
    private float _shakeFrequencyZ;
    [SerializeField]
    private float _shakeRangeX;
    [SerializeField]
    private float _shakeRangeY;
    [SerializeField]
    private float _shakeRangeZ;

	/// <summary>
	/// Marker positions as track fractions; the code treats a lap as 0 to 1, and values below 0.5
	/// are raised by 1 when the zone spans start/finish.
	/// </summary>
	private float _centerDistancePercentageFront;
	private float _centerDistancePercentageBack;
	private float _gradientDistancePercentageFront;
	private float _gradientDistancePercentageBack;

	TrackManager _trackManager;
	int NrofControlledPlayers;
    int _nrOfPlayers;

    PostProcessingBehaviour[] _postProcessBehaviours;
    CameraFollow[] _playerCameras;
    VehicleVisuals[] _playerVehicleVisuals;

    /// <summary>
    /// Counts ready frames 0, 1, 2 and then stays at 3, so normal settings are captured exactly
    /// once on the third ready frame.
    /// </summary>
    private int _normalSettingsSet;

    /// <summary>
    /// Per player index, marks a profile edited by this volume so the restore step runs once after
    /// the player leaves.
    /// </summary>
    private bool[] _isChanged;
   
    private float DirectionBaseFrontLength;
    private float DirectionBaseBackLength;

	/// <summary>
	/// Spline and subspline of the front center marker; players must be on this subspline to be
	/// affected unless _ignoreSubsplines is set.
	/// </summary>
	private int _subSplineIndex;
	private int _splineIndex;
	/// <summary>
	/// True when the zone crosses the start/finish line, so percentages near 0 must be shifted past
	/// 1.
	/// </summary>
	private bool _isEnvellopingFinish;
    private bool _isReversed;

    private int _firstControlledPlayerIndex;

    [SerializeField]
    private bool _ignoreSubsplines;
    /// <summary>
    /// When true, players leaving the zone keep the last applied values instead of getting the
    /// normal settings back.
    /// </summary>
    [SerializeField]
    private bool _securityOff;

    private bool isIntialized;
    
	void Start ()
    {
        // Registers this component with ObjectManager.
        ObjectManager.Instance.PPVolumes.Add(gameObject.GetComponent<PostProcessingVolume>());
    }

    /// <summary>
    /// Caches player counts, the track manager, marker percentages, camera, ship and profile
    /// references and blend directions, then sets isIntialized so Update can start.
    /// </summary>
    public void Initialise()
    {
        NrofControlledPlayers = GameManager.Instance.GetNrofControlledPlayers();
        _nrOfPlayers = GameManager.Instance.GetNrofPlayers();
     
        if (GameSetupScript.Instance.OnlineMode)
        {
            for (int i = 0; i < _nrOfPlayers; i++)
            {
                if (GameManager.Instance.IsControlledPlayer(i))
                {
                    _firstControlledPlayerIndex = i;
                    break;
                }
            }
        }

        _trackManager = ObjectManager.Instance.RaceTrackManager;

        _poolVector = _centerDistancePositionFront.position;
        // Only this projection fills the spline and subspline indices, so the subspline check
        // compares against the front center marker's subspline.
        _centerDistancePercentageFront = _trackManager.ProjectAll_OnlyInStart(ref _poolVector, ref _splineIndex, ref _subSplineIndex);

        _poolVector = _centerDistancePositionBack.position;
        _centerDistancePercentageBack = _trackManager.ProjectAll_OnlyInStart(ref _poolVector);

        _poolVector = _gradientDistanceFront.position;
        _gradientDistancePercentageFront = _trackManager.ProjectAll_OnlyInStart(ref _poolVector);

        _poolVector = _gradientDistanceBack.position;
        _gradientDistancePercentageBack = _trackManager.ProjectAll_OnlyInStart(ref _poolVector);

        _postProcessBehaviours = ObjectManager.Instance.PPBehaviours;

        // Sized to all player cameras; entries without a camera object stay null.
        _playerCameras = new CameraFollow[ObjectManager.Instance.AllPlayerCameras.Length];

        for (int i = 0; i < ObjectManager.Instance.AllPlayerCameras.Length; i++)
        {
            if (ObjectManager.Instance.AllPlayerCameras[i] != null)
            {
                _playerCameras[i] = ObjectManager.Instance.AllPlayerCameras[i].GetComponent<CameraFollow>();
            }
        }

        // Sized by AllPlayers but filled from AllPlayerShips at the same indices.
        _playerVehicleVisuals = new VehicleVisuals[ObjectManager.Instance.AllPlayers.Length];

        for (int i = 0; i < _playerVehicleVisuals.Length; i++)
        {
            _playerVehicleVisuals[i] = ObjectManager.Instance.AllPlayerShips[i].GetComponent<VehicleVisuals>();
        }

        _isChanged = new bool[_nrOfPlayers];

        DirectionBaseFront = _centerDistancePositionFront.position - _gradientDistanceFront.position;
        DirectionBaseBack = _centerDistancePositionBack.position - _gradientDistanceBack.position;
        DirectionBaseFrontLength = DirectionBaseFront.magnitude;
        DirectionBaseBackLength = DirectionBaseBack.magnitude;

        _isReversed = ObjectManager.Instance.RaceTrackManager.isReverseTrack();

        //Check if it's an enveloping start/finish
        if ((!_isReversed && (_gradientDistancePercentageBack - _gradientDistancePercentageFront) < -0.5f) || (_isReversed && (_gradientDistancePercentageBack - _gradientDistancePercentageFront) > 0.5f))
        {
            // A forward track with gradient front 0.95 and back 0.05 gives back minus front of
            // -0.9, below -0.5, so the zone wraps; on a reversed track with front 0.05 and back
            // 0.95 the difference is 0.9, above 0.5.
            _isEnvellopingFinish = true;

            //Add one to the percentages that aren't right if it's an enveloping Start/Finish
            if(_gradientDistancePercentageFront < 0.5f)
            {
                // Each marker below 0.5 lies past the line and is raised by one: in the forward
                // example, back 0.05 becomes 1.05 and a center marker at 0.02 becomes 1.02, giving
                // an increasing range from 0.95 to 1.05.
                _gradientDistancePercentageFront++;
            }

            if (_gradientDistancePercentageBack < 0.5f)
            {
                _gradientDistancePercentageBack++;
            }

            if (_centerDistancePercentageBack < 0.5f)
            {
                _centerDistancePercentageBack++;
            }

            if (_centerDistancePercentageFront < 0.5f)
            {
                _centerDistancePercentageFront++;
            }
        }

        isIntialized = true;
    }

    private void Update()
    {
        if(!isIntialized || !GameManager.Instance.EverythingLoadedIn)
        {
            // Skipped until Initialise has run and the game reports everything loaded.
            return;
        }

        // The first two ready frames only advance the counter and return; the third captures the
        // level's bloom, color grading and vignette settings before any player has been processed.
        if (_normalSettingsSet == 2)
        {
            _normalSettingsSet++;
            _normalBloomSettings = ObjectManager.Instance.LevelProfile.bloom.settings;
            _normalColorGradingSettings = ObjectManager.Instance.LevelProfile.colorGrading.settings;
            _normalVignetteSettings = ObjectManager.Instance.LevelProfile.vignette.settings;
        }
        else if (_normalSettingsSet < 2)
        {
            _normalSettingsSet++;
            return;
        }

        for (int i = 0; i < _nrOfPlayers; i++)
        {
            if (!GameManager.Instance.IsControlledPlayer(i))
            {
                continue;
            }

            // A player at 0.01 in the wrapping example becomes 1.01 and so falls inside 0.95 to
            // 1.05.
            float percentage = _trackManager.GetPlayerTrackPercentage(i);

            //Add onw to the percentage if it's an enveloping Start/finish and the percentage is at the top
            if (_isEnvellopingFinish && percentage < .5f)
            {
                percentage++;
            }

            // The outer check uses the gradient markers; being exactly on a marker percentage
            // counts as outside because isBetween is strict.
            if (isBetween(_gradientDistancePercentageFront, _gradientDistancePercentageBack, percentage))
            {
                if (_ignoreSubsplines || (_trackManager.GetPlayerSubSplineIndex(i) == _subSplineIndex))
                {
                    //Check if player is between centerPositions (between the two yellow lines)
                    if (isBetween(_centerDistancePercentageFront, _centerDistancePercentageBack, percentage))
                    {
                        // Inside the center markers the volume's values replace the profile values
                        // directly, with no blending.
                        if (!_disablePostProcessing)
                        {
                            BloomModel _bloom = _postProcessBehaviours[i].profile.bloom;
                            BloomModel.Settings _bloomSettings = _bloom.settings;
                            _bloomSettings.bloom.intensity = _bloomIntensity;
                            _bloom.settings = _bloomSettings;

                            ColorGradingModel _colorGrading = _postProcessBehaviours[i].profile.colorGrading;
                            ColorGradingModel.Settings _colorGradingSettings = _colorGrading.settings;
                            _colorGradingSettings.basic.postExposure = _colorGrading_PostExposure;
                            // The camera is given the same exposure written into the profile.
                            _playerCameras[i].SetBaseExposure(_colorGrading_PostExposure);
                            _colorGradingSettings.basic.temperature = _colorGrading_Temperature;
                            _colorGradingSettings.basic.tint = _colorGrading_Tint;
                            _colorGradingSettings.basic.hueShift = _colorGrading_HueShift;
                            _colorGradingSettings.basic.saturation = _colorGrading_Saturation;
                            _colorGradingSettings.basic.contrast = _colorGrading_Contrast;
                            _colorGrading.settings = _colorGradingSettings;

                            VignetteModel _vignette = _postProcessBehaviours[i].profile.vignette;
                            VignetteModel.Settings _vignetteSettings = _vignette.settings;
                            _vignetteSettings.intensity = _vignette_intensity;
                            _vignetteSettings.opacity = _vignette_opacity;
                            _vignetteSettings.roundness = _vignette_roundness;
                            _vignetteSettings.smoothness = _vignette_smoothness;
                            _vignette.settings = _vignetteSettings;

                            _isChanged[i] = true;
                        }

                        if (_isTunnel)
                        {
                            // Full reverb and headlights while inside the center zone.
                            AudioManager.Instance.setReverbVolume(1f);
                            _playerVehicleVisuals[i].SetHeadlightIntensity(1f);
                        }

                        if ((_playerCameras[i] != null) &&( _useShake))
                        {
                            _playerCameras[i].SetStaticShake(_shakeAmplitudeX, _shakeAmplitudeY, _shakeAmplitudeZ, _shakeFrequencyX, _shakeFrequencyY, _shakeFrequencyZ, _shakeRangeX, _shakeRangeY, _shakeRangeZ);
                        }

                    }else //Player is just in Gradient No percentage, now determine percentage
                    {
                        // Blend factor from 0 at a gradient marker to 1 at the matching center
                        // marker, measured in world space rather than track percentage.
                        float _lerpPerc;

                        //Project player on either to closest distance (either it's closer to front or closer to back)
                        float _distanceToBack = Mathf.Abs(percentage - _centerDistancePercentageBack);
                        float _distanceToFront = Mathf.Abs(percentage - _centerDistancePercentageFront);

                        // The side is picked by the nearer center marker in track percentage; with
                        // percentage 0.42, center front 0.45 and back 0.60, the distances are 0.03
                        // and 0.18, so the front side is used.
                        if(_distanceToFront < _distanceToBack) //Closer to Front
                        {
                            Vector3 _playerPos = ObjectManager.Instance.AllPlayerShips[i].transform.position - _gradientDistanceFront.position;
                            // A negative dot means the ship is on the far side of the gradient
                            // marker from the center marker, so no effect is applied.
                            float _dot = Vector3.Dot(_playerPos, DirectionBaseFront);

                            //Player is behind front point, but is not within percentage.
                            if(_dot < 0)
                            {
                                _lerpPerc = 0;
                            }
                            else //Project player, find magnitude compared to front
                            {
                                Vector3 _projectedPoint = Vector3.Project(_playerPos, DirectionBaseFront);

                                // The projected length over the full marker distance: a base
                                // length of 20 with a projected length of 5 gives 0.25; clamping
                                // caps it at 1 past the center marker.
                                _lerpPerc = (_projectedPoint.magnitude / DirectionBaseFrontLength);

                                _lerpPerc = Mathf.Clamp01(_lerpPerc);
                            }
                              
                        }
                        else //Closer To Back
                        {
                            Vector3 _playerPos = ObjectManager.Instance.AllPlayerShips[i].transform.position - _gradientDistanceBack.position;
                            float _dot = Vector3.Dot(_playerPos, DirectionBaseBack);

                            //Player is behind backpoint, but is not within percentage.
                            if (_dot < 0)
                            {
                                _lerpPerc = 0;
                            }
                            else //Project player, find magnitude compared to back
                            {
                                Vector3 _projectedPoint = Vector3.Project(_playerPos, DirectionBaseBack);

                                _lerpPerc = (_projectedPoint.magnitude / DirectionBaseBackLength);

                                _lerpPerc = Mathf.Clamp01(_lerpPerc);
                            }

                        }


                        if (!_disablePostProcessing)
                        {
                            BloomModel _bloom = _postProcessBehaviours[i].profile.bloom;
                            BloomModel.Settings _bloomSettings = _bloom.settings;
                            // Each value is interpolated from the captured level value toward the
                            // volume value by the blend factor.
                            _bloomSettings.bloom.intensity = Mathf.Lerp(_normalBloomSettings.bloom.intensity, _bloomIntensity, _lerpPerc);
                            _bloom.settings = _bloomSettings;

                            ColorGradingModel _colorGrading = _postProcessBehaviours[i].profile.colorGrading;
                            ColorGradingModel.Settings _colorGradingSettings = _colorGrading.settings;
                            _colorGradingSettings.basic.postExposure = Mathf.Lerp(_normalColorGradingSettings.basic.postExposure, _colorGrading_PostExposure, _lerpPerc);
                            _playerCameras[i].SetBaseExposure(_colorGradingSettings.basic.postExposure);
                            _colorGradingSettings.basic.temperature = Mathf.Lerp(_normalColorGradingSettings.basic.temperature, _colorGrading_Temperature, _lerpPerc);
                            _colorGradingSettings.basic.tint = Mathf.Lerp(_normalColorGradingSettings.basic.tint, _colorGrading_Tint, _lerpPerc);
                            _colorGradingSettings.basic.hueShift = Mathf.Lerp(_normalColorGradingSettings.basic.hueShift, _colorGrading_HueShift, _lerpPerc);
                            _colorGradingSettings.basic.saturation = Mathf.Lerp(_normalColorGradingSettings.basic.saturation, _colorGrading_Saturation, _lerpPerc);
                            _colorGradingSettings.basic.contrast = Mathf.Lerp(_normalColorGradingSettings.basic.contrast, _colorGrading_Contrast, _lerpPerc);
                            _colorGrading.settings = _colorGradingSettings;

                            VignetteModel _vignette = _postProcessBehaviours[i].profile.vignette;
                            VignetteModel.Settings _vignetteSettings = _vignette.settings;
                            _vignetteSettings.intensity = Mathf.Lerp(_normalVignetteSettings.intensity, _vignette_intensity, _lerpPerc);
                            _vignetteSettings.opacity = Mathf.Lerp(_normalVignetteSettings.opacity, _vignette_opacity, _lerpPerc);
                            _vignetteSettings.roundness = Mathf.Lerp(_normalVignetteSettings.roundness, _vignette_roundness, _lerpPerc);
                            _vignetteSettings.smoothness = Mathf.Lerp(_normalVignetteSettings.smoothness, _vignette_smoothness, _lerpPerc);
                            _vignette.settings = _vignetteSettings;

                            _isChanged[i] = true;
                        }

                        if (_isTunnel)
                        {
                            AudioManager.Instance.setReverbVolume(_lerpPerc);
                            // Headlights switch as a step: a blend of 0.2 doubles to 0.4 and
                            // rounds to 0, 0.3 gives 0.6 and rounds to 1, and 0.9 gives 1.8,
                            // rounds to 2 and clamps to 1.
                            _playerVehicleVisuals[i].SetHeadlightIntensity(Mathf.Clamp01(Mathf.Round(_lerpPerc * 2f)));
                        }

                        if ((_playerCameras[i] != null) && (_useShake))
                        {
                            // Shake amplitude and range grow from zero with the blend, while
                            // frequencies stay fixed.
                            _playerCameras[i].SetStaticShake(
                                Mathf.Lerp(0, _shakeAmplitudeX, _lerpPerc),
                                Mathf.Lerp(0, _shakeAmplitudeY, _lerpPerc),
                                Mathf.Lerp(0, _shakeAmplitudeZ, _lerpPerc),
                                _shakeFrequencyX,
                                _shakeFrequencyY,
                                _shakeFrequencyZ,
                                Mathf.Lerp(0, _shakeRangeX, _lerpPerc),
                                Mathf.Lerp(0, _shakeRangeY, _lerpPerc),
                                Mathf.Lerp(0, _shakeRangeZ, _lerpPerc)
                            );
                        }
                    }

                    // Skips the restore below, so only players outside the zone or on another
                    // subspline reach it.
                    continue;
                }
            }

            // Writes the captured level settings back once and clears the flag, so later frames
            // outside the zone do nothing.
            if (_isChanged[i] && !_securityOff && !_disablePostProcessing)
            {
                _postProcessBehaviours[i].profile.bloom.settings = _normalBloomSettings;
                _postProcessBehaviours[i].profile.colorGrading.settings = _normalColorGradingSettings;
                _postProcessBehaviours[i].profile.vignette.settings = _normalVignetteSettings;
                _isChanged[i] = false;
            }
        }
    }

    public void ResetValues()
    {
        // Copies the values of the profile on the object named "Camera" into this volume's
        // inspector fields, so the zone then matches that camera's look.
        PostProcessingProfile _profile = GameObject.Find("Camera").GetComponent<PostProcessingBehaviour>().profile;

        _bloomIntensity = _profile.bloom.settings.bloom.intensity;

        _colorGrading_PostExposure = _profile.colorGrading.settings.basic.postExposure;
        _colorGrading_Temperature = _profile.colorGrading.settings.basic.temperature;
        _colorGrading_Tint = _profile.colorGrading.settings.basic.tint;
        _colorGrading_HueShift = _profile.colorGrading.settings.basic.hueShift;
        _colorGrading_Saturation = _profile.colorGrading.settings.basic.saturation;
        _colorGrading_Contrast = _profile.colorGrading.settings.basic.contrast;

        _vignette_intensity = _profile.vignette.settings.intensity;
        _vignette_smoothness = _profile.vignette.settings.smoothness;
        _vignette_opacity = _profile.vignette.settings.opacity;
        _vignette_roundness = _profile.vignette.settings.roundness;
    }

    /// <summary>
    /// Strict check that percentage lies between the two bounds; on reversed tracks the bounds
    /// swap, so start 0.6 and end 0.4 accept 0.5.
    /// </summary>
    private bool isBetween(float startPerc, float endPerc, float percentage)
    {
        if (_isReversed)
        {
            return percentage > endPerc && percentage < startPerc;
        }

        return percentage > startPerc && percentage < endPerc;
    }
}
