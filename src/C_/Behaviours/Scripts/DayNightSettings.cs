/*
 * Applies one of three lighting presets, day, night or evening, to the directional light and
 * RenderSettings. Each preset sets the skybox, ambient light, fog colour and fog end distance.
 * setMode reads the mode either from the saved "DayNightSetting" player pref or from the inspector
 * field. Random picks one of the three presets. Awake finds the light and applies the mode when
 * the object loads, and the static setDayNightSkydome applies it again on the object named
 * "DayNightManager".
 */
using UnityEngine;

public class DayNightSettings : MonoBehaviour
{
    #region Public Enums

    /// <summary>
    /// setMode compares stored and inspector values against these as ints, so the order fixes the
    /// meaning: Random 0, Day 1, Night 2, Evening 3.
    /// </summary>
    public enum DayNightMode
    {
        Random,
        Day,
        Night,
        Evening

    }
    /// <summary>
    /// Returns the mode's display name, or an empty string for any value outside the enum.
    /// </summary>
    public static string GetDayNightMode(DayNightMode dayNightMode)
    {
        switch (dayNightMode)
        {
            case DayNightMode.Day:
                {
                    return "Day";
                }
            case DayNightMode.Random:
                {
                    return "Random";
                }
            case DayNightMode.Night:
                {
                    return "Night";
                }
            case DayNightMode.Evening:
                {
                    return "Evening";
                }
            default:
                {
                    return string.Empty;
                }
        }
    }

    #endregion Public Enums

    #region Public Methods

    public static void setDayNightSkydome()
    {
        // Looks up the instance by its object name, so the manager object must be called exactly
        // "DayNightManager".
        DayNightSettings _dayNightSettings = GameObject.Find("DayNightManager").GetComponent<DayNightSettings>();
        if (_dayNightSettings != null)
            _dayNightSettings.setMode();
    }

    public void setMode()
    {
        // Stays 0 (Random) when prefs are in use but no setting has been saved yet.
        int theSetting = 0;
        if (_UsePrefKeySettings)
        {
            if (PlayerPrefs.HasKey("DayNightSetting"))
            {
                theSetting = PlayerPrefs.GetInt("DayNightSetting");
            }
        }
        else
        {
            theSetting = (int)_currentDayNightMode;
        }

        // A stored number outside 0..3 matches no case and leaves the current lighting untouched.
        switch (theSetting)
        {
            case (int)DayNightMode.Random:
                // The int overload excludes its upper bound, so 0, 1 and 2 each come up about a
                // third of the time.
                int randomMode = Random.Range(0, 3);
                if(randomMode == 0)
                    SetDay();
                else if(randomMode == 1)
                    SetNight();
                else 
                    SetEvening();
                break;
            case (int)DayNightMode.Day:
                SetDay();
                break;
            case (int)DayNightMode.Night:
                SetNight();
                break;
            case (int)DayNightMode.Evening:
                SetEvening();
                break;
        }
    }

    #endregion Public Methods

    #region Private Methods

    private void Awake()
    {
        if (_directionalLight == null)
        {
            // Falls back to a scene object named "Directional light" only when none was assigned
            // in the inspector.
            _directionalLight = GameObject.Find("Directional light");
        }
        _dirLight = _directionalLight.GetComponent<Light>();

        setMode();
    }

    private void SetNight()
    {
        // _dirLight is filled here if it is still unset when a preset is applied.
        if (_dirLight == null)
        {
            _dirLight = GameObject.Find("Directional light").GetComponent<Light>();
        }

        _dirLight.color = _nightDirectionalLight;
        RenderSettings.skybox = _skyboxNightMat;
        RenderSettings.ambientLight = _nightAmbientLight;
        RenderSettings.fogColor = _nightFogColor;
        RenderSettings.fogEndDistance = _nightFogEnd;
    }

    private void SetEvening()
    {
        if (_dirLight == null)
        {
            _dirLight = GameObject.Find("Directional light").GetComponent<Light>();
        }

        _dirLight.color = _eveningDirectionalLight;
        RenderSettings.skybox = _skyboxEveningMat;
        RenderSettings.ambientLight = _eveningAmbientLight;
        RenderSettings.fogColor = _eveningFogColor;
        RenderSettings.fogEndDistance = _eveningFogEnd;
    }

    private void SetDay()
    {
        if (_dirLight == null)
        {
            _dirLight = GameObject.Find("Directional light").GetComponent<Light>();
        }

        _dirLight.color = _dayDirectionalLight;
        RenderSettings.skybox = _skyboxDayMat;
        RenderSettings.ambientLight = _dayAmbientLight;
        RenderSettings.fogColor = _dayFogColor;
        RenderSettings.fogEndDistance = _dayFogEnd;
    }

    #endregion Private Methods

    #region Private Fields

    [SerializeField]
    [Header("Scene Setting")]
    private DayNightMode _currentDayNightMode;

    /// <summary>
    /// When set, the saved player pref decides the mode and _currentDayNightMode is ignored.
    /// </summary>
    [SerializeField] private bool _UsePrefKeySettings;
    [SerializeField]
    [Header("Directional Ligth")]
    private GameObject _directionalLight;
    [SerializeField]
    [Header("Day Settings")]
    private Material _skyboxDayMat;

    [SerializeField]
    [Header("Night Settings")]
    private Material _skyboxNightMat;

    [SerializeField]
    [Header("Evening Settings")]
    private Material _skyboxEveningMat;

    /// <summary>
    /// The preset colours and fog distances below are inspector-editable defaults.
    /// </summary>
    [SerializeField]
    private Color32 _dayDirectionalLight = new Color32(218, 240, 243, 255);

    [SerializeField]
    private Color32 _dayAmbientLight = new Color32(169, 179, 161, 255);

    [SerializeField]
    private Color32 _dayFogColor = new Color32(236, 238, 224, 255);

    [SerializeField]
    private float _dayFogEnd = 2000f;

    [SerializeField]
    private Color32 _nightDirectionalLight = new Color32(200, 255, 255, 255);

    [SerializeField]
    private Color32 _nightAmbientLight = new Color32(80, 102, 113, 255);

    [SerializeField]
    private Color32 _nightFogColor = new Color32(146, 208, 208, 255);

    [SerializeField]
    private float _nightFogEnd = 1500f;

    [SerializeField]
    private Color32 _eveningDirectionalLight = new Color32(232, 209, 191, 255);

    [SerializeField]
    private Color32 _eveningAmbientLight = new Color32(116, 104, 95, 255);

    [SerializeField]
    private Color32 _eveningFogColor = new Color32(232, 209, 191, 255);

    [SerializeField]
    private float _eveningFogEnd = 2500f;

    private Light _dirLight;

    #endregion Private Fields
}
