using UnityEngine;

/// <summary>
/// Shakes the camera it sits on: for `during` seconds the local position is moved each frame by a
/// random offset of up to power * 0.15, fading out to none at the end.
/// </summary>
public class ShakeCamera : MonoBehaviour
{
    const float POSITION_INFLUENCE = 0.15f;

    private float _power = 0f;
    private float _during = 0f;
    private float _time = 0f;
    private Vector3 _offset = Vector3.zero;

    public void RunShake(float power, float during)
    {
        _power = power;
        _during = during;
        _time = during;
    }

    void LateUpdate()
    {
        // The offset of the last frame is taken back first, so whatever moves the camera is kept.
        transform.localPosition -= _offset;
        _offset = Vector3.zero;

        if (_time <= 0f)
            return;

        _time -= Time.deltaTime;
        float strength = _power * POSITION_INFLUENCE * Mathf.Clamp01(_time / _during);
        _offset = Random.insideUnitSphere * strength;
        transform.localPosition += _offset;
    }
}
