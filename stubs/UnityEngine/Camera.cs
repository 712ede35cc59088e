// Stand-in for Unity's engine (UnityEngine): Camera. It draws nothing; its perspective projection
// over the whole screen, and the conversions between world, viewport and screen points, are real
// math on the screen size.
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        const float NearClipPlane = 0.3f;

        /// <summary>The first enabled camera tagged MainCamera, or else any enabled camera.</summary>
        public static Camera main
        {
            get
            {
                var cams = StandIn.FindLive(typeof(Camera)).Cast<Camera>().Where(c => c.isActiveAndEnabled).ToList();
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }

        public int cullingMask { get; set; } = -1;
        public float fieldOfView { get; set; } = 60f;

        float Aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
        // the half height of the view at a distance along the camera's forward
        float HalfHeight(float z) => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight(local.z), hw = hh * Aspect;
            if (hh == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / hw * 0.5f + 0.5f, local.y / hh * 0.5f + 0.5f, local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight(position.z), hw = hh * Aspect;
            var local = new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z);
            return transform.position + transform.rotation * local;
        }
        /// <summary>From the screen point on the near plane, away from the camera.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            var viewport = new Vector3(Screen.width > 0 ? position.x / Screen.width : 0f, Screen.height > 0 ? position.y / Screen.height : 0f, NearClipPlane);
            Vector3 near = ViewportToWorldPoint(viewport);
            return new Ray(near, near - transform.position);
        }
    }
}
