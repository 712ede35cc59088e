using UnityEngine;

/// <summary>
/// Button that keeps firing its click handlers while it is held (the attack button): a tap clicks
/// once as usual, and holding it clicks again every repeatTime seconds until it is released.
/// </summary>
public class UIPressButton : UIButton
{
    public float repeatTime = 0.2f;

    bool _isPress = false;
    float _time = 0f;

    void OnPress(bool isPressed)
    {
        _isPress = isPressed;
        _time = repeatTime;
    }

    void Update()
    {
        if (!_isPress)
        {
            return;
        }

        _time -= Time.deltaTime;
        if (_time <= 0f)
        {
            _time = repeatTime;
            EventDelegate.Execute(onClick);
        }
    }
}
