/*
 * Loads the saved volume levels and announcer choice into the sound option controls and writes
 * them back when the controls change. Start collects the slider and dropdown components, reads
 * PlayerPrefs, pushes the values into the controls and only then sets _initialized; ChangeValue
 * does nothing before that. Volumes are stored as fractions, and the sliders show them multiplied
 * by _multiplyer, so a stored 0.8 shows as 8 with the default of 10. After loading and after every
 * write, AudioManager.Instance.LoadVolumeSettings is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundOptionsSubPanel : MonoBehaviour
{
    [SerializeField]
    [Header("Objects")]
    private GameObject _masterSoundObject;

    [SerializeField]
    private GameObject _musicSoundObject;

    [SerializeField]
    private GameObject _voiceSoundObject;

    [SerializeField]
    private GameObject _sfxRacingSoundObject;

    [SerializeField]
    private GameObject _sfxMenuSoundObject;

    [SerializeField]
    private GameObject _voiceAnnouncerObject;

    private ItemSliderOptionControl _masterSlider;



    private ItemSliderOptionControl _musicSlider;

    private ItemSliderOptionControl _voiceSlider;

    private ItemSliderOptionControl _sfxRacingSlider;

    private ItemSliderOptionControl _sfxMenuSlider;

    private ItemDropDownOptionsControl _voiceAnnouncerDropDown;

    private bool _initialized = false;
    [SerializeField]
    [Header("Settings")]
    private int _multiplyer = 10;
    /// <summary>
    /// These defaults are used only when the matching key is missing from PlayerPrefs.
    /// </summary>
    private float _masterVol = 1.0f;
    private float _musicVol = 1.0f;
    private float _voiceVol = 0.8f;
    private float _sfxRacingVol = 0.8f;
    private float _sfxMenuVol = 0.8f;
    /// <summary>
    /// 0 turns UseVoiceOverV2 off and any other value turns it on; 1 is the default when nothing is
    /// saved.
    /// </summary>
    private int _voiceAnnouncer = 1;


    // Start is called before the first frame update
    void Start()
    {
        _masterSlider = _masterSoundObject.GetComponent<ItemSliderOptionControl>();
        _musicSlider = _musicSoundObject.GetComponent<ItemSliderOptionControl>();
        _voiceSlider = _voiceSoundObject.GetComponent<ItemSliderOptionControl>();
        _sfxRacingSlider = _sfxRacingSoundObject.GetComponent<ItemSliderOptionControl>();
        _sfxMenuSlider = _sfxMenuSoundObject.GetComponent<ItemSliderOptionControl>();
        _voiceAnnouncerDropDown = _voiceAnnouncerObject.GetComponent<ItemDropDownOptionsControl>();

        LoadPlayerPrefs();

        _masterSlider.SetSliderValue(_masterVol * _multiplyer);
        _musicSlider.SetSliderValue(_musicVol * _multiplyer);
        _voiceSlider.SetSliderValue(_voiceVol * _multiplyer);
        _sfxRacingSlider.SetSliderValue(_sfxRacingVol * _multiplyer);
        _sfxMenuSlider.SetSliderValue(_sfxMenuVol * _multiplyer);
        _voiceAnnouncerDropDown.SetDefaultOption(_voiceAnnouncer);
        _initialized = true;
    }

    private void LoadPlayerPrefs()
    {
        if (PlayerPrefs.HasKey("MasterVolumeSetting"))
        {
            _masterVol = PlayerPrefs.GetFloat("MasterVolumeSetting");
        }
        if (PlayerPrefs.HasKey("MusicSetting"))
        {
            _musicVol = PlayerPrefs.GetFloat("MusicSetting");
        }
        if (PlayerPrefs.HasKey("VoiceSetting"))
        {
            _voiceVol = PlayerPrefs.GetFloat("VoiceSetting");
        }
        if (PlayerPrefs.HasKey("SFXRacingSetting"))
        {
            _sfxRacingVol = PlayerPrefs.GetFloat("SFXRacingSetting");
        }
        if (PlayerPrefs.HasKey("SFXMenuSetting"))
        {
            _sfxMenuVol = PlayerPrefs.GetFloat("SFXMenuSetting");
        }
        // Load Pref Values for Final Volume
        AudioManager.Instance.LoadVolumeSettings();
        if (PlayerPrefs.HasKey("VoiceAnnouncer"))
        {
            _voiceAnnouncer = PlayerPrefs.GetInt("VoiceAnnouncer");
        }
        else
        {
            _voiceAnnouncer = 1;
        }
        AudioManager.Instance.UseVoiceOverV2 = _voiceAnnouncer == 0 ? false : true;
    }

    public void ChangeValue()
    {
        // Skips writes made before Start has filled every control, so a half-loaded set of
        // defaults is never saved.
        if (!_initialized)
            return;

        // All five volumes are written on every call, whichever control changed.
        PlayerPrefs.SetFloat("MasterVolumeSetting", _masterSlider.GetValue() / _multiplyer);
        PlayerPrefs.SetFloat("MusicSetting", _musicSlider.GetValue() / _multiplyer);
        PlayerPrefs.SetFloat("VoiceSetting", _voiceSlider.GetValue() / _multiplyer);
        PlayerPrefs.SetFloat("SFXRacingSetting", _sfxRacingSlider.GetValue() / _multiplyer);
        PlayerPrefs.SetFloat("SFXMenuSetting", _sfxMenuSlider.GetValue() / _multiplyer);
        // Load Pref Values for Final Volume
        AudioManager.Instance.LoadVolumeSettings();
        // The announcer is saved, applied and played with a test line only when the dropdown
        // differs from the last known value, so a volume change does not replay the voice.
        if (_voiceAnnouncerDropDown.GetCurrentValue() != _voiceAnnouncer)
        {
            _voiceAnnouncer = _voiceAnnouncerDropDown.GetCurrentValue();
            AudioManager.Instance.UseVoiceOverV2 = _voiceAnnouncerDropDown.GetCurrentValue() == 0 ? false : true;
            AudioManager.Instance.PlayAnnouncerTestVoice();
            PlayerPrefs.SetInt("VoiceAnnouncer", _voiceAnnouncer);
        }
    }
}
