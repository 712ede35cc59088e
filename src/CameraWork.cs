/*
 * Holds camera tuning curves and a distance range as a scene-wide singleton: Awake stores the
 * latest instance in a static field, and other code reads the values through CameraWork.instance.
 */
using UnityEngine;

public class CameraWork : MonoBehaviour
{
    [HideInInspector]
    public float duringTime;
    [HideInInspector]
    public float minDistance;
    [HideInInspector]
    public float maxDistance;
    [HideInInspector]
    public AnimationCurve shakeCurve = new AnimationCurve( new Keyframe(0f, 0f, 0f, 1f),  new Keyframe(1f, 1f, 1f, 0f));
    [HideInInspector]
    public AnimationCurve distanceRotCurve = new AnimationCurve( new Keyframe(0f, 25f, 0f, 1f), new Keyframe(1f, 35f, 1f, 0f));
    [HideInInspector]
    public AnimationCurve distanceOffsetYCurve = new AnimationCurve( new Keyframe(0f, 0f, 0f, 1f),new Keyframe(1f, 1f, 1f, 0f));

    private static CameraWork _instance = null;

    public static CameraWork instance
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    private void Awake()
    {
        // If several instances exist, whichever runs Awake last is the one that instance returns.
        _instance = this;
    }
}
