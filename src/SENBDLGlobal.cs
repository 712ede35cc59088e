/*
 * Static values shared across scripts: a rotation, the main cube reference and a time scale.
 */
using UnityEngine;

public static class SENBDLGlobal
{
    public static Quaternion sphereOfCubesRotation = Quaternion.identity;
    public static SENBDLMainCube mainCube = null;
    public static float timeScale = 1.0f;
}
