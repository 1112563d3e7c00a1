/*
 * Assigns keyboard and joystick input maps to four Rewired players and keeps a display name for
 * each player's controller. Awake reads the keyboard layout from PlayerPrefs, stores Qwerty if
 * none is saved, subscribes to controller connect and disconnect events, and runs
 * UpdateControllers once. Outside game scenes every connection change reruns UpdateControllers,
 * which passes the keyboard to the player after each joystick owner and then raises InputChanged.
 * Inside game scenes a change only shows a message to the affected player, and a reconnect also
 * re-enables that player's joystick maps to match their ship's control mode. GetController serves
 * the stored names to other code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class GameInputManager : MonoBehaviour{
    /// <summary>
    /// Rewired players 0–3 are fetched once in Awake, and UpdateControllers depends on them being
    /// set.
    /// </summary>
    private Player _player1;
    private Player _player2;
    private Player _player3;
    private Player _player4;
    
    /// <summary>
    /// Selects which keyboard map layout is enabled, and is overwritten from PlayerPrefs in Awake
    /// and TriggerInputChangedEvent.
    /// </summary>
    private KeyboardLayouts _currentKeyb = KeyboardLayouts.Qwerty;
    /// <summary>
    /// Has one slot per player, indexed by controller id, holding the disconnect message still
    /// queued so that a reconnect can remove it.
    /// </summary>
    private List<PlayerMessageScript.DisplayMessages> _disconnectMessages = new List<PlayerMessageScript.DisplayMessages>();

    public enum KeyboardLayouts{
        Qwerty,
        Azerty
    }

    /// <summary>
    /// These static names are shared by all instances and read through GetController; each holds a
    /// joystick hardware name, "Keyboard" or "-", and is rewritten on every UpdateControllers run.
    /// </summary>
    private static string _player1ControllerName = "-";
    private static string _player2ControllerName = "-";
    private static string _player3ControllerName = "-";
    private static string _player4ControllerName = "-";

    public delegate void ControllerInputChangeEvent();
    /// <summary>
    /// Raised at the end of UpdateControllers and by both static trigger methods, so listeners can
    /// receive it several times for one change.
    /// </summary>
    public static event ControllerInputChangeEvent InputChanged;
    private void Awake(){
        _player1 = ReInput.players.GetPlayer(0);
        _player2 = ReInput.players.GetPlayer(1);
        _player3 = ReInput.players.GetPlayer(2);
        _player4 = ReInput.players.GetPlayer(3);

        // The stored int is cast straight to the enum, and a missing key is filled with Qwerty so
        // later reads find a value.
        if (PlayerPrefs.HasKey("KeyboardLayout")){
            _currentKeyb = (KeyboardLayouts) PlayerPrefs.GetInt("KeyboardLayout");
        }
        else{
            _currentKeyb = KeyboardLayouts.Qwerty;
            PlayerPrefs.SetInt("KeyboardLayout", (int) _currentKeyb);
        }
        ReInput.ControllerConnectedEvent += OnControllerConnected;
        ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;

        // Four null slots must exist before MessagePlayer can index the list by controller id.
        for (int i = 0; i < 4; i++){
            _disconnectMessages.Add(null);}
        
        UpdateControllers();
    }
    
    /// <summary>
    /// In a game scene the player keeps their assignment and only gets a message plus refreshed
    /// joystick maps; elsewhere the whole assignment is rebuilt.
    /// </summary>
    private void OnControllerConnected(ControllerStatusChangedEventArgs args){
        if (GameSetupScript.Instance.IsThisAGameScene()){
            MessagePlayer(false, args);
            UpdateIngameController(args.controllerId);
        }
        else{
            UpdateControllers();
        }
    }

    /// <summary>
    /// In a game scene a disconnect only shows a message, and the maps stay as they are until the
    /// controller returns.
    /// </summary>
    private void OnControllerDisconnected(ControllerStatusChangedEventArgs args){
        if (GameSetupScript.Instance.IsThisAGameScene()){
            MessagePlayer(true, args);
        }
        else{
            UpdateControllers();
        }
    }
    
    /// <summary>
    /// ReInput's events are static, so without unsubscribing they would keep calling this destroyed
    /// component.
    /// </summary>
    private void OnDestroy(){
        ReInput.ControllerConnectedEvent -= OnControllerConnected;
        ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
    }
    
    /// <summary>
    /// The controller id is used directly as the player number, so it must be 0–3 for the list
    /// lookup. A reconnect removes the pending disconnect message and clears its slot, and a second
    /// reconnect finds null and only shows the reconnect message.
    /// </summary>
    private void MessagePlayer(bool disconnect, ControllerStatusChangedEventArgs args){
        int pnr = args.controllerId;

        if (disconnect){
            PlayerMessageScript.DisplayMessages disconnectMessage;
            disconnectMessage = PlayerMessageScript.SendMessageToPlayer(pnr, "Controller disconnected!", null, null, null, 0, 0, string.Empty, (int)StringCase.AsOverriden, false, 
                string.Empty, null, string.Empty, null, false);
            _disconnectMessages[pnr] = disconnectMessage;
        }
        else{
            PlayerMessageScript.SendMessageToPlayer(pnr, "Controller reconnected!", null, null, null, 0, 1, string.Empty, (int)StringCase.AsOverriden, false, 
                string.Empty, null, string.Empty, null, false);
            if (_disconnectMessages[pnr] != null){
                PlayerMessageScript.RemoveMessageFromQueue(_disconnectMessages[pnr]);
                _disconnectMessages[pnr] = null;
            }

        }
    }

    /// <summary>
    /// The control mode is read from the ship of the same player number. Layout 0 maps stay on in
    /// antigrav mode, layout 0 maps of category 1 stay on in any mode, layout 1 maps stay on in
    /// motorcycle mode, and all others are switched off; in motorcycle mode, for example, a layout
    /// 0 map of category 0 is switched off.
    /// </summary>
    private void UpdateIngameController(int playerNr){
        PlayerControls controlmode = ObjectManager.Instance.GetPlayerShip(playerNr).GetComponent<VehicleControl>().InputMode;
        Player player = ReInput.players.GetPlayer(playerNr);
        foreach (ControllerMap map in player.controllers.maps.GetAllMaps(ControllerType.Joystick)){
            int layout = map.layoutId;
            int category = map.categoryId;

            if (layout == 0 && controlmode == PlayerControls.ANTIGRAV_RACER_CONTROL)
            {
                map.enabled = true;
            }
            else if (layout == 0 && category == 1)// GAMEPAD UI
            {
                map.enabled = true;
            }
            else if (layout == 1 && controlmode == PlayerControls.MOTORCYLE_CONTROL)// JOYSTICK PILOT
            {
                map.enabled = true;
            }
            else{
                map.enabled = false;
            }
        }
    }
    /// <summary>
    /// The blocks run in player order, and each later block can change what an earlier one set. A
    /// player with a joystick gets its hardware name, loses its keyboard maps and hands the
    /// keyboard to the next player. For example, with joysticks on players 1 and 2 only, the result
    /// is two hardware names, "Keyboard" for player 3 and "-" for player 4.
    /// </summary>
    private void UpdateControllers(){
        if (_player1.controllers.joystickCount > 0){
            IList<Joystick> joysticks = _player1.controllers.Joysticks;
            // If a player has several joysticks, the last connected one in the list supplies the
            // name.
            foreach (Joystick j in joysticks){
                if (j.isConnected){
                    _player1ControllerName = j.hardwareName;
                }
            }
            foreach (ControllerMap map in _player1.controllers.maps.GetAllMaps(ControllerType.Keyboard)){
                map.enabled = false;
            }

            _player2ControllerName = "Keyboard";
            foreach (ControllerMap map in _player2.controllers.maps.GetAllMaps(ControllerType.Keyboard)){
                if (map.categoryId == 1){
                    // skip the UI multiplayer buttons (used for joystick)
                    continue;
                }

                // Layout 0 is enabled only for Qwerty and layout 2 only for Azerty, and every
                // other keyboard layout is switched off.
                int layout = map.layoutId;

                if (layout == 0 && _currentKeyb == KeyboardLayouts.Qwerty){
                    map.enabled = true;
                }
                else if (layout == 2 && _currentKeyb == KeyboardLayouts.Azerty){
                    map.enabled = true;
                }
                else{
                    map.enabled = false;
                }
            }
            _player3ControllerName = "-";
            foreach (ControllerMap map in _player3.controllers.maps.GetAllMaps(ControllerType.Keyboard)){
                map.enabled = false;
            }
            _player4ControllerName = "-";
            foreach (ControllerMap map in _player4.controllers.maps.GetAllMaps(ControllerType.Keyboard)){
                map.enabled = false;
            }
        }
        else{
            // With no joystick on player 1, the keyboard belongs to player 1 and players 2–4 have
            // their keyboard maps cleared before the later blocks run.
            _player1ControllerName = "Keyboard";
            foreach (ControllerMap map in _player1.controllers.maps.GetAllMaps(ControllerType.Keyboard)){
                if (map.categoryId == 1){
                    // skip the UI multiplayer buttons (used for joystick)
                    continue;
                }

                int layout = map.layoutId;
                
                if (layout == 0 && _currentKeyb == KeyboardLayouts.Qwerty){
                    map.enabled = true;
                }
                else if (layout == 2 && _currentKeyb == KeyboardLayouts.Azerty){
                    map.enabled = true;
                }
                else{
                    map.enabled = false;
                }
            }
            _player2ControllerName = "-";
            foreach (ControllerMap map in _player2.controllers.maps.GetAllMaps(ControllerType.Keyboard)){
                map.enabled = false;
            }
            _player3ControllerName = "-";
            foreach (ControllerMap map in _player3.controllers.maps.GetAllMaps(ControllerType.Keyboard)){
                map.enabled = false;
            }
            _player4ControllerName = "-";
            foreach (ControllerMap map in _player4.controllers.maps.GetAllMaps(ControllerType.Keyboard)){
                map.enabled = false;
            }
        }

        // Runs after the player-1 block and can override it: a joystick on player 2 moves the
        // keyboard on to player 3.
        if (_player2.controllers.joystickCount > 0){
            IList<Joystick> joysticks = _player2.controllers.Joysticks;
            foreach (Joystick j in joysticks){
                if (j.isConnected){
                    _player2ControllerName = j.hardwareName;
                }
            }
            foreach (ControllerMap map in _player2.controllers.maps.GetAllMaps(ControllerType.Keyboard)){
                map.enabled = false;
            }

            _player3ControllerName = "Keyboard";
            foreach (ControllerMap map in _player3.controllers.maps.GetAllMaps(ControllerType.Keyboard)){
                if (map.categoryId == 1){
                    // skip the UI multiplayer buttons (used for joystick)
                    continue;
                }

                int layout = map.layoutId;

                if (layout == 0 && _currentKeyb == KeyboardLayouts.Qwerty){
                    map.enabled = true;
                }
                else if (layout == 2 && _currentKeyb == KeyboardLayouts.Azerty){
                    map.enabled = true;
                }
                else{
                    map.enabled = false;
                }
            }

            _player4ControllerName = "-";
            foreach (ControllerMap map in _player4.controllers.maps.GetAllMaps(ControllerType.Keyboard)){
                map.enabled = false;
            }
        }

        // A joystick on player 3 switches off its own keyboard maps and gives the keyboard to
        // player 4.
        if (_player3.controllers.joystickCount > 0){
            IList<Joystick> joysticks = _player3.controllers.Joysticks;
            foreach (Joystick j in joysticks){
                if (j.isConnected){
                    _player3ControllerName = j.hardwareName;
                }
            }
            foreach (ControllerMap map in _player3.controllers.maps.GetAllMaps(ControllerType.Keyboard)){
                map.enabled = false;
            }
            _player4ControllerName = "Keyboard";
            foreach (ControllerMap map in _player4.controllers.maps.GetAllMaps(ControllerType.Keyboard)){
                if (map.categoryId == 1){
                    // skip the UI multiplayer buttons (used for joystick)
                    continue;
                }

                int layout = map.layoutId;

                if (layout == 0 && _currentKeyb == KeyboardLayouts.Qwerty){
                    map.enabled = true;
                }
                else if (layout == 2 && _currentKeyb == KeyboardLayouts.Azerty){
                    map.enabled = true;
                }
                else{
                    map.enabled = false;
                }
            }
        }
        // Player 4 has no next player, so a joystick here only switches off its keyboard maps.
        if (_player4.controllers.joystickCount > 0){
            IList<Joystick> joysticks = _player4.controllers.Joysticks;
            foreach (Joystick j in joysticks){
                if (j.isConnected){
                    _player4ControllerName = j.hardwareName;
                }
            }
            foreach (ControllerMap map in _player4.controllers.maps.GetAllMaps(ControllerType.Keyboard)){
                map.enabled = false;
            }
        }
        
        if (InputChanged != null){
            InputChanged();}
    }

    #region Static Methods

    /// <summary>
    /// Returns the stored name for indices 0–3; any other index, including a negative one such as
    /// -1 that falls to default, returns the out-of-range text.
    /// </summary>
    public static string GetController(int player){
        if (player > 3){
            return "Request out of Range!";
        }
        switch (player){
            case 0:
                return _player1ControllerName;
            case 1:
                return _player2ControllerName;
            case 2:
                return _player3ControllerName;
            case 3:
                return _player4ControllerName;
            default:
                return "Request out of Range!";
        }
    }
    
    /// <summary>
    /// Notifies listeners without re-reading the layout or reassigning controllers.
    /// </summary>
    public static void TriggerInputChange(){
        if (InputChanged != null){
            InputChanged();}
    }

    /// <summary>
    /// The return after UpdateControllers stops listeners from receiving InputChanged twice, and
    /// with no manager in the scene only the event is raised.
    /// </summary>
    public static void TriggerInputChangedEvent()
    {
        //a keyboard layout chosen in the options reaches the keyboard maps (UpdateControllers raises InputChanged)
        GameInputManager manager = FindObjectOfType<GameInputManager>();
        if (manager != null){
            // PlayerPrefs.GetInt returns 0 for a missing key, which casts to Qwerty.
            manager._currentKeyb = (KeyboardLayouts) PlayerPrefs.GetInt("KeyboardLayout");
            manager.UpdateControllers();
            return;}
        if (InputChanged != null){
            InputChanged();}
    }

    #endregion
}
