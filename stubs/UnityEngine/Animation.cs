// Stand-in for UnityEngine.Animator, AnimatorStateInfo and StateMachineBehaviour (Unity engine): parameters and the played state are kept; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        AnimatorStateInfo m_State;

        public float speed = 1f;

        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public bool GetBool(string name) { return m_Bools.TryGetValue(name, out bool b) && b; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { return m_Floats.TryGetValue(name, out float f) ? f : 0f; }

        // no state machine runs, so a trigger stays set (GetBool reads it, as in Unity)
        public void SetTrigger(string name) { m_Bools[name] = true; }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_State.fullPathHash = stateNameHash;
            m_State.normalizedTime = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return m_State;
        }
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
