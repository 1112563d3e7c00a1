/*
 * Runs the graphics options panel: it fills resolution, full-screen, quality-preset and
 * per-setting controls from the live Screen and QualitySettings state, tracks edits against a set
 * of start values, and applies and saves them on request. ChangeGraphicValues reads every control,
 * and CheckStartSettings then decides whether a preset was picked, Custom was picked, or one
 * sub-setting moved, which forces the quality dropdown to Custom. _initialized is cleared while
 * the class sets controls itself and is set again afterwards, so edits are only processed outside
 * those stretches. ApplyGraphicsSettings pushes values to Screen, QualitySettings and PlayerPrefs
 * and makes them the new start values. On a resolution change it opens a confirm panel that Update
 * counts down to RevertResolutionSettings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;

public class GraphicsOptionsSubPanel : MonoBehaviour
{
	[SerializeField]
	[Header("Buttons")]
	private Button _applyButton;
	[SerializeField]
	private Button _graphicsButton;
	[SerializeField]
	private TMP_Dropdown _lastDropDownBeforeApplyButton;
	[SerializeField]
	private TMP_Dropdown _dropDownQualityButton;
	[SerializeField]
	private Button _backButton;
	[SerializeField]
	private Button _keepButton;
	[SerializeField]
	[Header("Objects")]
	private GameObject _resolutionObject;
	[SerializeField]
	private GameObject _fullScreenModeObject;
	[SerializeField]
	private GameObject _qualitySettingObject;
	[SerializeField]
	private GameObject _antiAliasingSettingObject;
	[SerializeField]
	private GameObject _textureQualitySettingObject;
	[SerializeField]
	private GameObject _anisotropicTexturesSettingObject;
	[SerializeField]
	private GameObject _softParticlesSettingObject;
	[SerializeField]
	private GameObject _shadowsSettingObject;
	[SerializeField]
	private GameObject _shadowResolutionSettingObject;
	[SerializeField]
	private GameObject _shadowProjectionSettingObject;
	[SerializeField]
	private GameObject _shadowDistanceSettingObject;
	[SerializeField]
	private GameObject _shadowCascadesSettingObject;
	[SerializeField]
	private GameObject _vSyncSettingObject;
	[SerializeField]
	private GameObject _confirmResolutionChangePanel;
	[SerializeField]
	private TMP_Text _resolutionChangeText;

	[SerializeField]
	[Header("Seetings")]
	private float _revertTime = 10f;

	private ItemDropDownOptionsControl _resolutionDropDownControl;
	private ItemDropDownOptionsControl _qualityDropDownControl;
	private ItemToggleOptionsControl _fullScreenToggleControl;
	private ItemToggleOptionsControl _antiAliasingToggleControl;
	private ItemDropDownOptionsControl _textureQualityDropDownControl;
	private ItemDropDownOptionsControl _anisotropicTexturesDropDownControl;
	private ItemToggleOptionsControl _softParticlesToggleControl;
	private ItemDropDownOptionsControl _shadowsDropDownControl;
	private ItemDropDownOptionsControl _shadowResolutionDropDownControl;
	private ItemDropDownOptionsControl _shadowProjectionDropDownControl;
	private ItemDropDownOptionsControl _shadowDistanceDropDownControl;
	private ItemDropDownOptionsControl _shadowCascadesDropDownControl;
	private ItemDropDownOptionsControl _vSyncDropDownControl;

	/// <summary>
	/// Indexes line up one to one with the resolution dropdown options, including the extra entry
	/// Awake appends when the current resolution is not in Screen.resolutions.
	/// </summary>
	private List<Resolution> _resolutions = new List<Resolution>();
	private Resolution _resolution;
	/// <summary>
	/// The _start fields hold the values the panel last opened with or last applied, and every edit
	/// is compared against them.
	/// </summary>
	private Resolution _StartResolution;
	private bool _fullScreen = true;
	private bool _fullScreenStartSetting;

	private string[] _qualityNames;
	private int _qualityLevel;
	private int _startQualityLevel;
	/// <summary>
	/// True while a named quality preset is in use; false means the Custom entry and per-setting
	/// values apply.
	/// </summary>
	private bool _useQualityLevel = true;

	private bool _antiAliasing;
	private bool _startAntiAliasing = true;


	private int _textureQuality;
	private int _anisotropicTextures;
	private bool _softParticles;
	private int _shadows;
	private int _shadowResolution;
	private int _shadowProjection;
	private int _shadowDistance;
	private int _shadowCascades;
	private int _vSync;

	private int _startTextureQuality;
	private int _startAnisotropicTextures;
	private bool _startSoftParticles;
	private int _startShadows;
	private int _startShadowResolution;
	private int _startShadowProjection;
	private int _startShadowDistance;
	private int _startShadowCascades;
	private int _startVSync;

	private bool _initialized;
	private bool _changeResolution;
	private Resolution _prevResolution;

	private bool _startRevertCounter;
	private float _revertCounter;

	private I2.Loc.Localize _revertText;
	private string _originalRevertText;

	/// <summary>
	/// Set when a named preset has been picked but not yet applied; the sub-setting controls are
	/// locked and navigation is rerouted until DeActivateApplyButton clears it.
	/// </summary>
	private bool _qualityChanged;
	/// <summary>
	/// The quality dropdown's original down-navigation target, saved so it can be restored after
	/// the apply button is hidden again.
	/// </summary>
	private Selectable _oldQualitySelectable;

	private void Awake()
	{

		// Must run before the anti-aliasing toggle is set below, because it supplies
		// _antiAliasing.
		LoadGraphicsPrefs();

		_resolutionDropDownControl = _resolutionObject.GetComponent<ItemDropDownOptionsControl>();
		_qualityDropDownControl = _qualitySettingObject.GetComponent<ItemDropDownOptionsControl>();
		_fullScreenToggleControl = _fullScreenModeObject.GetComponent<ItemToggleOptionsControl>();
		_antiAliasingToggleControl = _antiAliasingSettingObject.GetComponent<ItemToggleOptionsControl>();
		_textureQualityDropDownControl = _textureQualitySettingObject.GetComponent<ItemDropDownOptionsControl>();
		_anisotropicTexturesDropDownControl = _anisotropicTexturesSettingObject.GetComponent<ItemDropDownOptionsControl>();
		_softParticlesToggleControl = _softParticlesSettingObject.GetComponent<ItemToggleOptionsControl>();
		_shadowsDropDownControl = _shadowsSettingObject.GetComponent<ItemDropDownOptionsControl>();
		_shadowResolutionDropDownControl = _shadowResolutionSettingObject.GetComponent<ItemDropDownOptionsControl>();
		_shadowProjectionDropDownControl = _shadowProjectionSettingObject.GetComponent<ItemDropDownOptionsControl>();
		_shadowDistanceDropDownControl = _shadowDistanceSettingObject.GetComponent<ItemDropDownOptionsControl>();
		_shadowCascadesDropDownControl = _shadowCascadesSettingObject.GetComponent<ItemDropDownOptionsControl>();
		_vSyncDropDownControl = _vSyncSettingObject.GetComponent<ItemDropDownOptionsControl>();

		_revertText = _resolutionChangeText.GetComponent<I2.Loc.Localize>();



		foreach (Resolution item in Screen.resolutions)
		{
			_resolutions.Add(item);
		}
		_resolution = Screen.currentResolution;
		// Returns -1 when the current resolution is not one of the listed modes, which selects the
		// branch that appends it.
		int currentResolutionInList = Screen.resolutions.ToList().IndexOf(Screen.currentResolution);
		Debug.LogError(currentResolutionInList);
		Debug.LogError(_resolution);

		_resolutionDropDownControl.ClearOptions();

		int resolutionValue = 0;
		foreach (Resolution resolution in _resolutions)
		{
			_resolutionDropDownControl.AddOption(string.Format("{0} x {1} @ {2}", resolution.width, resolution.height, resolution.refreshRate));
			resolutionValue++;
		}
		// Example: with 12 listed modes and no match, the current resolution becomes option 12 and
		// is also appended to _resolutions, so index 12 still maps back to it in
		// ChangeGraphicValues.
		if(currentResolutionInList == -1)
		{
			_resolutionDropDownControl.AddOption(string.Format("{0} x {1} @ {2}", _resolution.width, _resolution.height, _resolution.refreshRate));
			_resolutionDropDownControl.SetDefaultOption(resolutionValue);
			_resolutions.Add(Screen.currentResolution);
		}
		else
		{
			_resolutionDropDownControl.SetDefaultOption(currentResolutionInList);
		}
		_StartResolution = _resolution;
		_resolutionDropDownControl.RefreschShownValue();

		_fullScreen = Screen.fullScreen;
		_fullScreenToggleControl.SetToggle(_fullScreen);
		_fullScreenStartSetting = _fullScreen;

		_antiAliasingToggleControl.SetToggle(_antiAliasing);
		_startAntiAliasing = _antiAliasing;

		_qualityNames = QualitySettings.names;
		_qualityLevel = QualitySettings.GetQualityLevel();
		_qualityDropDownControl.ClearOptions();
		int qualityLevel = 0;
		// Option indexes equal Unity quality level indexes, so the current level can be selected
		// while the list is built.
		foreach (string qualityName in _qualityNames)
		{
			_qualityDropDownControl.AddOption(qualityName);
			if (qualityLevel == _qualityLevel)
			{
				_qualityDropDownControl.SetDefaultOption(qualityLevel);
				_startQualityLevel = qualityLevel;
			}
			qualityLevel++;
		}
		// Custom always sits last, at index names.Length, which is why later code tests against
		// Count() - 1.
		_qualityDropDownControl.AddOption("Custom");

		if (!_useQualityLevel)
		{
			_qualityDropDownControl.SetDefaultOption(qualityLevel);
			_startQualityLevel = qualityLevel;
		}

		// Reads the live per-setting values into the sub controls, stores them as start values and
		// sets _initialized, which allows edits to be processed from then on.
		SetQualitySettings(true);
	}

	void Update()
	{
		if (_startRevertCounter)
		{
			// The label is refilled each frame from the format string captured in
			// ApplyGraphicsSettings, with the remaining seconds in place of {0}.
			_revertCounter -= Time.deltaTime;
			_resolutionChangeText.text = string.Format(_originalRevertText, _revertCounter);
			if (_revertCounter <= 0)
			{
				// The counter is reset so the next confirm panel starts from the full _revertTime.
				RevertResolutionSettings();
				_startRevertCounter = false;
				_revertCounter = _revertTime;
			}
		}
	}


	#region Activation
	private void LoadGraphicsPrefs()
	{
		// Missing keys fall back to preset mode and anti-aliasing on, and the anti-aliasing choice
		// is pushed to GameSetupScript straight away.
		if(PlayerPrefs.HasKey("UseQualityLevel"))
		{
			_useQualityLevel = PlayerPrefs.GetInt("UseQualityLevel") == 1 ? true : false;
		}
		else
		{
			_useQualityLevel = true;
		}

		if(PlayerPrefs.HasKey("AntiAliasing"))
		{
			_antiAliasing = PlayerPrefs.GetInt("AntiAliasing") == 1 ? true : false;
			GameSetupScript.Instance.DisableAntiAlliasing = !_antiAliasing;
		}
		else
		{
			_antiAliasing = true;
			GameSetupScript.Instance.DisableAntiAlliasing = false;
		}
	}
	#endregion

	#region Values
	public void ChangeGraphicValues()
	{
		// Skipped while the class is setting controls itself, so values it sets through code are
		// not handled as user edits.
		if (!_initialized)
			return;

		_resolution = _resolutions[_resolutionDropDownControl.GetCurrentValue()];
		_qualityLevel = _qualityDropDownControl.GetCurrentValue();
		_fullScreen = _fullScreenToggleControl.GetToggle();
		_antiAliasing = _antiAliasingToggleControl.GetToggle();
		_textureQuality = _textureQualityDropDownControl.GetCurrentValue();
		_anisotropicTextures = _anisotropicTexturesDropDownControl.GetCurrentValue();
		_softParticles = _softParticlesToggleControl.GetToggle();
		_shadows = _shadowsDropDownControl.GetCurrentValue();
		_shadowResolution = _shadowResolutionDropDownControl.GetCurrentValue();
		_shadowProjection = _shadowProjectionDropDownControl.GetCurrentValue();
		// Shadow distance is taken from the option's text, not its index, so the dropdown labels
		// must be whole numbers.
		_shadowDistance = _shadowDistanceDropDownControl.GetCurrentValueTextAsInt();
		// The cascade dropdown index is doubled to get the cascade count: index 0, 1, 2 gives 0,
		// 2, 4 cascades.
		_shadowCascades = _shadowCascadesDropDownControl.GetCurrentValue()*2;
		_vSync = _vSyncDropDownControl.GetCurrentValue();
		CheckStartSettings();		
	}

	private void CheckStartSettings()
	{
		// Only marks the change; the confirm panel opens later, in ApplyGraphicsSettings.
		if (!_StartResolution.Equals(_resolution))
			_changeResolution = true;
		if (_startQualityLevel != _qualityLevel)
		{
			// Example: with 6 presets the dropdown holds 7 entries and Custom is index 6, so
			// picking index 2 lands here as a named preset.
			if (_qualityLevel < _qualityDropDownControl.Count() - 1)
			{
				_initialized = false;
				SetQualityLevelUsage(true);
				int saveStartQualityLevel = _startQualityLevel;
				int saveTargetQualityLevel = _qualityDropDownControl.GetCurrentValue();

				// The target level is set without expensive changes just long enough for
				// SetQualitySettings to read its values, then the start level is restored, so
				// nothing visible changes until Apply; the target's values become the new start
				// values.
				QualitySettings.SetQualityLevel(saveTargetQualityLevel, false);
				SetQualitySettings(true);
				QualitySettings.SetQualityLevel(saveStartQualityLevel, false);
				_qualityChanged = true;
				SetSubQualityInteractable(false);
			}
			else if (_useQualityLevel)
			{
				_initialized = false;
				SetQualityLevelUsage(false);
				LoadCustomSettings();
				_initialized = true;
			}
			ActivateApplyButton();
			// Returning here skips the sub-setting comparisons for this call.
			return;
		}
		// Any sub-setting that differs from its start value switches the quality dropdown to
		// Custom.
		if (_startTextureQuality != _textureQuality)
		{
			SubSettingsChange();
		}
		if (_startAnisotropicTextures != _anisotropicTextures)
		{
			SubSettingsChange();
		}
		if (_startSoftParticles != _softParticles)
		{
			SubSettingsChange();
		}
		if (_startShadows != _shadows)
		{
			SubSettingsChange();
		}
		if (_startShadowResolution != _shadowResolution)
		{
			SubSettingsChange();
		}
		if (_startShadowProjection != _shadowProjection)
		{
			SubSettingsChange();
		}
		if(_startShadowDistance != _shadowDistance)
		{
			SubSettingsChange();
		}
		if(_startShadowCascades != _shadowCascades)
		{
			SubSettingsChange();
		}
		if(_startVSync != _vSync)
		{
			SubSettingsChange();
			// Only the vSync branch returns, so the anti-aliasing, resolution and full-screen
			// checks below run only when vSync is unchanged.
			return;
		}
		if(_startAntiAliasing != _antiAliasing)
		{
			ActivateApplyButton();
			return;
		}
		if(!_StartResolution.Equals(_resolution))
		{
			ActivateApplyButton();
			return;
		}
		if(_fullScreenStartSetting != _fullScreen)
		{
			ActivateApplyButton();
			return;
		}
	}

	/// <summary>
	/// Clearing _initialized keeps the call that sets the quality dropdown to Custom from being
	/// treated as a new user edit.
	/// </summary>
	private void SubSettingsChange()
	{
		_initialized = false;
		ActivateApplyButton();
		SetQualityLevelUsage(false);
		_qualityDropDownControl.SetDefaultOption(_qualityDropDownControl.Count() - 1);
		_initialized = true;
	}

	/// <summary>
	/// Reads the live QualitySettings into the fields and controls; with setStartValue true the
	/// values also become the comparison baseline.
	/// </summary>
	private void SetQualitySettings(bool setStartValue)
	{
		_textureQuality = QualitySettings.masterTextureLimit;
		_anisotropicTextures = (int)QualitySettings.anisotropicFiltering;
		_softParticles = QualitySettings.softParticles;
		_shadows = (int)QualitySettings.shadows;
		_shadowResolution = (int)QualitySettings.shadowResolution;
		_shadowProjection = (int)QualitySettings.shadowProjection;
		_shadowDistance = (int)QualitySettings.shadowDistance;
		_shadowCascades = QualitySettings.shadowCascades;
		_vSync = QualitySettings.vSyncCount;

		_textureQualityDropDownControl.SetDefaultOption(_textureQuality);
		_anisotropicTexturesDropDownControl.SetDefaultOption(_anisotropicTextures);
		_softParticlesToggleControl.SetToggle(_softParticles);
		_shadowsDropDownControl.SetDefaultOption(_shadows);
		_shadowResolutionDropDownControl.SetDefaultOption(_shadowResolution);
		_shadowProjectionDropDownControl.SetDefaultOption(_shadowProjection);
		// The distance is looked up by its text, for example 150 finds the option labelled "150".
		_shadowDistanceDropDownControl.SetDefaultOption(_shadowDistanceDropDownControl.GetDefaultOptionOnValue(_shadowDistance.ToString()));
		// Halves the cascade count back to a dropdown index, for example 4 cascades gives index 2.
		_shadowCascadesDropDownControl.SetDefaultOption(_shadowCascades/2);
		_vSyncDropDownControl.SetDefaultOption(_vSync);

		if(setStartValue)
		{
			_startTextureQuality = _textureQuality;
			_startAnisotropicTextures = _anisotropicTextures;
			_startSoftParticles = _softParticles;
			_startShadows = _shadows;
			_startShadowResolution = _shadowResolution;
			_startShadowProjection = _shadowProjection;
			_startShadowDistance = _shadowDistance;
			_startShadowCascades = _shadowCascades;
			_startVSync = _vSync;
		}
		// Also re-enables edit handling for callers that cleared _initialized beforehand.
		_initialized = true;
	}

	private void SetQualityLevelUsage(bool isUsed)
	{
		_useQualityLevel = isUsed;

		if (_useQualityLevel)
		{
			// The PlayerPrefs flag is written as soon as the mode changes, before Apply is
			// pressed.
			PlayerPrefs.SetInt("UseQualityLevel", 1);
			_qualityLevel = QualitySettings.GetQualityLevel();
		}
		else
		{
			PlayerPrefs.SetInt("UseQualityLevel", 0);
			// In custom mode _qualityLevel is the Custom entry's index, not a Unity quality level.
			_qualityLevel = _qualityDropDownControl.Count() - 1;
		}
	}

	private void LoadCustomSettings()
	{
		// With no saved custom values nothing is loaded, and the controls keep what they show.
		if (!PlayerPrefs.HasKey("UseQualityLevel"))
			return;

		if (!PlayerPrefs.HasKey("TextureQuality"))
			return;

		_textureQuality = PlayerPrefs.GetInt("TextureQuality");
		_anisotropicTextures = PlayerPrefs.GetInt("AnisotropicFiltering");
		_softParticles = PlayerPrefs.GetInt("SoftParticles") == 1 ? true : false;
		_shadows = PlayerPrefs.GetInt("ShadowQuality");
		// Key spellings here must match those written in ApplyGraphicsSettings exactly, including
		// the lowercase r in "Shadowresolution".
		_shadowResolution = PlayerPrefs.GetInt("Shadowresolution");
		_shadowProjection = PlayerPrefs.GetInt("ShadowProjection");
		_shadowDistance = PlayerPrefs.GetInt("ShadowDistance");
		_shadowCascades = PlayerPrefs.GetInt("ShadowCascades");
		_vSync = PlayerPrefs.GetInt("VSync");

		_textureQualityDropDownControl.SetDefaultOption(_textureQuality);
		_anisotropicTexturesDropDownControl.SetDefaultOption(_anisotropicTextures);
		_softParticlesToggleControl.SetToggle(_softParticles);
		_shadowsDropDownControl.SetDefaultOption(_shadows);
		_shadowResolutionDropDownControl.SetDefaultOption(_shadowResolution);
		_shadowProjectionDropDownControl.SetDefaultOption(_shadowProjection);
		_shadowDistanceDropDownControl.SetDefaultOption(_shadowDistanceDropDownControl.GetDefaultOptionOnValue(_shadowDistance.ToString()));
		_shadowCascadesDropDownControl.SetDefaultOption(_shadowCascades/2);
		_vSyncDropDownControl.SetDefaultOption(_vSync);

		_initialized = true;
	}
	#endregion

	#region UiFunctions

	public void ApplyGraphicsSettings()
	{
		_resolution = _resolutions[_resolutionDropDownControl.GetCurrentValue()];
		// The resolution in effect before this apply is kept so RevertResolutionSettings can
		// return to it.
		_prevResolution = _StartResolution;
		_qualityLevel = _qualityDropDownControl.GetCurrentValue();
		_fullScreen = _fullScreenToggleControl.GetToggle();
		_antiAliasing = _antiAliasingToggleControl.GetToggle();
		_textureQuality = _textureQualityDropDownControl.GetCurrentValue();
		_anisotropicTextures = _anisotropicTexturesDropDownControl.GetCurrentValue();
		_softParticles = _softParticlesToggleControl.GetToggle();
		_shadows = _shadowsDropDownControl.GetCurrentValue();
		_shadowResolution = _shadowResolutionDropDownControl.GetCurrentValue();
		_shadowProjection = _shadowProjectionDropDownControl.GetCurrentValue();
		_shadowDistance = _shadowDistanceDropDownControl.GetCurrentValueTextAsInt();
		_shadowCascades = _shadowCascadesDropDownControl.GetCurrentValue()*2;
		_vSync = _vSyncDropDownControl.GetCurrentValue();

		// The refresh rate of the chosen mode is passed on along with its size and the full-screen
		// flag.
		Screen.SetResolution(_resolution.width, _resolution.height, _fullScreen, _resolution.refreshRate);
		GameSetupScript.Instance.DisableAntiAlliasing = !_antiAliasing;

		PlayerPrefs.SetInt("AntiAliasing", !_antiAliasing ? 0 : 1);
		PlayerPrefs.SetInt("FullScreen", !_fullScreen ? 0 : 1);

		// Custom mode writes each sub-setting into QualitySettings and saves it; preset mode
		// applies just the level, and only when a new preset was picked.
		if (!_useQualityLevel)
		{
			QualitySettings.masterTextureLimit = _textureQuality;
			QualitySettings.anisotropicFiltering = (AnisotropicFiltering)_anisotropicTextures;
			QualitySettings.softParticles = _softParticles;
			QualitySettings.shadows = (ShadowQuality)_shadows;
			QualitySettings.shadowResolution = (ShadowResolution)_shadowResolution;
			QualitySettings.shadowProjection = (ShadowProjection)_shadowProjection;
			QualitySettings.shadowDistance = _shadowDistance;
			QualitySettings.shadowCascades = _shadowCascades;
			QualitySettings.vSyncCount = _vSync;

			PlayerPrefs.SetInt("TextureQuality", _textureQuality);
			PlayerPrefs.SetInt("AnisotropicFiltering", _anisotropicTextures);
			PlayerPrefs.SetInt("SoftParticles", _softParticlesToggleControl.GetToggleInt());
			PlayerPrefs.SetInt("ShadowQuality", _shadows);
			PlayerPrefs.SetInt("Shadowresolution", _shadowResolution);
			PlayerPrefs.SetInt("ShadowProjection", _shadowProjection);
			PlayerPrefs.SetInt("ShadowDistance", _shadowDistance);
			// Saved as the real cascade count (0, 2 or 4), which LoadCustomSettings halves back
			// into a dropdown index.
			PlayerPrefs.SetInt("ShadowCascades", _shadowCascades);
			PlayerPrefs.SetInt("VSync", _vSync);


			_startQualityLevel = _qualityDropDownControl.Count();
		}
		else if (_qualityChanged)
		{
			// True applies expensive changes, unlike the preview switch in CheckStartSettings.
			QualitySettings.SetQualityLevel(_qualityDropDownControl.GetCurrentValue(), true);
			_startQualityLevel = QualitySettings.GetQualityLevel();
		}
	
		// Everything just applied becomes the baseline, so an unchanged panel compares equal and
		// the apply button stays off.
		_StartResolution = _resolution;
		_startQualityLevel = _qualityLevel;
		_fullScreenStartSetting = _fullScreen;
		_startAntiAliasing = _antiAliasing;

		_startTextureQuality = _textureQuality;
		_startAnisotropicTextures = _anisotropicTextures;
		_startSoftParticles = _softParticles;
		_startShadows = _shadows;
		_startShadowResolution = _shadowResolution;
		_startShadowProjection = _shadowProjection;
		_startShadowDistance = _shadowDistance;
		_startShadowCascades = _shadowCascades;
		_startVSync = _vSync;

		// Runs before the resolution check, and it also clears _qualityChanged and unlocks the
		// sub-setting controls.
		DeActivateApplyButton();
		if (_changeResolution)
		{
			_confirmResolutionChangePanel.SetActive(true);
			_changeResolution = false;
			_startRevertCounter = true;
			_revertCounter = _revertTime;
			// The text is read back after the term is set so it can serve as the format string
			// Update fills with the countdown.
			_revertText.SetTerm("Settings will auto-revert in {0} seconds!");
			_originalRevertText = _resolutionChangeText.text;
			// Focus is moved to Keep, or to Back otherwise, so controller users land on a live
			// button once Apply becomes inactive.
			_keepButton.Select();
		}
		else
		{
			_backButton.Select();
		}
	}

	/// <summary>
	/// Called to accept the new resolution: it stops the countdown so Update no longer reverts.
	/// </summary>
	public void KeepResolutionSettings()
	{
		_startRevertCounter = false;
		_confirmResolutionChangePanel.SetActive(false);
		_resolutionDropDownControl.DropDown.Select();
	}

	public void RevertResolutionSettings()
	{
		_startRevertCounter = false;
		_confirmResolutionChangePanel.SetActive(false);
		// The current full-screen choice is kept and only the size and refresh rate go back.
		Screen.SetResolution(_prevResolution.width, _prevResolution.height, _fullScreen, _prevResolution.refreshRate);
		_resolution = _prevResolution;
		_StartResolution = _prevResolution;
		int resolutionValue = 0;
		// Selects the dropdown entry equal to the restored mode; if none matches, the dropdown
		// keeps its selection.
		foreach (Resolution resolution in _resolutions)
		{
			if(resolution.Equals(_resolution))
			{
				_resolutionDropDownControl.SetDefaultOption(resolutionValue);
			}
			resolutionValue++;
		}
		_resolutionDropDownControl.DropDown.Select();
	}
	#endregion

	#region Eye Candy

	/// <summary>
	/// Navigation is a struct, so each edited copy must be assigned back to its selectable or the
	/// change is lost.
	/// </summary>
	private void ActivateApplyButton()
	{
		_applyButton.interactable = true;
		Navigation backOptionNav = _backButton.navigation;
		backOptionNav.selectOnRight = _applyButton;
		Navigation applyOptionNav = _applyButton.navigation;
		// While a new preset is pending, the sub-setting controls are disabled, so Apply is
		// reached straight from the quality dropdown and its old down target is saved.
		if (_qualityChanged)
		{
			Navigation qualityNav = _dropDownQualityButton.navigation;
			_oldQualitySelectable = qualityNav.selectOnDown;
			qualityNav.selectOnDown = _applyButton;
			_dropDownQualityButton.navigation = qualityNav;
			backOptionNav.selectOnUp = _dropDownQualityButton;
			applyOptionNav.selectOnUp = _dropDownQualityButton;
		}
		else
		{
			Navigation lastOpitonNav = _lastDropDownBeforeApplyButton.navigation;
			lastOpitonNav.selectOnDown = _applyButton;
			_lastDropDownBeforeApplyButton.navigation = lastOpitonNav;
			applyOptionNav.selectOnUp = _lastDropDownBeforeApplyButton;
		}
		

		_backButton.navigation = backOptionNav;
		_applyButton.navigation = applyOptionNav;
	}

	private void DeActivateApplyButton()
	{			
		Navigation backOptionNav = _backButton.navigation;
		backOptionNav.selectOnRight = null;
		Navigation applyOptionNav = _applyButton.navigation;
		applyOptionNav.selectOnUp = null;
		// Undoes the routing ActivateApplyButton chose for the same _qualityChanged state, then
		// unlocks the sub-setting controls.
		if (_qualityChanged)
		{
			Navigation qualityNav = _dropDownQualityButton.navigation;
			qualityNav.selectOnDown = _oldQualitySelectable;
			_dropDownQualityButton.navigation = qualityNav;
			backOptionNav.selectOnUp = _lastDropDownBeforeApplyButton;
			SetSubQualityInteractable(true);
			_qualityChanged = false;
		}
		else
		{
			Navigation lastOptionNav = _lastDropDownBeforeApplyButton.navigation;
			// With Apply inactive, moving down from the last dropdown goes to Back instead.
			lastOptionNav.selectOnDown = _backButton;
			_lastDropDownBeforeApplyButton.navigation = lastOptionNav;
		}
		_backButton.navigation = backOptionNav;
		_applyButton.navigation = applyOptionNav;

		_applyButton.interactable = false;
	}

	/// <summary>
	/// Uses the first TMP_Dropdown or Toggle found under each setting object, so each object needs
	/// one of these in its hierarchy.
	/// </summary>
	private void SetSubQualityInteractable(bool enable)
	{
		_textureQualitySettingObject.GetComponentInChildren<TMP_Dropdown>().interactable = enable;
		_anisotropicTexturesSettingObject.GetComponentInChildren<TMP_Dropdown>().interactable = enable;
		_softParticlesSettingObject.GetComponentInChildren<Toggle>().interactable = enable;
		_shadowsSettingObject.GetComponentInChildren<TMP_Dropdown>().interactable = enable;
		_shadowResolutionSettingObject.GetComponentInChildren<TMP_Dropdown>().interactable = enable;
		_shadowProjectionSettingObject.GetComponentInChildren<TMP_Dropdown>().interactable = enable;
		_shadowDistanceSettingObject.GetComponentInChildren<TMP_Dropdown>().interactable = enable;
		_shadowCascadesSettingObject.GetComponentInChildren<TMP_Dropdown>().interactable = enable;
		_vSyncSettingObject.GetComponentInChildren<TMP_Dropdown>().interactable = enable;
	}
	#endregion
}
