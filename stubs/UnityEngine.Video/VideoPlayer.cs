// Stand-in for UnityEngine.Video.VideoPlayer (Unity engine): prepare/play state and settings kept; no video is decoded.
namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1
    }

    public enum VideoAudioOutputMode
    {
        None = 0,
        AudioSource = 1,
        Direct = 2
    }

    public class VideoPlayer : Behaviour
    {
        public VideoSource source;
        public VideoAudioOutputMode audioOutputMode = VideoAudioOutputMode.Direct;

        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public Texture texture { get; private set; }

        /// <summary>
        /// Does nothing here; Unity turns the given audio track on or off.
        /// </summary>
        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
        }

        // prepared at once: the texture the video would be drawn into exists from here on
        public void Prepare()
        {
            isPrepared = true;
            if (texture == null)
            {
                texture = new RenderTexture();
            }
        }

        public void Play()
        {
            Prepare();
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
            isPrepared = false;
        }
    }
}
