// Stand-in for Rewired.Player (Rewired input plugin): buttons and axes read from the values the host sets (ReInput.SetButton/SetAxis),
// the controllers assigned to the player and the controller maps loaded for it.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        // One action's value: "value" holds from frame "from" on, "before" until then.
        private sealed class ActionState
        {
            public float before;
            public float value;
            public int from;
        }

        public sealed class ControllerHelper
        {
            public sealed class MapHelper
            {
                private readonly List<ControllerMap> m_Maps = new List<ControllerMap>();

                public IEnumerable<ControllerMap> GetAllMaps(ControllerType controllerType)
                {
                    return m_Maps.FindAll(m => m.controllerType == controllerType);
                }

                public void LoadMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId, bool startEnabled = true)
                {
                    m_Maps.Add(new ControllerMap(controllerType, controllerId, categoryId, layoutId, startEnabled));
                }
            }

            internal readonly List<Joystick> joysticks = new List<Joystick>();
            private readonly MapHelper m_Maps = new MapHelper();

            public MapHelper maps
            {
                get { return m_Maps; }
            }

            public int joystickCount
            {
                get { return joysticks.Count; }
            }

            public IList<Joystick> Joysticks
            {
                get { return joysticks.AsReadOnly(); }
            }

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                // Only a Joystick is taken here; any other controller, a custom one included, is
                // ignored, unlike Rewired, which also lets custom controllers be assigned to a
                // player.
                Joystick joystick = controller as Joystick;
                if (joystick == null || joysticks.Contains(joystick))
                {
                    return;
                }
                if (removeFromOtherPlayers)
                {
                    foreach (Player player in ReInput.players.Players)
                    {
                        player.controllers.RemoveController(joystick);
                    }
                }
                joysticks.Add(joystick);
            }

            public bool RemoveController(Controller controller)
            {
                return joysticks.Remove(controller as Joystick);
            }
        }

        private readonly Dictionary<string, ActionState> m_Actions = new Dictionary<string, ActionState>();
        private readonly ControllerHelper m_Controllers = new ControllerHelper();

        public Player(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int id { get; private set; }

        public string name { get; private set; }

        public ControllerHelper controllers
        {
            get { return m_Controllers; }
        }

        internal void Set(string action, float value)
        {
            ActionState state;
            if (!m_Actions.TryGetValue(action, out state))
            {
                state = new ActionState();
                m_Actions.Add(action, state);
            }
            int next = Time.frameCount + 1;
            if (state.from != next)
            {
                state.before = state.value;
                state.from = next;
            }
            state.value = value;
        }

        private float Value(string action, int frame)
        {
            ActionState state;
            if (!m_Actions.TryGetValue(action, out state))
            {
                return 0f;
            }
            return frame >= state.from ? state.value : state.before;
        }

        public bool GetButton(string actionName)
        {
            return Value(actionName, Time.frameCount) != 0f;
        }

        public bool GetButtonDown(string actionName)
        {
            return Value(actionName, Time.frameCount) != 0f && Value(actionName, Time.frameCount - 1) == 0f;
        }

        public bool GetButtonUp(string actionName)
        {
            return Value(actionName, Time.frameCount) == 0f && Value(actionName, Time.frameCount - 1) != 0f;
        }

        public float GetAxis(string actionName)
        {
            return Value(actionName, Time.frameCount);
        }

        /// <summary>
        /// Gives the same stored value as GetAxis in this stub, unlike Rewired, where GetAxis
        /// applies the action's input behavior (such as dead zone and sensitivity) and GetAxisRaw
        /// skips it.
        /// </summary>
        public float GetAxisRaw(string actionName)
        {
            return Value(actionName, Time.frameCount);
        }

        public float GetAxisPrev(string actionName)
        {
            return Value(actionName, Time.frameCount - 1);
        }

        public float GetAxisRawPrev(string actionName)
        {
            return Value(actionName, Time.frameCount - 1);
        }
    }
}
