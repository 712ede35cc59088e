// Stand-in for NGUI (Tasharen's UI package): UICamera, the component on a camera that turns touches
// into NGUI's messages. There is no touch screen: it keeps the static state that the scripts read
// (the list of live UI cameras, the last touch and hit, the hovered object), which nothing moves.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>Every enabled UI camera.</summary>
    public static BetterList<UICamera> list = new BetterList<UICamera>();

    public static Vector2 lastTouchPosition = Vector2.zero;
    public static RaycastHit lastHit;
    public static GameObject hoveredObject;

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }
}
