/*
 * Replaces the scene's light probes when enabled. At start it adjusts shadow and reflection-probe
 * settings on every Renderer in this hierarchy.
 */
using UnityEngine;

public class StopCastShadow : MonoBehaviour
{
    public LightProbes lightProbs;
    public Color ambient;

    public bool receiveShadow = true;
    public bool castShadow = true;
    
    void OnEnable()
    {
        if (lightProbs != null)
        {
            LightmapSettings.lightProbes = lightProbs;
        }
    }


    // Use this for initialization
    void Start()
    {
        Renderer[] arrRenderer = this.GetComponentsInChildren<Renderer>();

        foreach (Renderer child in arrRenderer)
        {
            // Only renderers whose mode is On are switched off. Modes such as TwoSided or
            // ShadowsOnly stay as they are. Reflection probes are turned off for every renderer
            // whatever the flags say.
            if (castShadow == false && child.shadowCastingMode == UnityEngine.Rendering.ShadowCastingMode.On)
            {
                child.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }

            if (receiveShadow == false)
            {
                child.receiveShadows = false;    
            }

            child.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
        }
    }
}
