/*
 * Adds a VideoPlayer and an AudioSource to this object at start, then plays videoClip into the
 * main texture of the object's Renderer material with its sound routed through the new
 * AudioSource.
 */
using UnityEngine;
using UnityEngine.Video;

public class PlayMovie : MonoBehaviour
{
    public VideoClip videoClip;
    public bool IsLoop;

    public VideoPlayer.EventHandler finishEvent;
    // Use this for initialization
    void Start()
    {
        VideoPlayer vpScript = this.gameObject.AddComponent<VideoPlayer>();
        AudioSource vpAudioSource = this.gameObject.AddComponent<AudioSource>();
        vpScript.playOnAwake = false;

        vpScript.clip = videoClip;
        vpScript.isLooping = IsLoop;

        vpScript.renderMode = VideoRenderMode.MaterialOverride;
        vpScript.targetMaterialRenderer = this.GetComponent<Renderer>();
        vpScript.targetMaterialProperty = "_MainTex";

        //Set Audio Output to AudioSource
        vpScript.audioOutputMode = VideoAudioOutputMode.AudioSource;
        vpScript.SetTargetAudioSource(0, vpAudioSource);

        // finishEvent is read only here, so a handler assigned after Start is not attached. It
        // fires when the clip reaches its end.
        if (finishEvent != null)
        {
            vpScript.loopPointReached += finishEvent;
        }

        vpScript.Play();
    }
}
