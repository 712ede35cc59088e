// Stand-in for Unity's Cinemachine package (Cinemachine): the virtual cameras keep the settings
// the scripts set and read; they move no camera.
using UnityEngine;

namespace Cinemachine
{
    public struct AxisState
    {
        public float Value;
    }

    public abstract class CinemachineComponentBase : MonoBehaviour { }

    public sealed class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1f;
        public float m_FrequencyGain = 1f;
    }

    public sealed class CinemachineTransposer : CinemachineComponentBase
    {
        public enum BindingMode
        {
            LockToTargetOnAssign = 0, LockToTargetWithWorldUp = 1, LockToTargetNoRoll = 2, LockToTarget = 3,
            WorldSpace = 4, SimpleFollowWithWorldUp = 5
        }
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public Transform Follow { get; set; }
        public Transform LookAt { get; set; }
    }

    public sealed class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        /// <summary>The pipeline component of that type, on the camera or below it; null when it has none.</summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>(true);
    }

    /// <summary>Three orbits (top, middle, bottom) with Cinemachine's default radii.</summary>
    public sealed class CinemachineFreeLook : CinemachineVirtualCameraBase
    {
        public struct Orbit
        {
            public float m_Radius;
            public Orbit(float r) { m_Radius = r; }
        }

        public Orbit[] m_Orbits = { new Orbit(1.75f), new Orbit(3f), new Orbit(1.3f) };
        public AxisState m_XAxis;
        public AxisState m_YAxis = new AxisState { Value = 0.5f };
        public CinemachineTransposer.BindingMode m_BindingMode = CinemachineTransposer.BindingMode.SimpleFollowWithWorldUp;
    }
}
