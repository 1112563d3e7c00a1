/*
 * Hands joysticks to Rewired players, but only those whose hardware type GUID matches a string in
 * _supportedGuids. Awake assigns matching joysticks that are already connected and not yet
 * assigned. From then on the connection event handles new ones, until OnDestroy unsubscribes. Each
 * match goes to the first player in Rewired's player list that has no joystick; if every player
 * already has one, the joystick stays unassigned.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Rewired;

public class AssignJoystics : MonoBehaviour
{
	[SerializeField]
    private List<string> _supportedGuids = null;

    void Awake ()
    {
        ReInput.ControllerConnectedEvent += OnControllerConnected;

        // Assign all existing joysticks to players
        foreach (Joystick joystick in ReInput.controllers.Joysticks)
        {
            if (ReInput.controllers.IsJoystickAssigned(joystick)) continue;
            foreach (string guid in _supportedGuids)
            {
                // Each entry must be a valid GUID string, because new Guid throws on a malformed
                // one.
                if (joystick.hardwareTypeGuid == new Guid(guid))
                {
                    AssignJoystickToNextOpenPlayer(joystick);
                }
            }
        }
    }

    private void OnControllerConnected(ControllerStatusChangedEventArgs args)
    {
        if (args.controllerType != ControllerType.Joystick) return;
        Joystick joystick = ReInput.controllers.GetJoystick(args.controllerId);
        if (joystick == null) return;
        foreach (string guid in _supportedGuids)
        {
            if (joystick.hardwareTypeGuid == new Guid(guid))
            {
                AssignJoystickToNextOpenPlayer(ReInput.controllers.GetJoystick(args.controllerId));
            }
        }
    }

    private void AssignJoystickToNextOpenPlayer(Joystick joystick)
    {
        foreach (Player player in ReInput.players.Players)
        {
            // The second argument to AddController removes the joystick from any other player that
            // holds it.
            if (player.controllers.joystickCount > 0) continue; // player already has a joystick
            player.controllers.AddController(joystick, true);
            return;
        }
    }

    void OnDestroy()
    {
        ReInput.ControllerConnectedEvent -= OnControllerConnected;
    }
}
