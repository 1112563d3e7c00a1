// Stand-in for Rewired.ReInput (Rewired input plugin): players, joysticks and the controller events; input comes from a state the host sets.
// Host API (the stand-in's own, not Rewired's):
//   ReInput.SetPlayerCount(int)                  players 0..n-1 named "Player0".. (default 8; no System player)
//   ReInput.SetButton(int player, string action, bool) / ReInput.SetAxis(int player, string action, float)
//                                                the value holds from the next frame on (Time.frameCount + 1), so that frame sees
//                                                GetButtonDown and the one after sees the old value in GetAxisPrev
//   ReInput.ConnectJoystick(string hardwareName, Guid? hardwareTypeGuid) -> Joystick   raises ControllerConnectedEvent
//   ReInput.DisconnectJoystick(int id)           raises ControllerPreDisconnectEvent, then ControllerDisconnectedEvent
// Joysticks are not assigned to players automatically (the game's AssignJoystics does that). Maps are loaded per player with
// player.controllers.maps.LoadMap(...). Everything, the events' subscribers included, is cleared on StandIn.Host.WorldReset.
using System;
using System.Collections.Generic;
using StandIn;

namespace Rewired
{
    public static class ReInput
    {
        public sealed class PlayerHelper
        {
            internal readonly List<Player> list = new List<Player>();

            public IList<Player> Players
            {
                get { return list.AsReadOnly(); }
            }

            public Player GetPlayer(int playerId)
            {
                return playerId >= 0 && playerId < list.Count ? list[playerId] : null;
            }

            public IList<Player> GetPlayers(bool includeSystemPlayer = false)
            {
                return list.AsReadOnly();
            }
        }

        public sealed class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();

            public IList<Joystick> Joysticks
            {
                get { return joysticks.AsReadOnly(); }
            }

            public int joystickCount
            {
                get { return joysticks.Count; }
            }

            public Joystick GetJoystick(int joystickId)
            {
                return joysticks.Find(j => j.id == joystickId);
            }

            public bool IsJoystickAssigned(Joystick joystick)
            {
                foreach (Player player in players.list)
                {
                    if (player.controllers.joysticks.Contains(joystick))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        private static PlayerHelper s_Players;
        private static ControllerHelper s_Controllers;
        private static int s_NextJoystickId;

        static ReInput()
        {
            Host.WorldReset += Reset;
            Reset();
        }

        public static PlayerHelper players
        {
            get { return s_Players; }
        }

        public static ControllerHelper controllers
        {
            get { return s_Controllers; }
        }

        private static void Reset()
        {
            ControllerConnectedEvent = null;
            ControllerPreDisconnectEvent = null;
            ControllerDisconnectedEvent = null;
            s_Controllers = new ControllerHelper();
            s_NextJoystickId = 0;
            SetPlayerCount(8);
        }

        public static void SetPlayerCount(int count)
        {
            s_Players = new PlayerHelper();
            for (int i = 0; i < count; i++)
            {
                s_Players.list.Add(new Player(i, "Player" + i));
            }
        }

        public static void SetButton(int playerId, string action, bool pressed)
        {
            s_Players.list[playerId].Set(action, pressed ? 1f : 0f);
        }

        public static void SetAxis(int playerId, string action, float value)
        {
            s_Players.list[playerId].Set(action, value);
        }

        public static Joystick ConnectJoystick(string hardwareName, Guid? hardwareTypeGuid = null)
        {
            Joystick joystick = new Joystick(s_NextJoystickId++, hardwareName, hardwareTypeGuid ?? Guid.Empty);
            s_Controllers.joysticks.Add(joystick);
            if (ControllerConnectedEvent != null)
            {
                ControllerConnectedEvent(new ControllerStatusChangedEventArgs(joystick.name, joystick.id, ControllerType.Joystick));
            }
            return joystick;
        }

        public static void DisconnectJoystick(int joystickId)
        {
            Joystick joystick = s_Controllers.GetJoystick(joystickId);
            if (joystick == null)
            {
                return;
            }
            ControllerStatusChangedEventArgs args = new ControllerStatusChangedEventArgs(joystick.name, joystick.id, ControllerType.Joystick);
            if (ControllerPreDisconnectEvent != null)
            {
                ControllerPreDisconnectEvent(args);
            }
            s_Controllers.joysticks.Remove(joystick);
            foreach (Player player in s_Players.list)
            {
                player.controllers.RemoveController(joystick);
            }
            joystick.isConnected = false;
            if (ControllerDisconnectedEvent != null)
            {
                ControllerDisconnectedEvent(args);
            }
        }
    }
}
