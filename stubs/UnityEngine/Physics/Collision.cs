// Stand-in for the Unity engine (not Unity's code): what a collision message reports: the other collider and the contact points.
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Vector3 m_Point;

        public Vector3 point { get { return m_Point; } }
    }

    public class Collision
    {
        internal Collider m_Collider;
        internal ContactPoint[] m_Contacts;

        public Collider collider { get { return m_Collider; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
    }
}
