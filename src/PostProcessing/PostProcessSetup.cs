/*
 * Copies level and player graphics settings onto the post-processing profiles of the player
 * cameras, which ObjectManager shares as PPBehaviours and which are indexed by player. On Start,
 * an unset first slot makes it fill the four profile slots from a "ProfileContainer" object.
 * Otherwise it copies the level profile's bloom, color grading and vignette values into each
 * controlled player's profile and applies the on/off toggles from GameSetupScript. It subscribes
 * to GameSetupScript.OnSettingsChange in Awake and unsubscribes in OnDestroy, re-applying the
 * toggles on each change. GetProfile fills the slots lazily on first use.
 */
using UnityEngine.PostProcessing;
using UnityEngine;

public class PostProcessSetup : MonoBehaviour
{
    [SerializeField]
    private PostProcessingProfile _profile0;
    [SerializeField]
    private PostProcessingProfile _profile1;
    [SerializeField]
    private PostProcessingProfile _profile2;
    [SerializeField]
    private PostProcessingProfile _profile3;



    /// <summary>
    /// Player-indexed behaviours from ObjectManager.PPBehaviours; assigned during Start by either
    /// branch, and read by the settings-change handler.
    /// </summary>
    PostProcessingBehaviour[] _postProcessBehaviours;
    /// <summary>
    /// Set only after FillProfiles reads all four slots, so GetProfile retries the lookup on each
    /// call until a container is found.
    /// </summary>
    bool ProfilesSet;

    public void HardResetPostProcessingProfiles()
    {
    }

    public void RuntimeResetPostProcessingProfiles()
    {
        // LevelProfile is taken from the first camera before the loop, so every player's profile
        // receives that camera's level values.
        _postProcessBehaviours = ObjectManager.Instance.PPBehaviours;
        ObjectManager.Instance.LevelProfile = ObjectManager.Instance.FirstCam.GetComponent<PostProcessingBehaviour>().profile;

        // The bound is the controlled-player count, and indices that are not controlled are
        // skipped, so only profiles of locally controlled players are edited.
        for (int i = 0; i < GameManager.Instance.GetNrofControlledPlayers(); i++)
        {
            if (!GameManager.Instance.IsControlledPlayer(i))
            {
                continue;
            }
            // The GameSetupScript flags mean "disable", so each enabled state is their negation.
            _postProcessBehaviours[i].profile.antialiasing.enabled = !GameSetupScript.Instance.DisableAntiAlliasing;
            _postProcessBehaviours[i].profile.ambientOcclusion.enabled = !GameSetupScript.Instance.DisableAmbient;
            _postProcessBehaviours[i].profile.chromaticAberration.enabled = !GameSetupScript.Instance.DisableChroma;

            BloomModel _bloom = _postProcessBehaviours[i].profile.bloom;
            // Settings is read as a copy, edited, then written back through the settings property;
            // editing the copy alone would not reach the model.
            BloomModel.Settings _bloomSettings = _bloom.settings;
            _bloomSettings.bloom.intensity = ObjectManager.Instance.LevelProfile.bloom.settings.bloom.intensity;
            _bloom.settings = _bloomSettings;
            _bloom.enabled = !GameSetupScript.Instance.DisableBloom;

            ColorGradingModel _colorGrading = _postProcessBehaviours[i].profile.colorGrading;
            ColorGradingModel.Settings _colorGradingSettings = _colorGrading.settings;
            _colorGradingSettings.basic.postExposure = ObjectManager.Instance.LevelProfile.colorGrading.settings.basic.postExposure;
            _colorGradingSettings.basic.temperature = ObjectManager.Instance.LevelProfile.colorGrading.settings.basic.temperature;
            _colorGradingSettings.basic.tint = ObjectManager.Instance.LevelProfile.colorGrading.settings.basic.tint;
            _colorGradingSettings.basic.hueShift = ObjectManager.Instance.LevelProfile.colorGrading.settings.basic.hueShift;
            _colorGradingSettings.basic.saturation = ObjectManager.Instance.LevelProfile.colorGrading.settings.basic.saturation;
            _colorGradingSettings.basic.contrast = ObjectManager.Instance.LevelProfile.colorGrading.settings.basic.contrast;
            _colorGrading.settings = _colorGradingSettings;

            VignetteModel _vignette = _postProcessBehaviours[i].profile.vignette;
            VignetteModel.Settings _vignetteSettings = _vignette.settings;
            _vignetteSettings.intensity = ObjectManager.Instance.LevelProfile.vignette.settings.intensity;
            _vignetteSettings.opacity = ObjectManager.Instance.LevelProfile.vignette.settings.opacity;
            _vignetteSettings.roundness = ObjectManager.Instance.LevelProfile.vignette.settings.roundness;
            _vignetteSettings.smoothness = ObjectManager.Instance.LevelProfile.vignette.settings.smoothness;
            _vignette.settings = _vignetteSettings;


            //In case it's the UI cameras (So in Race it's the postprocessing second Cam, but for anything else it's a different cam)
            if (name.Equals("CameraUI"))
            {
                // Overrides the bloom toggle set earlier in this iteration, so a component on an
                // object named CameraUI never shows bloom, and its motion blur is left as it was.
                _postProcessBehaviours[i].profile.bloom.enabled = false;
            }
            else
            {
                _postProcessBehaviours[i].profile.motionBlur.enabled = !GameSetupScript.Instance.DisableMotionBlur;
            }
        }
    }

