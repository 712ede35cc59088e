// Stand-in for Unity's Playables and Timeline packages (UnityEngine.Playables, UnityEngine.Timeline):
// a director plays its asset for the asset's duration and then stops; it shows nothing. A director
// that a scene holds has its asset: a timeline with a track for each child of the director (the cut
// scene's actors: a track named like the child and bound to it), as long as the scene table gives
// it (`duration=seconds` on the director; 0 by default).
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
        /// <summary>The length of the scene's timeline, in seconds.</summary>
        internal double m_Length;

        public PlayableDirector() { playableAsset = new UnityEngine.Timeline.TimelineAsset(this); }
        public PlayableAsset playableAsset { get; set; }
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

    /// <summary>A track that shows its bound object while it plays.</summary>
    public class ActivationTrack : TrackAsset { }

    /// <summary>The timeline of a director that a scene holds: its tracks are the director's children
    /// when they are first asked for, each bound to its child; its length is the director's.</summary>
    public class TimelineAsset : PlayableAsset
    {
        readonly PlayableDirector m_Director;
        List<TrackAsset> m_Tracks;

        /// <summary>A timeline loaded as an asset (Resources.Load): no director, so no tracks and no length.</summary>
        public TimelineAsset() { }
        internal TimelineAsset(PlayableDirector director) { m_Director = director; }

        public override double duration => m_Director != null ? m_Director.m_Length : 0d;
        public override IEnumerable<PlayableBinding> outputs => Tracks().Select(t => new PlayableBinding { sourceObject = t, streamName = t.name }).ToList();
        public IEnumerable<TrackAsset> GetOutputTracks() => Tracks().ToList();

        List<TrackAsset> Tracks()
        {
            if (m_Tracks != null) return m_Tracks;
            m_Tracks = new List<TrackAsset>();
            if (m_Director == null) return m_Tracks;
            foreach (Transform child in m_Director.transform)
            {
                var track = new ActivationTrack { name = child.name };
                m_Tracks.Add(track);
                m_Director.SetGenericBinding(track, child.gameObject);
            }
            return m_Tracks;
        }
    }
}
