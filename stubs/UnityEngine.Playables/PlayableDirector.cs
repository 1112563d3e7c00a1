// Stand-in for UnityEngine.Playables.PlayableDirector (Unity engine): plays its asset in game time in the player loop
// (Update adds Time.deltaTime; at the end: Hold, Loop, or None = Stop, raising stopped). For a TimelineAsset it builds a
// graph (each track's mixer with its clips' playables as inputs, weight 1 while the time is inside the clip) and calls
// ProcessFrame on them with the track's binding. Duration comes from the asset (0 without one; TimelineAsset.fixedDuration).
// (Unity's PlayableDirector is a Behaviour; here it is a MonoBehaviour so the player loop updates it.)
using System;
using System.Collections.Generic;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused = 0,
        Playing = 1
    }

    public enum DirectorWrapMode
    {
        Hold = 0,
        Loop = 1,
        None = 2
    }

    public class PlayableDirector : MonoBehaviour, IExposedPropertyTable
    {
        [SerializeField]
        private PlayableAsset m_PlayableAsset;

        [SerializeField]
        private bool m_PlayOnAwake = true;

        [SerializeField]
        private DirectorWrapMode m_WrapMode = DirectorWrapMode.None;

        private double m_Time;
        private PlayState m_State = PlayState.Paused;
        private readonly Dictionary<Object, Object> m_Bindings = new Dictionary<Object, Object>();
        private readonly Dictionary<PropertyName, Object> m_References = new Dictionary<PropertyName, Object>();
        private List<TrackAsset> m_Tracks;
        private List<Playable> m_Mixers;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset
        {
            get { return m_PlayableAsset; }
            set
            {
                m_PlayableAsset = value;
                m_Tracks = null;
            }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public DirectorWrapMode extrapolationMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        public PlayState state
        {
            get { return m_State; }
        }

        public double time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public double duration
        {
            get { return m_PlayableAsset == null ? 0 : m_PlayableAsset.duration; }
        }

        public void Play()
        {
            if (m_State == PlayState.Playing)
            {
                return;
            }
            if (m_Tracks == null)
            {
                BuildGraph();
            }
            m_State = PlayState.Playing;
            played?.Invoke(this);
        }

        public void Pause()
        {
            if (m_State != PlayState.Playing)
            {
                return;
            }
            m_State = PlayState.Paused;
            paused?.Invoke(this);
        }

        public void Resume()
        {
            Play();
        }

        // As Unity: playback ends, the graph is destroyed and the time goes back to the start.
        public void Stop()
        {
            bool hadGraph = m_Tracks != null || m_State == PlayState.Playing;
            m_State = PlayState.Paused;
            m_Time = 0;
            m_Tracks = null;
            if (hadGraph)
            {
                stopped?.Invoke(this);
            }
        }

        public void Evaluate()
        {
            if (m_Tracks == null)
            {
                BuildGraph();
            }
            EvaluateGraph();
        }

        public void SetGenericBinding(Object key, Object value)
        {
            if (key != null)
            {
                m_Bindings[key] = value;
            }
        }

        public Object GetGenericBinding(Object key)
        {
            Object value;
            return key != null && m_Bindings.TryGetValue(key, out value) ? value : null;
        }

        public void SetReferenceValue(PropertyName id, Object value)
        {
            m_References[id] = value;
        }

        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            Object value;
            idValid = m_References.TryGetValue(id, out value);
            return value;
        }

        public void ClearReferenceValue(PropertyName id)
        {
            m_References.Remove(id);
        }

        private void Awake()
        {
            if (m_PlayOnAwake && m_PlayableAsset != null)
            {
                Play();
            }
        }

        private void Update()
        {
            if (m_State != PlayState.Playing)
            {
                return;
            }
            m_Time += Time.deltaTime;
            double end = duration;
            if (m_Time >= end)
            {
                if (m_WrapMode == DirectorWrapMode.Loop && end > 0)
                {
                    m_Time %= end;
                }
                else if (m_WrapMode == DirectorWrapMode.Hold)
                {
                    m_Time = end;
                }
                else
                {
                    m_Time = end;
                    EvaluateGraph();
                    Stop();
                    return;
                }
            }
            EvaluateGraph();
        }

        private void BuildGraph()
        {
            m_Tracks = new List<TrackAsset>();
            m_Mixers = new List<Playable>();
            TimelineAsset timeline = m_PlayableAsset as TimelineAsset;
            // Any PlayableAsset other than a TimelineAsset gets an empty graph here, so playing it
            // only advances time. Unity plays such an asset through the playable its own
            // CreatePlayable returns.
            if (timeline == null)
            {
                return;
            }
            PlayableGraph graph = PlayableGraph.Create();
            graph.m_Resolver = this;
            foreach (TrackAsset track in timeline.GetOutputTracks())
            {
                List<TimelineClip> clips = new List<TimelineClip>(track.GetClips());
                Playable mixer = track.CreateTrackMixer(graph, gameObject, clips.Count);
                for (int i = 0; i < clips.Count; i++)
                {
                    PlayableAsset asset = clips[i].asset as PlayableAsset;
                    if (asset != null)
                    {
                        graph.Connect(asset.CreatePlayable(graph, gameObject), 0, mixer, i);
                    }
                }
                m_Tracks.Add(track);
                m_Mixers.Add(mixer);
            }
        }

        private void EvaluateGraph()
        {
            if (m_Tracks == null)
            {
                return;
            }
            for (int t = 0; t < m_Tracks.Count; t++)
            {
                Playable mixer = m_Mixers[t];
                if (mixer.IsNull())
                {
                    continue;
                }
                object binding = GetGenericBinding(m_Tracks[t]);
                List<TimelineClip> clips = new List<TimelineClip>(m_Tracks[t].GetClips());
                for (int i = 0; i < clips.Count && i < mixer.GetInputCount(); i++)
                {
                    bool inside = m_Time >= clips[i].start && m_Time < clips[i].end;
                    mixer.SetInputWeight(i, inside ? 1f : 0f);
                    Playable input = mixer.GetInput(i);
                    if (inside && input.IsValid() && input.m_Node.behaviour != null)
                    {
                        // Each call gets an empty FrameData, and ProcessFrame is called directly.
                        // Unity fills FrameData with the frame's delta time and weight, and calls
                        // PrepareFrame on behaviours before ProcessFrame.
                        input.m_Node.behaviour.ProcessFrame(input, new FrameData(), binding);
                    }
                }
                if (mixer.m_Node.behaviour != null)
                {
                    mixer.m_Node.behaviour.ProcessFrame(mixer, new FrameData(), binding);
                }
            }
        }
    }
}
