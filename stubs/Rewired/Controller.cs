// Stand-in for Rewired's Controller, Joystick, ControllerMap, ControllerType and ControllerStatusChangedEventArgs (Rewired input plugin).
using System;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick,
        Custom
    }

    public class Controller
    {
        internal Controller(int id, string name, string hardwareName, Guid hardwareTypeGuid, ControllerType type)
        {
            this.id = id;
            this.name = name;
            this.hardwareName = hardwareName;
            this.hardwareTypeGuid = hardwareTypeGuid;
            this.type = type;
            isConnected = true;
        }

        public int id { get; private set; }

        public string name { get; private set; }

        public string hardwareName { get; private set; }

        public Guid hardwareTypeGuid { get; private set; }

        public ControllerType type { get; private set; }

        public bool isConnected { get; internal set; }
    }

    public class Joystick : Controller
    {
        /// <summary>
        /// In this stub a joystick's name always equals its hardware name; in Rewired, a joystick
        /// recognized by a hardware map takes that map's controller name instead.
        /// </summary>
        internal Joystick(int id, string hardwareName, Guid hardwareTypeGuid)
            : base(id, hardwareName, hardwareName, hardwareTypeGuid, ControllerType.Joystick)
        {
        }
    }

    public class ControllerMap
    {
        internal ControllerMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId, bool enabled)
        {
            this.controllerType = controllerType;
            this.controllerId = controllerId;
            this.categoryId = categoryId;
            this.layoutId = layoutId;
            this.enabled = enabled;
        }

        public ControllerType controllerType { get; private set; }

        public int controllerId { get; private set; }

        public int categoryId { get; private set; }

        public int layoutId { get; private set; }

        public bool enabled { get; set; }
    }

    public class ControllerStatusChangedEventArgs : EventArgs
    {
        public ControllerStatusChangedEventArgs(string name, int controllerId, ControllerType controllerType)
        {
            this.name = name;
            this.controllerId = controllerId;
            this.controllerType = controllerType;
        }

        public string name { get; private set; }

        public int controllerId { get; private set; }

        public ControllerType controllerType { get; private set; }
    }
}
