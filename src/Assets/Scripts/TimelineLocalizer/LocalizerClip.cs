/*
 * A Timeline clip that carries a localization term and builds its playable from the template
 * behaviour, whose Term the track's mixer reads.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class LocalizerBehaviour : PlayableBehaviour
{
    public string Term;
};


[Serializable]
public class LocalizerClip : PlayableAsset, ITimelineClipAsset
{
    public LocalizerBehaviour template = new LocalizerBehaviour();

    public ClipCaps clipCaps
    {
        // ClipCaps.None means the clip declares no optional capabilities, such as blending or
        // speed changes.
        get { return ClipCaps.None; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<LocalizerBehaviour>.Create(graph, template);
        return playable;
    }
}
