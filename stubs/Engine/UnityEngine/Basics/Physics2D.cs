// Stand-in for UnityEngine's CompositeCollider2D (the Unity engine is not here): a collider shape setting, plain data.
namespace UnityEngine
{
    public class CompositeCollider2D : Collider2D
    {
        public enum GenerationType { Synchronous = 0 }

        private GenerationType m_GenerationType;
        public GenerationType generationType { get { return m_GenerationType; } set { m_GenerationType = value; } }
    }
}
