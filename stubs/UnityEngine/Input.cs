// Stand-in for Unity's engine (UnityEngine): Input, with no touch screen, keyboard or mouse (the
// Player's typed commands stand for the device instead; its tap on the world is the mouse going down,
// its key the device's key going down, e.g. Android's back key, Escape), and the immediate-mode GUI and gizmos,
// which draw nothing.
using System;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Escape = 27, Space = 32,
        Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, X = 120,
        F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F10 = 291, LeftAlt = 308,
    }

    public static class Input
    {
        public static Vector3 mousePosition => StandIn.mousePosition;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static float GetAxis(string axisName) => 0f;
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == StandIn.keyDown;
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => button == 0 && StandIn.mouseDown;
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public sealed class GUIStyle
    {
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
