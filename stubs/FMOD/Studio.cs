// Stand-in for FMOD.Studio (FMOD Studio API): EventInstance and Bus handles whose values are kept and read back; nothing is played.
// A started event stays PLAYING until it is stopped (there is no audio, so it never ends by itself). As in FMOD, a released
// instance stays valid while it plays and becomes invalid once stopped. EventRecord is the stand-in's own: the state behind a
// handle, listed in FMODUnity.RuntimeManager.Events for the tests.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING
    }

    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public sealed class EventRecord
    {
        public string Path;
        public PLAYBACK_STATE State = PLAYBACK_STATE.STOPPED;
        public int StartCount;
        public bool Paused;
        public bool Released;
        public float Volume = 1f;
        public readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();
        public ATTRIBUTES_3D Attributes;
        public GameObject AttachedTo;
    }

    public struct EventInstance
    {
        private readonly EventRecord m_Record;

        internal EventInstance(EventRecord record)
        {
            m_Record = record;
        }

        public bool isValid()
        {
            return m_Record != null && !(m_Record.Released && m_Record.State == PLAYBACK_STATE.STOPPED);
        }

        public RESULT start()
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            m_Record.State = PLAYBACK_STATE.PLAYING;
            m_Record.StartCount++;
            return RESULT.OK;
        }

        /// <summary>
        /// The mode is ignored, so the state goes straight to STOPPED, with no STOPPING phase as an
        /// ALLOWFADEOUT stop can give in FMOD.
        /// </summary>
        public RESULT stop(STOP_MODE mode)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            m_Record.State = PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            m_Record.Released = true;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = isValid() ? m_Record.State : PLAYBACK_STATE.STOPPED;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT setPaused(bool paused)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            m_Record.Paused = paused;
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            m_Record.Volume = volume;
            return RESULT.OK;
        }

        /// <summary>
        /// Any name is accepted and stored here, while FMOD returns an error for a parameter the
        /// event does not have.
        /// </summary>
        public RESULT setParameterValue(string name, float value)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            m_Record.Parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (!isValid())
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            m_Record.Attributes = attributes;
            return RESULT.OK;
        }

        internal EventRecord Record
        {
            get { return m_Record; }
        }
    }

    /// <summary>
    /// This struct is empty here, while FMOD's ParameterInstance has getValue and setValue.
    /// </summary>
    public struct ParameterInstance
    {
    }

    public sealed class BusRecord
    {
        public string Path;
        public float Volume = 1f;
    }

    public struct Bus
    {
        private readonly BusRecord m_Record;

        internal Bus(BusRecord record)
        {
            m_Record = record;
        }

        public RESULT setVolume(float volume)
        {
            if (m_Record == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            m_Record.Volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = m_Record != null ? m_Record.Volume : 0f;
            return m_Record != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }
}
