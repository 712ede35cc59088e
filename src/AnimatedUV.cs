/*
 * Scrolls the renderer's main texture by writing a new texture offset on every fixed step. Start
 * caches the material and the shader property ID. FixedUpdate then uses them to turn elapsed time
 * into an offset between 0 and 1 for each axis. Each public field is the length of one scroll
 * cycle in seconds, and its sign sets the direction.
 */
using UnityEngine;

public class AnimatedUV : MonoBehaviour
{
    private int mainTexID;
    /// <summary>
    /// Set in Start from Renderer.material, which gives this renderer its own material instance.
    /// FixedUpdate does nothing while this is null.
    /// </summary>
    private Material _mat;

    public int framesPerSecondX = 1;
    public int framesPerSecondY = 1;

    void Start()
    {
        _mat = GetComponent<Renderer>().material;
        mainTexID = Shader.PropertyToID("_MainTex");
    }

    void FixedUpdate()
    {

        if (_mat != null)
        {

            Vector2 offsetTexCoord = Vector2.zero;
 

            if (Application.isPlaying)
            {
                if (framesPerSecondX > 0)
                {
                    // The offset is the fraction of the current cycle that has passed. For
                    // example, with 4 and Time.time 5: 5 % 4 = 1, and 1 / 4 = 0.25. The offset
                    // climbs from 0 toward 1 over 4 seconds, then wraps back to 0.
                    offsetTexCoord.x = Time.time % Mathf.Abs(framesPerSecondX) / Mathf.Abs(framesPerSecondX);
                }
                else if (framesPerSecondX < 0)
                {
                    // A negative value uses the same cycle of |value| seconds but negates the
                    // result, so the offset runs from 0 toward -1 and the texture scrolls the
                    // other way.
                    offsetTexCoord.x = Time.time % Mathf.Abs(framesPerSecondX) / Mathf.Abs(framesPerSecondX) * -1;
                }

                if (framesPerSecondY > 0)
                {
                    offsetTexCoord.y = Time.time % Mathf.Abs(framesPerSecondY) / Mathf.Abs(framesPerSecondY);
                }
                else if (framesPerSecondY < 0)
                {
                    offsetTexCoord.y = Time.time % Mathf.Abs(framesPerSecondY) / Mathf.Abs(framesPerSecondY) * -1;
                }
            }
            else
            {
                // Outside play mode the offset uses realtimeSinceStartup, and only positive values
                // animate. A zero or negative value leaves that axis at 0.
                if (framesPerSecondX > 0)
                {
                    offsetTexCoord.x = Time.realtimeSinceStartup % framesPerSecondX / framesPerSecondX;
                }
                if (framesPerSecondY > 0)
                {
                    offsetTexCoord.y = Time.realtimeSinceStartup % framesPerSecondY / framesPerSecondY;
                }
            }

            _mat.SetTextureOffset(mainTexID, offsetTexCoord);
        }
    }
}
