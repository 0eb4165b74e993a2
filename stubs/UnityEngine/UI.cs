// A stand-in for the Unity engine's UI and analytics: the fields that the scripts set and read.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Sprite overrideSprite;
    }

    public class InputField : Behaviour
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        // The analytics service is not rebuilt: each event is printed.
        public static void CustomEvent(string EventName, IDictionary<string, object> EventData)
        {
            string Line = "analytics: " + EventName;
            foreach (KeyValuePair<string, object> Pair in EventData)
                Line += " " + Pair.Key + "=" + Pair.Value;
            System.Console.WriteLine(Line);
        }
    }
}
