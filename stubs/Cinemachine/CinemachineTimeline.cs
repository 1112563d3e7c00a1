// Stand-in for Cinemachine.Timeline (Cinemachine's Timeline track and shot clip): the shot keeps its virtual camera reference.
using Cinemachine;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Cinemachine.Timeline
{
    public class CinemachineTrack : TrackAsset
    {
    }

    public class CinemachineShot : PlayableAsset
    {
        public ExposedReference<CinemachineVirtualCameraBase> VirtualCamera;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return default(Playable);
        }
    }
}
