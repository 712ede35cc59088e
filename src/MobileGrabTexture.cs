/*
 * Publishes each rendered frame as the global shader texture _GrabTextureMobile, then copies it
 * unchanged to the output.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MobileGrabTexture : MonoBehaviour
{

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        Shader.SetGlobalTexture("_GrabTextureMobile", src);
        Graphics.Blit(src, dest);
    }
}
