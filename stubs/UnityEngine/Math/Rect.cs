// Stand-in for the Unity engine (not Unity's code): a 2D rectangle given by position and size.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        private float m_X;
        private float m_Y;
        private float m_Width;
        private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_X = x;
            m_Y = y;
            m_Width = width;
            m_Height = height;
        }

        public float x { get => m_X; set => m_X = value; }
        public float y { get => m_Y; set => m_Y = value; }
        public float width { get => m_Width; set => m_Width = value; }
        public float height { get => m_Height; set => m_Height = value; }

        // Inside when min <= point < max on both axes.
        public bool Contains(Vector2 point)
        {
            return point.x >= m_X && point.x < m_X + m_Width && point.y >= m_Y && point.y < m_Y + m_Height;
        }

        public bool Contains(Vector3 point) => Contains(new Vector2(point.x, point.y));
    }
}
