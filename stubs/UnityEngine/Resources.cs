// A stand-in for the Unity engine: text files under Resources/ in the build output, and the prefabs,
// sprites and clips that the scene registers.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        /// <summary>
        /// Keeps an asset under a path; a GameObject leaves the scene and becomes a prefab.
        /// </summary>
        public static void Register(string Path, Object Asset)
        {
            GameObject Prefab = Asset as GameObject;
            if (Prefab != null)
                Prefab.IsAsset = true;
            Assets[Path] = Asset;
        }

        public static Object Load(string Path)
        {
            Object Asset;
            if (Assets.TryGetValue(Path, out Asset))
                return Asset;

            string FilePath = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", Path + ".txt");
            if (File.Exists(FilePath))
                return new TextAsset(System.IO.Path.GetFileName(Path), File.ReadAllText(FilePath));

            return null;
        }

        public static Object Load(string Path, System.Type AssetType)
        {
            Object Asset = Load(Path);
            return Asset != null && AssetType.IsInstanceOfType(Asset) ? Asset : null;
        }

        public static T Load<T>(string Path) where T : Object
        {
            return Load(Path) as T;
        }
    }
}
