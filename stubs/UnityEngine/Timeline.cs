// Stand-in for Unity's Playables and Timeline packages (UnityEngine.Playables, UnityEngine.Timeline):
// a director plays its asset for the asset's duration and then stops; it shows nothing. A director
// that a scene holds has its asset: a blank timeline, with no tracks and a duration of 0.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }

    public struct PlayableBinding
    {
        public Object sourceObject { get; set; }
        public string streamName { get; set; }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration => 0d;
        public virtual IEnumerable<PlayableBinding> outputs => Enumerable.Empty<PlayableBinding>();
    }

    public class PlayableDirector : Behaviour
    {
        readonly Dictionary<Object, Object> m_Bindings = new Dictionary<Object, Object>();
        int m_PlayFrame;

        public PlayableAsset playableAsset { get; set; } = new UnityEngine.Timeline.TimelineAsset();
        public bool playOnAwake { get; set; } = true;
        public PlayState state { get; private set; }
        public double time { get; set; }
        public double duration => playableAsset != null ? playableAsset.duration : 0d;

        public void Play()
        {
            if (state == PlayState.Playing) return;
            state = PlayState.Playing;
            m_PlayFrame = Time.frameCount;
        }
        /// <summary>Stops and rewinds.</summary>
        public void Stop()
        {
            state = PlayState.Paused;
            time = 0d;
        }
        public Object GetGenericBinding(Object key) => key != null && m_Bindings.TryGetValue(key, out var v) ? v : null;
        public void SetGenericBinding(Object key, Object value) { if (key != null) m_Bindings[key] = value; }

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() => Stop();

        /// <summary>The clock moves on after the frame's scripts have run, from the frame after Play,
        /// so a script that waits for Playing sees it for a frame even when the asset is empty.</summary>
        void LateUpdate()
        {
            if (state != PlayState.Playing || m_PlayFrame == Time.frameCount) return;
            time += Time.deltaTime;
            if (time >= duration) Stop();
        }
    }
}

namespace UnityEngine.Timeline
{
    using UnityEngine.Playables;

    public abstract class TrackAsset : PlayableAsset
    {
        public bool muted { get; set; }
    }

    /// <summary>A blank timeline: no tracks.</summary>
    public class TimelineAsset : PlayableAsset
    {
        public IEnumerable<TrackAsset> GetOutputTracks() => Enumerable.Empty<TrackAsset>();
    }
}
