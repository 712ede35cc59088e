/*
 * Declares a camera-bound image effect, active in edit mode too, that holds a target render
 * texture, a material, an earlier render texture and its camera.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    [AddComponentMenu("Image Effects/CopyRenderTexture")]
    public class CopyRenderTexture : PostEffectsBase
    {
        public bool first = false;

        //--------------------------------------------------------
        public RenderTexture target;
        public Material mat;
        //--------------------------------------------------------
        // old rendertexture
        RenderTexture oldRT;
        private Camera currentCam;

    }
}
