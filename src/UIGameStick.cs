using UnityEngine;

/// <summary>
/// Move stick of the HUD. While a finger holds it, the thumb follows the drag inside radius and the
/// player moves that way every frame, relative to the camera. Disabling the component (stun,
/// countdowns, cut scenes) lets go of the stick and stops the player.
/// </summary>
public class UIGameStick : MonoBehaviour
{
    static UIGameStick _instance = null;
    public static UIGameStick instance
    {
        get { return _instance; }
    }

    public Transform thumb;
    public float radius = 80f;

    bool _isControll = false;
    /// <summary>
    /// True while a finger holds the stick; the game pad then uses the next finger for the camera.
    /// </summary>
    public bool isControll
    {
        get { return _isControll; }
    }

    Vector2 _offset = Vector2.zero;

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    void OnDisable()
    {
        Reset();
    }

    /// <summary>
    /// NGUI press event on the stick's collider.
    /// </summary>
    void OnPress(bool isPressed)
    {
        if (!enabled)
        {
            return;
        }

        if (isPressed)
        {
            _isControll = true;
            _offset = Vector2.zero;
        }
        else
        {
            OnDragEnd();
        }
    }

    /// <summary>
    /// NGUI drag event: delta is the move in screen pixels since the last event.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if (!enabled || !_isControll)
        {
            return;
        }

        _offset += delta;
        if (_offset.magnitude > radius)
        {
            _offset = _offset.normalized * radius;
        }
        thumb.localPosition = new Vector3(_offset.x, _offset.y, 0f);
    }

    /// <summary>
    /// Lets go of the stick. The player is stopped only if the stick was moving it, so a release
    /// does not cut short a move that the stick did not start (quest travel, auto play).
    /// </summary>
    public void OnDragEnd()
    {
        bool wasControll = _isControll;
        _isControll = false;
        _offset = Vector2.zero;
        thumb.localPosition = Vector3.zero;

        if (wasControll && ObjectManager.instance != null && ObjectManager.instance.playerObject != null && ObjectManager.instance.playerObject.animator != null)
        {
            ObjectManager.instance.playerObject.animator.Move(Vector2.zero);
        }
    }

    public void Reset()
    {
        OnDragEnd();
    }

    void Update()
    {
        if (!_isControll)
        {
            return;
        }

        if (ObjectManager.instance == null || ObjectManager.instance.playerObject == null || ObjectManager.instance.playerObject.animator == null)
        {
            return;
        }

        // The direction is the thumb offset scaled to 0..1, e.g. a half-way drag walks at half the
        // stick's range.
        ObjectManager.instance.playerObject.animator.Move(_offset / radius);
    }
}
