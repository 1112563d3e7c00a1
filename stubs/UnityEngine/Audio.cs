// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine): values kept; nothing is played (the game's sound goes through FMOD).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
    }
}
