/*
 * Runs the video and audio options panel. Start reads the saved music and SFX volumes from
 * PlayerPrefs and the current vsync, texture limit, anisotropic filtering and shadow settings from
 * QualitySettings. It keeps a second start copy of each graphics value and disables the Apply
 * button. Each Increase/Decrease pair steps one working value, clamps it to its range and writes
 * its label through a matching Get...String helper. The graphics methods change only these fields
 * and labels; the volume methods also save both volumes to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OptionsMenuControl : MonoBehaviour
{


    [SerializeField]
    private Button _ApplyButton;
    [SerializeField]
    private Button _backButton;
    [SerializeField]
    private TextMeshProUGUI _currentMusicVolume;
    [SerializeField]
    private TextMeshProUGUI _currentSFXVolume;
    [SerializeField]
    private Toggle _currentFullScreenMode;


    [SerializeField]
    private TextMeshProUGUI _currentAntiAliasingSetting;
    [SerializeField]
    private TextMeshProUGUI _currentVSyncSetting;
    [SerializeField]
    private TextMeshProUGUI _currentTextureQualitySetting;
    [SerializeField]
    private TextMeshProUGUI _currentAnisotropicTextureSetting;

    [SerializeField]
    private TextMeshProUGUI _currentShadowSetting;
    [SerializeField]
    private TextMeshProUGUI _currentShadowResolutionSetting;
    [SerializeField]
    private TextMeshProUGUI _currentShadowProjectionSetting;
    [SerializeField]
    private TextMeshProUGUI _currentShadowCascadesSetting;




    private int _resCount;


    /// <summary>
    /// Working graphics values edited by the step methods; each has a _start twin holding the value
    /// read in Start.
    /// </summary>
    private int _vSync;
    private int _startvSync;

    private int _textureQuality;
    private int _startTextureQuality;

    private AnisotropicFiltering _anisotropicFilter;
    private AnisotropicFiltering _startAnisotropicFilter;


    private ShadowQuality _shadowQuality;
    private ShadowQuality _startShadowQuality;

    private ShadowResolution _shadowResolution;
    private ShadowResolution _startShadowResolution;

    private ShadowProjection _shadowProjection;
    private ShadowProjection _startShadowProjection;

    private int _cascades;
    private int _startCascades;



    private DayNightSettings.DayNightMode _currentDayNightSetting;

    /// <summary>
    /// Defaults used when PlayerPrefs has no saved volume; both are on a 0 to 1 scale changed in
    /// steps of 0.1.
    /// </summary>
    private float _musicVol = 1.0f;
    private float _sfxVol = 0.8f;

    private int _curRes = -1;

    // Use this for initialization
    void Start()
    {
        // GetFloat returns the field's default when the key is missing, so a first run starts at
        // 1.0 music and 0.8 SFX.
        _musicVol = PlayerPrefs.GetFloat("MusicSetting", _musicVol);
        _sfxVol = PlayerPrefs.GetFloat("SFXSetting", _sfxVol);

        _vSync = QualitySettings.vSyncCount;

        // masterTextureLimit 0 is full resolution and each step up halves it, matching the labels
        // in GetTextureQualityString.
        _textureQuality = QualitySettings.masterTextureLimit;

        _anisotropicFilter = QualitySettings.anisotropicFiltering;

        _shadowQuality = QualitySettings.shadows;

        _shadowResolution = QualitySettings.shadowResolution;

        _shadowProjection = QualitySettings.shadowProjection;

        _cascades = QualitySettings.shadowCascades;


        // start = old settings to control if something has changed

        _startvSync = _vSync;

        _startTextureQuality = _textureQuality;

        _startAnisotropicFilter = _anisotropicFilter;

        _startShadowQuality = _shadowQuality;

        _startShadowResolution = _shadowResolution;

        _startShadowProjection = _shadowProjection;

        _startCascades = _cascades;


        _ApplyButton.interactable = false;
    }     







    public void IncreaseVSync()
    {
        // Kept within 0 to 2 as labelled by GetVsyncString; e.g. 2 + 1 = 3 is clamped back to 2.
        _vSync = _vSync + 1;

        if (_vSync > 2)
        {
            _vSync = 2;
        }

        _currentVSyncSetting.text = GetVsyncString(_vSync);

    }

    public void DecreaseVSync()
    {
        _vSync = _vSync - 1;

        if (_vSync < 0)
        {
            _vSync = 0;
        }

        _currentVSyncSetting.text = GetVsyncString(_vSync);
    }

    public void IncreaseTextureQuality()
    {
        // Clamped to 0 to 3; from 3 a further step stays at 3 ("Eight Res").
        _textureQuality = _textureQuality + 1;

        if (_textureQuality > 3)
        {
            _textureQuality = 3;
        }

        _currentTextureQualitySetting.text = GetTextureQualityString(_textureQuality);
    }

    public void DecreaseTextureQuality()
    {
        _textureQuality = _textureQuality - 1;

        if (_textureQuality < 0)
        {
            _textureQuality = 0;
        }

        _currentTextureQualitySetting.text = GetTextureQualityString(_textureQuality);
    }

    public void IncreaseAnisotropicFiltering()
    {
        // Enum arithmetic on AnisotropicFiltering: Disable 0, Enable 1, ForceEnable 2, so stepping
        // past 2 is clamped back to ForceEnable.
        _anisotropicFilter = _anisotropicFilter + 1;

        if ((int)_anisotropicFilter > 2)
        {
            _anisotropicFilter = AnisotropicFiltering.ForceEnable;
        }

        _currentAnisotropicTextureSetting.text = GetAnisotrpicString(_anisotropicFilter);
    }

    public void DecreaseAnisotropicFiltering()
    {
        // From Disable, 0 - 1 = -1 is below range and is reset to Disable.
        _anisotropicFilter = _anisotropicFilter - 1;

        if ((int)_anisotropicFilter < 0)
        {
            _anisotropicFilter = AnisotropicFiltering.Disable;
        }

        _currentAnisotropicTextureSetting.text = GetAnisotrpicString(_anisotropicFilter);
    }

    public void IncreaseShadowQuality()
    {
        // ShadowQuality runs Disable 0, HardOnly 1, All 2; stepping past All clamps back to All.
        _shadowQuality = _shadowQuality + 1;

        if ((int)_shadowQuality > 2)
        {
            _shadowQuality = ShadowQuality.All;
        }

        _currentShadowSetting.text = GetShadowString(_shadowQuality);
    }
    public void DecreaseShadowQuality()
    {
        _shadowQuality = _shadowQuality - 1;

        if ((int)_shadowQuality < 0)
        {
            _shadowQuality = ShadowQuality.Disable;
        }

        _currentShadowSetting.text = GetShadowString(_shadowQuality);
    }

    public void IncreaseShadowResolution()
    {
        // ShadowResolution runs from Low 0 to VeryHigh 3; the +1 past VeryHigh is clamped back.
        _shadowResolution = _shadowResolution + 1;

        if ((int)_shadowResolution > 3)
        {
            _shadowResolution = ShadowResolution.VeryHigh;
        }


        _currentShadowResolutionSetting.text = GetShadowResolutionString(_shadowResolution);
    }

    public void DecreaseShadowResolution()
    {
        _shadowResolution = _shadowResolution - 1;

        if ((int)_shadowResolution < 0)
        {
            _shadowResolution = ShadowResolution.Low;
        }

        _currentShadowResolutionSetting.text = GetShadowResolutionString(_shadowResolution);
    }

    public void IncreaseShadowProjection()
    {
        // ShadowProjection has two values, CloseFit 0 and StableFit 1, so this step can only move
        // from CloseFit to StableFit.
        _shadowProjection = _shadowProjection + 1;

        if ((int)_shadowProjection > 1)
        {
            _shadowProjection = ShadowProjection.StableFit;
        }


        _currentShadowProjectionSetting.text = GetShadowProjectionString(_shadowProjection);
    }

    public void DecreaseShadowProjection()
    {
        _shadowProjection = _shadowProjection - 1;

        if ((int)_shadowProjection < 0)
        {
            _shadowProjection = ShadowProjection.CloseFit;
        }

        _currentShadowProjectionSetting.text = GetShadowProjectionString(_shadowProjection);
    }

    public void IncreaseShadowCascading()
    {
        _cascades = _cascades * 2; // increase by doubling for convenience

        // Doubling 0 gives 0, so zero cascades jumps straight to 2; the sequence is 0, 2, 4, with
        // 4 * 2 = 8 clamped to 4.
        if (_cascades == 0)
            _cascades = 2;


        if (_cascades > 4)
        {
            _cascades = 4;
        }

        _currentShadowCascadesSetting.text = GetShadowCascadesString(_cascades);
    }

    public void DecreaseShadowCascading()
    {
        // Halving walks 4, 2, 0: 2 / 2 = 1 is below 2 and becomes 0, and 0 stays 0. A start value
        // of 1 from QualitySettings also drops to 0 here, while IncreaseShadowCascading turns it
        // into 2.
        _cascades = _cascades / 2;

        if(_cascades < 2)
        {
            _cascades = 0;
        }

        _currentShadowCascadesSetting.text = GetShadowCascadesString(_cascades);
    }





    public void DecreaseMusicVolume()
    {
        // Steps down by 0.1 and floors at 0; the label then shows the volume times ten.
        _musicVol -= 0.1f;

        if (_musicVol < 0f)
        {
            _musicVol = 0;
        }

        SaveVolumeSettings();

        // The label shows tenths as a whole number, e.g. 0.8 * 10 = 8 shows "8"; at 0 the label
        // reads "MUTED" instead.
        float muscVol = (_musicVol * 10f);
        if ( muscVol > 0)
            _currentMusicVolume.text = muscVol.ToString("##"); 
        else
            _currentMusicVolume.text = "MUTED";       
        
    }

    public void IncreaseMusicVolume()
    {
        _musicVol += 0.1f;

        if (_musicVol > 1f)
        {
            _musicVol = 1f;
        }

        SaveVolumeSettings();

        float muscVol = (_musicVol * 10f);
        // E.g. from 0.9 a step reaches 1.0, which is within the clamp and shows "10".
        if (muscVol > 0)
            _currentMusicVolume.text = muscVol.ToString("##");
        else
            _currentMusicVolume.text = "MUTED";

    }

    public void DecreaseSFXVolume()
    {
        _sfxVol -= 0.1f;

        if (_sfxVol < 0f)
        {
            _sfxVol = 0f;
        }

        SaveVolumeSettings();

        // Same display rule as music: 0.8 shows "8" and 0 shows "MUTED".
        float sfxVol = (_sfxVol * 10f);
        if (sfxVol > 0)
            _currentSFXVolume.text = sfxVol.ToString("##");
        else
            _currentSFXVolume.text = "MUTED";

    }

    public void IncreaseSFXVolume()
    {
        _sfxVol += 0.1f;

        if (_sfxVol > 1f)
        {
            _sfxVol = 1f;
        }

        SaveVolumeSettings();

        float sfxVol = (_sfxVol * 10f);
        if (sfxVol > 0)
            _currentSFXVolume.text = sfxVol.ToString("##");
        else
            _currentSFXVolume.text = "MUTED";
    }

    /// <summary>
    /// Writes both volume keys on every call, so any single adjustment also re-saves the other
    /// volume's current value.
    /// </summary>
    private void SaveVolumeSettings()
    {
        PlayerPrefs.SetFloat("MusicSetting", _musicVol);
        PlayerPrefs.SetFloat("SFXSetting", _sfxVol);
    }


    /// <summary>
    /// Maps an anti-aliasing sample count of 0, 2, 4 or 8 to its label; any other count yields
    /// "Error".
    /// </summary>
    private string GetAntiAliasingString(int value)
    {
        switch (value)
        {
            case 0:
                return "None";

            case 2:
                return "2x";

            case 4:
                return "4x";

            case 8:
                return "8x";

        }

        return "Error";
    }

    /// <summary>
    /// Labels the vSyncCount values 0 to 2; any other value gives "Error".
    /// </summary>
    private string GetVsyncString(int value)
    {
        switch (value)
        {
            case 0:
                return "Don't Sync";

            case 1:
                return "Every VBlank";

            case 2:
                return "2nd VBlank";
        }

        return "Error";
    }

    private string GetTextureQualityString(int value)
    {
        switch (value)
        {
            case 0:
                return "Full Res";

            case 1:
                return "Half Res";

            case 2:
                return "Quarter Res";

            case 3:
                return "Eight Res";


        }

        return "Error";
    }

    /// <summary>
    /// Like the other Get...String helpers, returns "Error" for any value its switch does not list.
    /// </summary>
    private string GetAnisotrpicString(AnisotropicFiltering filter)
    {
        switch (filter)
        {
            case AnisotropicFiltering.Disable:
                return "Disabled";

            case AnisotropicFiltering.Enable:
                return "Per Texture";

            case AnisotropicFiltering.ForceEnable:
                return "Forced On";
        }

        return "Error";
    }

    private string GetShadowString(ShadowQuality quality)
    {
        switch (quality)
        {
            case ShadowQuality.Disable:
                return "Disable Shadows";

            case ShadowQuality.HardOnly:
                return "Hard Shadows Only";

            case ShadowQuality.All:
                return "Hard and Soft Shadows";
        }

        return "Error";
    }

    private string GetShadowResolutionString(ShadowResolution resolution)
    {
        switch (resolution)
        {
            case ShadowResolution.Low:
                return "Low";

            case ShadowResolution.Medium:
                return "Medium";

            case ShadowResolution.High:
                return "High";

            case ShadowResolution.VeryHigh:
                return "Very High";
        }

        return "Error";
    }

    private string GetShadowProjectionString(ShadowProjection projection)
    {
        switch (projection)
        {
            case ShadowProjection.CloseFit:
                return "Close Fit";

            case ShadowProjection.StableFit:
                return "Stable Fit";
        }

        return "Error";
    }

    /// <summary>
    /// Only 0, 2 and 4 have labels, matching the values the cascade step methods produce; 1 or any
    /// other count gives "Error".
    /// </summary>
    private string GetShadowCascadesString(int value)
    {
        switch (value)
        {
            case 0:
                return "Zero Cascades";

            case 2:
                return "Two Cascades";

            case 4:
                return "Four Cascades";
        }

        return "Error";
    }

}
