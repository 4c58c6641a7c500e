// Stand-in for UnityEngine's Renderer family (the Unity engine is not here): plain data, nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private int m_SortingLayerID;
        private int m_SortingOrder;
        private Material m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        // Unity would hand out a per-renderer copy; here the assigned material itself.
        public Material material { get { return m_Material; } set { m_Material = value; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public string sortingLayerName { get { return SortingLayer.IDToName(m_SortingLayerID); } set { m_SortingLayerID = SortingLayer.NameToID(value); } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public int positionCount { get { return m_Positions.Length; } set { System.Array.Resize(ref m_Positions, System.Math.Max(0, value)); } }

        // Sets as many points as both the array and positionCount hold.
        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, m_Positions, System.Math.Min(positions.Length, m_Positions.Length));
        }
    }
}