    /// <summary>
    /// Finds the container by object name; on a missing object or component it logs and returns
    /// with ProfilesSet still false.
    /// </summary>
    public void FillProfiles()
    {
        GameObject _profileContainer = GameObject.Find("ProfileContainer");

        if (_profileContainer == null)
        {
            Debug.LogError("ProfileContainerNotfound");
            return;
        }

        ProfileContainerScript _container = _profileContainer.GetComponent<ProfileContainerScript>();

        if (_container == null)
        {
            Debug.LogError("ProfileContainerNotfound");
            return;
        }

        // Slots 0 to 3 map directly to container indices 0 to 3.
        _profile0 = _container.GetProfile(0);
        _profile1 = _container.GetProfile(1);
        _profile2 = _container.GetProfile(2);
        _profile3 = _container.GetProfile(3);

        ProfilesSet = true;

    }

    void Awake()
    {
        // Paired with the removal in OnDestroy so a destroyed component no longer receives
        // settings events.
        GameSetupScript.Instance.OnSettingsChange += OnsettingsChanged;
    }

    void Start()
    {
        // An empty first slot is taken to mean nothing was assigned in the inspector; the
        // behaviours are then cached without copying level values onto them.
        if (_profile0 == null)
        {
            Debug.LogError(" No Profiles added in the PostprocessSetup on main camera!");
            HardResetPostProcessingProfiles();
            FillProfiles();
            _postProcessBehaviours = ObjectManager.Instance.PPBehaviours;
        }
        else
        {
            RuntimeResetPostProcessingProfiles();
        }

    }
    private void OnDestroy()
    {
        GameSetupScript.Instance.OnSettingsChange -= OnsettingsChanged;
    }



    /// <summary>
    /// Returns the slot for a player index; online play always maps to slot 0, so GetProfile(2)
    /// online returns _profile0, and any index outside 0 to 3 offline returns null.
    /// </summary>
    public PostProcessingProfile GetProfile(int i)
    {
        if (!ProfilesSet)
        {
            FillProfiles();
        }

        if (GameSetupScript.Instance.OnlineMode)
        {
            i = 0; //In Online it only supports Singleplayer
        }

        switch (i)
        {
            case 0:
                return _profile0;
            case 1:
                return _profile1;
            case 2:
                return _profile2;
            case 3:
                return _profile3;
            default:
                return null;
        }
    }


    /// <summary>
    /// Parameters are "disable" flags like the GameSetupScript ones. Color grading, bloom intensity
    /// and vignette values are not touched here, only the on/off states.
    /// </summary>
    private void OnsettingsChanged(bool antiAlliasing, bool motionBlur, bool bloom, bool ambient, bool chroma)
    {
        for (int i = 0; i < GameManager.Instance.GetNrofControlledPlayers(); i++)
        {
            _postProcessBehaviours[i].profile.antialiasing.enabled = !antiAlliasing;
            _postProcessBehaviours[i].profile.bloom.enabled = !bloom;
            _postProcessBehaviours[i].profile.ambientOcclusion.enabled = !ambient;
            _postProcessBehaviours[i].profile.chromaticAberration.enabled = !chroma;

            //In case it's the UI cameras (So in Race it's the postprocessing second Cam, but for anything else it's a different cam)
            if (name.Equals("CameraUI"))
            {
                // Bloom set from the parameter just above is forced off again for the CameraUI
                // object.
                _postProcessBehaviours[i].profile.bloom.enabled = false;
            }
            else
            {
                _postProcessBehaviours[i].profile.motionBlur.enabled = !motionBlur;
            }

            if (name.Equals("CameraUI"))
            {
                _postProcessBehaviours[i].profile.bloom.enabled = false;
            }
            else
            {
                _postProcessBehaviours[i].profile.motionBlur.enabled = !motionBlur;
            }
        }
    }
}
