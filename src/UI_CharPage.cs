using UnityEngine;

/// <summary>
/// Base of the pages of the character select scene (select, create, costume). UI_CharSelectScene
/// keeps one page active by page_type. A page shows a character model at charPos: dragging across
/// the screen turns the model in cameraLook, unless a message box has switched input off.
/// </summary>
public class UI_CharPage : MonoBehaviour
{
    public enum E_PAGE_TYPE
    {
        E_SELECT,
        E_CREATE,
        E_COSTUME,
    }

    public E_PAGE_TYPE page_type;

    /// <summary>
    /// Off while a message box is open over the page, so a drag on the box does not turn the model.
    /// </summary>
    public static bool activeInput = true;

    public Transform cameraRoot;
    public Transform charPos;
    /// <summary>
    /// The model on show, which a drag turns; a page sets it when it shows a model.
    /// </summary>
    public Transform cameraLook;

    Vector3 _beginMousePos;
    Quaternion _beginRotation;
    bool _isDrag = false;

    protected void Update()
    {
        if (!activeInput || cameraLook == null)
        {
            _isDrag = false;
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            _beginMousePos = Input.mousePosition;
            _beginRotation = cameraLook.localRotation;
            _isDrag = true;
        }
        else if (_isDrag && Input.GetMouseButton(0))
        {
            // A drag across the whole screen width turns the model 500 degrees, as on the select
            // screen; dragging left turns it one way, right the other.
            float angle = (_beginMousePos.x - Input.mousePosition.x) / (float)Screen.width * 500.0f;
            Vector3 euler = _beginRotation.eulerAngles;
            euler.y += angle;
            cameraLook.localRotation = Quaternion.Euler(euler);
        }
        else
        {
            _isDrag = false;
        }
    }
}
