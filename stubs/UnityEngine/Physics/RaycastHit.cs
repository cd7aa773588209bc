// Stand-in for the Unity engine (not Unity's code): the result of a raycast.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Vector3 m_Point, m_Normal;
        internal float m_Distance;
        internal Collider m_Collider;

        public Vector3 point { get { return m_Point; } }
        public Vector3 normal { get { return m_Normal; } }
        public float distance { get { return m_Distance; } }
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
        public Rigidbody rigidbody { get { return m_Collider == null ? null : m_Collider.AttachedBody; } }
    }
}
