// Stand-in for FMODUnity (FMOD for Unity): RuntimeManager, RuntimeUtils, StudioListener, StudioEventEmitter and [EventRef].
// Nothing is played. Every instance created (CreateInstance and the PlayOneShot family) is listed, in order, in
// RuntimeManager.Events, and every bus in RuntimeManager.Buses (the stand-in's own lists, for the tests); both are
// cleared on StandIn.Host.WorldReset. PlayOneShotGetInstance and PlayOneShotAttachedGetInstance are this game's
// additions: they start a one-shot as PlayOneShot(Attached) does and return its instance.
using System;
using System.Collections.Generic;
using FMOD;
using FMOD.Studio;
using StandIn;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static readonly List<EventRecord> Events = new List<EventRecord>();
        public static readonly Dictionary<string, BusRecord> Buses = new Dictionary<string, BusRecord>();

        static RuntimeManager()
        {
            Host.WorldReset += () =>
            {
                Events.Clear();
                Buses.Clear();
            };
        }

        /// <summary>
        /// Any path gives a new instance here, where FMOD for Unity throws EventNotFoundException
        /// for an event that does not exist.
        /// </summary>
        public static EventInstance CreateInstance(string path)
        {
            EventRecord record = new EventRecord();
            record.Path = path;
            Events.Add(record);
            return new EventInstance(record);
        }

        /// <summary>
        /// An unknown path adds a new bus record here, where FMOD for Unity throws
        /// BusNotFoundException.
        /// </summary>
        public static Bus GetBus(string path)
        {
            BusRecord record;
            if (!Buses.TryGetValue(path, out record))
            {
                record = new BusRecord();
                record.Path = path;
                Buses.Add(path, record);
            }
            return new Bus(record);
        }

        /// <summary>
        /// The position is set once and rigidBody is ignored, while FMOD for Unity keeps updating
        /// an attached instance from its transform and rigidbody every frame.
        /// </summary>
        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform, Rigidbody rigidBody)
        {
            if (instance.isValid())
            {
                instance.Record.AttachedTo = transform.gameObject;
                instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
            }
        }

        public static void PlayOneShot(string path, Vector3 position = default(Vector3))
        {
            PlayOneShotGetInstance(path, position);
        }

        public static EventInstance PlayOneShotGetInstance(string path, Vector3 position = default(Vector3))
        {
            EventInstance instance = CreateInstance(path);
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(position));
            instance.start();
            instance.release();
            return instance;
        }

        public static void PlayOneShotAttached(string path, GameObject gameObject)
        {
            PlayOneShotAttachedGetInstance(path, gameObject);
        }

        public static EventInstance PlayOneShotAttachedGetInstance(string path, GameObject gameObject)
        {
            EventInstance instance = CreateInstance(path);
            AttachInstanceToGameObject(instance, gameObject.transform, null);
            instance.start();
            instance.release();
            return instance;
        }
    }

    public static class RuntimeUtils
    {
        public static VECTOR ToFMODVector(this Vector3 vector)
        {
            VECTOR v;
            v.x = vector.x;
            v.y = vector.y;
            v.z = vector.z;
            return v;
        }

        public static ATTRIBUTES_3D To3DAttributes(Vector3 position)
        {
            ATTRIBUTES_3D attributes = new ATTRIBUTES_3D();
            attributes.position = position.ToFMODVector();
            attributes.forward = Vector3.forward.ToFMODVector();
            attributes.up = Vector3.up.ToFMODVector();
            return attributes;
        }

        public static ATTRIBUTES_3D To3DAttributes(Transform transform)
        {
            ATTRIBUTES_3D attributes = new ATTRIBUTES_3D();
            attributes.position = transform.position.ToFMODVector();
            attributes.forward = transform.forward.ToFMODVector();
            attributes.up = transform.up.ToFMODVector();
            return attributes;
        }

        public static ATTRIBUTES_3D To3DAttributes(GameObject gameObject)
        {
            return To3DAttributes(gameObject.transform);
        }
    }

    /// <summary>
    /// This listener does nothing here, while FMOD for Unity's listener keeps setting the listener
    /// position from its object.
    /// </summary>
    public class StudioListener : MonoBehaviour
    {
        public int ListenerNumber;
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef]
        public string Event = string.Empty;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }
}
