/*
 * Drives one player slot on the game setup screen: whether the slot is Human or AI, whether its
 * type selector can be used, and which controller name it shows. Assigning PlayerNum sets the slot
 * up and adds it to one of GameSetupScript.Instance's shared counters, Bots or NumberOfPlayers.
 * ChangePlayerType and OnInputChanged move the slot between those counters, and OnDestroy takes it
 * back out when RemoveAI is set. Start hooks the input and name-change events and finds the
 * GameConfigurationOptions that OnInputChanged calls, so Start must run before an input change
 * arrives. The Human or AI choice for slots 2 to 4 is saved in PlayerPrefs under "PlayerType" plus
 * the slot number.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public partial class PlayerPanelsPrefab : MonoBehaviour
{
    [SerializeField]
    private Color _selectableNormalColor;
    [SerializeField]
    private Color _nonSelectableNormalColor;
    [SerializeField]
    [Header("Buttons")]
    private GameObject _increaseButton;
    [SerializeField]
    private GameObject _decreaseButton;
    [Header("Fields")]
    public TextMeshProUGUI PlayerNameText;
    public TextMeshProUGUI CurrentPlayerType;
    public TextMeshProUGUI ControllerTypeText;
    public Selectable PlayerType;
    /// <summary>
    /// When true, OnDestroy subtracts this slot from whichever shared counter matches its current
    /// type.
    /// </summary>
    public bool RemoveAI;
    private enum EPlayerType { Human, AI };
    /// <summary>
    /// Kept in step with the localized label; the counter updates in ChangePlayerType,
    /// OnInputChanged and OnDestroy read it to know which counter this slot is in.
    /// </summary>
    private EPlayerType ePlayerType;
    /// <summary>
    /// Once set, Update turns the selector off again every frame, so setting
    /// PlayerType.interactable to true elsewhere lasts only until the next frame unless this flag
    /// is cleared too.
    /// </summary>
    private bool _unInteractable;
    private GameObject _gameSetupSubPanel;
    private GameConfigurationOptions _configOptions;

    /// <summary>
    /// Controller name last read for this slot; OnInputChanged compares against it to tell a
    /// controller that has just arrived from one that was already there.
    /// </summary>
    private string _currentController;

    private int _playerNum;
    private EventSystem _eventSystem;

    /// <summary>
    /// Slot numbers start at 1 and the setter reads controller index PlayerNum - 1, so slot 3 reads
    /// controller 2. Each assignment adds to a counter again, so set it once per panel.
    /// </summary>
    public int PlayerNum
    {
        get
        {
            return _playerNum;
        }
        set
        {
            _playerNum = value;
            // Starts as AI; the branches below switch the slot to Human where a controller is
            // present.
            CurrentPlayerType.GetComponent<I2.Loc.Localize>().SetTerm("AI");
            ePlayerType = EPlayerType.AI;
            int maxPlayerCount = 4;
            // Slots 5 and up never look up a controller and are fixed as bots.
            if (_playerNum > maxPlayerCount)
            {
                _increaseButton.SetActive(false);
                _decreaseButton.SetActive(false);
                GameSetupScript.Instance.Bots += 1;
                ePlayerType = EPlayerType.AI;
                ControllerTypeText.gameObject.SetActive(false);
                PlayerType.interactable = false;
                _unInteractable = true;
            }
            else
            {
                // "-" is the controller name for an empty input; such a slot is locked as AI.
                if (GameInputManager.GetController(_playerNum - 1).Equals("-"))
                {
                    _increaseButton.SetActive(false);
                    _decreaseButton.SetActive(false);
                    PlayerType.interactable = false;
                    _unInteractable = true;
                    GameSetupScript.Instance.Bots += 1;
                    ePlayerType = EPlayerType.AI;
                }
                else
                {
                    ColorBlock cb = PlayerType.colors;
                    cb.normalColor = _selectableNormalColor;
                    PlayerType.colors = cb;
                    //increase and decrease buttons will stay on since player type can be changed based on input
                    if (_playerNum == 1)
                    {
                        _increaseButton.SetActive(false);
                        _decreaseButton.SetActive(false);
                        CurrentPlayerType.GetComponent<I2.Loc.Localize>().SetTerm("Human");
                        ePlayerType = EPlayerType.Human;
                        PlayerType.interactable = false;
                        _unInteractable = true;
                    }
                    else
                    {
                        // A saved choice goes onto the label as raw text rather than through a
                        // localization term, and any saved value other than "Human" counts as AI.
                        if (PlayerPrefs.HasKey("PlayerType" + _playerNum))
                        {
                            CurrentPlayerType.text = PlayerPrefs.GetString("PlayerType" + _playerNum);
                            if (CurrentPlayerType.text.Equals("Human"))
                            {
                                GameSetupScript.Instance.NumberOfPlayers += 1;
                                ePlayerType = EPlayerType.Human;
                            }
                            else
                            {
                                GameSetupScript.Instance.Bots += 1;
                                ePlayerType = EPlayerType.AI;
                            }
                        }
                        else
                        {
                            // With no saved choice the slot defaults to Human.
                            CurrentPlayerType.GetComponent<I2.Loc.Localize>().SetTerm("Human");
                            ePlayerType = EPlayerType.Human;
                            GameSetupScript.Instance.NumberOfPlayers += 1;
                        }

                        PlayerType.interactable = true;
                    }
                }
                // Reached for slots 1 to 4 only; the name is cached so OnInputChanged can detect
                // the next change.
                ControllerTypeText.text = GameInputManager.GetController(_playerNum - 1);
                _currentController = GameInputManager.GetController(_playerNum - 1);
                Debug.Log("PlayerPanelPrefab] playerNum: " + PlayerNum + " _currentController " + _currentController);                
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        GameSetupScript.Instance.OnNameChange += NameChangeHandler;
        GameInputManager.InputChanged += OnInputChanged;
        _eventSystem = EventSystem.current.GetComponent<EventSystem>();
        _gameSetupSubPanel = GameObject.Find("GameSetupSubPanel");

        if(_gameSetupSubPanel != null)
        {
            _configOptions = _gameSetupSubPanel.GetComponent<GameConfigurationOptions>();
        }
        else
        {
            Debug.LogError("PlayerPanelPrefab was unable to find the GameSetupSubPanel");
        }
    }

    private void Update()
    {  
        //if it is interactable change it to not interactable
        if(PlayerType.IsInteractable() && _unInteractable)
        {
            PlayerType.interactable = false;
        }
    }

    /// <summary>
    /// Runs on every GameInputManager.InputChanged for slots 1 to 4. If the slot's controller is
    /// now "-", the slot is greyed out, locked and, if it was Human, turned to AI with the counters
    /// and saved choice updated. If a controller appears where the cached name was "-", slots 2 to
    /// 4 are unlocked and recoloured but keep AI as their type until the player changes it.
    /// </summary>
    private void OnInputChanged()
    {
        if (_playerNum < 5)
        {
            if (GameInputManager.GetController(_playerNum - 1).Equals("-"))
            {
                // Tells the configuration panel which slot lost its input (false) or gained it
                // (true).
                _configOptions.OnInputChanged(_playerNum, false);
                _increaseButton.SetActive(false);
                _decreaseButton.SetActive(false);
                ColorBlock cb = PlayerType.colors;
                cb.normalColor = _nonSelectableNormalColor;
                PlayerType.colors = cb;
                PlayerType.interactable = false;
                _unInteractable = true;
                // Only a Human slot moves between counters; an AI slot is already counted in Bots.
                if (ePlayerType == EPlayerType.Human)
                {
                    CurrentPlayerType.GetComponent<I2.Loc.Localize>().SetTerm("AI");
                    ePlayerType = EPlayerType.AI;
                    PlayerPrefs.SetString("PlayerType" + _playerNum, "AI");
                    GameSetupScript.Instance.Bots += 1;
                    GameSetupScript.Instance.NumberOfPlayers -= 1;
                }
            }
            else
            {
                // Slot 1 is never unlocked here, which matches the setter.
                if (_playerNum != 1)
                {
                    if (_currentController.Equals("-"))
                    {
                        PlayerType.interactable = true;
                        _unInteractable = false;
                        _increaseButton.SetActive(true);
                        _decreaseButton.SetActive(true);
                        PlayerType.interactable = true;
                        _configOptions.OnInputChanged(_playerNum, true);
                        ColorBlock cb = PlayerType.colors;
                        cb.normalColor = _selectableNormalColor;
                        PlayerType.colors = cb;
                    }
                }
            }
            // The cache is refreshed after the comparison above, so this must stay last.
            ControllerTypeText.text = GameInputManager.GetController(_playerNum - 1);
            _currentController = GameInputManager.GetController(_playerNum - 1);
        }
    }

    /// <summary>
    /// Toggles between Human and AI, saves the choice and moves one count from one counter to the
    /// other, so Bots plus NumberOfPlayers stays the same. Example: 1 human and 3 bots, with slot 2
    /// switched from AI, become 2 humans and 2 bots.
    /// </summary>
    public void ChangePlayerType()
    {
        if (ePlayerType == EPlayerType.Human)
        {
            CurrentPlayerType.GetComponent<I2.Loc.Localize>().SetTerm("AI");
            ePlayerType = EPlayerType.AI;
            PlayerPrefs.SetString("PlayerType" + _playerNum, "AI");
            GameSetupScript.Instance.Bots += 1;
            GameSetupScript.Instance.NumberOfPlayers -= 1;
        }
        else
        {
            CurrentPlayerType.GetComponent<I2.Loc.Localize>().SetTerm("Human");
            PlayerPrefs.SetString("PlayerType" + _playerNum, "Human");
            ePlayerType = EPlayerType.Human;
            GameSetupScript.Instance.Bots -= 1;
            GameSetupScript.Instance.NumberOfPlayers += 1;
        }
    }

    /// <summary>
    /// Unsubscribes from both events so a destroyed panel is not called again.
    /// </summary>
    private void OnDestroy()
    {
        GameInputManager.InputChanged -= OnInputChanged;
        GameSetupScript.Instance.OnNameChange -= NameChangeHandler;
        if (RemoveAI)
        {
            if (ePlayerType == EPlayerType.AI)
            {
                GameSetupScript.Instance.Bots -= 1;
            }
            else
            {
                GameSetupScript.Instance.NumberOfPlayers -= 1;
            }
        }
    }

    public void SetUpSelectable(Selectable upSelectable)
    {
        // Navigation is a struct, so it is copied, changed and assigned back; changing only the
        // copy would have no effect.
        Navigation playerType = PlayerType.navigation;
        playerType.selectOnUp = upSelectable;
        PlayerType.navigation = playerType;
    }

    public void SetDownSelectable(Selectable downSelectable)
    {
        Navigation playerType = PlayerType.navigation;
        playerType.selectOnDown = downSelectable;
        PlayerType.navigation = playerType;
    }

    public Selectable GetUpNavItem()
    {
        if(_unInteractable)
        {
            return PlayerType;
        }
        else
        {
            return PlayerType;
        }
    }

    /// <summary>
    /// The list argument is not read; the name comes from FunNamesList at index PlayerNum - 1, so
    /// PlayerNum must be set first.
    /// </summary>
    public void NameChangeHandler(List<string> newList)
    {
        PlayerNameText.text = GameSetupScript.Instance.FunNamesList[PlayerNum - 1];
    }

    /// <summary>
    /// Reads only the interactable flag, unlike Selectable.IsInteractable, which also checks parent
    /// CanvasGroups.
    /// </summary>
    public bool IsInteractable()
    {
        return PlayerType.interactable;
    }    
}
