/*
 * Scales the orbit radii of a Cinemachine free-look rig every frame by the camera controller's
 * distance scale. Awake stores the original radii and registers the static instance, and
 * LateUpdate multiplies those stored values, so repeated frames never compound the scale.
 */
using UnityEngine;
using Cinemachine;

public class FreeLockGameCamera : MonoBehaviour
{
    public Camera mainCamera;
    public CinemachineFreeLook cinemaFreeLook;

    public float[] orgRadiusArray;

    public static FreeLockGameCamera instance
    {
        get { return _instnace; }
    }

    private static FreeLockGameCamera _instnace = null;

    private void Awake()
    {
        _instnace = this;

        // Captured once, before any scaling, so every later radius is computed from these original
        // values.
        orgRadiusArray = new float[cinemaFreeLook.m_Orbits.Length];

        for(int i=0;i<cinemaFreeLook.m_Orbits.Length;i++)
        {
            orgRadiusArray[i] = cinemaFreeLook.m_Orbits[i].m_Radius;
        }

        CommonUtil.InitTransform(mainCamera.transform);
    }

    private void LateUpdate()
    {
        for (int i = 0; i < cinemaFreeLook.m_Orbits.Length; i++)
        {
            if (CameraController.instance != null)
            {
                // An original radius of 4 with distanceScale 1.5 gives 6; with no controller the
                // radius keeps its last value.
                cinemaFreeLook.m_Orbits[i].m_Radius = orgRadiusArray[i] * CameraController.instance.distanceScale;
            }
        }
    }
}
