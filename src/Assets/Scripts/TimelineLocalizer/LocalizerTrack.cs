/*
 * A Timeline track that binds to an I2 Localize component, accepts LocalizerClip clips and mixes
 * them with LocalizerMixerBehaviour.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using I2.Loc;

[TrackBindingType(typeof(Localize))]
[TrackClipType(typeof(LocalizerClip))]
[TrackColor(0.0f, 0.4866645f, 1.0f)]
public class LocalizerTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        // The mixer gets inputCount inputs, one per clip on the track.
        return ScriptPlayable<LocalizerMixerBehaviour>.Create(graph, inputCount);
    }
}
