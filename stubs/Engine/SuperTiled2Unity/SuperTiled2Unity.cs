// Stand-in for SuperTiled2Unity (Tiled map importer; not here): the components an imported map carries, filled by view files.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SuperTiled2Unity
{
    public class SuperMap : MonoBehaviour
    {
        public int m_TileWidth;
        public int m_TileHeight;
    }

    public class SuperObject : MonoBehaviour
    {
        public float m_Width;
        public float m_Height;
    }

    [Serializable]
    public class CustomProperty
    {
        public string m_Name;
        public string m_Value;
    }

    public class SuperCustomProperties : MonoBehaviour
    {
        public List<CustomProperty> m_Properties = new List<CustomProperty>();

        // Names compare case-insensitively, as in the importer.
        public bool TryGetCustomProperty(string name, out CustomProperty property)
        {
            property = string.IsNullOrEmpty(name) || m_Properties == null ? null
                : m_Properties.Find(p => string.Equals(p.m_Name, name, StringComparison.OrdinalIgnoreCase));
            return property != null;
        }
    }
}
