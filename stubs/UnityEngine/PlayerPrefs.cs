// A stand-in for the Unity engine: PlayerPrefs kept in a file that the start names.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> Values = new Dictionary<string, object>();
        static string FilePath;

        /// <summary>
        /// Reads the prefs that an earlier run saved to the file, or starts empty.
        /// </summary>
        public static void Load(string Path)
        {
            FilePath = Path;
            Values.Clear();
            if (!File.Exists(Path))
                return;

            // Each line holds a type letter, the key and the value, split by tabs.
            foreach (string Line in File.ReadAllLines(Path))
            {
                string[] Parts = Line.Split('\t');
                if (Parts.Length != 3)
                    continue;
                if (Parts[0] == "i")
                    Values[Parts[1]] = int.Parse(Parts[2], CultureInfo.InvariantCulture);
                else if (Parts[0] == "f")
                    Values[Parts[1]] = float.Parse(Parts[2], CultureInfo.InvariantCulture);
                else
                    Values[Parts[1]] = Parts[2];
            }
        }

        /// <summary>
        /// Nothing is written until Load has named a file, whereas Unity's Save always writes to
        /// the platform's storage.
        /// </summary>
        public static void Save()
        {
            if (FilePath == null)
                return;
            List<string> Lines = new List<string>();
            foreach (KeyValuePair<string, object> Pair in Values)
            {
                string Type = Pair.Value is int ? "i" : (Pair.Value is float ? "f" : "s");
                Lines.Add(Type + "\t" + Pair.Key + "\t" + System.Convert.ToString(Pair.Value, CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(FilePath, Lines);
        }

        public static bool HasKey(string Key)
        {
            return Values.ContainsKey(Key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void SetInt(string Key, int Value) { Values[Key] = Value; }
        public static void SetFloat(string Key, float Value) { Values[Key] = Value; }
        public static void SetString(string Key, string Value) { Values[Key] = Value; }

        public static int GetInt(string Key)
        {
            object Value;
            return Values.TryGetValue(Key, out Value) && Value is int ? (int)Value : 0;
        }

        public static float GetFloat(string Key, float DefaultValue)
        {
            object Value;
            return Values.TryGetValue(Key, out Value) && Value is float ? (float)Value : DefaultValue;
        }

        public static string GetString(string Key)
        {
            object Value;
            return Values.TryGetValue(Key, out Value) && Value is string ? (string)Value : string.Empty;
        }
    }
}
