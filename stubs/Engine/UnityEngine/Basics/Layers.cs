// Stand-in for UnityEngine's LayerMask and SortingLayer (the Unity engine is not here): Unity's built-in layer names, other layers numbered from 8 as first asked; sorting-layer ids from a hash of the name.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly List<string> s_Names = new List<string>
            { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (s_Names)
            {
                int i = s_Names.IndexOf(layerName);
                if (i < 0) { s_Names.Add(layerName); i = s_Names.Count - 1; }
                return i;
            }
        }
    }

    public struct SortingLayer
    {
        private static readonly Dictionary<int, string> s_Names = new Dictionary<int, string> { { 0, "Default" } };

        // "Default" is 0; any other name gets a stable id from a hash of the name (FNV-1a).
        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name) || name == "Default") return 0;
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            int id = (int)(h & 0x7fffffff) | 1;
            lock (s_Names) s_Names[id] = name;
            return id;
        }

        public static string IDToName(int id)
        {
            string name;
            lock (s_Names) return s_Names.TryGetValue(id, out name) ? name : "<unknown layer>";
        }
    }
}
