/*
 * Connects a gameplay options panel's controls to PlayerPrefs and to the shared GameSetupScript
 * instance, in both directions. Awake caches each control's component and calls LoadPrefs, which
 * pushes saved values into the controls. Awake then fills in the bot name fields and their
 * indices. ChangeValue and ChangeBotLevelValue copy the control state back to PlayerPrefs and
 * GameSetupScript, but both return early until _initialized is set at the end of LoadPrefs. The
 * main challenge-notification toggle gates the in-game toggle, and fixNavigation reroutes UI
 * navigation around the in-game toggle while it is locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayOptionsSubPanel : MonoBehaviour
{
	#region EXPOSED PROPERTIES
	[SerializeField, Header("Objects")]
	private GameObject _enableTrapObject = null;
	[SerializeField]
	private GameObject _languageObject = null;
	[SerializeField]
	private GameObject _bot1Object = null;
	[SerializeField]
	private GameObject _bot2Object = null;
	[SerializeField]
	private GameObject _bot3Object = null;
	[SerializeField]
	private GameObject _bot4Object = null;
	[SerializeField]
	private GameObject _bot5Object = null;
	[SerializeField]
	private GameObject _bot6Object = null;
	[SerializeField]
	private GameObject _bot7Object = null;
	[SerializeField]
	private GameObject _enableChallengeNotificationsObject = null;
	[SerializeField]
	private GameObject _enableChallengeNotificationsInGameObject = null;
	[SerializeField]
	private GameObject _multiplayerEnableText = null;

	[SerializeField, Header("Buttons")]
	private Button _backButton = null;
	#endregion

	#region PRIVATE PROPERTIES
	private ItemToggleOptionsControl _enableTraps;
	private ItemDropDownOptionsControl _language;
	private ItemInputBotNameControl _bot1Input;
	private ItemInputBotNameControl _bot2Input;
	private ItemInputBotNameControl _bot3Input;
	private ItemInputBotNameControl _bot4Input;
	private ItemInputBotNameControl _bot5Input;
	private ItemInputBotNameControl _bot6Input;
	private ItemInputBotNameControl _bot7Input;
	private ItemToggleOptionsControl _enableChallengeNotificationsInput;
	private ItemToggleOptionsControl _enableChallengeNotificationsInGameInput;
	/// <summary>
	/// Holds the saved language text; if there is no GameLanguage key it keeps its previous value
	/// (null on first load) when passed to GetDefaultOptionOnValue.
	/// </summary>
	private string _currentLanguage;
	/// <summary>
	/// Bot N's name is read from FunNamesList[N] in LoadPrefs and pushed into its input in Awake;
	/// ChangeValue writes back from the inputs, not from these fields.
	/// </summary>
	private string _bot1Name;
	private string _bot2Name;
	private string _bot3Name;
	private string _bot4Name;
	private string _bot5Name;
	private string _bot6Name;
	private string _bot7Name;
	private bool _enableChallengeNotificationsToggle = false;
	private bool _enableChallengeNotificationsInGameToggle = false;
	private bool _enableTrapsToggle = false;
	/// <summary>
	/// Gate for ChangeValue and ChangeBotLevelValue; set at the end of LoadPrefs and again at the
	/// end of Awake.
	/// </summary>
	private bool _initialized = false;
	/// <summary>
	/// Set when the main notification toggle is off and the in-game toggle has been forced off;
	/// when the main toggle comes back on, ChangeValue turns the in-game toggle on once and clears
	/// this flag.
	/// </summary>
	private bool _switchEnable = false;
	/// <summary>
	/// Down-navigation target of the main notification toggle, saved before fixNavigation redirects
	/// it to the back button; non-null means the redirect is in place, null means navigation is in
	/// its normal state.
	/// </summary>
	private Selectable _oldDownNav;



	#endregion

	void Awake()
	{
		// Components must be cached before LoadPrefs, which calls methods on every one of them.
		_enableTraps = _enableTrapObject.GetComponent<ItemToggleOptionsControl>();
		_language = _languageObject.GetComponent<ItemDropDownOptionsControl>();
		_bot1Input = _bot1Object.GetComponent<ItemInputBotNameControl>();
		_bot2Input = _bot2Object.GetComponent<ItemInputBotNameControl>();
		_bot3Input = _bot3Object.GetComponent<ItemInputBotNameControl>();
		_bot4Input = _bot4Object.GetComponent<ItemInputBotNameControl>();
		_bot5Input = _bot5Object.GetComponent<ItemInputBotNameControl>();
		_bot6Input = _bot6Object.GetComponent<ItemInputBotNameControl>();
		_bot7Input = _bot7Object.GetComponent<ItemInputBotNameControl>();
		_enableChallengeNotificationsInput = _enableChallengeNotificationsObject.GetComponent<ItemToggleOptionsControl>();
		_enableChallengeNotificationsInGameInput = _enableChallengeNotificationsInGameObject.GetComponent<ItemToggleOptionsControl>();

		// LoadPrefs fills _bot1Name to _bot7Name, so it has to run before the Settext calls below.
		LoadPrefs();
		_bot1Input.Settext(_bot1Name);
		_bot2Input.Settext(_bot2Name);
		_bot3Input.Settext(_bot3Name);
		_bot4Input.Settext(_bot4Name);
		_bot5Input.Settext(_bot5Name);
		_bot6Input.Settext(_bot6Name);
		_bot7Input.Settext(_bot7Name);
		// Indices 1 to 7 match the FunNamesList positions used for the same bots; the BotsStats
		// index for the same bot is one lower (0 to 6).
		_bot1Input.SetIndex(1);
		_bot2Input.SetIndex(2);
		_bot3Input.SetIndex(3);
		_bot4Input.SetIndex(4);
		_bot5Input.SetIndex(5);
		_bot6Input.SetIndex(6);
		_bot7Input.SetIndex(7);
		_initialized = true;
	}

	private void LoadPrefs()
	{
		// Saved as an int, and only exactly 1 counts as on; without the key the toggle keeps
		// whatever state the control already had.
		if (PlayerPrefs.HasKey("TrapsEnable"))
		{
			_enableTraps.SetToggle((PlayerPrefs.GetInt("TrapsEnable") == 1));
		}

		if (PlayerPrefs.HasKey("GameLanguage"))
		{
			_currentLanguage = PlayerPrefs.GetString("GameLanguage");
		}
		// Runs even when no language key exists, in which case the lookup is done with the current
		// _currentLanguage value.
		_language.SetDefaultOption(_language.GetDefaultOptionOnValue(_currentLanguage));

		_bot1Name = GameSetupScript.Instance.FunNamesList[1];
		_bot2Name = GameSetupScript.Instance.FunNamesList[2];
		_bot3Name = GameSetupScript.Instance.FunNamesList[3];
		_bot4Name = GameSetupScript.Instance.FunNamesList[4];
		_bot5Name = GameSetupScript.Instance.FunNamesList[5];
		_bot6Name = GameSetupScript.Instance.FunNamesList[6];
		_bot7Name = GameSetupScript.Instance.FunNamesList[7];

		// A saved skill overrides PrefsValue on the matching BotsStats entry (Bot1Skill goes to
		// index 0); without the key the existing PrefsValue is kept.
		if (PlayerPrefs.HasKey("Bot1Skill"))
		{
			var botSkill = PlayerPrefs.GetInt("Bot1Skill");
			GameSetupScript.Instance.BotsStats[0].PrefsValue = botSkill;
		}
		if (PlayerPrefs.HasKey("Bot2Skill"))
		{
			var botSkill = PlayerPrefs.GetInt("Bot2Skill");
			GameSetupScript.Instance.BotsStats[1].PrefsValue = botSkill;
		}
		if (PlayerPrefs.HasKey("Bot3Skill"))
		{
			var botSkill = PlayerPrefs.GetInt("Bot3Skill");
			GameSetupScript.Instance.BotsStats[2].PrefsValue = botSkill;
		}
		if (PlayerPrefs.HasKey("Bot4Skill"))
		{
			var botSkill = PlayerPrefs.GetInt("Bot4Skill");
			GameSetupScript.Instance.BotsStats[3].PrefsValue = botSkill;
		}
		if (PlayerPrefs.HasKey("Bot5Skill"))
		{
			var botSkill = PlayerPrefs.GetInt("Bot5Skill");
			GameSetupScript.Instance.BotsStats[4].PrefsValue = botSkill;
		}
		if (PlayerPrefs.HasKey("Bot6Skill"))
		{
			var botSkill = PlayerPrefs.GetInt("Bot6Skill"); 
			GameSetupScript.Instance.BotsStats[5].PrefsValue = botSkill;
		}
		if (PlayerPrefs.HasKey("Bot7Skill"))
		{
			var botSkill = PlayerPrefs.GetInt("Bot7Skill");
			GameSetupScript.Instance.BotsStats[6].PrefsValue = botSkill;
		}

		// Each bot input's default option comes from PrefsValue, whether it was loaded above or
		// was already set on GameSetupScript.
		_bot1Input.SetDefaultOption(GameSetupScript.Instance.BotsStats[0].PrefsValue);
		_bot2Input.SetDefaultOption(GameSetupScript.Instance.BotsStats[1].PrefsValue);
		_bot3Input.SetDefaultOption(GameSetupScript.Instance.BotsStats[2].PrefsValue);
		_bot4Input.SetDefaultOption(GameSetupScript.Instance.BotsStats[3].PrefsValue);
		_bot5Input.SetDefaultOption(GameSetupScript.Instance.BotsStats[4].PrefsValue);
		_bot6Input.SetDefaultOption(GameSetupScript.Instance.BotsStats[5].PrefsValue);
		_bot7Input.SetDefaultOption(GameSetupScript.Instance.BotsStats[6].PrefsValue);

		// When the main toggle loads as off, the in-game toggle is forced off and locked, and
		// _switchEnable is set so that re-enabling the main toggle turns it back on.
		if (PlayerPrefs.HasKey("EnableChallengeNotifications"))
		{
			_enableChallengeNotificationsInput.SetToggle((PlayerPrefs.GetInt("EnableChallengeNotifications") == 1));

			if (!_enableChallengeNotificationsInput.GetToggle())
			{
				_enableChallengeNotificationsInGameInput.SetToggle(false);
				_enableChallengeNotificationsInGameInput.SetInteractable(false);
				_switchEnable = true;
			}
			else
			{
				_enableChallengeNotificationsInGameInput.SetInteractable(true);

				if (PlayerPrefs.HasKey("EnableChallengeNotificationsInGame"))
				{
					_enableChallengeNotificationsInGameInput.SetToggle((PlayerPrefs.GetInt("EnableChallengeNotificationsInGame") == 1));
				}
			}
			fixNavigation();
		}
		// Runs whether or not the main notification key exists and after the branch above, so the
		// in-game toggle ends with its saved value whenever that key is present.
		if (PlayerPrefs.HasKey("EnableChallengeNotificationsInGame"))
		{
			_enableChallengeNotificationsInGameInput.SetToggle((PlayerPrefs.GetInt("EnableChallengeNotificationsInGame") == 1));
		}
		// Opens the gate before Awake's Settext and SetIndex calls, so those calls already run
		// with it open.
		_initialized = true;
	}	

	/// <summary>
	/// Saves every non-skill setting at once, whichever control triggered the call; any cached
	/// component that is null is fetched again first.
	/// </summary>
	public void ChangeValue()
	{
		if (!_initialized)
			return;

		if (_enableTraps == null)
		{
			_enableTraps = _enableTrapObject.GetComponent<ItemToggleOptionsControl>();
		}
		if (_language == null)
		{
			_language = _languageObject.GetComponent<ItemDropDownOptionsControl>();
		}
		// Only _bot1Input is checked; the other six bot inputs are re-fetched together with it.
		if (_bot1Input == null)
		{
			_bot1Input = _bot1Object.GetComponent<ItemInputBotNameControl>();
			_bot2Input = _bot2Object.GetComponent<ItemInputBotNameControl>();
			_bot3Input = _bot3Object.GetComponent<ItemInputBotNameControl>();
			_bot4Input = _bot4Object.GetComponent<ItemInputBotNameControl>();
			_bot5Input = _bot5Object.GetComponent<ItemInputBotNameControl>();
			_bot6Input = _bot6Object.GetComponent<ItemInputBotNameControl>();
			_bot7Input = _bot7Object.GetComponent<ItemInputBotNameControl>();
		}
		if (_enableChallengeNotificationsInput == null)
		{
			_enableChallengeNotificationsInput = _enableChallengeNotificationsObject.GetComponent<ItemToggleOptionsControl>();
		}
		if (_enableChallengeNotificationsInGameInput == null)
		{
			_enableChallengeNotificationsInGameInput = _enableChallengeNotificationsInGameObject.GetComponent<ItemToggleOptionsControl>();
		}

		// Stored through GetToggleInt; LoadPrefs reads back only the value 1 as on.
		PlayerPrefs.SetInt("TrapsEnable", _enableTraps.GetToggleInt());

		// Saves the selected option's displayed text, so restoring it depends on
		// GetDefaultOptionOnValue finding that same text among the options.
		_currentLanguage = _language.GetCurrentValueText();
		PlayerPrefs.SetString("GameLanguage", _currentLanguage);

		GameSetupScript.Instance.FunNamesList[1] = _bot1Input.GetText();
		GameSetupScript.Instance.FunNamesList[2] = _bot2Input.GetText();
		GameSetupScript.Instance.FunNamesList[3] = _bot3Input.GetText();
		GameSetupScript.Instance.FunNamesList[4] = _bot4Input.GetText();
		GameSetupScript.Instance.FunNamesList[5] = _bot5Input.GetText();
		GameSetupScript.Instance.FunNamesList[6] = _bot6Input.GetText();
		GameSetupScript.Instance.FunNamesList[7] = _bot7Input.GetText();

		// Example: main turned off gives in-game off, locked, and _switchEnable true; main turned
		// on later unlocks the in-game toggle, sets it on and clears the flag; later changes while
		// main is on leave the in-game toggle as the player set it.
		if (!_enableChallengeNotificationsInput.GetToggle())
		{
			_enableChallengeNotificationsInGameInput.SetToggle(false);
			_enableChallengeNotificationsInGameInput.SetInteractable(false);
			_switchEnable = true;
		}
		else
		{
			_enableChallengeNotificationsInGameInput.SetInteractable(true);

			if (_switchEnable)
			{
				_enableChallengeNotificationsInGameInput.SetToggle(true);
				_switchEnable = false;
			}
		}
		// Called after the interactable state changes so that navigation follows the current lock
		// state.
		fixNavigation();

		// Written after the gating above, so a forced-off in-game toggle is saved as off in both
		// PlayerPrefs and GameSetupScript.
		PlayerPrefs.SetInt("EnableChallengeNotifications", _enableChallengeNotificationsInput.GetToggleInt());
		PlayerPrefs.SetInt("EnableChallengeNotificationsInGame", _enableChallengeNotificationsInGameInput.GetToggleInt());
		GameSetupScript.Instance.EnableChallengeNotifications = _enableChallengeNotificationsInput.GetToggle();
		GameSetupScript.Instance.EnableChallengeNotificationsInGame = _enableChallengeNotificationsInGameInput.GetToggle();
	}

	/// <summary>
	/// Rewrites all seven BotsStats entries and all seven BotNSkill keys from the current
	/// selections, whichever one changed; each entry is replaced by the value SetSkillValue
	/// returns.
	/// </summary>
	public void ChangeBotLevelValue()
	{
		if (!_initialized)
			return;

		GameSetupScript.Instance.BotsStats[0] = GameSetupScript.Instance.SetSkillValue(_bot1Input.GetCurrentValue());
		PlayerPrefs.SetInt("Bot1Skill", _bot1Input.GetCurrentValue());
		GameSetupScript.Instance.BotsStats[1] = GameSetupScript.Instance.SetSkillValue(_bot2Input.GetCurrentValue());
		PlayerPrefs.SetInt("Bot2Skill", _bot2Input.GetCurrentValue());
		GameSetupScript.Instance.BotsStats[2] = GameSetupScript.Instance.SetSkillValue(_bot3Input.GetCurrentValue());
		PlayerPrefs.SetInt("Bot3Skill", _bot3Input.GetCurrentValue());
		GameSetupScript.Instance.BotsStats[3] = GameSetupScript.Instance.SetSkillValue(_bot4Input.GetCurrentValue());
		PlayerPrefs.SetInt("Bot4Skill", _bot4Input.GetCurrentValue());
		GameSetupScript.Instance.BotsStats[4] = GameSetupScript.Instance.SetSkillValue(_bot5Input.GetCurrentValue());
		PlayerPrefs.SetInt("Bot5Skill", _bot5Input.GetCurrentValue());
		GameSetupScript.Instance.BotsStats[5] = GameSetupScript.Instance.SetSkillValue(_bot6Input.GetCurrentValue());
		PlayerPrefs.SetInt("Bot6Skill", _bot6Input.GetCurrentValue());
		GameSetupScript.Instance.BotsStats[6] = GameSetupScript.Instance.SetSkillValue(_bot7Input.GetCurrentValue());
		PlayerPrefs.SetInt("Bot7Skill", _bot7Input.GetCurrentValue());
	}

	/// <summary>
	/// Through _oldDownNav, redirects at most once while the main toggle is off and restores only
	/// when a redirect was saved. Example: two calls with main off save the old target once and
	/// point Down at the back button, and the second call returns early; a call with main on then
	/// restores the target and clears it.
	/// </summary>
	void fixNavigation()
	{
		if (!_enableChallengeNotificationsInput.GetToggle())
		{  // In-game toggle is disabled, so change Down nav so it does not go to disabled in-game toggle
			if (_oldDownNav != null)       // Nav constraint already done, return
			{
				return;
			}
			_oldDownNav = _enableChallengeNotificationsInput.GetNavOnDown();
			_enableChallengeNotificationsInput.SetNavOnDown(_backButton);

			Navigation backButtonNav = _backButton.navigation; 
			// Moving Up from the back button now lands on the main toggle, skipping the locked
			// in-game toggle.
			backButtonNav.selectOnUp = _enableChallengeNotificationsInput.GetToggleObject();
			_backButton.navigation = backButtonNav;
		}
		else
		{ // In-game toggle is enabled, return Down nav to normal, fix back button
			if (_oldDownNav == null)      // Nav constraint not performed, return
			{
				return;
			}
			_enableChallengeNotificationsInput.SetNavOnDown(_oldDownNav);

			Navigation backButtonNav = _backButton.navigation; 
			// On restore, Up from the back button is pointed at the in-game toggle, whatever it
			// was before the redirect.
			backButtonNav.selectOnUp = _enableChallengeNotificationsInGameInput.GetToggleObject();
			_backButton.navigation = backButtonNav;

			_oldDownNav = null;
		}
	}
}
