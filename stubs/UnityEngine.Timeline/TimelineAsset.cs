// Stand-in for the Timeline package (UnityEngine.Timeline): a TimelineAsset holds tracks, a track holds clips whose assets
// create the playables its mixer blends; the PlayableDirector builds and evaluates the graph.
// To build one: timeline.CreateTrack<T>(null, name), track.CreateClip<T>() (then set start/duration), or
// durationMode = FixedLength with fixedDuration for a timeline of a given length.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    /// <summary>
    /// The ClipCaps values match Timeline's flags, but nothing in this stub reads them.
    /// </summary>
    [Flags]
    public enum ClipCaps
    {
        None = 0,
        Looping = 1,
        Extrapolation = 2,
        ClipIn = 4,
        SpeedMultiplier = 8,
        Blending = 16,
        All = Looping | Extrapolation | ClipIn | SpeedMultiplier | Blending
    }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;

        public TrackBindingTypeAttribute(Type type)
        {
            this.type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;

        public TrackClipTypeAttribute(Type clipClass)
        {
            inspectedType = clipClass;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        /// <summary>
        /// The colour is discarded. Timeline keeps it and uses it to tint the track in the editor.
        /// </summary>
        public TrackColorAttribute(float r, float g, float b)
        {
        }
    }

    public class TimelineClip
    {
        public Object asset { get; set; }
        public double start { get; set; }
        public double duration { get; set; }
        public string displayName { get; set; }

        public double end
        {
            get { return start + duration; }
        }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        private readonly List<TimelineClip> m_Clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips()
        {
            return m_Clips;
        }

        // As Timeline: a new clip of 5 s placed after the last one.
        public TimelineClip CreateClip<T>() where T : PlayableAsset, new()
        {
            TimelineClip clip = new TimelineClip();
            clip.asset = new T();
            clip.start = duration;
            clip.duration = 5;
            clip.displayName = typeof(T).Name;
            m_Clips.Add(clip);
            return clip;
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return Playable.Create(graph, inputCount);
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return Playable.Null;
        }

        public override double duration
        {
            get
            {
                double end = 0;
                foreach (TimelineClip clip in m_Clips)
                {
                    end = Math.Max(end, clip.end);
                }
                return end;
            }
        }

        public override IEnumerable<PlayableBinding> outputs
        {
            get
            {
                PlayableBinding binding = new PlayableBinding();
                binding.streamName = name;
                binding.sourceObject = this;
                return new[] { binding };
            }
        }
    }

    public class TimelineAsset : PlayableAsset
    {
        public enum DurationMode
        {
            BasedOnClips,
            FixedLength
        }

        private readonly List<TrackAsset> m_Tracks = new List<TrackAsset>();

        public DurationMode durationMode { get; set; }
        public double fixedDuration { get; set; }

        /// <summary>
        /// The parent is ignored, so every track is a top-level output track. Timeline nests the
        /// new track under the given parent.
        /// </summary>
        public T CreateTrack<T>(TrackAsset parent, string name) where T : TrackAsset, new()
        {
            T track = new T();
            track.name = name;
            m_Tracks.Add(track);
            return track;
        }

        public IEnumerable<TrackAsset> GetOutputTracks()
        {
            return m_Tracks;
        }

        /// <summary>
        /// This stub returns no playable. Timeline builds the timeline's graph from this call, and
        /// here the PlayableDirector stub builds that graph itself.
        /// </summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return Playable.Null;
        }

        public override double duration
        {
            get
            {
                if (durationMode == DurationMode.FixedLength)
                {
                    return fixedDuration;
                }
                double end = 0;
                foreach (TrackAsset track in m_Tracks)
                {
                    end = Math.Max(end, track.duration);
                }
                return end;
            }
        }

        public override IEnumerable<PlayableBinding> outputs
        {
            get
            {
                List<PlayableBinding> result = new List<PlayableBinding>();
                foreach (TrackAsset track in m_Tracks)
                {
                    result.AddRange(track.outputs);
                }
                return result;
            }
        }
    }
}
