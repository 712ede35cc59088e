/*
 * Rotates rotateObj about its Y axis as the mouse is dragged horizontally while the pad is
 * pressed. PressPad and DonPressPad are the press hooks that gate Update.
 */
using UnityEngine;

public class UIGuardianBookModelPad : MonoBehaviour
{
    private bool _isDrag;
    private Vector3 _dragStart;
    private Vector3 _currentPos;

    private bool isPress = false;

    public GameObject rotateObj;

    public void PressPad()
    {
        isPress = true;
    }

    public void DonPressPad()
    {
        isPress = false;
        _isDrag = false;
    }

    private void Update()
    {
        if (isPress)
        {
            if (Input.GetMouseButton(0))
            {
                if (_isDrag == false)
                {
                    // Set as draggable object and store start drag position
                    _isDrag = true;
                    _dragStart = Input.mousePosition;
                }
                else // on subsequent drags, drag the thing
                {
                    _currentPos = Input.mousePosition;

                    // Only horizontal movement counts, and nothing turns until it passes 10
                    // pixels. 1280 pixels of drag make one full turn. A 64-pixel drag to the left
                    // gives 64 / 1280 = 0.05, an 18-degree turn; a drag to the right turns the
                    // opposite way.
                    float dist = Mathf.Abs(_currentPos.x - _dragStart.x);
                    if (dist > 10.0f)
                    {
                        float value = (dist / 1280.0f);
                        if (_dragStart.x > _currentPos.x)
                        {
                            rotateObj.transform.Rotate(new Vector3(0, value * 360.0f, 0));

                        }
                        else
                        {
                            rotateObj.transform.Rotate(new Vector3(0, -1 * value * 360.0f, 0));
                        }

                        // The start point moves to the current point after each turn, so each step
                        // measures only the new movement.
                        _dragStart = _currentPos;
                    }
                }
            }
            else // not dragging
            {
                _isDrag = false;
            }
        }
    }
}
