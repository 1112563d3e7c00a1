// Stand-in for UnityEngine.Playables' graph types (Playable, ScriptPlayable<T>, PlayableBehaviour, PlayableGraph,
// FrameData): playables with behaviours, inputs and input weights, connected in a graph the PlayableDirector evaluates.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    /// <summary>
    /// FrameData has no fields in this stub, so every frame looks the same to a behaviour; Unity's
    /// FrameData carries per-frame values such as deltaTime and the effective weight.
    /// </summary>
    public struct FrameData
    {
    }

    /// <summary>
    /// ProcessFrame is the only callback in this stub. Unity's PlayableBehaviour also has
    /// OnGraphStart, OnBehaviourPlay, PrepareFrame and other callbacks.
    /// </summary>
    public abstract class PlayableBehaviour
    {
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
        }

        internal PlayableBehaviour Clone()
        {
            return (PlayableBehaviour)MemberwiseClone();
        }
    }

    internal class PlayableNode
    {
        public PlayableBehaviour behaviour;
        public readonly List<PlayableNode> inputs = new List<PlayableNode>();
        public readonly List<float> weights = new List<float>();

        public PlayableNode(PlayableBehaviour behaviour, int inputCount)
        {
            this.behaviour = behaviour;
            for (int i = 0; i < inputCount; i++)
            {
                inputs.Add(null);
                weights.Add(0f);
            }
        }
    }

    public struct PlayableGraph
    {
        internal IExposedPropertyTable m_Resolver;

        public static PlayableGraph Create()
        {
            return new PlayableGraph();
        }

        public IExposedPropertyTable GetResolver()
        {
            return m_Resolver;
        }

        /// <summary>
        /// The graph here is a plain value with no native handle, and sourceOutputPort is ignored.
        /// Unity connects the given output port of the source.
        /// </summary>
        public bool Connect(Playable source, int sourceOutputPort, Playable destination, int destinationInputPort)
        {
            if (source.m_Node == null || destination.m_Node == null)
            {
                return false;
            }
            PlayableNode dest = destination.m_Node;
            while (dest.inputs.Count <= destinationInputPort)
            {
                dest.inputs.Add(null);
                dest.weights.Add(0f);
            }
            dest.inputs[destinationInputPort] = source.m_Node;
            return true;
        }
    }

    public struct Playable
    {
        internal PlayableNode m_Node;

        internal Playable(PlayableNode node)
        {
            m_Node = node;
        }

        public static Playable Null
        {
            get { return new Playable(); }
        }

        public static Playable Create(PlayableGraph graph, int inputCount = 0)
        {
            return new Playable(new PlayableNode(null, inputCount));
        }

        public bool IsNull()
        {
            return m_Node == null;
        }

        public bool IsValid()
        {
            return m_Node != null;
        }

        public int GetInputCount()
        {
            return m_Node == null ? 0 : m_Node.inputs.Count;
        }

        public Playable GetInput(int inputPort)
        {
            return new Playable(m_Node.inputs[inputPort]);
        }

        public float GetInputWeight(int inputIndex)
        {
            return m_Node.weights[inputIndex];
        }

        public void SetInputWeight(int inputIndex, float weight)
        {
            m_Node.weights[inputIndex] = weight;
        }
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        private PlayableNode m_Node;

        private ScriptPlayable(PlayableNode node)
        {
            m_Node = node;
        }

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return new ScriptPlayable<T>(new PlayableNode(new T(), inputCount));
        }

        // As Unity: the behaviour is a copy of the template.
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            T behaviour = template == null ? new T() : (T)template.Clone();
            return new ScriptPlayable<T>(new PlayableNode(behaviour, inputCount));
        }

        public T GetBehaviour()
        {
            return m_Node == null ? null : m_Node.behaviour as T;
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable(playable.m_Node);
        }

        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            if (playable.m_Node != null && !(playable.m_Node.behaviour is T))
            {
                throw new InvalidCastException("Incompatible Playable type: " + typeof(T));
            }
            return new ScriptPlayable<T>(playable.m_Node);
        }
    }
}
