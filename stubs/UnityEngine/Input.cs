// A stand-in for the Unity engine: the clock, the screen and the input that the start sets each frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float time;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class SystemInfo
    {
        public static string deviceModel = string.Empty;
    }

    public static class TouchScreenKeyboard
    {
        public static bool visible;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Touch[] Touches = new Touch[0];
        static bool MouseDown;
        static bool MouseUp;
        static Vector3 MousePosition;

        public static Touch[] touches
        {
            get { return Touches; }
        }

        public static Vector3 mousePosition
        {
            get { return MousePosition; }
        }

        public static bool GetMouseButtonDown(int Button)
        {
            return Button == 0 && MouseDown;
        }

        public static bool GetMouseButtonUp(int Button)
        {
            return Button == 0 && MouseUp;
        }

        /// <summary>
        /// What the start passes for the next frame.
        /// </summary>
        public static void SetFrame(Touch[] FrameTouches, bool Down, bool Up, Vector3 Position)
        {
            Touches = FrameTouches;
            MouseDown = Down;
            MouseUp = Up;
            MousePosition = Position;
        }
    }

    public static class Application
    {
        // The device's browser is not rebuilt: the address is printed.
        public static void OpenURL(string Url)
        {
            System.Console.WriteLine("url: " + Url);
        }
    }
}
