using UnityEngine;

namespace DynamicFogAndMist {
    /// <summary>
    /// Values are implicit, 0 to 5 by position. Unity saves them as numbers, so reordering changes
    /// which fog type saved data selects.
    /// </summary>
    public enum FOG_TYPE {
        DesktopFogWithSkyHaze, // Used with dynamic fog for PC
        MobileFogWithSkyHaze, // Uses mesh billboards instead of shader fog, less effective with dynamic fog and morphing
        MobileFogOnlyGround, // Ground billboard mesh only
        DesktopFogPlusWithSkyHaze, // Uses shader fog, full dynamic fog with morphing, does not require uniformFog
        MobileFogSimple, // Mobile shader with single-pass height-based fog using height noise
        MobileFogBasic, // Mobile shader with single-pass exp2 fog
        }
}
