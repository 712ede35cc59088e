// Stand-in for Unity's engine (UnityEngine and UnityEngine.Video): audio is silent, video shows
// nothing; they keep only the state that the scripts read back.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Always 0 in this stub, unlike Unity, where it is the clip's length in seconds, so Play
        /// never sets isPlaying.
        /// </summary>
        public float length => 0f;
    }

    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    public class AudioSource : Behaviour
    {
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null && clip.length > 0f; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

}

namespace UnityEngine.Video
{
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }

    public class VideoClip : Object
    {
        /// <summary>
        /// Always 0 here, unlike Unity, so a playing clip ends on the next Update.
        /// </summary>
        public double length => 0d;
    }

    /// <summary>Shows nothing: a clip plays for its length (a blank clip for none) and then reports its end.</summary>
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;

        public VideoClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }
        public double time { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public Renderer targetMaterialRenderer { get; set; }
        public string targetMaterialProperty { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }
        public void Play() { isPlaying = true; time = 0d; }

        void Update()
        {
            if (!isPlaying) return;
            time += Time.deltaTime;
            if (time < (clip != null ? clip.length : 0d)) return;
            if (!isLooping) isPlaying = false;
            time = 0d;
            loopPointReached?.Invoke(this);
        }
    }
}
