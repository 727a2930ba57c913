// Stand-in of the Unity engine: Resources.Load reads the Resources folder beside the build. A .png
// gives a Texture2D, a .wav an AudioClip, a .guiskin a GUISkin and a .prefab a GameObject that
// stays an asset until instantiated. A .prefab is plain text, a line each: "tag NAME" or the name
// of a component type to add.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Resources
    {
        private static Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        public static Object Load(string pPath)
        {
            Object asset;
            if (s_loaded.TryGetValue(pPath, out asset) && asset != null)
            {
                return asset;
            }
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", pPath);
            string name = Path.GetFileName(pPath);
            if (File.Exists(basePath + ".png"))
            {
                Texture2D texture = new Texture2D(0, 0);
                texture.LoadImage(File.ReadAllBytes(basePath + ".png"));
                asset = texture;
            }
            else if (File.Exists(basePath + ".wav"))
            {
                asset = loadWav(basePath + ".wav", name);
            }
            else if (File.Exists(basePath + ".guiskin"))
            {
                asset = new GUISkin();
            }
            else if (File.Exists(basePath + ".prefab"))
            {
                asset = loadPrefab(basePath + ".prefab", name);
            }
            else
            {
                return null;
            }
            asset.name = name;
            s_loaded[pPath] = asset;
            return asset;
        }

        private static AudioClip loadWav(string pFile, string pName)
        {
            // A plain PCM file: the rate at byte 24, the block size at 32, the data size at 40.
            byte[] data = File.ReadAllBytes(pFile);
            int rate = BitConverter.ToInt32(data, 24);
            int blockAlign = BitConverter.ToInt16(data, 32);
            int dataSize = BitConverter.ToInt32(data, 40);
            return AudioClip.Create(pName, dataSize / Math.Max(1, blockAlign), 1, rate, false);
        }

        private static GameObject loadPrefab(string pFile, string pName)
        {
            GameObject prefab = new GameObject(pName, true);
            foreach (string raw in File.ReadAllLines(pFile))
            {
                string line = raw.Trim();
                if (line.StartsWith("tag "))
                {
                    prefab.tag = line.Substring(4).Trim();
                }
                else if (line.Length > 0)
                {
                    prefab.AddComponent(findComponentType(line));
                }
            }
            return prefab;
        }

        private static Type findComponentType(string pName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException)
                {
                    continue;
                }
                foreach (Type type in types)
                {
                    if (type.Name == pName && typeof(Component).IsAssignableFrom(type))
                    {
                        return type;
                    }
                }
            }
            throw new InvalidOperationException("Resources: no component type " + pName);
        }

        internal static void reset()
        {
            s_loaded.Clear();
        }
    }
}
